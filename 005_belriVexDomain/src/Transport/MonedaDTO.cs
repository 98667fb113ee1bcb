/*
 * Carries a currency as a code, an integer id, a name and a symbol, with no formatting logic.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MonedaDTO
    {
        public string Codigo { get; set; }
        public int MonedaId { get; set; }
        public string Nombre { get; set; }
        public string Simbolo { get; set; }
    }
}
