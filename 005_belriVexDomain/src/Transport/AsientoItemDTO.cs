/*
 * Carries one line of an entry: its account through PlanContableId and PlanContableDTO, debit and
 * credit values, and a status; nothing here checks that an entry balances.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class AsientoItemDTO
    {
        public int AsientoId { get; set; }
        public int AsientoItemId { get; set; }
        public string Estado { get; set; }
        public PlanContableDTO PlanContableDTO { get; set; }
        public int PlanContableId { get; set; }
        public decimal ValorCredito { get; set; }
        public decimal ValorDebito { get; set; }
    }
}
