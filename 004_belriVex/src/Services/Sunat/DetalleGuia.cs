using System;
using System.Collections.Generic;

namespace belriVex.Services.Sunat
{
    public class DetalleGuia
    {
        public decimal Cantidad { get; set; }
        public string CodigoItem { get; set; }
        public int Correlativo { get; set; }
        public string Descripcion { get; set; }
        public int LineaReferencia { get; set; }
        public string UnidadMedida { get; set; }
    }
}
