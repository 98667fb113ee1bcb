/*
 * Tracks the sending of one document. It can point at an Orden, a GuiaRemision or a VentaSaldoId,
 * all nullable. It records the send status, retry count, request id, and the UrlXml, UrlPdf and
 * UrlCdr results.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain
{
    public class EnvioDocumento
    {
        public int EnvioDocumentoId { get; set; }
        public int? AlmacenId { get; set; }
        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public virtual DocumentoComercial DocumentoComercial { get; set; }
        public int? DocumentoComercialId { get; set; }
        public string EstadoEnvio { get; set; }
        public DateTime FechaCreacion { get; set; }
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// Null until a send time is recorded, unlike FechaCreacion and FechaEmision, which always
        /// hold a value.
        /// </summary>
        public DateTime? FechaEnvio { get; set; }
        public DateTime? FechaModificacion { get; set; }
        public int? GuiaRemisionId { get; set; }
        public virtual Orden Orden { get; set; }
        public int? OrdenId { get; set; }
        /// <summary>
        /// Non-nullable counter, so a fresh instance starts at 0.
        /// </summary>
        public int Reintento { get; set; }
        public string RequestId { get; set; }
        public string UrlCdr { get; set; }
        public string UrlPdf { get; set; }
        public string UrlXml { get; set; }
        public int? VentaSaldoId { get; set; }
        public virtual GuiaRemision GuiaRemision { get; set; }
        public virtual Almacen Almacen { get; set; }
    }
}
