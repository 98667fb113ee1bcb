using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Cuentas
    {
        public int CuentasId { get; set; }
    }
}
