/*
 * Builds printable quotation data and lists quotation lines. ReporteCotizacion reads the detail
 * lines of one quotation and takes the header (company, client, dates, payment form and totals)
 * from the parent of the first line. It then projects each line into a DocumentoDetalleViewModel
 * with amounts rounded to two decimals. The search and listing methods forward filters to
 * ICotizacionRequerimientoBienRepository and map the entities to DTOs with AutoMapper; errors are
 * rethrown without logging.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using belriVex.Transport.Reportes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Service
{
    public class CotizacionRequerimientoBienService : IEntityServiceBase<CotizacionRequerimientoBienDTO>, ICotizacionRequerimientoBienService
    {
        private ICotizacionRequerimientoBienRepository cotizacionRequerimientoBienRepository;
        public CotizacionRequerimientoBienService(ICotizacionRequerimientoBienRepository cotizacionRequerimientoBienRepository)
        {
            this.cotizacionRequerimientoBienRepository = cotizacionRequerimientoBienRepository;
        }

        public void Create(CotizacionRequerimientoBienDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(CotizacionRequerimientoBienDTO entity)
        {
            throw new NotImplementedException();
        }

        public CotizacionRequerimientoBienDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(CotizacionRequerimientoBienDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<CotizacionRequerimientoBienDTO> entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Requires at least one detail line: First throws InvalidOperationException on an empty
        /// result, and that exception reaches the caller. Header data is read only from the first
        /// line's CotizacionRequerimiento.
        /// </summary>
        public EntidadViewModel ReporteCotizacion(int cotizacionId)
        {
            var model = new EntidadViewModel();
            try
            {
                var detail = cotizacionRequerimientoBienRepository.ReporteCotizacion(cotizacionId);
                var item = detail.First().CotizacionRequerimiento;

                // Company data is reached through PeriodoEmpresa, Sucursal and Empresa without
                // null checks, so all three must be loaded or a NullReferenceException is thrown.
                model.empresaView.RazonSocial = item.PeriodoEmpresa.Sucursal.Empresa.RazonSocial;
                model.empresaView.NumeroDocumento = item.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc;
                model.empresaView.Direccion = item.PeriodoEmpresa.Sucursal.Empresa.Direccion;
                model.empresaView.Telefono = item.PeriodoEmpresa.Sucursal.Empresa.Telefono;
                model.empresaView.LogoTipo = item.PeriodoEmpresa.Sucursal.Empresa.Logo;

                model.Codigo = item.Codigo;
                // Dates become day/month/year text. FechaEntrega is nullable, so a missing
                // delivery date leaves FechaVencimiento null, while FormaPago must be present.
                model.FechaEmision = item.FechaEmision.ToString("dd/MM/yyyy");
                model.FechaVencimiento = item.FechaEntrega?.ToString("dd/MM/yyyy");
                model.FormaPago = item.FormaPago.Nombre;

                // The client is optional: each client field becomes null when Cliente is missing,
                // and the address is taken from NombreVia.
                model.clienteView.RazonSocial = item.Cliente?.RazonSocial;
                model.clienteView.NumeroDocumento = item.Cliente?.NumeroDocumento;
                model.clienteView.Direccion = item.Cliente?.NombreVia;

                // Totals are copied from the header, not summed from the lines. The amount in
                // words is produced from MontoTotal by Conversion.Enletras.
                model.SubTotal = item.SubTotal;
                model.Descuento = item.Descuento;
                model.MontoImpuesto = item.TotalImpuesto;
                model.MontoTotal = item.MontoTotal;
                model.TotalTexto = Conversion.Enletras(model.MontoTotal);
                // The line SubTotal is recomputed as Cantidad times ValorUnitario and then
                // rounded. For example, 3 × 1.255 = 3.765 becomes 3.76 under decimal.Round's
                // default round-half-to-even. The other amounts are copied and rounded;
                // BienServicio must be loaded, but a missing UnidadMedida gives a null
                // abbreviation.
                model.listItem = detail.Select(x => new DocumentoDetalleViewModel
                {
                    Codigo = x.BienServicio.Codigo,
                    Descripcion = x.BienServicio.Descripcion,
                    UnidadMedida = x.BienServicio.UnidadMedida?.Abreaviatura,
                    Cantidad = decimal.Round(x.Cantidad, 2),
                    ValorUnitario = decimal.Round(x.ValorUnitario, 2),
                    Importe = decimal.Round(x.ImporteTotal, 2),
                    SubTotal = decimal.Round(x.Cantidad * x.ValorUnitario, 2),
                    ValorDescuento = decimal.Round(x.ValorDescuento, 2),
                    ImporteDescuento = decimal.Round(x.ImporteDescuento, 2)
                }).ToList();

                return model;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public CotizacionRequerimientoBienDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        public List<CotizacionRequerimientoBienDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Delegates with pageCount 0; what 0 means is decided by the repository.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<CotizacionRequerimientoBienDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return Mapper.Map<List<CotizacionRequerimientoBien>, List<CotizacionRequerimientoBienDTO>>(cotizacionRequerimientoBienRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<CotizacionRequerimientoBienDTO> ListarCotizacionBien(Dictionary<string, Object> parametersList)
        {
            try
            {
                // Forwards the filter dictionary unchanged and returns the mapped quotation lines
                // as a list.
                return Mapper.Map<IEnumerable<CotizacionRequerimientoBien>, IEnumerable<CotizacionRequerimientoBienDTO>>(cotizacionRequerimientoBienRepository.ListarCotizacionBien(parametersList)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update(CotizacionRequerimientoBienDTO entity)
        {
            throw new NotImplementedException();
        }
    }
}
