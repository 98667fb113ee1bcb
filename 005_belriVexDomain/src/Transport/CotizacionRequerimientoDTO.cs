/*
 * Carries a quote or requirement header with its lines in CotizacionReqItemList, plus client,
 * currency, payment form and tax references and the totals. Totals such as SubTotal, TotalImpuesto
 * and MontoTotal are stored values, not derived from the lines here, so whoever fills the object
 * must keep them consistent. The client appears three ways, as ClienteId, ClienteDTO and the
 * Cliente string, each set independently.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class CotizacionRequerimientoDTO
    {
        public int AlmacenId { get; set; }
        public decimal Cantidad { get; set; }
        public string Cliente { get; set; }
        public ClienteDTO ClienteDTO { get; set; }
        public int ClienteId { get; set; }
        public string Codigo { get; set; }
        public int ContactoId { get; set; }
        /// <summary>
        /// Null until assigned, since no initializer creates the list.
        /// </summary>
        public List<CotizacionRequerimientoBienDTO> CotizacionReqItemList { get; set; }
        public int CotizacionRequerimientoId { get; set; }
        public decimal Descuento { get; set; }
        public string Direccion { get; set; }
        public int DireccionId { get; set; }
        public int DocumentoComercialId { get; set; }
        /// <summary>
        /// Plain string; this class attaches no meaning to particular values.
        /// </summary>
        public string EditAction { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// Nullable, so a delivery date can be absent, whereas FechaEmision and FechaCreacion
        /// default to DateTime.MinValue.
        /// </summary>
        public DateTime? FechaEntrega { get; set; }
        /// <summary>
        /// A string flag kept beside ImpuestoId; its accepted values are not constrained here.
        /// </summary>
        public string FlagImpuesto { get; set; }
        public FormaPagoDTO FormaPagoDTO { get; set; }
        public int FormaPagoId { get; set; }
        public ImpuestoDTO ImpuestoDTO { get; set; }
        public int ImpuestoId { get; set; }
        public MonedaDTO MonedaDTO { get; set; }
        public int MonedaId { get; set; }
        public decimal MontoTotal { get; set; }
        public string NumeroRuc { get; set; }
        public string Observacion { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int PersonalId { get; set; }
        public int SerieId { get; set; }
        public decimal SubTotal { get; set; }
        public int SucursalId { get; set; }
        public decimal TipoCambio { get; set; }
        public int TipoPrecioId { get; set; }
        public decimal TotalExonerado { get; set; }
        public decimal TotalImpuesto { get; set; }
        public decimal TotalInafecto { get; set; }
        public decimal ValorImpuesto { get; set; }
    }
}
