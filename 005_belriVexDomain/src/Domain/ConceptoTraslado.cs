/*
 * Lookup row for a transfer concept, which GuiaRemision requires through ConceptoTrasladoId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class ConceptoTraslado
    {
        public int ConceptoTrasladoId { get; set; }
        public string Descripcion { get; set; }
        public string Codigo { get; set; }
    }
}
