/*
 * Payload for a transport document: sender and recipient as Contribuyente, start and arrival as
 * Direccion, one related document, transport details and the goods as DetalleGuia lines. Dates,
 * times and codes are strings, and PesoBrutoTotal is stored rather than summed from the lines.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class GuiaRemisionStore
    {
        /// <summary>
        /// BienesATransportar starts as an empty list so lines can be added directly, while the
        /// nested objects start null and must be created before their fields are set.
        /// </summary>
        public List<DetalleGuia> BienesATransportar { get; set; } = new List<DetalleGuia>();
        public string CodigoMotivoTraslado { get; set; }
        public string CodigoPuerto { get; set; }
        public string DescripcionMotivo { get; set; }
        public Contribuyente Destinatario { get; set; }
        public Direccion DireccionLlegada { get; set; }
        public Direccion DireccionPartida { get; set; }
        public DocumentoRelacionado DocumentoRelacionado { get; set; }
        public string FechaEmision { get; set; }
        public string FechaInicioTraslado { get; set; }
        public string Formato { get; set; }
        public string Glosa { get; set; }
        public string HoraEmision { get; set; }
        public string IdDocumento { get; set; }
        public string ModalidadTraslado { get; set; }
        public string NroDocumentoConductor { get; set; }
        public string NroPlacaVehiculo { get; set; }
        public string NumeroContenedor { get; set; }
        public string NumeroDocumento { get; set; }
        public string PaginaWeb { get; set; }
        public decimal PesoBrutoTotal { get; set; }
        public string RazonSocialTransportista { get; set; }
        public Contribuyente Remitente { get; set; }
        public string RequestId { get; set; }
        public string RucTransportista { get; set; }
        public string ShipmentId { get; set; }
        public string TipoDocumento { get; set; }
        /// <summary>
        /// Transbordo is a plain bool, so it is false unless set.
        /// </summary>
        public bool Transbordo { get; set; }
    }
}
