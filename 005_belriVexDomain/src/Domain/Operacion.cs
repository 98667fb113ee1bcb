/*
 * Holds an id, a name and a plain integer reference with no navigation property.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Operacion
    {
        public int OperacionId { get; set; }
        public string Nombre { get; set; }
        public int ModuloId { get; set; }
    }
}
