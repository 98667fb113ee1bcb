/*
 * Carries one row of an item's movement listing for a single BienServicioId: quantities, unit
 * costs and amounts in the Ingreso, Salida and Saldo groups, with the order date, operation and
 * document that produced it. It only holds values and computes none of them, not even the Saldo
 * figures.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class KardexStore
    {
        public int BienServicioId { get; set; }
        public decimal CantidadIngreso { get; set; }
        public decimal CantidadSaldo { get; set; }
        public decimal CantidadSalida { get; set; }
        public decimal CostoUnitSaldo { get; set; }
        public decimal CostoUnitSalida { get; set; }
        public string Descripcion { get; set; }
        public DateTime FechaPedido { get; set; }
        public decimal MontoIngreso { get; set; }
        public decimal MontoSaldo { get; set; }
        public string Operacion { get; set; }
        public string Serie { get; set; }
        public string TipoDocumento { get; set; }
        public decimal ValorSalida { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
