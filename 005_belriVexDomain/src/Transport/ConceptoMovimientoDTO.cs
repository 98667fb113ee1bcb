/*
 * Carries a movement concept as an integer id and a display name, with no behavior.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ConceptoMovimientoDTO
    {
        public int ConceptoMovimientoId { get; set; }
        public string Nombre { get; set; }
    }
}
