/*
 * Holds one price type's display name and numeric key.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoPrecioDTO
    {
        public string Nombre { get; set; }
        public int TipoPrecioId { get; set; }
    }
}
