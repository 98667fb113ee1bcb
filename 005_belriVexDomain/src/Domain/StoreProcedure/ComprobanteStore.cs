/*
 * Flat payload for one commercial document: issuer and receiver as Contribuyente, payment terms as
 * FormaPagoStore entries, lines as DetalleDocumentoStore items, and header totals by category as
 * decimals.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Domain.StoreProcedure
{
    public class ComprobanteStore
    {
        public decimal DescuentoGlobal { get; set; }
        public string DocAnticipo { get; set; }
        public Contribuyente Emisor { get; set; }
        public decimal Exoneradas { get; set; }
        /// <summary>
        /// Dates and time are strings, so their format is whatever the filler writes; nothing here
        /// parses or checks them.
        /// </summary>
        public string FechaEmision { get; set; }
        public string FechaVencimiento { get; set; }
        /// <summary>
        /// FormaPago starts null while Items starts as an empty list, so code can add lines
        /// directly but must create the payment list first.
        /// </summary>
        public List<FormaPagoStore> FormaPago { get; set; }
        public string Formato { get; set; }
        public decimal Gratuitas { get; set; }
        public decimal Gravadas { get; set; }
        public string GuiaRemision { get; set; }
        public string GuiaTransporte { get; set; }
        public string HoraEmision { get; set; }
        public string IdDocumento { get; set; }
        public decimal Inafectas { get; set; }
        public List<DetalleDocumentoStore> Items { get; set; } = new List<DetalleDocumentoStore>();
        public string Moneda { get; set; }
        public string MonedaAnticipo { get; set; }
        public string MonedaTexto { get; set; }
        public decimal MontoAnticipo { get; set; }
        public decimal MontoDetraccion { get; set; }
        public decimal MontoPercepcion { get; set; }
        public string NroCotizacion { get; set; }
        public string OrdenCompra { get; set; }
        public string PlacaVehiculo { get; set; }
        public Contribuyente Receptor { get; set; }
        public string RequestId { get; set; }
        public string Simbolo { get; set; }
        public string TipoDocAnticipo { get; set; }
        public string TipoDocumento { get; set; }
        public string TipoOperacion { get; set; }
        /// <summary>
        /// The totals are stored, not summed from Items, so the filler must keep them consistent.
        /// </summary>
        public decimal TotalIgv { get; set; }
        public decimal TotalIsc { get; set; }
        public decimal TotalOtrosTributos { get; set; }
        public decimal TotalVenta { get; set; }
    }
}
