/*
 * Per-district row of a Delivery holding the shipping cost for that Distrito. Several rows let one
 * Delivery price each district separately.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class DeliveryDetalle
    {
        public int DeliveryDetalleId { get; set; }
        public virtual Delivery Delivery { get; set; }
        public virtual Distrito Distrito { get; set; }
        public int DeliveryId { get; set; }
        public int DistritoId { get; set; }
        public decimal CostoEnvio { get; set; }
        public string Estado { get; set; }
        public DateTime FechaCreacion { get; set; }
    }
}
