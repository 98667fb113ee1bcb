using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class FormaVenta
    {
        public int FormaVentaId { get; set; }
    }
}
