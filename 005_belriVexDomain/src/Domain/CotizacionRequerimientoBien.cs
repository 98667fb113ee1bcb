/*
 * One line of a quotation request: the good or service, quantity, unit, tax type and discount
 * figures, linked back to its header by CotizacionRequerimientoId.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class CotizacionRequerimientoBien
    {
        public int CotizacionRequerimientoBienId { get; set; }
        public virtual BienServicio BienServicio { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public virtual CotizacionRequerimiento CotizacionRequerimiento { get; set; }
        public int CotizacionRequerimientoId { get; set; }
        public string Descripcion { get; set; }
        public decimal ImporteDescuento { get; set; }
        /// <summary>
        /// Stored value; nothing here computes it from Cantidad, ValorUnitario or the discount
        /// fields.
        /// </summary>
        public decimal ImporteTotal { get; set; }
        /// <summary>
        /// Nullable, so a line may carry no brand, and Marca is then null.
        /// </summary>
        public int? MarcaId { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public int TipoImpuestoId { get; set; }
        public int UnidadMedidaId { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ValorUnitario { get; set; }
        public virtual Marca Marca { get; set; }
        public virtual TipoImpuesto TipoImpuesto { get; set; }
        public virtual UnidadMedida UnidadMedida { get; set; }
    }
}
