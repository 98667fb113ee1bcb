using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class TopProducto
    {
        public int TopProductoId { get; set; }
    }
}
