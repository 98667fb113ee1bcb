/*
 * Defines a lookup of TipoMovimiento values, each with an id, a code and a name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoMovimiento
    {
        public int TipoMovimientoId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
