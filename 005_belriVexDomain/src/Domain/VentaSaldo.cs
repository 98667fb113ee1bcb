/*
 * Defines a sale header: customer and address ids, issue, due and creation dates, currency,
 * series, payment form, store, period and staff, plus subtotal, tax, discount and total, with its
 * lines in VentaSaldoItem. The totals are stored values, and nothing here sums the lines.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class VentaSaldo
    {
        public int VentaSaldoId { get; set; }
        public int ClienteId { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public int DireccionId { get; set; }
        public virtual DocumentoComercial DocumentoComercial { get; set; }
        public int DocumentoComercialId { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaEmision { get; set; }
        public DateTime FechaVecimiento { get; set; }
        public virtual Moneda Moneda { get; set; }
        public string Observacion { get; set; }
        /// <summary>
        /// Proveedor is typed as Cliente and, unlike the other links, has no id member of its own
        /// here.
        /// </summary>
        public virtual Cliente Proveedor { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TotalImpuesto { get; set; }
        public decimal TotalPedido { get; set; }
        /// <summary>
        /// OrdenId and FechaEnvio are nullable, so a sale may have no order and no send date.
        /// </summary>
        public int? OrdenId { get; set; }
        public DateTime? FechaEnvio { get; set; }
        public int MonedaId { get; set; }
        public int SerieId { get; set; }
        public int FormaPagoId { get; set; }
        public int AlmacenId { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int PersonalId { get; set; }
        public decimal Descuento { get; set; }
        public virtual ICollection<VentaSaldoItem> VentaSaldoItem { get; set; }
    }
}
