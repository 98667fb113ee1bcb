/*
 * Defines a lookup of TipoBien values, each an id and a name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoBien
    {
        public int TipoBienId { get; set; }
        public string Nombre { get; set; }
    }
}
