/*
 * Carries a transfer concept as a code, a description and an integer id, as plain auto-properties
 * with no checks.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ConceptoTrasladoDTO
    {
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public int ConceptoTrasladoId { get; set; }
    }
}
