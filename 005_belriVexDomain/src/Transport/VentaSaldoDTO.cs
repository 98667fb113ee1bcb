/*
 * Carries one sale header against a client's balance: its document, series, currency, payment
 * form, dates, totals and lines in VentaSaldoItemList. Keys and nested DTOs travel side by side.
 * SubTotal, ValorImpuesto, Descuento and TotalPedido are stored rather than computed, so whatever
 * fills the object must keep them in step with the lines. The item list has no initializer and
 * stays null until assigned.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class VentaSaldoDTO
    {
        public int AlmacenId { get; set; }
        public int ClienteId { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public decimal Descuento { get; set; }
        public string Direccion { get; set; }
        public int DireccionId { get; set; }
        public DocumentoComercialDTO DocumentoComercialDTO { get; set; }
        public int DocumentoComercialId { get; set; }
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// This date is non-nullable, so an unset due date reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime FechaVecimiento { get; set; }
        public int FormaPagoId { get; set; }
        public int MonedaId { get; set; }
        public string NumeroRuc { get; set; }
        public string Observacion { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int PersonalId { get; set; }
        public ClienteDTO ProveedorDTO { get; set; }
        public int SerieId { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TotalPedido { get; set; }
        public decimal ValorImpuesto { get; set; }
        public int VentaSaldoId { get; set; }
        public List<VentaSaldoItemDTO> VentaSaldoItemList { get; set; }
        public DateTime FechaCreacion { get; set; }
    }
}
