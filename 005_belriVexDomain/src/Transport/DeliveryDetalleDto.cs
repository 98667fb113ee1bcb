/*
 * Carries the shipping cost of one delivery option for one district, linking DeliveryId and
 * DistritoId with an optional nested DTO for each. Its own CostoEnvio is separate from
 * DeliveryDTO.CostoEnvio, and nothing here reconciles them.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class DeliveryDetalleDto
    {
        public decimal CostoEnvio { get; set; }
        public DeliveryDTO DeliveryDTO { get; set; }
        public int DeliveryId { get; set; }
        public DistritoDTO DistritoDTO { get; set; }
        public int DistritoId { get; set; }
        public string Estado { get; set; }
        public DateTime FechaCreacion { get; set; }
        public int DeliveryDetalleId { get; set; }
    }
}
