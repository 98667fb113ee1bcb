/*
 * Lookup row naming one movement concept by id and Nombre.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class ConceptoMovimiento
    {
        public int ConceptoMovimientoId { get; set; }
        public string Nombre { get; set; }
    }
}
