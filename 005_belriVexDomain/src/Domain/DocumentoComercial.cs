/*
 * Lookup row for a commercial document type, identified by Codigo and Nombre.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class DocumentoComercial
    {
        public int DocumentoComercialId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
