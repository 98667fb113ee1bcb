/*
 * Credit record of a client within one company. It stores two currency amounts, a credit line and
 * CreditoDispo as separate decimals, and nothing here recomputes one from another.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Credito
    {
        public int CreditoId { get; set; }
        public virtual Cliente Cliente { get; set; }
        public virtual Empresa Empresa { get; set; }
        public int EmpresaId { get; set; }
        public int ClienteId { get; set; }
        public decimal ValorSoles { get; set; }
        public decimal ValordDolares { get; set; }
        public decimal LineaCredito { get; set; }
        public decimal CreditoDispo { get; set; }
    }
}
