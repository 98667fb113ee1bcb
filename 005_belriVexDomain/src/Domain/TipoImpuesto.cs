/*
 * Defines a lookup of TipoImpuesto values, each with an id, a code and a name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoImpuesto
    {
        public int TipoImpuestoId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
