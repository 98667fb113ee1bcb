/*
 * Carries one line of a purchase order: product, brand, tax type and unit references, with
 * quantity, weights, discount and amounts. None of the amounts is computed here.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class OrdenCompraBienServicioDTO
    {
        public BienServicioDTO BienServicioDTO { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
        public DateTime FechaCreacion { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
        public int MarcaId { get; set; }
        public int OrdenCompraBienId { get; set; }
        /// <summary>
        /// Back-reference to the parent order. When it is set and the parent's
        /// OrdenCompraBienServicioList holds this line, the two objects form a cycle.
        /// </summary>
        public OrdenCompraDTO OrdenCompraDTO { get; set; }
        public int OrdenCompraId { get; set; }
        public decimal PesoBruto { get; set; }
        public decimal PesoNeto { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public TipoImpuestoDTO TipoImpuestoDTO { get; set; }
        /// <summary>
        /// TipoImpuestoId and UnidadMedidaId are nullable, so a line may lack either; MarcaId is
        /// not nullable and reads as zero when unset.
        /// </summary>
        public int? TipoImpuestoId { get; set; }
        public UnidadMedidaDTO UnidadMedidaDTO { get; set; }
        public int? UnidadMedidaId { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
