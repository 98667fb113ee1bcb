/*
 * Identity-document type referenced by Cliente and Empresa, with a code, full and short names, and
 * an Estado string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class DocumentoIdentidad
    {
        public int DocumentoIdentidadId { get; set; }
        public string Codigo { get; set; }
        public string Estado { get; set; }
        public string Nombre { get; set; }
        public string NombreCorto { get; set; }
    }
}
