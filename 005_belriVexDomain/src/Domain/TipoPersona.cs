/*
 * Defines a lookup of TipoPersona values, each with an id, code and name.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoPersona
    {
        public int TipoPersonaId { get; set; }
        public string Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
