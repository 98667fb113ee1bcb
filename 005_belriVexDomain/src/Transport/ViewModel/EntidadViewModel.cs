/*
 * Flattens one commercial document into printable fields: header dates and numbers, sale and
 * transport data side by side, totals, the amount written in TotalTexto, the client and company
 * blocks, and the lines in listItem. Amounts such as SubTotal, MontoImpuesto and MontoTotal are
 * stored values that the filler must keep consistent with the lines.
 */
using System;
using System.Collections.Generic;

namespace belriVex.Transport.ViewModel
{
    public class EntidadViewModel
    {
        public string Codigo { get; set; }
        public decimal Descuento { get; set; }
        public decimal DescuentoGlobal { get; set; }
        public string DireccionTransportista { get; set; }
        public decimal Exoneradas { get; set; }
        /// <summary>
        /// FechaEmision, FechaPartida and FechaVencimiento are strings, so callers must format the
        /// dates before filling them in.
        /// </summary>
        public string FechaEmision { get; set; }
        public string FechaPartida { get; set; }
        public string FechaVencimiento { get; set; }
        public string FormaPago { get; set; }
        public string GuiaRemision { get; set; }
        public string IdDocumento { get; set; }
        public decimal Inafectas { get; set; }
        /// <summary>
        /// The logo is held as raw bytes, separate from the LogoTipo string inside each
        /// ClienteViewModel block.
        /// </summary>
        public byte[] LogoImg { get; set; }
        public string LugarLlegaga { get; set; }
        public string LugarPartida { get; set; }
        public string MarcaPlacaVehiculo { get; set; }
        public string Moneda { get; set; }
        public decimal MontoImpuesto { get; set; }
        public decimal MontoTotal { get; set; }
        public string MotivoTraslado { get; set; }
        public string NroDocumento { get; set; }
        public string NroPlacaVehiculo { get; set; }
        public string NumeroCotizacion { get; set; }
        public string NumeroLicencia { get; set; }
        public string OrdenCompra { get; set; }
        public string RazonSocialTransportista { get; set; }
        public string RucTransportista { get; set; }
        public string Simbolo { get; set; }
        public decimal SubTotal { get; set; }
        public string TipoDocumento { get; set; }
        public decimal TotalGratuitas { get; set; }
        public string TotalTexto { get; set; }
        /// <summary>
        /// Both party blocks start as empty instances, so their properties can be set directly.
        /// listItem has no initializer and stays null until it is assigned.
        /// </summary>
        public ClienteViewModel clienteView { get; set; } = new ClienteViewModel();
        public ClienteViewModel empresaView { get; set; } = new ClienteViewModel();
        public List<belriVex.Transport.Reportes.DocumentoDetalleViewModel> listItem { get; set; }
    }
}
