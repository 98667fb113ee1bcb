/*
 * Line row of an Orden, holding quantity, unit values, discount, margin and totals for one
 * BienServicio, linked back through OrdenId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class OrdenItem
    {
        public int OrdenItemId { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public string Descripcion { get; set; }
        public string Estado { get; set; }
        public DateTime FechaCreacion { get; set; }
        /// <summary>
        /// ImporteDescuento, PorcentajeDescuento and ValorDescuento are three separate stored
        /// values; none is derived from the others in this class.
        /// </summary>
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
        public virtual Marca Marca { get; set; }
        public decimal MargenUtilidad { get; set; }
        public virtual Orden Orden { get; set; }
        public int OrdenId { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public virtual TipoImpuesto TipoImpuesto { get; set; }
        public virtual UnidadMedida UnidadMedida { get; set; }
        public int UnidadMedidaId { get; set; }
        public decimal ValorDescuento { get; set; }
        /// <summary>
        /// ValorMovimiento and ValorUnitMov sit beside ImporteTotal and ValorUnitario as a second
        /// set of amounts, also stored rather than computed.
        /// </summary>
        public decimal ValorMovimiento { get; set; }
        public decimal ValorUnitMov { get; set; }
        public decimal ValorUnitario { get; set; }
        public DateTime FechaModificacion { get; set; }
        /// <summary>
        /// TipoImpuestoId and MarcaId are nullable, so an item may have no tax type or brand, while
        /// BienServicioId and UnidadMedidaId always hold some int.
        /// </summary>
        public int? TipoImpuestoId { get; set; }
        public int? MarcaId { get; set; }
    }
}
