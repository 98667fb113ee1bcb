/*
 * Carries one line of a quote or requirement: product, brand and unit references, quantity,
 * weights, discount and amounts. Each reference appears as an id and an optional nested DTO,
 * filled independently. None of the amounts is computed here, so ImporteTotal holds whatever the
 * caller stored.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CotizacionRequerimientoBienDTO
    {
        public BienServicioDTO BienServicioDTO { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public int CotizacionRequerimientoBienId { get; set; }
        /// <summary>
        /// Back-reference to the parent. When it is set and the parent's CotizacionReqItemList
        /// holds this line, the two objects point at each other, so a serializer walking the graph
        /// must cope with the cycle.
        /// </summary>
        public CotizacionRequerimientoDTO CotizacionRequerimientoDTO { get; set; }
        public int CotizacionRequerimientoId { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
        public bool IncluyeImpuesto { get; set; }
        public MarcaDTO MarcaDTO { get; set; }
        public int MarcaId { get; set; }
        public decimal PesoBruto { get; set; }
        public decimal PesoNeto { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public int TipoImpuestoId { get; set; }
        public UnidadMedidaDTO UnidadMedidaDTO { get; set; }
        /// <summary>
        /// Nullable, unlike most ids here, so a line may carry no unit of measure.
        /// </summary>
        public int? UnidadMedidaId { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
