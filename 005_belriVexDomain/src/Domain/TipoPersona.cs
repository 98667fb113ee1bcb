using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TipoPersona
    {
        public int TipoPersonaId { get; set; }
    }
}
