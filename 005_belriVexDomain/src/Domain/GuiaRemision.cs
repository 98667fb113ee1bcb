/*
 * Transfer document header. It ties a client, company, period, warehouse, transfer concept,
 * modality and driver to the goods in GuiaRemisionBien. It also records departure and arrival
 * data, transport details, weight and totals. Its EnvioDocumento collection holds the sending
 * records for this guide. Required links are plain int ids, while OrdenId, OrdenCompraId,
 * VehiculoId and PersonalId are int?, so a guide can exist without them.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class GuiaRemision
    {
        public int GuiaRemisionId { get; set; }
        public bool AfectoStock { get; set; }
        public int AlmacenId { get; set; }
        public string BienesATransportar { get; set; }
        public virtual Cliente Cliente { get; set; }
        public int ClienteId { get; set; }
        public string Codigo { get; set; }
        public string CodigoMotivoTraslado { get; set; }
        public string CodigoPuerto { get; set; }
        public virtual ConceptoTraslado ConceptoTraslado { get; set; }
        public int ConceptoTrasladoId { get; set; }
        public virtual Conductor Conductor { get; set; }
        public int ConductorId { get; set; }
        public string Correo { get; set; }
        public string DescripcionMotivo { get; set; }
        public decimal Descuento { get; set; }
        public string Destinatario { get; set; }
        public string DireccionLlegada { get; set; }
        public string DireccionPartida { get; set; }
        /// <summary>
        /// Two navigations share the Distrito type, so each names its own key property. Without
        /// these attributes, the mapping could not tell DistritoId from DistritoDestId.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("DistritoId")]
        public virtual Distrito Distrito { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("DistritoDestId")]
        public virtual Distrito DistritoDest { get; set; }
        /// <summary>
        /// Required like DistritoId, so both must name an existing Distrito.
        /// </summary>
        public int DistritoDestId { get; set; }
        public int DistritoId { get; set; }
        public int DocumentoComercialId { get; set; }
        public string DocumentoRelacionado { get; set; }
        public virtual Empresa Empresa { get; set; }
        public int EmpresaId { get; set; }
        public virtual ICollection<EnvioDocumento> EnvioDocumento { get; set; }
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// Non-nullable, unlike FechaInicioTraslado and FechaPartida, so a guide always carries
        /// this date, which is DateTime.MinValue if never set.
        /// </summary>
        public DateTime FechaEntrega { get; set; }
        public DateTime? FechaInicioTraslado { get; set; }
        public DateTime? FechaPartida { get; set; }
        public string Glosa { get; set; }
        public virtual ICollection<GuiaRemisionBien> GuiaRemisionBien { get; set; }
        public string IdDocumento { get; set; }
        public string LugarLlegada { get; set; }
        public string LugarPartida { get; set; }
        public virtual ModalidadTraslado ModalidadTraslado { get; set; }
        public int ModalidadTrasladoId { get; set; }
        /// <summary>
        /// Stored total. Nothing here sums the GuiaRemisionBien ImporteTotal values into it, so the
        /// code that saves the guide must keep them aligned.
        /// </summary>
        public decimal MontoTotal { get; set; }
        public string NroDocumento { get; set; }
        public string NroDocumentoConductor { get; set; }
        public int NroPallets { get; set; }
        public string NroPlacaVehiculo { get; set; }
        public string NumeroContenedor { get; set; }
        public string NumeroPlaca { get; set; }
        public string Observacion { get; set; }
        public virtual OrdenCompra OrdenCompra { get; set; }
        public int? OrdenId { get; set; }
        public virtual PeriodoEmpresa PeriodoEmpresa { get; set; }
        public int PeriodoEmpresaId { get; set; }
        public virtual Personal Personal { get; set; }
        /// <summary>
        /// A decimal, so a weight such as 12.5 keeps its fraction exactly.
        /// </summary>
        public decimal PesoBrutoTotal { get; set; }
        public string RazonSocialTransportista { get; set; }
        public string Remitente { get; set; }
        public string RucTransportista { get; set; }
        public string ShipmentId { get; set; }
        public decimal SubTotal { get; set; }
        public string TipoDocumento { get; set; }
        public int TipoMovimientoId { get; set; }
        public decimal TotalImpuesto { get; set; }
        public bool Transbordo { get; set; }
        public virtual Vehiculo Vehiculo { get; set; }
        public DateTime FechaCreacion { get; set; }
        public int? PersonalId { get; set; }
        public virtual Orden Orden { get; set; }
        public int? VehiculoId { get; set; }
        public int? OrdenCompraId { get; set; }
    }
}
