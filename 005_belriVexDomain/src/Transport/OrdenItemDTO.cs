/*
 * Describes one line of an order: its quantity, unit value, discount, tax and weight figures, plus
 * keys and optional nested DTOs for the good or service, the tax type and the unit of measure.
 * Nothing is computed here, so whatever fills the line must keep ValorGravada, ValorImpuesto and
 * ImporteTotal in step with each other.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class OrdenItemDTO
    {
        public BienServicioDTO BienServicioDTO { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
        public int? MarcaId { get; set; }
        public int OrdenId { get; set; }
        public int OrdenItemId { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public TipoImpuestoDTO TipoImpuestoDTO { get; set; }
        public int? TipoImpuestoId { get; set; }
        public UnidadMedidaDTO UnidadMedidaDTO { get; set; }
        public int? UnidadMedidaId { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ValorGravada { get; set; }
        public decimal ValorImpuesto { get; set; }
        public decimal ValorUnitario { get; set; }
        /// <summary>
        /// This is a back-reference to the owning order, and OrdenId carries the same link as a
        /// key.
        /// </summary>
        public OrdenDTO OrdenDTO { get; set; }
        public decimal PesoNeto { get; set; }
        public decimal PesoBruto { get; set; }
    }
}
