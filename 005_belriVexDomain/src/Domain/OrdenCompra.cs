/*
 * Header record with totals, dates, delivery and vehicle details, whose line rows sit in the
 * OrdenCompraBienServicio collection and point back through OrdenCompraId. Links appear as virtual
 * navigation properties beside plain ids; here the client, state and personnel ids are
 * non-nullable, while FechaEntrega and the document-type, address and vehicle ids may be null. The
 * line collection is not initialized, so it is null until assigned or loaded.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class OrdenCompra
    {
        public int OrdenCompraId { get; set; }
        public bool AfectaStock { get; set; }
        public virtual Almacen Almacen { get; set; }
        public int AlmacenId { get; set; }
        public decimal Cantidad { get; set; }
        public virtual Cliente Cliente { get; set; }
        public int ClienteId { get; set; }
        public string Codigo { get; set; }
        public int? ConceptoMovimientoId { get; set; }
        public decimal Descuento { get; set; }
        /// <summary>
        /// Typed DireccionCliente but named DireccionProveedor, with no ForeignKey attribute;
        /// DireccionId further down is the only address id on the class.
        /// </summary>
        public virtual DireccionCliente DireccionProveedor { get; set; }
        public int DocumentoComercialId { get; set; }
        public string Estado { get; set; }
        public virtual EstadoOperacion EstadoOperacion { get; set; }
        public int EstadoOperacionId { get; set; }
        public DateTime FechaEmision { get; set; }
        public DateTime? FechaEntrega { get; set; }
        public virtual FormaPago FormaPago { get; set; }
        public int FormaPagoId { get; set; }
        public int ImpuestoId { get; set; }
        /// <summary>
        /// LugarEntrega holds text while LugarEntregaId holds an id; nothing in this class keeps
        /// the two in step.
        /// </summary>
        public string LugarEntrega { get; set; }
        public int LugarEntregaId { get; set; }
        public virtual Moneda Moneda { get; set; }
        public int MonedaId { get; set; }
        public decimal MontoTotal { get; set; }
        public string NumeroCotizacion { get; set; }
        public string NumeroDocReferencia { get; set; }
        public string NumeroOrdenCompra { get; set; }
        public string Observacion { get; set; }
        public virtual ICollection<OrdenCompraBienServicio> OrdenCompraBienServicio { get; set; }
        public virtual PeriodoEmpresa PeriodoEmpresa { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public virtual Personal Personal { get; set; }
        public int PersonalId { get; set; }
        public int SerieId { get; set; }
        public decimal SubTotal { get; set; }
        /// <summary>
        /// The attribute binds this navigation to the nullable TipoDocumentoId rather than to
        /// DocumentoComercialId, which is a separate non-nullable int on the same class, so the two
        /// document links can differ and this one may be absent.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("TipoDocumentoId")]
        public virtual DocumentoComercial TipoDocumento { get; set; }
        public int? TipoDocumentoId { get; set; }
        public int TipoMovimientoId { get; set; }
        /// <summary>
        /// TipoOperacion is plain text here, whereas Orden links the same name to an entity through
        /// a nullable id.
        /// </summary>
        public string TipoOperacion { get; set; }
        public decimal TotalExonerado { get; set; }
        public decimal TotalImpuesto { get; set; }
        public decimal TotalInafecto { get; set; }
        public virtual Impuesto Impuesto { get; set; }
        public DateTime FechaCreacion { get; set; }
        public int? DireccionId { get; set; }
        /// <summary>
        /// Vehicle data is held as an optional id plus free-text plate and brand, with no
        /// navigation property tying them together.
        /// </summary>
        public int? VehiculoId { get; set; }
        public string PlacaVehiculo { get; set; }
        public string MarcaVehiculo { get; set; }
        public string TrabajoRealizado { get; set; }
    }
}
