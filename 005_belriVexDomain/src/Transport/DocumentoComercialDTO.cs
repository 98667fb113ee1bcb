/*
 * Carries a commercial document type as a code, an integer id and a name, with no behavior.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class DocumentoComercialDTO
    {
        public string Codigo { get; set; }
        public int DocumentoComercialId { get; set; }
        public string Nombre { get; set; }
    }
}
