/*
 * Carries an operation state as a code, an integer id and a name; OrdenCompraDTO holds it through
 * its EstadoOperacionDTO property.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class EstadoOperacionDTO
    {
        public string Codigo { get; set; }
        public int EstadoOperacionId { get; set; }
        public string Nombre { get; set; }
    }
}
