/*
 * Lookup row of operation states, which MovimientoAlmacen requires through EstadoOperacionId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class EstadoOperacion
    {
        public int EstadoOperacionId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
