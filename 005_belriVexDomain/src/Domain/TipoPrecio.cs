/*
 * Defines a lookup of TipoPrecio values, each with an id, code and name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoPrecio
    {
        public int TipoPrecioId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
