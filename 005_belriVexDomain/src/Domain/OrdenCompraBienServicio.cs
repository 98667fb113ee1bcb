/*
 * Line row of an OrdenCompra: quantity, unit value, discount and total amounts for one
 * BienServicio in one UnidadMedida, linked back through OrdenCompraId; the tax type may be absent.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class OrdenCompraBienServicio
    {
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public string Descripcion { get; set; }
        public DateTime FechaCreacion { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
        public virtual OrdenCompra OrdenCompra { get; set; }
        /// <summary>
        /// The Key attribute is needed because OrdenCompraBienId does not match the Id or
        /// class-name-plus-Id naming that convention-based mapping looks for; without it no primary
        /// key would be found for this class.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public int OrdenCompraBienId { get; set; }
        public int OrdenCompraId { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public int? TipoImpuestoId { get; set; }
        public int UnidadMedidaId { get; set; }
        public int UsuarioCreacionId { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ValorUnitario { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public virtual UnidadMedida UnidadMedida { get; set; }
        public virtual TipoImpuesto TipoImpuesto { get; set; }

    }
}
