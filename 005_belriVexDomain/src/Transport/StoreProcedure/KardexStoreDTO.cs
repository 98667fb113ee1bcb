/*
 * Row for a per-good stock card. It holds outflow, inflow and running-balance quantities and money
 * values plus an operation label, all supplied from outside with no calculation here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.StoreProcedure
{
    public class KardexStoreDTO
    {
        public int BienServicioId { get; set; }
        public decimal CantidadSaldo { get; set; }
        public decimal CantidadSalida { get; set; }
        public decimal CostoUnitSaldo { get; set; }
        public decimal MontoIngreso { get; set; }
        public decimal MontoSaldo { get; set; }
        public string Operacion { get; set; }
        public decimal ValorSalida { get; set; }
    }
}
