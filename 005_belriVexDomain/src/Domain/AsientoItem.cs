/*
 * One line of an Asiento, found through AsientoId and charged to a PlanContable account; the debit
 * and the credit are kept as two separate amounts.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class AsientoItem
    {
        public int AsientoItemId { get; set; }
        public int AsientoId { get; set; }
        public virtual PlanContable PlanContable { get; set; }
        public int PlanContableId { get; set; }
        public decimal ValorDebito { get; set; }
        public decimal ValorCredito { get; set; }
        public string Estado { get; set; }
    }
}
