/*
 * Carries one bank account movement: account, currency and movement type, each as an id plus a
 * nested DTO, with date, amount, exchange rate and notes.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class BancoMovimientoDTO
    {
        public int BancoMovimientoId { get; set; }
        public CuentaBancoDTO CuentaBancoDTO { get; set; }
        public int CuentaBancoId { get; set; }
        public string Descripcion { get; set; }
        public DateTime FechaMovimiento { get; set; }
        public MonedaDTO MonedaDTO { get; set; }
        public int MonedaId { get; set; }
        public decimal Monto { get; set; }
        public string Observacion { get; set; }
        /// <summary>
        /// Stored beside Monto as given; no conversion is done here, and it reads 0 when not set.
        /// </summary>
        public decimal TipoCambio { get; set; }
        public TipoMovimientoDTO TipoMovimientoDTO { get; set; }
        public int TipoMovimientoId { get; set; }
    }
}
