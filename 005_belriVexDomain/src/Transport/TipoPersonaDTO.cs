/*
 * Holds one person type's display name and numeric key.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoPersonaDTO
    {
        public string Nombre { get; set; }
        public int TipoPersonaId { get; set; }
    }
}
