/*
 * Carries one order between layers as a flat bag of settable properties with no behavior. Most
 * related records appear twice, as a numeric key and as an optional nested DTO such as ClienteDTO
 * or MonedaDTO, and nothing here keeps the two in agreement. Line items travel in OrderItemList,
 * and each OrdenItemDTO entry may point back to its order through OrdenDTO. Amounts such as
 * SubTotal, MontoImpuesto and TotalPedido are stored values, not computed ones, so whatever fills
 * the object must keep them consistent with the items.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class OrdenDTO
    {
        public int AlmacenId { get; set; }
        public string Anulado { get; set; }
        public int CajaChicaId { get; set; }
        /// <summary>
        /// The nested client and ClienteId are set independently, so a caller reading one cannot
        /// assume the other is filled or matches.
        /// </summary>
        public ClienteDTO ClienteDTO { get; set; }
        /// <summary>
        /// This key is nullable, unlike most keys here, so an order can travel with no client. The
        /// plain int keys read zero when unset.
        /// </summary>
        public int? ClienteId { get; set; }
        public string Codigo { get; set; }
        public string Concepto { get; set; }
        public int CotizacionRequerimientoId { get; set; }
        public decimal Descuento { get; set; }
        public string Direccion { get; set; }
        public int DireccionId { get; set; }
        public string DocumentoComercial { get; set; }
        public DocumentoComercialDTO DocumentoComercialDTO { get; set; }
        public int DocumentoComercialId { get; set; }
        public string EditAction { get; set; }
        public string Envio { get; set; }
        public string EstadoLetra { get; set; }
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// FechaEntrega is nullable while FechaEmision is not, so an unset delivery date stays null
        /// instead of reading as DateTime.MinValue.
        /// </summary>
        public DateTime? FechaEntrega { get; set; }
        public string FlagImpuesto { get; set; }
        /// <summary>
        /// This list has no initializer, so it is null until a caller assigns one.
        /// </summary>
        public List<FormaCancelacionDTO> FormaCancelacionDTOs { get; set; }
        public FormaPagoDTO FormaPagoDTO { get; set; }
        public int FormaPagoId { get; set; }
        public int FormaVentaId { get; set; }
        public string Formato { get; set; }
        public int GuiaRemisionId { get; set; }
        public ImpuestoDTO ImpuestoDTO { get; set; }
        public int ImpuestoId { get; set; }
        public MonedaDTO MonedaDTO { get; set; }
        public int MonedaId { get; set; }
        public decimal MontoImpuesto { get; set; }
        public string NumeroCotizacion { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroOrdenCompra { get; set; }
        public string NumeroRuc { get; set; }
        public string Observacion { get; set; }
        public string Operacion { get; set; }
        public int OrdenCompraId { get; set; }
        public int OrdenId { get; set; }
        public int OrdenPadreId { get; set; }
        /// <summary>
        /// This list is also null until assigned. When items set OrdenItemDTO.OrdenDTO back to this
        /// order, the two references form a cycle, and any recursive walk over the object graph has
        /// to handle it.
        /// </summary>
        public List<OrdenItemDTO> OrderItemList { get; set; }
        public string Pasarela { get; set; }
        public PeriodoEmpresaDTO PeriodoEmpresaDTO { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int PersonalId { get; set; }
        public int SerieId { get; set; }
        public decimal SubTotal { get; set; }
        public int SucursalId { get; set; }
        public string Tabla { get; set; }
        public decimal TipoCambio { get; set; }
        public int? TipoMovimientoId { get; set; }
        public TipoNotaDTO TipoNotaDTO { get; set; }
        public int? TipoNotaId { get; set; }
        public TipoOperacionDTO TipoOperacionDTO { get; set; }
        public int? TipoOperacionId { get; set; }
        public int? TipoPrecioId { get; set; }
        public decimal TotalExonerado { get; set; }
        public decimal TotalImpuesto { get; set; }
        public decimal TotalInafecto { get; set; }
        public decimal TotalPedido { get; set; }
        public string RequestId { get; set; }
        public string EstadoTexto { get; set; }
        public string Cliente { get; set; }
        public decimal Cantidad { get; set; }
    }
}
