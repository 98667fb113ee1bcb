/*
 * Carries a CajaChica record for one staff member and one branch: start date, amounts in soles and
 * dollars, exchange rate, two status strings and currency.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CajaChicaDTO
    {
        public int CajaChicaId { get; set; }
        public string Estado { get; set; }
        public string EstadoCaja { get; set; }
        public DateTime FechaInicio { get; set; }
        public MonedaDTO MonedaDTO { get; set; }
        public decimal MontoDolares { get; set; }
        public decimal MontoSoles { get; set; }
        public PersonalDTO PersonalDTO { get; set; }
        public int PersonalId { get; set; }
        public SucursalDTO SucursalDTO { get; set; }
        public int SucursalId { get; set; }
        public decimal TipoCambio { get; set; }
        /// <summary>
        /// Nullable, while PersonalId and SucursalId are required ints.
        /// </summary>
        public int? MonedaId { get; set; }
    }
}
