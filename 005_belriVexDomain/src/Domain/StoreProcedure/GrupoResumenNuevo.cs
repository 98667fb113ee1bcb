/*
 * One document row for a summary grouping: ids, series, currency, receiver and related-document
 * codes as text, plus amounts by category and tax totals as decimals.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class GrupoResumenNuevo
    {
        public int CodigoEstadoItem { get; set; }
        public string DocumentoRelacionado { get; set; }
        public decimal Exoneradas { get; set; }
        public decimal Exportacion { get; set; }
        public decimal Gratuitas { get; set; }
        public decimal Gravadas { get; set; }
        public int Id { get; set; }
        public string IdDocumento { get; set; }
        public decimal Inafectas { get; set; }
        public string Moneda { get; set; }
        public string NroDocumentoReceptor { get; set; }
        public string Serie { get; set; }
        public string TipoDocumento { get; set; }
        public string TipoDocumentoReceptor { get; set; }
        public string TipoDocumentoRelacionado { get; set; }
        /// <summary>
        /// These totals are stored per row; nothing here sums them or checks them against
        /// TotalVenta.
        /// </summary>
        public decimal TotalDescuentos { get; set; }
        public decimal TotalIgv { get; set; }
        public decimal TotalIsc { get; set; }
        public decimal TotalOtrosImpuestos { get; set; }
        public decimal TotalVenta { get; set; }
    }
}
