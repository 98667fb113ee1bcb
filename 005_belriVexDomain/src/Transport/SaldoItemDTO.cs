/*
 * Holds one balance line that posts a debit amount and a credit amount against a PlanContable
 * entry, linked to its header through SaldoId, with a string status.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class SaldoItemDTO
    {
        public string Estado { get; set; }
        public PlanContableDTO PlanContableDTO { get; set; }
        public int PlanContableId { get; set; }
        public int SaldoId { get; set; }
        public int SaldoItemId { get; set; }
        public decimal ValorCredito { get; set; }
        public decimal ValorDebito { get; set; }
    }
}
