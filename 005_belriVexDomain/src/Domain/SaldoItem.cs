/*
 * One line of a Saldo: debit and credit amounts against a PlanContable, tied back only through
 * SaldoId with no navigation to Saldo.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class SaldoItem
    {
        public int SaldoItemId { get; set; }
        public virtual PlanContable PlanContable { get; set; }
        public int SaldoId { get; set; }
        public int PlanContableId { get; set; }
        public decimal ValorDebito { get; set; }
        public decimal ValorCredito { get; set; }
        public string Estado { get; set; }
    }
}
