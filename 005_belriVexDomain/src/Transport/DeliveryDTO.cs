/*
 * Carries a delivery option for a company: shipping cost, a day range from DiaInicio to DiaFinal,
 * state and dates. Nothing here checks that DiaInicio is not after DiaFinal.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class DeliveryDTO
    {
        public decimal CostoEnvio { get; set; }
        public int DeliveryId { get; set; }
        public int DiaFinal { get; set; }
        public int DiaInicio { get; set; }
        public int EmpresaId { get; set; }
        public string Estado { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaEnvio { get; set; }
        public string Nombre { get; set; }
        /// <summary>
        /// A string rather than a bool; no set of values is enforced here.
        /// </summary>
        public string Principal { get; set; }
    }
}
