using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class DireccionCliente
    {
        public int DireccionClienteId { get; set; }
    }
}
