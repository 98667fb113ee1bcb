/*
 * Describes one good or service as a priced line: its identifying text, image and URL, quantity
 * and unit value, discount, and tax splits into gravada, exonerado, inafecto and gratuita values.
 * Every amount is a settable field with no calculation here, so any totals built from these lines
 * hold only what the filler adds up.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.ViewModel
{
    public class BienServicioViewModel
    {
        public int BienAlmacenId { get; set; }
        public int BienServicioId { get; set; }
        public decimal Cantidad { get; set; }
        public string Codigo { get; set; }
        public string CodigoComercial { get; set; }
        public string Descripcion { get; set; }
        public string ImagenFisico { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteTotal { get; set; }
        public string IncluyeImpuesto { get; set; }
        public int MarcaId { get; set; }
        public string NombreCorto { get; set; }
        public bool Online { get; set; }
        public decimal PorcentajeDescuento { get; set; }
        public string Simbolo { get; set; }
        public string TipoImpuesto { get; set; }
        /// <summary>
        /// This key is nullable, like UnidadMedidaId, while MarcaId is a plain int that reads zero
        /// when unset.
        /// </summary>
        public int? TipoImpuestoId { get; set; }
        public decimal TotalExonerado { get; set; }
        public decimal TotalGratuita { get; set; }
        public decimal TotalInafecto { get; set; }
        public int? UnidadMedidaId { get; set; }
        public string Url { get; set; }
        public decimal ValorDescuento { get; set; }
        public decimal ValorGravada { get; set; }
        public decimal ValorImpuesto { get; set; }
        public decimal ValorUnitario { get; set; }
    }
}
