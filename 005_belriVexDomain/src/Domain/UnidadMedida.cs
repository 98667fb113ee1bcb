using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class UnidadMedida
    {
        public int UnidadMedidaId { get; set; }
    }
}
