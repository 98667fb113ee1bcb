using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class SaldoItem
    {
        public int SaldoItemId { get; set; }
        public virtual PlanContable PlanContable { get; set; }
        public int SaldoId { get; set; }
    }
}
