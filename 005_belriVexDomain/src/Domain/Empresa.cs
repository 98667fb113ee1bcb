using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Empresa
    {
        public int EmpresaId { get; set; }
        public string NumeroRuc { get; set; }
        public bool Online { get; set; }
        public virtual DocumentoIdentidad DocumentoIdentidad { get; set; }
        public int? DocumentoIdentidadId { get; set; }
        public virtual Distrito Distrito { get; set; }
        public int? DistritoId { get; set; }
    }
}
