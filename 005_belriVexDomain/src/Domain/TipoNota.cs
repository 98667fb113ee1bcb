/*
 * Defines a lookup of TipoNota values, each with an id, a code, a concept and a description.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoNota
    {
        public int TipoNotaId { get; set; }
        public string Concepto { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
