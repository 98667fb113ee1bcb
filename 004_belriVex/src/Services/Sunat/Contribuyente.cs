using System;
using System.Collections.Generic;

namespace belriVex.Services.Sunat
{
    public class Contribuyente
    {
        public string Departamento { get; set; }
        public string Direccion { get; set; }
        public string Distrito { get; set; }
        public string NombreComercial { get; set; }
        public string NombreLegal { get; set; }
        public string NroDocumento { get; set; }
        public string PaginaWeb { get; set; }
        public string Provincia { get; set; }
        public string Telefono { get; set; }
        public string TipoDocumento { get; set; }
        public string Ubigeo { get; set; }
        public string Urbanizacion { get; set; }
    }
}
