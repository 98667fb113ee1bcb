/*
 * Carries a tax as a code, an integer id and a name, with no behavior.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class ImpuestoDTO
    {
        public string Codigo { get; set; }
        public int ImpuestoId { get; set; }
        public string Nombre { get; set; }
    }
}
