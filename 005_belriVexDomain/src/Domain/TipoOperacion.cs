/*
 * Defines a lookup of TipoOperacion values, each with an id, a code and a name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoOperacion
    {
        public int TipoOperacionId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
