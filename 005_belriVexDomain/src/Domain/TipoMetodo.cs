/*
 * Defines a TipoMetodo lookup entry with an id, a name and a TipoMetodoVar string.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoMetodo
    {
        public int TipoMetodoId { get; set; }
        public string Nombre { get; set; }
        public string TipoMetodoVar { get; set; }
    }
}
