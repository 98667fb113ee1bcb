/*
 * Header of a quotation request, linking the client, currency, payment form, tax, company period
 * and series to its CotizacionRequerimientoBien lines and stored totals. Every link except
 * PersonalId is a plain int, so it is required. FechaEntrega is the only optional date.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class CotizacionRequerimiento
    {
        public int CotizacionRequerimientoId { get; set; }
        public int AlmacenId { get; set; }
        public decimal Cantidad { get; set; }
        public virtual Cliente Cliente { get; set; }
        public int ClienteId { get; set; }
        public string Codigo { get; set; }
        public virtual Contacto Contacto { get; set; }
        public string Correo { get; set; }
        /// <summary>
        /// Lines of this request; each one carries CotizacionRequerimientoId pointing back here.
        /// </summary>
        public virtual ICollection<CotizacionRequerimientoBien> CotizacionRequerimientoBien { get; set; }
        public decimal Descuento { get; set; }
        public DateTime FechaEmision { get; set; }
        public DateTime? FechaEntrega { get; set; }
        public virtual FormaPago FormaPago { get; set; }
        public int FormaPagoId { get; set; }
        public int ImpuestoId { get; set; }
        public virtual Moneda Moneda { get; set; }
        public int MonedaId { get; set; }
        /// <summary>
        /// Stored amount only. Nothing in this type relates it to SubTotal, TotalImpuesto,
        /// Descuento or the lines' ImporteTotal values, so the code that saves the header must keep
        /// them consistent.
        /// </summary>
        public decimal MontoTotal { get; set; }
        public string Observacion { get; set; }
        public virtual PeriodoEmpresa PeriodoEmpresa { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int SerieId { get; set; }
        public decimal SubTotal { get; set; }
        public string Telefono { get; set; }
        public int TipoPrecioId { get; set; }
        public decimal TotalExonerado { get; set; }
        public decimal TotalImpuesto { get; set; }
        public decimal TotalInafecto { get; set; }
        public virtual Personal Personal { get; set; }
        public int? PersonalId { get; set; }
        public DateTime FechaCreacion { get; set; }
        public virtual Impuesto Impuesto { get; set; }
    }
}
