/*
 * One movement in a CajaChica: an amount in a Moneda, a TipoMovimiento, a Concepto text, the
 * PersonalId involved and an optional link to an Orden.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class CajaChicaMovimiento
    {
        public int CajaChicaMovimientoId { get; set; }
        public virtual CajaChica CajaChica { get; set; }
        public int CajaChicaId { get; set; }
        public DateTime FechaInicio { get; set; }
        public virtual Moneda Moneda { get; set; }
        public int MonedaId { get; set; }
        public decimal Monto { get; set; }
        /// <summary>
        /// OrdenId, declared below, is nullable and backs this Orden reference; PersonalId has no
        /// reference property.
        /// </summary>
        public virtual Orden Orden { get; set; }
        public int PersonalId { get; set; }
        public virtual TipoMovimiento TipoMovimiento { get; set; }
        public int? OrdenId { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string Concepto { get; set; }
        public int TipoMovimientoId { get; set; }
    }
}
