using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Credito
    {
        public int CreditoId { get; set; }
        public virtual Cliente Cliente { get; set; }
        public virtual Empresa Empresa { get; set; }
    }
}
