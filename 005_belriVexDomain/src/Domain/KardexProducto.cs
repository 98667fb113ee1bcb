using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class KardexProducto
    {
        public int KardexProductoId { get; set; }
    }
}
