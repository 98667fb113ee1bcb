/*
 * Carries one product's stock balance row: prior, incoming and outgoing quantities and values, the
 * current balance, unit values and stock limits. Every figure is a stored decimal. Nothing here
 * computes CantidadSaldo or MontoSaldo from the other fields, so whoever fills the object must
 * keep them consistent.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class MovimientoAlmacenSaldoDTO
    {
        public BienServicioDTO BienServicioDTO { get; set; }
        public int BienServicioId { get; set; }
        public decimal CantidadAnterior { get; set; }
        public decimal CantidadIngreso { get; set; }
        public decimal CantidadSaldo { get; set; }
        public decimal CantidadSalida { get; set; }
        public decimal CantidadSalidaSaldo { get; set; }
        /// <summary>
        /// Marca and UnidadMedida are display strings, separate from any id or nested DTO.
        /// </summary>
        public string Marca { get; set; }
        public decimal MontoSaldo { get; set; }
        public decimal MontoSalidaSaldo { get; set; }
        /// <summary>
        /// Nothing here checks that StockMinimo does not exceed StockMaximo, or flags a balance
        /// outside the two.
        /// </summary>
        public decimal StockMaximo { get; set; }
        public decimal StockMinimo { get; set; }
        public string UnidadMedida { get; set; }
        public decimal ValorIngreso { get; set; }
        public decimal ValorIngresoAnterior { get; set; }
        public decimal ValorSalida { get; set; }
        public decimal ValorUnitAnterior { get; set; }
        public decimal ValorUnitSalida { get; set; }
        public decimal ValorUnitSalidaSaldo { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
