/*
 * Carries a client's credit line within a company: the limit, the available amount and values in
 * two currencies. All are stored decimals, and no computation here links them.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CreditoDTO
    {
        public ClienteDTO ClienteDTO { get; set; }
        public decimal CreditoDispo { get; set; }
        public int CreditoId { get; set; }
        public EmpresaDTO EmpresaDTO { get; set; }
        public int EmpresaId { get; set; }
        public decimal LineaCredito { get; set; }
        public decimal ValorSoles { get; set; }
        public decimal ValordDolares { get; set; }
    }
}
