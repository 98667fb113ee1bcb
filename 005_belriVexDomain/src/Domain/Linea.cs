/*
 * Lookup row with just an id and a Nombre.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Linea
    {
        public int LineaId { get; set; }
        public string Nombre { get; set; }
    }
}
