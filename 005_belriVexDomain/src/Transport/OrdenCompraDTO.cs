/*
 * Carries a purchase order header with its lines in OrdenCompraBienServicioList and stock control
 * entries in BienControlDTOs. It also holds client, address, currency, tax, payment and state
 * references, plus the totals. Totals such as SubTotal, TotalImpuesto and MontoTotal are stored,
 * not derived from the lines here. Several facts are kept twice, as an id beside a nested DTO or
 * as a bool beside a string, and nothing here keeps them in step.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport
{
    public class OrdenCompraDTO
    {
        /// <summary>
        /// AfectaStock is a bool while AfectoAlmacen is a string; they are separate properties and
        /// are set independently.
        /// </summary>
        public bool AfectaStock { get; set; }
        public string AfectoAlmacen { get; set; }
        public int AlmacenId { get; set; }
        public string Aprobacion { get; set; }
        /// <summary>
        /// Null until assigned; unlike MovimientoAlmacenDTO, this is a typed list rather than a
        /// string.
        /// </summary>
        public List<BienControlDTO> BienControlDTOs { get; set; }
        public decimal Cantidad { get; set; }
        public string Cliente { get; set; }
        public ClienteDTO ClienteDTO { get; set; }
        public int ClienteId { get; set; }
        public string Codigo { get; set; }
        /// <summary>
        /// Nullable, so an order may carry no movement concept.
        /// </summary>
        public int? ConceptoMovimientoId { get; set; }
        public int CotizacionRequerimientoId { get; set; }
        public decimal Descuento { get; set; }
        public string Direccion { get; set; }
        public int? DireccionId { get; set; }
        /// <summary>
        /// Typed as DireccionClienteDTO and paired with the nullable DireccionId; the Direccion
        /// string is a third, independent form of the address.
        /// </summary>
        public DireccionClienteDTO DireccionProveedorDTO { get; set; }
        public int DocumentoComercialId { get; set; }
        public string EditAction { get; set; }
        public string Estado { get; set; }
        public string EstadoLetra { get; set; }
        public EstadoOperacionDTO EstadoOperacionDTO { get; set; }
        public int EstadoOperacionId { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaEmision { get; set; }
        public DateTime? FechaEntrega { get; set; }
        public string FlagImpuesto { get; set; }
        public FormaPagoDTO FormaPagoDTO { get; set; }
        public int FormaPagoId { get; set; }
        public ImpuestoDTO ImpuestoDTO { get; set; }
        public int ImpuestoId { get; set; }
        public string LugarEntrega { get; set; }
        public int LugarEntregaId { get; set; }
        public string MarcaVehiculo { get; set; }
        public MonedaDTO MonedaDTO { get; set; }
        public int MonedaId { get; set; }
        public decimal MontoTotal { get; set; }
        public string NumeroCotizacion { get; set; }
        public string NumeroDocReferencia { get; set; }
        public string NumeroOrdenCompra { get; set; }
        public string NumeroRuc { get; set; }
        public string Observacion { get; set; }
        public List<OrdenCompraBienServicioDTO> OrdenCompraBienServicioList { get; set; }
        public int OrdenCompraId { get; set; }
        public string Pasarela { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public int PersonalId { get; set; }
        public string PlacaVehiculo { get; set; }
        public int SerieId { get; set; }
        public decimal SubTotal { get; set; }
        public int SucursalId { get; set; }
        /// <summary>
        /// Stored as given and defaults to zero; nothing here converts MontoTotal between
        /// currencies with it.
        /// </summary>
        public decimal TipoCambio { get; set; }
        public int? TipoDocumentoId { get; set; }
        public string TipoOperacion { get; set; }
        public int TipoPrecioId { get; set; }
        public decimal TotalExonerado { get; set; }
        public decimal TotalImpuesto { get; set; }
        public decimal TotalInafecto { get; set; }
        public string TrabajoRealizado { get; set; }
        public decimal ValorImpuesto { get; set; }
        public int VehiculoId { get; set; }
    }
}
