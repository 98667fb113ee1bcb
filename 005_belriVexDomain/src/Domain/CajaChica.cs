/*
 * Petty-cash record for one Personal at one Sucursal, holding amounts in dollars and soles, an
 * exchange rate, a start date and two status strings, EstadoCaja and Estado.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class CajaChica
    {
        public int CajaChicaId { get; set; }
        public string EstadoCaja { get; set; }
        public DateTime FechaInicio { get; set; }
        /// <summary>
        /// FechaModificacion is nullable and MonedaId is optional, while the other links and dates
        /// are required.
        /// </summary>
        public DateTime? FechaModificacion { get; set; }
        public virtual Moneda Moneda { get; set; }
        public int? MonedaId { get; set; }
        public virtual Personal Personal { get; set; }
        public int PersonalId { get; set; }
        public virtual Sucursal Sucursal { get; set; }
        public int SucursalId { get; set; }
        public decimal MontoDolares { get; set; }
        public decimal MontoSoles { get; set; }
        public decimal TipoCambio { get; set; }
        public string Estado { get; set; }
    }
}
