/*
 * Carries one ledger figure for an account of the chart referenced by PlanContableId, with a date
 * and four debit and credit decimals. Each decimal is stored independently, and none is computed
 * from another.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class LibroDTO
    {
        public int LibroId { get; set; }
        public int PlanContableId { get; set; }
        public DateTime FechaEmision { get; set; }
        public PlanContableDTO PlanContableDTO { get; set; }
        public decimal ValorDebe { get; set; }
        public decimal ValorHabe { get; set; }
        public decimal ValorDebeSi { get; set; }
        public decimal ValorHabeSi { get; set; }
    }
}
