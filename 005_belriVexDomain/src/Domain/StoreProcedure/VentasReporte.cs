/*
 * Holds one row of a sales summary by date, with a count and an average per user and taxpayer,
 * plus day and month parts.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class VentasReporte
    {
        public decimal Cantidad { get; set; }
        public int Dia { get; set; }
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// Mes is nullable, so a row may have no month, whereas Dia reads 0 when unset.
        /// </summary>
        public int? Mes { get; set; }
        public string NombreDia { get; set; }
        public string NumeroRuc { get; set; }
        public decimal Promedio { get; set; }
        public string RazonSocial { get; set; }
        public string Usuario { get; set; }
    }
}
