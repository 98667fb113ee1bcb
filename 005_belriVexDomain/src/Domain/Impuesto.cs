/*
 * Tax lookup with a code and a name, referenced by quotation requests through ImpuestoId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Impuesto
    {
        public int ImpuestoId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
