using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class TipoNotaDTO
    {
        public string Codigo { get; set; }
    }
}
