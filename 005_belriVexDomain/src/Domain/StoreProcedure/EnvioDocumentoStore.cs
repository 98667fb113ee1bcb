/*
 * Flat listing row for a sending record: document, client, warehouse and payment names as text,
 * with numbers, a state letter and a RequestId. OrdenId is nullable, so a row need not tie to an
 * Orden.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class EnvioDocumentoStore
    {
        public string Almacen { get; set; }
        public string Cliente { get; set; }
        public string Codigo { get; set; }
        public string CodigoFormaPago { get; set; }
        public string Descripcion { get; set; }
        public string Documento { get; set; }
        public int EnvioDocumentoId { get; set; }
        public string EstadoLetra { get; set; }
        public DateTime FechaEmision { get; set; }
        /// <summary>
        /// FechaEnvio is nullable while FechaEmision is not, so a row may lack a send date but
        /// always has an issue date, DateTime.MinValue when unset.
        /// </summary>
        public DateTime? FechaEnvio { get; set; }
        public string FormaPago { get; set; }
        public string NumeroDocumento { get; set; }
        public int? OrdenId { get; set; }
        public string RequestId { get; set; }
    }
}
