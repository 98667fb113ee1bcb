/*
 * Carries one movement of a CajaChica: concept, amount, currency, movement type, date, status,
 * staff and branch ids, and a nested OrdenDTO.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CajaChicaMovimientoDTO
    {
        public int CajaChicaMovimientoId { get; set; }
        public string Concepto { get; set; }
        public string Estado { get; set; }
        public DateTime FechaInicio { get; set; }
        public MonedaDTO MonedaDTO { get; set; }
        /// <summary>
        /// A plain int here, so it reads 0 when unset, unlike the nullable MonedaId on
        /// CajaChicaDTO.
        /// </summary>
        public int MonedaId { get; set; }
        public decimal Monto { get; set; }
        public OrdenDTO OrdenDTO { get; set; }
        public int PersonalId { get; set; }
        public int SucursalId { get; set; }
        public TipoMovimientoDTO TipoMovimientoDTO { get; set; }
        public int TipoMovimientoId { get; set; }
    }
}
