/*
 * Lists and deletes order items, and turns an order's items into the printable EntidadViewModel.
 * Each Reporte method asks the repository for a document's items and passes them to Documento.
 * Documento reads the order from the first item, copies company, customer, currency and dates,
 * rounds the totals, spells the total out in words and builds one detail line per item. A company
 * logo is downloaded through IAwsAzureService only when the company record names one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using belriVex.Transport.Reportes;
using belriVex.Transport.ViewModel;

namespace belriVex.Service
{
    /// <summary>
    /// Items of the sales documents over OrdenItemRepository, and the printable document
    /// (EntidadViewModel) that ReportSharp renders.
    /// </summary>
    public class OrdenItemService : EntityService<OrdenItemDTO, OrdenItem>, IOrdenItemService
    {
        /// <summary>
        /// Typed as the concrete OrdenItemRepository because ListarOrdenItem, DeleteItem and the
        /// Reporte queries are called on it; the same instance also serves as the base repository.
        /// </summary>
        private readonly OrdenItemRepository ordenItemRepository;
        private readonly IAwsAzureService awsAzureService;

        public OrdenItemService(OrdenItemRepository ordenItemRepository, IAwsAzureService awsAzureService) : base(ordenItemRepository)
        {
            this.ordenItemRepository = ordenItemRepository;
            this.awsAzureService = awsAzureService;
        }

        public IEnumerable<OrdenItemDTO> ListarOrdenItem(Dictionary<string, object> parameters)
        {
            return Mapper.Map<IEnumerable<OrdenItem>, List<OrdenItemDTO>>(ordenItemRepository.ListarOrdenItem(parameters));
        }

        public OrdenItemDTO DeleteItem(int ordenItemId)
        {
            // Maps whatever OrdenItem the repository returns for the deleted id.
            return Mapper.Map<OrdenItemDTO>(ordenItemRepository.DeleteItem(ordenItemId));
        }

        public EntidadViewModel ReporteFactura(int ordenId) => Documento(ordenItemRepository.ReporteFactura(ordenId));

        public EntidadViewModel ReporteBoleta(int ordenId) => Documento(ordenItemRepository.ReporteFactura(ordenId));

        public EntidadViewModel ReporteNotaVenta(int ordenId) => Documento(ordenItemRepository.ReporteNotaVenta(ordenId));

        public EntidadViewModel ReporteNotaCredito(int ordenId) => Documento(ordenItemRepository.ReporteNotaCredito(ordenId));

        /// <summary>
        /// Header from the items' order (company, customer, currency, totals, amount in words) and
        /// one detail line per item. The company logo comes from storage when the company has one.
        /// </summary>
        private EntidadViewModel Documento(IEnumerable<OrdenItem> items)
        {
            var lista = items.ToList();
            // The order comes from the first item only. An empty list, or a first item without
            // Orden, gives null and stops the report.
            var orden = lista.Select(x => x.Orden).FirstOrDefault();
            if (orden == null)
            {
                throw new ApplicationException("El comprobante no tiene detalle.");
            }
            // The null-conditional chain means a missing period, branch or company leaves the
            // company block and logo unset instead of throwing.
            var empresa = orden.PeriodoEmpresa?.Sucursal?.Empresa;
            var cliente = orden.Cliente;
            var documento = new EntidadViewModel();
            if (empresa != null)
            {
                documento.empresaView.RazonSocial = empresa.RazonSocial;
                documento.empresaView.NumeroDocumento = empresa.NumeroRuc;
                documento.empresaView.Direccion = empresa.Direccion;
                documento.empresaView.Telefono = empresa.Telefono;
                documento.empresaView.LogoTipo = empresa.Logo;
                documento.empresaView.WebSite = empresa.PaginaWeb;
                documento.empresaView.Correo = empresa.Correo;
                if (!string.IsNullOrEmpty(empresa.Logo))
                {
                    // The logo is looked up by the company's NumeroRuc, the RutasDocumento.LOGO
                    // path and the stored file name.
                    documento.LogoImg = awsAzureService.AmazonS3Download(new AwsFileUpload { NroDocumento = empresa.NumeroRuc, Ruta = RutasDocumento.LOGO, Filename = empresa.Logo });
                }
            }
            documento.IdDocumento = orden.Codigo;
            documento.Codigo = orden.Codigo;
            documento.TipoDocumento = orden.DocumentoComercial?.Nombre;
            documento.FechaEmision = orden.FechaEmision.ToString("dd/MM/yyyy");
            // Both dates print as day/month/year, and the due date is taken from FechaEntrega.
            documento.FechaVencimiento = orden.FechaEntrega.ToString("dd/MM/yyyy");
            documento.FormaPago = orden.FormaPago?.Nombre;
            documento.Moneda = orden.Moneda?.Nombre;
            documento.Simbolo = orden.Moneda?.Simbolo;
            documento.OrdenCompra = orden.NumeroOrdenCompra;
            documento.NumeroCotizacion = orden.NumeroCotizacion;
            // Uses RazonSocial when present. Otherwise it joins the names and surnames, and Trim
            // drops the spaces left by missing parts, so a customer with only Nombres gets just
            // that text.
            documento.clienteView.RazonSocial = cliente == null ? string.Empty
                : !string.IsNullOrEmpty(cliente.RazonSocial) ? cliente.RazonSocial : (cliente.Nombres + " " + cliente.ApellidoPaterno + " " + cliente.ApellidoMaterno).Trim();
            documento.clienteView.NumeroDocumento = cliente?.NumeroDocumento;
            // Prefers the first address flagged Fiscal "1". Without one, or with no address list,
            // it falls back to the customer's NombreVia.
            documento.clienteView.Direccion = cliente?.Direccion?.Where(a => a.Fiscal == "1").Select(a => a.NombreDireccion).FirstOrDefault() ?? cliente?.NombreVia;
            // Header amounts round half away from zero, so 10.125 becomes 10.13.
            documento.SubTotal = Decimal.Round(orden.SubTotal, 2, MidpointRounding.AwayFromZero);
            documento.Descuento = Decimal.Round(orden.Descuento, 2, MidpointRounding.AwayFromZero);
            documento.Exoneradas = Decimal.Round(orden.TotalExonerado, 2, MidpointRounding.AwayFromZero);
            documento.Inafectas = Decimal.Round(orden.TotalInafecto, 2, MidpointRounding.AwayFromZero);
            documento.MontoImpuesto = Decimal.Round(orden.TotalImpuesto, 2, MidpointRounding.AwayFromZero);
            documento.MontoTotal = Decimal.Round(orden.TotalPedido, 2, MidpointRounding.AwayFromZero);
            // The total is spelled out from the rounded amount, so the words match the printed
            // figure.
            documento.TotalTexto = Conversion.Enletras(documento.MontoTotal);
            // Detail amounts use Decimal.Round's default rounding to even, so 10.125 becomes 10.12
            // here. The description falls back to the product's own when the item has none.
            documento.listItem = lista.Select(x => new DocumentoDetalleViewModel
            {
                Codigo = x.BienServicio?.Codigo,
                Descripcion = !string.IsNullOrEmpty(x.Descripcion) ? x.Descripcion : x.BienServicio?.Descripcion,
                UnidadMedida = x.BienServicio?.UnidadMedida?.Abreaviatura,
                Cantidad = Decimal.Round(x.Cantidad, 2),
                ValorUnitario = Decimal.Round(x.ValorUnitario, 2),
                Importe = Decimal.Round(x.ImporteTotal, 2),
                ImporteTotal = Decimal.Round(x.ImporteTotal, 2),
                ValorDescuento = Decimal.Round(x.ValorDescuento, 2),
                ImporteDescuento = Decimal.Round(x.ImporteDescuento, 2)
            }).ToList();
            return documento;
        }
    }
}
