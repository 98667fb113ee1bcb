/*
 * Serves purchase-order use cases between callers and repositories. It maps OrdenCompraDTO objects
 * to OrdenCompra entities with AutoMapper's static Mapper, passes them to IOrdenCompraRepository,
 * and maps results back. Before persisting, the insert methods ask IPeriodoCorrelativoRepository
 * for a folio number, keyed by a per-method "tabla" value plus warehouse, period, document and
 * (mostly) branch ids, and store it in Codigo; three of them do this inside a TransactionScope.
 * Read paths build display strings for the client and its fiscal address, ExportCompras renders a
 * purchase listing to .xlsx bytes with NPOI, and ReporteOrdenCompra assembles a printable view
 * model that includes the company logo downloaded from S3.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using belriVex.Transport.Reportes;
using belriVex.Transport.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;

namespace belriVex.Service
{
    /// <summary>
    /// Implements both the generic entity service contract and IOrdenCompraService. The named
    /// methods below do the work, and no state beyond the injected dependencies is kept between
    /// calls.
    /// </summary>
    public class OrdenCompraService : IEntityServiceBase<OrdenCompraDTO>, IOrdenCompraService
    {
        /// <summary>
        /// Reads and writes order headers together with their line items.
        /// </summary>
        private readonly IOrdenCompraRepository ordenCompraRepository;
        /// <summary>
        /// Returns the next correlative code for the insert methods.
        /// </summary>
        private readonly IPeriodoCorrelativoRepository periodoCorrelativoRepository;
        /// <summary>
        /// Used only by ReporteOrdenCompra, to fetch the company logo.
        /// </summary>
        private readonly IAwsAzureService awsAzureService;
        /// <summary>
        /// Source of the report rows; each row carries its parent OrdenCompra, which
        /// ReporteOrdenCompra uses for header data.
        /// </summary>
        private readonly IOrdenCompraBienServicioRepository ordenCompraBienServicioRepository;

        /// <summary>
        /// Dependencies are stored as given; none is checked for null here.
        /// </summary>
        public OrdenCompraService(
            IOrdenCompraRepository ordenCompraRepository,
            IPeriodoCorrelativoRepository periodoCorrelativoRepository,
            IAwsAzureService awsAzureService,
            IOrdenCompraBienServicioRepository ordenCompraBienServicioRepository)
        {
            this.ordenCompraRepository = ordenCompraRepository;
            this.periodoCorrelativoRepository = periodoCorrelativoRepository;
            this.awsAzureService = awsAzureService;
            this.ordenCompraBienServicioRepository = ordenCompraBienServicioRepository;
        }

        /// <summary>
        /// Maps the header, then maps the line items separately onto OrdenCompraBienServicio,
        /// because the DTO keeps them under OrdenCompraBienServicioList. The caller's DTO is
        /// returned as passed in.
        /// </summary>
        public async Task<OrdenCompraDTO> ActualizarOrdenCompra(OrdenCompraDTO ordenCompra)
        {
            try
            {
                OrdenCompra data = Mapper.Map<OrdenCompra>(ordenCompra);
                data.OrdenCompraBienServicio = Mapper.Map<List<OrdenCompraBienServicioDTO>, List<OrdenCompraBienServicio>>(ordenCompra.OrdenCompraBienServicioList);

                await ordenCompraRepository.ActualizarOrdenCompra(data);

                return ordenCompra;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same two-step mapping as ActualizarOrdenCompra, but persisted through the repository's
        /// work-order update.
        /// </summary>
        public async Task<OrdenCompraDTO> ActualizarOrdenTrabajo(OrdenCompraDTO ordenCompra)
        {
            try
            {
                OrdenCompra data = Mapper.Map<OrdenCompra>(ordenCompra);
                data.OrdenCompraBienServicio = Mapper.Map<List<OrdenCompraBienServicioDTO>, List<OrdenCompraBienServicio>>(ordenCompra.OrdenCompraBienServicioList);

                await ordenCompraRepository.ActualizarOrdenTrabajo(data);

                return ordenCompra;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only the header is mapped here; line items are not copied onto the entity before it goes
        /// to the repository.
        /// </summary>
        public async Task<OrdenCompraDTO> AprobarOrdenCompra(OrdenCompraDTO ordenCompra)
        {
            try
            {
                OrdenCompra data = Mapper.Map<OrdenCompra>(ordenCompra);

                await ordenCompraRepository.AprobarOrdenCompra(data);

                return ordenCompra;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds one sheet: a merged bold title in row 0, an empty row 1, nine bordered headers in
        /// row 2, and one row per purchase from row 3 on. It then returns the serialized workbook.
        /// </summary>
        public async Task<byte[]> ExportCompras(Dictionary<string, object> parameters)
        {
            try
            {
                Byte[] bytes = null;
                var data = await ordenCompraRepository.ListarCompra(parameters);

                // XSSFWorkbook produces the .xlsx (OOXML) format.
                var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                var sheet = workbook.CreateSheet("COMPRAS");


                // One bold, centered, medium-bordered style is shared by the title cell and every
                // header cell.
                NPOI.SS.UserModel.IFont titleFonts = workbook.CreateFont();
                NPOI.SS.UserModel.ICellStyle titleCellStyle = workbook.CreateCellStyle();

                titleFonts.IsBold = true;
                titleCellStyle.SetFont(titleFonts);

                titleCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                titleCellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Medium;
                titleCellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Medium;
                titleCellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Medium;
                titleCellStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Medium;

                var headers = new string[] { "SERIE", "FECHA DE EMISIÓN", "MONEDA", "TIPO DE DOCUMENTO", "RUC DNI", "DENOMINACIÓN", "B.I", "IMPUESTO", "TOTAL" };

                // MERGED TITLE
                NPOI.SS.Util.CellRangeAddress headerCell = new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 10);
                // Spans columns 0 through 10 of row 0, which is 11 cells and two more than the
                // nine header columns.
                sheet.AddMergedRegion(headerCell);

                var rowTitle = sheet.CreateRow(0);
                var cellTitle = rowTitle.CreateCell(0, NPOI.SS.UserModel.CellType.String);
                cellTitle.SetCellValue("COMPRAS");
                sheet.GetRow(0).GetCell(0).CellStyle = titleCellStyle;
                // Width is in 1/256ths of a character, so 8700 is about 34 characters; the header
                // loop below sets column 0 again, to 4900.
                sheet.SetColumnWidth(0, 8700);

                // PUT HEADERS
                var headerRow = sheet.CreateRow(2);
                int rowHIndex = 0;

                // The lambda captures rowHIndex and advances it once per header, so header i lands
                // in column i.
                headers.ToList().ForEach(a =>
                {

                    var hCell0 = headerRow.CreateCell(rowHIndex);
                    sheet.AutoSizeColumn(rowHIndex);
                    // This fixed width of about 19 characters replaces whatever AutoSizeColumn
                    // computed on the still-empty cell.
                    sheet.SetColumnWidth(rowHIndex, 4900);
                    sheet.GetRow(2).GetCell(rowHIndex).CellStyle = titleCellStyle;
                    hCell0.SetCellValue(a);
                    rowHIndex++;
                });

                // Data starts at row 3, directly under the header row.
                int row_index = 3;
                foreach (var item in data)
                {
                    headerRow = sheet.CreateRow(row_index);
                    // Every value, including dates and amounts, is written as text via ToString,
                    // so formatting follows the current culture and the cells are string cells,
                    // not numeric ones.
                    headerRow.CreateCell(0).SetCellValue(item.Codigo.ToString());
                    headerRow.CreateCell(1).SetCellValue(item.FechaEmision.ToString());
                    // Moneda is dereferenced without ?., so each purchase must carry it. The
                    // document type, document number and name cells use ?. and receive null when
                    // the related entity is missing.
                    headerRow.CreateCell(2).SetCellValue(item.Moneda.Nombre.ToString());
                    headerRow.CreateCell(3).SetCellValue(item?.TipoDocumento?.Nombre);
                    headerRow.CreateCell(4).SetCellValue(item?.Cliente?.NumeroDocumento);
                    headerRow.CreateCell(5).SetCellValue(item?.Cliente?.RazonSocial);
                    headerRow.CreateCell(6).SetCellValue(item.SubTotal.ToString());
                    headerRow.CreateCell(7).SetCellValue(item.TotalImpuesto.ToString());
                    headerRow.CreateCell(8).SetCellValue(item.MontoTotal.ToString());

                    row_index++;
                }

                // MemoryStream.ToArray still works after Close, which is why the bytes can be
                // copied out after the stream is closed.
                MemoryStream stream = new MemoryStream();
                workbook.Write(stream);
                stream.Close();

                // Copies the buffer on a thread-pool thread; bytes is assigned inside the lambda
                // and read after the await.
                await Task.Run(() =>
                {
                    bytes = stream.ToArray();
                });

                return bytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Allocates the next code with "tabla" "0020". It then inserts the expense purchase, its
        /// line items and the mapped BienControl list in one repository call, inside one
        /// TransactionScope.
        /// </summary>
        public async Task<OrdenCompraDTO> InsertarCompraGasto(OrdenCompraDTO ordenCompra)
        {
            try
            {
                // If the folio call or the insert throws, Complete is never reached, and disposing
                // the scope rolls back the work enlisted in it.
                using (var scope = new TransactionScope(FlujoTransaccion.Asincrono))
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>()
                    {
                        {"tabla", "0020"},
                        {"almacenId", ordenCompra.AlmacenId},
                        {"periodoEmpresaId", ordenCompra.PeriodoEmpresaId},
                        {"documentoComercialId", ordenCompra.DocumentoComercialId},
                        {"sucursalId", ordenCompra.SucursalId}
                    };

                    OrdenCompra data = Mapper.Map<OrdenCompra>(ordenCompra);
                    // OperacionFolio runs synchronously inside the scope, so the code it returns
                    // is tied to the same transaction as the insert. The code is set only on the
                    // entity, not on the returned DTO.
                    data.Codigo = periodoCorrelativoRepository.OperacionFolio(parameters);
                    data.OrdenCompraBienServicio = Mapper.Map<List<OrdenCompraBienServicioDTO>, List<OrdenCompraBienServicio>>(ordenCompra.OrdenCompraBienServicioList);

                    var bienControldata = Mapper.Map<List<BienControlDTO>, List<BienControl>>(ordenCompra.BienControlDTOs);


                    await ordenCompraRepository.InsertarCompraGasto(data, bienControldata);

                    scope.Complete();

                    return ordenCompra;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as InsertarCompraGasto with "tabla" "0011", but without BienControl data.
        /// </summary>
        public async Task<OrdenCompraDTO> InsertarOrdenCompra(OrdenCompraDTO ordenCompra)
        {
            try
            {
                using (var scope = new TransactionScope(FlujoTransaccion.Asincrono))
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>()
                    {
                        {"tabla", "0011"},
                        {"almacenId", ordenCompra.AlmacenId},
                        {"periodoEmpresaId", ordenCompra.PeriodoEmpresaId},
                        {"documentoComercialId", ordenCompra.DocumentoComercialId},
                        {"sucursalId", ordenCompra.SucursalId}
                    };

                    OrdenCompra data = Mapper.Map<OrdenCompra>(ordenCompra);
                    data.Codigo = periodoCorrelativoRepository.OperacionFolio(parameters);
                    data.OrdenCompraBienServicio = Mapper.Map<List<OrdenCompraBienServicioDTO>, List<OrdenCompraBienServicio>>(ordenCompra.OrdenCompraBienServicioList);

                    await ordenCompraRepository.InsertarOrdenCompra(data);

                    scope.Complete();

                    return ordenCompra;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same flow with "tabla" "0019", persisted through InsertarOrdenPedido.
        /// </summary>
        public async Task<OrdenCompraDTO> InsertarOrdenPedido(OrdenCompraDTO ordenCompra)
        {
            try
            {
                using (var scope = new TransactionScope(FlujoTransaccion.Asincrono))
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>()
                    {
                        {"tabla", "0019"},
                        {"almacenId", ordenCompra.AlmacenId},
                        {"periodoEmpresaId", ordenCompra.PeriodoEmpresaId},
                        {"documentoComercialId", ordenCompra.DocumentoComercialId},
                        {"sucursalId", ordenCompra.SucursalId}
                    };

                    OrdenCompra data = Mapper.Map<OrdenCompra>(ordenCompra);
                    data.Codigo = periodoCorrelativoRepository.OperacionFolio(parameters);
                    data.OrdenCompraBienServicio = Mapper.Map<List<OrdenCompraBienServicioDTO>, List<OrdenCompraBienServicio>>(ordenCompra.OrdenCompraBienServicioList);

                    await ordenCompraRepository.InsertarOrdenPedido(data);

                    scope.Complete();

                    return ordenCompra;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses "tabla" "0018". Unlike the three insert methods above, it sends no sucursalId to
        /// the folio lookup and opens no TransactionScope around the folio call and the insert.
        /// </summary>
        public async Task<OrdenCompraDTO> InsertarOrdenTrabajo(OrdenCompraDTO ordenCompra)
        {
            try
            {

                Dictionary<string, object> parameters = new Dictionary<string, object>()
                {
                    {"tabla", "0018"},
                    {"almacenId", ordenCompra.AlmacenId},
                    {"periodoEmpresaId", ordenCompra.PeriodoEmpresaId},
                    {"documentoComercialId", ordenCompra.DocumentoComercialId},

                };

                OrdenCompra data = Mapper.Map<OrdenCompra>(ordenCompra);
                data.Codigo = periodoCorrelativoRepository.OperacionFolio(parameters);
                data.OrdenCompraBienServicio = Mapper.Map<List<OrdenCompraBienServicioDTO>, List<OrdenCompraBienServicio>>(ordenCompra.OrdenCompraBienServicioList);

                await ordenCompraRepository.InsertarOrdenTrabajo(data);

                return ordenCompra;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Materializes the repository result, maps each order, and overwrites the mapped Cliente
        /// with a display string.
        /// </summary>
        public IEnumerable<OrdenCompraDTO> ListarOrdenCompra(Dictionary<string, object> parameters)
        {
            try
            {
                List<OrdenCompraDTO> listaModel = new List<OrdenCompraDTO>();
                ordenCompraRepository.ListarOrdenCompra(parameters).ToList().ForEach(item =>
                {
                    var ordenCompraMap = Mapper.Map<OrdenCompraDTO>(item);
                    // Without RazonSocial, the string is the document number plus given names and
                    // both surnames, joined by spaces; with it, the document number plus
                    // RazonSocial. A missing Cliente still yields a string: the null parts
                    // concatenate as empty, leaving three spaces.
                    ordenCompraMap.Cliente = string.IsNullOrEmpty(item?.Cliente?.RazonSocial) ? item?.Cliente?.NumeroDocumento + " " + item?.Cliente?.Nombres + " " + item?.Cliente?.ApellidoPaterno + " " + item?.Cliente?.ApellidoMaterno : item?.Cliente?.NumeroDocumento + " " + item?.Cliente?.RazonSocial;
                    listaModel.Add(ordenCompraMap);
                });

                return listaModel.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maps the order and fills Direccion from the client's first address flagged Fiscal ==
        /// "1"; when there is none, Direccion keeps whatever the mapper produced. The order, its
        /// Cliente and the Direccion collection are dereferenced directly, so a null at any of them
        /// throws NullReferenceException.
        /// </summary>
        public OrdenCompraDTO OrdenCompraGetById(int id)
        {
            try
            {
                OrdenCompra dataModel = ordenCompraRepository.OrdenCompraGetById(id);
                OrdenCompraDTO model = Mapper.Map<OrdenCompraDTO>(dataModel);

                if (dataModel.Cliente.Direccion.Count() > 0)
                {
                    if (dataModel.Cliente.Direccion.Any(a => a.Fiscal == "1"))
                    {
                        model.Direccion = dataModel.Cliente.Direccion.Where(a => a.Fiscal == "1")?.FirstOrDefault()?.NombreDireccion;
                    }
                }

                return model;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Looks the order up by its Codigo and maps it with no further processing.
        /// </summary>
        public OrdenCompraDTO OrdenCompraPorCodigo(string codigo)
        {
            try
            {
                OrdenCompra dataModel = ordenCompraRepository.OrdenCompraPorCodigo(codigo);
                return Mapper.Map<OrdenCompraDTO>(dataModel);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the printable order. Header data comes from the first detail row's OrdenCompra,
        /// the logo from S3, and the item list from one DocumentoDetalleViewModel per detail row.
        /// </summary>
        public EntidadViewModel ReporteOrdenCompra(int ordenCompraId)
        {
            try
            {
                EntidadViewModel resultado = new EntidadViewModel();

                var listado = ordenCompraBienServicioRepository.ReporteOrdenCompraConDireccion(ordenCompraId);

                // First throws InvalidOperationException when the order has no detail rows, so a
                // report needs at least one line item.
                OrdenCompra ordenCompra = listado.First().OrdenCompra;

                // The logo is located by the company's RUC, the LOGO route constant and the stored
                // logo file name.
                AwsFileUpload aws = new AwsFileUpload()
                {
                    NroDocumento = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc,
                    Ruta = RutasDocumento.LOGO,
                    Filename = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.Logo
                };

                var img = awsAzureService.AmazonS3Download(aws);

                // The layout is the reverse of ListarOrdenCompra: with RazonSocial it is the
                // document number plus RazonSocial, otherwise given names and surnames with no
                // document number.
                string razonSocial = !string.IsNullOrEmpty(ordenCompra.Cliente.RazonSocial) ? ordenCompra.Cliente.NumeroDocumento + " " + ordenCompra.Cliente.RazonSocial : ordenCompra.Cliente.Nombres + " " + ordenCompra.Cliente.ApellidoPaterno + " " + ordenCompra.Cliente.ApellidoMaterno;

                resultado.LogoImg = img;
                resultado.empresaView.RazonSocial = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.RazonSocial;
                resultado.empresaView.NumeroDocumento = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc;
                resultado.empresaView.Direccion = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.Direccion;
                resultado.empresaView.Telefono = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.Telefono;
                resultado.empresaView.LogoTipo = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.Logo;
                resultado.empresaView.WebSite = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.PaginaWeb;
                resultado.empresaView.Correo = ordenCompra.PeriodoEmpresa.Sucursal.Empresa.Correo;
                resultado.Codigo = ordenCompra.Codigo;
                resultado.Moneda = ordenCompra.Moneda.Nombre;
                resultado.Simbolo = ordenCompra.Moneda.Simbolo;
                resultado.FechaEmision = ordenCompra.FechaEmision.ToString("dd/MM/yyyy");
                // FechaEntrega is nullable; a missing delivery date leaves FechaVencimiento null
                // instead of throwing on .Value.
                resultado.FechaVencimiento = ordenCompra.FechaEntrega == null ? null : ordenCompra.FechaEntrega.Value.ToString("dd/MM/yyyy");
                resultado.FormaPago = ordenCompra.FormaPago.Nombre;
                resultado.NumeroCotizacion = ordenCompra.NumeroCotizacion;
                resultado.clienteView.RazonSocial = razonSocial;
                resultado.clienteView.NumeroDocumento = ordenCompra.Cliente?.NumeroDocumento;

                // The client address falls back to NombreVia both when the client has no address
                // rows and when none is flagged Fiscal == "1".
                if (ordenCompra.Cliente.Direccion.Count() > 0)
                {
                    if (ordenCompra.Cliente.Direccion.Any(a => a.Fiscal == "1"))
                    {
                        resultado.clienteView.Direccion = ordenCompra.Cliente.Direccion.Where(a => a.Fiscal == "1")?.FirstOrDefault()?.NombreDireccion;
                    }
                    else
                    {
                        resultado.clienteView.Direccion = ordenCompra.Cliente.NombreVia;
                    }
                }
                else
                {
                    resultado.clienteView.Direccion = ordenCompra.Cliente.NombreVia;
                }

                // AwayFromZero rounds midpoints away from zero: 12.345 becomes 12.35 and -12.345
                // becomes -12.35. The default banker's rounding would give 12.34.
                resultado.Descuento = Math.Round(ordenCompra.Descuento, 2, MidpointRounding.AwayFromZero);
                resultado.SubTotal = Math.Round(ordenCompra.SubTotal, 2, MidpointRounding.AwayFromZero);
                resultado.MontoImpuesto = Math.Round(ordenCompra.TotalImpuesto, 2, MidpointRounding.AwayFromZero);
                resultado.MontoTotal = Math.Round(ordenCompra.MontoTotal, 2, MidpointRounding.AwayFromZero);

                // index++ runs once per element as Select is enumerated, and ToList enumerates at
                // once, so Ids run 1 to n in detail-row order. Descripcion joins the item code and
                // description with a hyphen.
                int index = 1;
                resultado.listItem = listado.Select(x => new DocumentoDetalleViewModel
                {
                    Id = index++,
                    Codigo = x.BienServicio.CodigoComercial,
                    Descripcion = x.BienServicio.Codigo + "-" + x.BienServicio.Descripcion,
                    UnidadMedida = x.BienServicio?.UnidadMedida?.Abreaviatura,
                    Cantidad = decimal.Round(x.Cantidad, 2, MidpointRounding.AwayFromZero),
                    ValorUnitario = decimal.Round(x.ValorUnitario, 2, MidpointRounding.AwayFromZero),
                    ValorDescuento = decimal.Round(x.ValorDescuento, 2, MidpointRounding.AwayFromZero),
                    ImporteDescuento = decimal.Round(x.ImporteDescuento, 2, MidpointRounding.AwayFromZero),
                    ImporteTotal = decimal.Round(x.ImporteTotal, 2, MidpointRounding.AwayFromZero)
                }).ToList();

                return resultado;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delegates with pageCount 0; what 0 means is decided by the repository.
        /// </summary>
        public List<OrdenCompraDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            return this.SearchFor(parametersList, 0, orderBy);
        }

        /// <summary>
        /// Maps the repository result to DTOs and materializes it as a List.
        /// </summary>
        public List<OrdenCompraDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                return Mapper.Map<IEnumerable<OrdenCompra>, IEnumerable<OrdenCompraDTO>>(ordenCompraRepository.SearchFor(parametersList, pageCount, orderBy)).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Create(OrdenCompraDTO entity) { throw new NotImplementedException(); }
        public void Delete(OrdenCompraDTO entity) { throw new NotImplementedException(); }
        public OrdenCompraDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<OrdenCompraDTO> entity) { throw new NotImplementedException(); }
        public void Update(OrdenCompraDTO entity) { throw new NotImplementedException(); }
    }
}
