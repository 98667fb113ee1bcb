/*
 * Carries a line as an integer id and a name, with no behavior.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class LineaDTO
    {
        public int LineaId { get; set; }
        public string Nombre { get; set; }
    }
}
