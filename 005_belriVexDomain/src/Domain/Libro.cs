/*
 * Entry tied to one PlanContable account, with an emission date and two pairs of decimal amounts,
 * ValorDebe/ValorHabe and ValorDebeSi/ValorHabeSi, each stored independently.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class Libro
    {
        public int LibroId { get; set; }
        public virtual PlanContable PlanContable { get; set; }
        public int PlanContableId { get; set; }
        public DateTime FechaEmision { get; set; }
        public decimal ValorDebe { get; set; }
        public decimal ValorHabe { get; set; }
        public decimal ValorDebeSi { get; set; }
        public decimal ValorHabeSi { get; set; }
    }
}
