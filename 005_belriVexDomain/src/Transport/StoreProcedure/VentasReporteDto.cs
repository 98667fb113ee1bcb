/*
 * Sales report row that holds the day and month as strings, a client RUC and name, a user, a
 * quantity and an average.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.StoreProcedure
{
    public class VentasReporteDto
    {
        public decimal Cantidad { get; set; }
        public string Dia { get; set; }
        public string Mes { get; set; }
        public string NumeroRuc { get; set; }
        public decimal Promedio { get; set; }
        public string RazonSocial { get; set; }
        public string Usuario { get; set; }
    }
}
