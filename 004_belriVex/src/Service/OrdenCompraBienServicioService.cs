/*
 * Turns purchase-order line items from the injected repository into DTOs and into a printable
 * report model, and the repository is the only state held. ListarOrdenCompra maps the listed
 * entities and then copies each client's fiscal address into the matching DTO. ReporteOrdenCompra
 * reads the order header from the first returned line, rounds its totals, spells out the total in
 * words and projects every line into a detail row. The paged SearchFor reaches the repository's
 * generic search through an interface cast. The create, update, delete, get-by-id, insert and
 * single-result search members throw NotImplementedException.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Transport.Reportes;
using belriVex.Transport.ViewModel;
using System.Data;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using System.Web;
using NPOI.SS.UserModel;

namespace belriVex.Service
{
    public class OrdenCompraBienServicioService : IEntityServiceBase<OrdenCompraBienServicioDTO>, IOrdenCompraBienServicioService
    {
        private IOrdenCompraBienServicioRepository ordenCompraBienServicioRepository;

        public OrdenCompraBienServicioService(IOrdenCompraBienServicioRepository ordenCompraBienServicioRepository)
        {
            this.ordenCompraBienServicioRepository = ordenCompraBienServicioRepository;
        }

        public void Create(OrdenCompraBienServicioDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(OrdenCompraBienServicioDTO entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Asks the repository to delete by id and maps the entity it returns into a DTO; any
        /// exception is rethrown to the caller.
        /// </summary>
        public OrdenCompraBienServicioDTO DeleteItem(int id)
        {
            try
            {
                return Mapper.Map<OrdenCompraBienServicioDTO>(ordenCompraBienServicioRepository.DeleteItem(id));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public OrdenCompraBienServicioDTO GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(OrdenCompraBienServicioDTO entity)
        {
            throw new NotImplementedException();
        }

        public void Insert(List<OrdenCompraBienServicioDTO> entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The filter dictionary goes to the repository unchanged; the fiscal-address step below
        /// runs only after AutoMapper has built the DTOs.
        /// </summary>
        public IEnumerable<OrdenCompraBienServicioDTO> ListarOrdenCompra(Dictionary<string, object> parameters)
        {
            try
            {
                var ordencomprabienservicio = ordenCompraBienServicioRepository.ListarOrdenCompra(parameters);
                var res = Mapper.Map<IEnumerable<OrdenCompraBienServicioDTO>>(ordencomprabienservicio);
                // Each mapped order is paired with its own source entity by position.
                var fuentes = ordencomprabienservicio.ToList();
                var destinos = res.ToList();
                for (int i = 0; i < destinos.Count && i < fuentes.Count; i++)
                {
                    var d = destinos[i];
                    var a = fuentes[i];
                    // Only an address with Fiscal equal to "1" is used, and the first one in
                    // sequence order wins. For example, addresses [("0", "Av A"), ("1", "Jr B")]
                    // set NombreVia to "Jr B". With no fiscal address, NombreVia keeps the value
                    // AutoMapper gave it.
                    if (a.OrdenCompra.Cliente.Direccion.Count() > 0)
                    {
                        if (a.OrdenCompra.Cliente.Direccion.Any(c => c.Fiscal == "1"))
                        {
                            d.OrdenCompraDTO.ClienteDTO.NombreVia = a.OrdenCompra.Cliente.Direccion.Where(x => x.Fiscal == "1")?.FirstOrDefault()?.NombreDireccion;
                        }
                    }
                }

                // The patched list is returned rather than res, so the NombreVia values set above
                // go back to the caller.
                return destinos;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Every header field is read from the first line's OrdenCompra, which assumes that all
        /// lines share the same order. First throws InvalidOperationException when the repository
        /// returns no lines, and the catch rethrows it.
        /// </summary>
        public EntidadViewModel ReporteOrdenCompra(int ordenCompraId)
        {
            EntidadViewModel response = new EntidadViewModel();
            try
            {
                var ordencomprabienservicio = ordenCompraBienServicioRepository.ReporteOrdenCompra(ordenCompraId);

                var ordenCompra = ordencomprabienservicio.First().OrdenCompra;
                response.empresaView.RazonSocial = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.RazonSocial;
                response.empresaView.NumeroDocumento = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc;
                response.empresaView.Direccion = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.Direccion;
                response.empresaView.Telefono = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.Telefono;
                response.empresaView.LogoTipo = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.Logo;
                response.Codigo = ordenCompra.Codigo;
                // Dates use the dd/MM/yyyy format. FechaVencimiento comes from the nullable
                // FechaEntrega, so it is null when the order has no delivery date.
                response.FechaEmision = ordenCompra.FechaEmision.ToString("dd/MM/yyyy");
                response.FechaVencimiento = ordenCompra.FechaEntrega?.ToString("dd/MM/yyyy");
                response.FormaPago = ordenCompra.FormaPago.Nombre;
                response.clienteView.RazonSocial = ordenCompra.Cliente?.RazonSocial;
                response.clienteView.NumeroDocumento = ordenCompra.Cliente?.NumeroDocumento;
                response.clienteView.Direccion = ordenCompra.Cliente?.NombreVia;
                // Header amounts are rounded half away from zero, so 10.125 becomes 10.13.
                // MontoTotal is rounded before Enletras converts it, so the total in words matches
                // the printed figure.
                response.SubTotal = Decimal.Round(ordenCompra.SubTotal, 2, MidpointRounding.AwayFromZero);
                response.Descuento = Decimal.Round(ordenCompra.Descuento, 2, MidpointRounding.AwayFromZero);
                response.MontoImpuesto = Decimal.Round(ordenCompra.TotalImpuesto, 2, MidpointRounding.AwayFromZero);
                response.MontoTotal = Decimal.Round(ordenCompra.MontoTotal, 2, MidpointRounding.AwayFromZero);
                response.TotalTexto = Conversion.Enletras(response.MontoTotal);
                // Decimal.Round without a mode rounds half to even, unlike the header, so 2.345
                // becomes 2.34. SubTotal is recomputed as Cantidad times ValorUnitario before
                // rounding, so 3 × 1.335 = 4.005 gives 4.00. A line's own Descripcion is used
                // unless it equals string.Empty; a null Descripcion is kept.
                response.listItem = ordencomprabienservicio.Select(x => new DocumentoDetalleViewModel
                {
                    Codigo = x.BienServicio.Codigo,
                    Descripcion = x.Descripcion != string.Empty ? x.Descripcion : x.BienServicio.Descripcion,
                    UnidadMedida = x.BienServicio.UnidadMedida?.Abreaviatura,
                    Cantidad = Decimal.Round(x.Cantidad, 2),
                    ValorUnitario = Decimal.Round(x.ValorUnitario, 2),
                    Importe = Decimal.Round(x.ImporteTotal, 2),
                    SubTotal = Decimal.Round(x.Cantidad * x.ValorUnitario, 2),
                    ValorDescuento = Decimal.Round(x.ValorDescuento, 2),
                    ImporteDescuento = Decimal.Round(x.ImporteDescuento, 2)
                }).ToList();
                // Fills an upload descriptor for the company logo. Filename takes only the
                // file-name part of LogoTipo, ContentType is looked up from that path's extension,
                // and Ruta is set to the logo folder constant.
                AwsFileUpload aw = new AwsFileUpload();
                aw.Filename = Path.GetFileName(response.empresaView.LogoTipo);
                // NroDocumento and ContentType stay null when the company's NumeroRuc or Logo
                // is not set.
                aw.NroDocumento = response.empresaView.NumeroDocumento?.Trim();
                aw.ContentType = response.empresaView.LogoTipo != null ? MimeMapping.GetMimeMapping(response.empresaView.LogoTipo) : null;
                aw.Ruta = RutasDocumento.LOGO;

                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public OrdenCompraBienServicioDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Forwards to the paged overload with pageCount set to 0.
        /// </summary>
        public List<OrdenCompraBienServicioDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            return SearchFor(parametersList, 0, orderBy);
        }

        /// <summary>
        /// The cast to IRepositoryBase&lt;OrdenCompraBienServicio&gt; exposes the generic SearchFor
        /// and throws InvalidCastException if the injected repository does not implement it. The
        /// mapped results are copied into a List.
        /// </summary>
        public List<OrdenCompraBienServicioDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return Mapper.Map<IEnumerable<OrdenCompraBienServicioDTO>>(((IRepositoryBase<OrdenCompraBienServicio>)ordenCompraBienServicioRepository).SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update(OrdenCompraBienServicioDTO entity)
        {
            throw new NotImplementedException();
        }
    }


}
