/*
 * One movement on a CuentaBanco: an amount in a given Moneda with the exchange rate recorded
 * beside it, a TipoMovimiento, and free-text description and notes.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class BancoMovimiento
    {
        public int BancoMovimientoId { get; set; }
        public virtual CuentaBanco CuentaBanco { get; set; }
        public int CuentaBancoId { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
        public DateTime FechaMovimiento { get; set; }
        /// <summary>
        /// MonedaId, declared further down, is the key behind this Moneda reference.
        /// </summary>
        public virtual Moneda Moneda { get; set; }
        public decimal Monto { get; set; }
        public decimal TipoCambio { get; set; }
        public virtual TipoMovimiento TipoMovimiento { get; set; }
        public int TipoMovimientoId { get; set; }
        public int MonedaId { get; set; }
        public string Observacion { get; set; }
    }
}
