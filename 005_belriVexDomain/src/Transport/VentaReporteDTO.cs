/*
 * Carries two decimal percentages, one with IGV and one without.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class VentaReporteDTO
    {
        public decimal PorcenajeCnIgv { get; set; }
        public decimal PorcenajeSnIgv { get; set; }
    }
}
