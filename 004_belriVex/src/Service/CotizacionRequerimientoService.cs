/*
 * Reads and writes quotations and their items, converting between domain objects and DTOs with
 * AutoMapper's static Mapper, so a mapping configuration must be registered before any call.
 * InsertarCotizacion maps a DTO and its item list, asks the correlative repository for the next
 * code, and saves the whole quotation inside one transaction scope. ActualizarCotizacion maps the
 * same way but saves with no new code and no scope. ReporteCotizacion loads a quotation's item
 * rows and takes the header from the first row. It downloads the company logo through the storage
 * service and flattens company, client, totals and items into a print view model. The generic CRUD
 * members throw NotSupportedException, so the named quotation methods carry the real operations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using System.Web.Configuration;
using System.Transactions;
using System.Threading.Tasks;
using belriVex.Transport.Reportes;

namespace belriVex.Service
{
    public class CotizacionRequerimientoService : ICotizacionRequerimientoService
    {

        private ICotizacionRequerimientoRepository cotizacionRequerimientoRepository;
        /// <summary>
        /// Used only by ListarCotizacionBien; quotation headers go through
        /// cotizacionRequerimientoRepository instead.
        /// </summary>
        private ICotizacionRequerimientoBienRepository requerimientoBienRepository;
        /// <summary>
        /// Used only by InsertarCotizacion to draw the next quotation code.
        /// </summary>
        private IPeriodoCorrelativoRepository periodoCorrelativoRepository;
        /// <summary>
        /// Used only by ReporteCotizacion, to download the company logo bytes.
        /// </summary>
        private IAwsAzureService _awsAzureService;
        public CotizacionRequerimientoService(ICotizacionRequerimientoRepository cotizacionRequerimientoRepository, IPeriodoCorrelativoRepository periodoCorrelativoRepository,
            ICotizacionRequerimientoBienRepository requerimientoBienRepository, IAwsAzureService awsAzureService)
        {
            this.cotizacionRequerimientoRepository = cotizacionRequerimientoRepository;
            this.periodoCorrelativoRepository = periodoCorrelativoRepository;
            this.requerimientoBienRepository = requerimientoBienRepository;
            this._awsAzureService = awsAzureService;
        }

        public void Create(CotizacionRequerimientoDTO entity) { throw new NotSupportedException(); }

        public void Delete(CotizacionRequerimientoDTO entity) { throw new NotSupportedException(); }

        public CotizacionRequerimientoDTO GetById(int id) { throw new NotSupportedException(); }

        public void Insert(CotizacionRequerimientoDTO entity) { throw new NotSupportedException(); }

        public void Insert(List<CotizacionRequerimientoDTO> entity) { throw new NotSupportedException(); }

        public IEnumerable<CotizacionRequerimientoDTO> ListarCotizacion(Dictionary<string, object> parameters)
        {

            try
            {
                List<CotizacionRequerimientoDTO> lista = new List<CotizacionRequerimientoDTO>();
                // Each repository row is mapped, and then its Cliente value is overwritten with a
                // display label, so whatever the mapping put in Cliente is discarded.
                foreach (var _item in cotizacionRequerimientoRepository.ListarCotizacion(parameters))
                {
                    var row = AutoMapper.Mapper.Map<CotizacionRequerimientoDTO>(_item);
                    // With no RazonSocial the label is the document number plus the three name
                    // parts, e.g. document 20 with names A, B, C gives "20 A B C". Otherwise it is
                    // the document number and RazonSocial. The ?. chain turns a missing Cliente
                    // into empty pieces, leaving a label of only spaces instead of an exception.
                    row.Cliente = string.IsNullOrEmpty(_item?.Cliente?.RazonSocial) ? $"{_item?.Cliente?.NumeroDocumento} {_item?.Cliente?.Nombres} {_item?.Cliente?.ApellidoPaterno} {_item?.Cliente?.ApellidoMaterno}" :
                        $"{_item?.Cliente?.NumeroDocumento} {_item?.Cliente?.RazonSocial}";
                    lista.Add(row);
                }

                return lista.ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public CotizacionRequerimientoDTO CotizacionGetById(int id)
        {

            try
            {
                var item = cotizacionRequerimientoRepository.CotizacionGetById(id);
                return AutoMapper.Mapper.Map<CotizacionRequerimientoDTO>(item);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public CotizacionRequerimientoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotSupportedException();
        }

        public List<CotizacionRequerimientoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            // Passes pageCount 0 to the paged overload; the repository decides how 0 is treated.
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<CotizacionRequerimientoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return AutoMapper.Mapper.Map<List<CotizacionRequerimiento>, List<CotizacionRequerimientoDTO>>(cotizacionRequerimientoRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public void Update(CotizacionRequerimientoDTO entity) { throw new NotSupportedException(); }


        public async Task InsertarCotizacion(CotizacionRequerimientoDTO cotizacionRequerimientoDTO)
        {
            try
            {

                using (TransactionScope scope = new TransactionScope(FlujoTransaccion.Asincrono))
                {
                    // These values choose the correlative series the next code comes from: a fixed
                    // table key plus the quotation's warehouse, company period, commercial
                    // document and branch.
                    Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "tabla", "0012" },                    
                    { "almacenId" ,cotizacionRequerimientoDTO.AlmacenId},
                    { "periodoEmpresaId" ,cotizacionRequerimientoDTO.PeriodoEmpresaId},
                    { "documentoComercialId" ,cotizacionRequerimientoDTO.DocumentoComercialId},
                    {"sucursalId",cotizacionRequerimientoDTO.SucursalId }
                };

                    var model = AutoMapper.Mapper.Map<CotizacionRequerimiento>(cotizacionRequerimientoDTO);
                    // The code is drawn before saving and inside the same scope as the insert, so
                    // both belong to one transaction, and an exception before Complete leaves that
                    // transaction uncommitted.
                    model.Codigo = periodoCorrelativoRepository.OperacionFolio(parameters);
                    // The item list is mapped explicitly and assigned, replacing whatever the
                    // top-level mapping set for CotizacionRequerimientoBien.
                    model.CotizacionRequerimientoBien = AutoMapper.Mapper.Map<List<CotizacionRequerimientoBienDTO>, List<CotizacionRequerimientoBien>>(cotizacionRequerimientoDTO.CotizacionReqItemList);
                    await cotizacionRequerimientoRepository.InsertarCotizacion(model);

                    // Reached only after the awaited insert finishes without throwing; disposing
                    // the scope without Complete rolls back the work enlisted in it.
                    scope.Complete();
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public async Task ActualizarCotizacion(CotizacionRequerimientoDTO cotizacionRequerimientoDTO)
        {
            try
            {
                // Unlike InsertarCotizacion, no folio is requested, so the Codigo sent by the
                // caller is kept as mapped.
                var model = AutoMapper.Mapper.Map<CotizacionRequerimiento>(cotizacionRequerimientoDTO);
                model.CotizacionRequerimientoBien = AutoMapper.Mapper.Map<List<CotizacionRequerimientoBienDTO>, List<CotizacionRequerimientoBien>>(cotizacionRequerimientoDTO.CotizacionReqItemList);
                await cotizacionRequerimientoRepository.ActualizarCotizacion(model);

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public CotizacionRequerimientoDTO CotizacionRequerimiento(string codigo)
        {

            try
            {
                // Looks the quotation up by its code string rather than its numeric id.
                var item = cotizacionRequerimientoRepository.CotizacionRequerimiento(codigo);
                return AutoMapper.Mapper.Map<CotizacionRequerimientoDTO>(item);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        public IEnumerable<CotizacionRequerimientoBienDTO> ListarCotizacionBien(Dictionary<string, object> parameters)
        {

            try
            {
                // ToList materialises the mapped sequence here, so enumeration of the repository
                // result happens inside the try.
                return AutoMapper.Mapper.Map<IEnumerable<CotizacionRequerimientoBien>, IEnumerable<CotizacionRequerimientoBienDTO>>(requerimientoBienRepository.ListarCotizacionBien(parameters)).ToList();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }



        /// <summary>
        /// Both settings are read once, when the type is first used. A missing key yields null, and
        /// concatenating null below adds nothing to the image name.
        /// </summary>
        private static string pathUrlImage = WebConfigurationManager.AppSettings["UrlPathImg"];

        private static string pathUrl = WebConfigurationManager.AppSettings["Page"];
        public EntidadViewModel ReporteCotizacion(int cotizacionId)
        {

            try
            {
                var entidadViewModel = new EntidadViewModel();
                // Each returned row is an item that links back to its quotation header.
                IEnumerable<CotizacionRequerimientoBien> model = cotizacionRequerimientoRepository.ReporteCotizacion(cotizacionId);
                // The header is read from the first item row. An empty result makes First throw
                // InvalidOperationException, so a quotation with no items cannot produce a report.
                var modeCotizacion = model.First().CotizacionRequerimiento;
                // The logo is requested by the company's RUC number and logo filename under the
                // logo route; the returned bytes go onto the view model unchanged.
                AwsFileUpload awsDownload = new AwsFileUpload
                {
                    NroDocumento = modeCotizacion.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc,
                    Ruta = RutasDocumento.LOGO,
                    Filename = modeCotizacion.PeriodoEmpresa.Sucursal.Empresa.Logo
                };
                var imgByte = _awsAzureService.AmazonS3Download(awsDownload);
                // Unlike ListarCotizacion's label, a natural person's name here leaves out the
                // document number, while a company still gets "number RazonSocial".
                // clienteView.NumeroDocumento carries the number separately.
                var Nombre = string.IsNullOrEmpty(modeCotizacion.Cliente.RazonSocial) ? $"{modeCotizacion.Cliente.Nombres} {modeCotizacion.Cliente.ApellidoPaterno} {modeCotizacion.Cliente.ApellidoMaterno}" : $"{modeCotizacion.Cliente.NumeroDocumento} {modeCotizacion.Cliente.RazonSocial}";

                entidadViewModel.LogoImg = imgByte;
                entidadViewModel.empresaView.RazonSocial = modeCotizacion.PeriodoEmpresa.Sucursal.Empresa.RazonSocial;
                entidadViewModel.empresaView.NumeroDocumento = modeCotizacion.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc;
                entidadViewModel.empresaView.Direccion = modeCotizacion.PeriodoEmpresa.Sucursal.Empresa.Direccion;                
                entidadViewModel.empresaView.Telefono = modeCotizacion.PeriodoEmpresa.Sucursal.Empresa.Telefono;                
                entidadViewModel.empresaView.LogoTipo = modeCotizacion.PeriodoEmpresa.Sucursal.Empresa.Logo;                
                entidadViewModel.empresaView.WebSite = modeCotizacion.PeriodoEmpresa.Sucursal.Empresa.PaginaWeb;                
                entidadViewModel.empresaView.Correo = modeCotizacion.PeriodoEmpresa.Sucursal.Empresa.Correo;                
                entidadViewModel.Codigo = modeCotizacion.Codigo;
                // In a custom format, "/" is replaced by the current culture's date separator.
                entidadViewModel.FechaEmision = modeCotizacion.FechaEmision.ToString("dd/MM/yyyy");
                // FechaEntrega is nullable, so FechaVencimiento stays null when there is no
                // delivery date.
                entidadViewModel.FechaVencimiento = modeCotizacion.FechaEntrega?.ToString("dd/MM/yyyy");
                entidadViewModel.FormaPago = modeCotizacion.FormaPago.Nombre;
                entidadViewModel.clienteView.RazonSocial = Nombre;
                entidadViewModel.clienteView.NumeroDocumento = modeCotizacion.Cliente?.NumeroDocumento;
                entidadViewModel.clienteView.Direccion = modeCotizacion.Cliente?.NombreVia;
                entidadViewModel.Moneda = modeCotizacion.Moneda.Nombre;
                entidadViewModel.Simbolo = modeCotizacion.Moneda.Simbolo;
                // Amounts are rounded to two decimals with halves away from zero, e.g. 12.125
                // becomes 12.13, where the default banker's rounding would give 12.12.
                entidadViewModel.Descuento = Math.Round(modeCotizacion.Descuento, 2, MidpointRounding.AwayFromZero);
                entidadViewModel.SubTotal = Math.Round(modeCotizacion.SubTotal, 2, MidpointRounding.AwayFromZero);
                entidadViewModel.MontoImpuesto = Math.Round(modeCotizacion.TotalImpuesto, 2, MidpointRounding.AwayFromZero);
                entidadViewModel.MontoTotal = Math.Round(modeCotizacion.MontoTotal, 2, MidpointRounding.AwayFromZero);
                // num is captured by the projection and increments once per row as ToList
                // enumerates, numbering items 1, 2, 3 in repository order. Enumerating once via
                // ToList keeps the numbering from continuing past the row count.
                var num = 1;
                entidadViewModel.listItem = model.Select(x => new DocumentoDetalleViewModel
                {
                    Id = num++,
                    Codigo = x.BienServicio.CodigoComercial,
                    Descripcion = x.BienServicio.Codigo + " - " + x.BienServicio.Descripcion,
                    Image = x.BienServicio.BienImagen.FirstOrDefault(a => a.Principal)?.NombreFisico,
                    Img = pathUrlImage + x.BienServicio.BienImagen.FirstOrDefault(a => a.Principal)?.NombreFisico,
                    Url = string.IsNullOrEmpty(x.BienServicio.BienAlmacen?.FirstOrDefault()?.Pagina) ? pathUrl : x.BienServicio.BienAlmacen?.FirstOrDefault()?.Pagina,
                    UnidadMedida = x.BienServicio.UnidadMedida.Abreaviatura,
                    Cantidad = Math.Round(x.Cantidad, 2, MidpointRounding.AwayFromZero),
                    ValorUnitario = Math.Round(x.ValorUnitario,2, MidpointRounding.AwayFromZero),
                    ValorDescuento = Math.Round(x.ValorDescuento, 2, MidpointRounding.AwayFromZero),
                    ImporteDescuento = Math.Round(x.ImporteDescuento, 2, MidpointRounding.AwayFromZero),
                    ImporteTotal = Math.Round(x.ImporteTotal, 2, MidpointRounding.AwayFromZero)
                }).ToList();

                return entidadViewModel;
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
    }
}
