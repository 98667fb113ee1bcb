/*
 * Prepares warehouse product records between DTOs and the repository. Reads map entities to DTOs
 * and fill derived fields such as stock, account text or unit price. Writes map DTOs back and hand
 * them to IBienAlmacenRepository, some inside a TransactionScope that commits only when Complete
 * is reached. Sale prices draw on system parameter "0001", read as a whole percentage, and on the
 * tax code from IImpuestoRepository. InsertarBienAlmacen and ImportarBienAlmacen chain repository
 * calls, so a generated product code or a movement header id feeds the next write, and
 * ExportBienServicio turns a filtered list into XLSX bytes.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Transport;
using belriVex.Transport.StoreProcedure;
using NLog;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;
using static belriVex.Domain.CommonConstants;

namespace belriVex.Services
{
    /// <summary>
    /// Every implemented operation delegates storage to the injected repositories and uses
    /// AutoMapper's static Mapper, so the mapping profiles must be configured before any method
    /// runs.
    /// </summary>
    public class BienAlmacenService : IEntityServiceBase<BienAlmacenDTO>, IBienAlmacenService
    {
        #region Constructor
        /// <summary>
        /// Main store for products and their warehouse rows; every implemented method goes through
        /// it.
        /// </summary>
        private readonly IBienAlmacenRepository bienAlmacenRepository;
        /// <summary>
        /// Only InsertarBienAlmacen uses it, to draw the next product code.
        /// </summary>
        private readonly IPeriodoCorrelativoRepository periodoCorrelativoRepository;
        /// <summary>
        /// Supplies parameter "0001", which GetBienAlmacen and UpdateBienAlmacen divide by 100 to
        /// get the rate.
        /// </summary>
        private readonly IParametroSistemaRepository parametroSistemaRepository;
        /// <summary>
        /// Only GetBienAlmacen uses it; the returned Codigo decides between the net price and the
        /// tax-inclusive price.
        /// </summary>
        private readonly IImpuestoRepository impuestoRepository;
        #endregion

        #region Configuration
        /// <summary>
        /// Read once when the type is first used. A missing key yields null, which string
        /// concatenation treats as empty, so Pagina then holds only the Seo part.
        /// </summary>
        private static string UrlEcommerce = WebConfigurationManager.AppSettings["UrlEcommerce"];
        /// <summary>
        /// Shared by all instances and used only by the methods that log before rethrowing.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion
        #region Constructor
        /// <summary>
        /// The service keeps no other per-instance state, so each call works only from its
        /// arguments and these repositories.
        /// </summary>
        public BienAlmacenService(IBienAlmacenRepository bienAlmacenRepository,
            IPeriodoCorrelativoRepository periodoCorrelativoRepository,
            IParametroSistemaRepository parametroSistemaRepository,
            IImpuestoRepository impuestoRepository
            )
        {
            this.bienAlmacenRepository = bienAlmacenRepository;
            this.periodoCorrelativoRepository = periodoCorrelativoRepository;
            this.parametroSistemaRepository = parametroSistemaRepository;
            this.impuestoRepository = impuestoRepository;
        }
        #endregion

        #region Common Melthods
        /// <summary>
        /// Loads one row and adds account data from its product. PlanContable becomes
        /// Codigo-Nombre, so 601 and Ventas give "601-Ventas", and a missing PlanContable gives
        /// just "-".
        /// </summary>
        public BienAlmacenDTO BienAlmacenById(int bienAlmacenId)
        {
            try
            {
                var r = bienAlmacenRepository.BienAlmacenById(bienAlmacenId);
                var det = Mapper.Map<BienAlmacenDTO>(r);
                det.PlanContableId = r.BienServicio?.PlanContableId;
                det.PlanContable = (r.BienServicio.PlanContable?.Codigo) + "-" + r.BienServicio.PlanContable?.Nombre;
                det.Busqueda = r.BienServicio.Busqueda;
                return det;
            }
            catch (Exception)
            {
                // A plain throw keeps the original stack trace.
                throw;
            }
        }
        /// <summary>
        /// Inserts inside a TransactionScope. The work enlisted in it commits only when Complete
        /// runs before the scope is disposed, so an exception from Insert leaves it rolled back.
        /// </summary>
        public void Create(BienAlmacenDTO entity)
        {
            try
            {
                var bienAlmacen = Mapper.Map<BienAlmacen>(entity);
                using (var ts = new System.Transactions.TransactionScope())
                {
                    bienAlmacenRepository.Insert(bienAlmacen);
                    ts.Complete();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletion is not offered and callers get NotSupportedException, as with GetById, the list
        /// Insert and the SearchFor overloads.
        /// </summary>
        public void Delete(BienAlmacenDTO entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Fetches one row and sets ValorUnitario from the product's tax type code and from the tax
        /// code found for the same parameters. A tax code of "N" selects PrecioVentaSn and any
        /// other code selects PrecioVentaInc. The exception is type "10" with Pasarela "1", where
        /// the price is rebuilt.
        /// </summary>
        public async Task<BienAlmacenDTO> GetBienAlmacen(Dictionary<string, object> parameters)
        {
            try
            {
                // The mapping must produce BienServicioDTO and its TipoImpuestoDTO, because the
                // fallbacks and the price switch both read them.
                var r = Mapper.Map<BienAlmacenDTO>(await bienAlmacenRepository.GetBienAlmacen(parameters));
                // The unit and brand of a warehouse product are its product's (BienAlmacen keeps none).
                r.UnidadMedidaId = r.UnidadMedidaId ?? r.BienServicioDTO.UnidadMedidaId;
                r.MarcaId = r.MarcaId ?? r.BienServicioDTO.MarcaId;

                // Looked up with the same parameters as the product. Its Codigo is trimmed before
                // each comparison, so a padded "N " still matches.
                var impuesto = impuestoRepository.GetImpuesto(parameters);
                // Unlike in UpdateBienAlmacen, the parameter is first rounded to a whole number
                // and then divided as a decimal, so 18 gives 0.18. Convert rounds halves to even,
                // so 18.5 becomes 18.
                var igv = (decimal)Convert.ToInt32(parametroSistemaRepository.GetParametroSistema("0001").ValorNumerico) / 100;

                //ASIGNO PRECIO UNITARIO 
                switch (r.BienServicioDTO.TipoImpuestoDTO.Codigo)
                {
                    case "10":
                        if (impuesto.Codigo.Trim() == "N")
                            r.ValorUnitario = r.PrecioVentaSn;
                        else
                        {
                            // MargenLista is a whole percentage and lista is its fraction, so 10
                            // gives 0.1.
                            decimal lista = r.MargenLista / 100;
                            if (r.Pasarela.Equals("1"))
                            {

                                // Removes the margin and the extra cost in soles from the net
                                // price, then divides by (1 - lista). With PrecioVentaSn 100,
                                // MargenLista 10 and CostoAdicionalSoles 5: (100 - 10 - 5) / 0.9 =
                                // 94.44. A MargenLista of 100 makes the divisor zero, and decimal
                                // division then throws DivideByZeroException.
                                decimal pn = ((r.PrecioVentaSn - (r.PrecioVentaSn * r.MargenLista / 100) - r.CostoAdicionalSoles) / (1 - lista));
                                // Adds the rate on top, so 94.44 at 0.18 gives about 111.44.
                                decimal precioVenta = pn + (pn * igv);

                                r.ValorUnitario = precioVenta;
                            }
                            else
                            {
                                // Without Pasarela "1", the stored tax-inclusive price is used as
                                // it is.
                                r.ValorUnitario = r.PrecioVentaInc;

                            }
                        }
                        break;
                    // Types "20", "30", "11" and "40" share one rule: "N" gives the net price and
                    // any other tax code gives the inclusive one.
                    case "20":
                        if (impuesto.Codigo.Trim() == "N")
                            r.ValorUnitario = r.PrecioVentaSn;
                        else
                            r.ValorUnitario = r.PrecioVentaInc;
                        break;
                    case "30":
                        if (impuesto.Codigo.Trim() == "N")
                            r.ValorUnitario = r.PrecioVentaSn;
                        else
                            r.ValorUnitario = r.PrecioVentaInc;
                        break;
                    case "11":
                        if (impuesto.Codigo.Trim() == "N")
                            r.ValorUnitario = r.PrecioVentaSn;
                        else
                            r.ValorUnitario = r.PrecioVentaInc;
                        break;
                    case "40":
                        if (impuesto.Codigo.Trim() == "N")
                            r.ValorUnitario = r.PrecioVentaSn;
                        else
                            r.ValorUnitario = r.PrecioVentaInc;
                        break;
                    // Any other type code keeps whatever ValorUnitario the mapping produced.
                    default:
                        break;
                }

                return r;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public BienAlmacenDTO GetById(int id)
        {
            throw new NotSupportedException();
        }

        public void Insert(BienAlmacenDTO entity)
        {
            try
            {
                var bienAlmacen = Mapper.Map<BienAlmacen>(entity);
                bienAlmacenRepository.Insert(bienAlmacen);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Insert(List<BienAlmacenDTO> entity)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Creates a product together with its first warehouse row. It rejects a duplicate
        /// commercial code, draws a new product code, then passes the product with a one-item
        /// BienAlmacen list to a single repository call inside one scope.
        /// </summary>
        public async Task InsertarBienAlmacen(BienServicioDTO bienServiciodto)
        {
            try
            {
                //1ERO SAVE BIENSERVICIO
                // - ANTES PREGUNTAR SI EXITE EL BIEN SERVICIO CON EL MISMO CODIGO COMERCIAL


                var temp = bienAlmacenRepository.GetBienAlmacen(bienServiciodto.CodigoComercial);

                // A non-null lookup means the commercial code is already taken. The
                // ApplicationException is thrown before the scope opens, so nothing is written.
                if (temp != null)
                    throw new ApplicationException("El producto ingresado con el codigo comercial ya existe");

                using (var ts = new System.Transactions.TransactionScope(FlujoTransaccion.Asincrono))
                {
                    // Keys the correlative lookup by table "0002" and the product's company.
                    var parameters = new Dictionary<string, Object>
                    {
                        {"tabla", "0002"},
                        {"empresaId", bienServiciodto.EmpresaId }
                    };

                    var bienServicio = Mapper.Map<BienServicio>(bienServiciodto);
                    // The generated code replaces any Codigo the mapping copied from the DTO, and
                    // it is drawn inside the same scope as the insert.
                    bienServicio.Codigo = periodoCorrelativoRepository.ObtenerCodigoProducto(parameters);
                    // Copies the warehouse-side fields by hand from the same DTO. Pagina joins
                    // UrlEcommerce and Seo directly, so "base/" and "mouse" give "base/mouse",
                    // without the id suffix that UpdateBienAlmacen adds.
                    var bienAlmacen = new BienAlmacen()
                    {
                        AlmacenId = bienServiciodto.AlmacenId,
                        MonedaId = bienServiciodto.MonedaId,
                        MonedaVentaId = bienServiciodto.MonedaVentaId,
                        PrecioCompraSn = bienServiciodto.PrecioCompraSn,
                        PrecioCompraInc = bienServiciodto.PrecioCompraInc,
                        MargenLista = bienServiciodto.MargenLista,
                        PrecioVentaSn = bienServiciodto.PrecioVentaSn,
                        PrecioVentaInc = bienServiciodto.PrecioVentaInc,
                        Url = bienServiciodto.Url,
                        Pagina = UrlEcommerce + bienServiciodto.Seo,
                        Observacion = bienServiciodto.Observacion,
                        Ecommerce = bienServiciodto.Ecommerce,
                        PorcentajePasarela = bienServiciodto.PorcentajePasarela,
                        CostoAdicionalDolar = bienServiciodto.CostoAdicionalDolar,
                        CostoAdicionalSoles = bienServiciodto.CostoAdicionalSoles,
                        CostoDelivery = bienServiciodto.CostoDelivery,
                        CostoDolar = bienServiciodto.CostoDolar,
                        CostoDolarIgv = bienServiciodto.CostoDolarIgv,
                        Pasarela = bienServiciodto.Pasarela,
                        Sku = bienServiciodto.Sku,
                        Tag = bienServiciodto.Tag
                    };
                    // Attaching the row to the product lets the single repository call persist
                    // both.
                    bienServicio.BienAlmacen = new List<BienAlmacen> { bienAlmacen };
                    await bienAlmacenRepository.InsertarBienAlmacen(bienServicio);
                    // Reached only when the insert has finished; an exception skips it, and the
                    // scope rolls back when disposed.
                    ts.Complete();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Rebuilds the product and one warehouse row from the DTO and passes both to the
        /// repository, with the target warehouse id as a separate argument. No TransactionScope is
        /// opened here. Unlike the row InsertarBienAlmacen builds, this one carries no AlmacenId or
        /// Observacion. A parameter with no number makes ValorNumerico.Value throw
        /// InvalidOperationException before anything is written.
        /// </summary>
        public async Task UpdateBienAlmacen(BienServicioDTO bienServicio, int almacenId)
        {
            try
            {

                var entityService = Mapper.Map<BienServicio>(bienServicio);

                // Parameter "0001" holds the rate as a whole percentage, so it is divided by 100.
                // The sale price is PrecioUnitario * (1 + rate), so 10 at a rate of 18 gives 11.8.
                var igv = parametroSistemaRepository.GetParametroSistema("0001").ValorNumerico.Value / 100m;
                // importeTotal is the tax portion alone, not a total.
                var importeTotal = entityService.PrecioUnitario * igv;
                entityService.PrecioVenta = entityService.PrecioUnitario + importeTotal;
                entityService.PrecioUnitario = entityService.PrecioUnitario;
                // CodigoComercial is set again, straight from the DTO, after mapping.
                entityService.CodigoComercial = bienServicio.CodigoComercial;

                //CREAR BIEN ALMACEN
                var bienAlmacen = new BienAlmacen();
                bienAlmacen.MonedaId = bienServicio.MonedaId;
                bienAlmacen.MonedaVentaId = bienServicio.MonedaVentaId;
                bienAlmacen.PrecioCompraSn = bienServicio.PrecioCompraSn;
                bienAlmacen.PrecioCompraInc = bienServicio.PrecioCompraInc;
                bienAlmacen.PrecioVentaSn = bienServicio.PrecioVentaSn;
                bienAlmacen.PrecioVentaInc = bienServicio.PrecioVentaInc;
                bienAlmacen.MargenLista = bienServicio.MargenLista;
                bienAlmacen.Ecommerce = bienServicio.Ecommerce;
                bienAlmacen.PorcentajePasarela = bienServicio.PorcentajePasarela;
                bienAlmacen.CostoAdicionalDolar = bienServicio.CostoAdicionalDolar;
                bienAlmacen.CostoAdicionalSoles = bienServicio.CostoAdicionalSoles;
                bienAlmacen.CostoDelivery = bienServicio.CostoDelivery;
                bienAlmacen.CostoDolar = bienServicio.CostoDolar;
                bienAlmacen.CostoDolarIgv = bienServicio.CostoDolarIgv;
                bienAlmacen.Pasarela = bienServicio.Pasarela;
                bienAlmacen.Url = bienServicio.Url;
                // The product id is appended here, so "base/", "mouse" and id 42 give
                // "base/mouse-42".
                bienAlmacen.Pagina = UrlEcommerce + bienServicio.Seo + "-" + bienServicio.BienServicioId;
                bienAlmacen.Sku = bienServicio.Sku;
                bienAlmacen.Tag = bienServicio.Tag;
                // Replaces the mapped BienAlmacen collection with just this row, so the repository
                // receives one warehouse row per update.
                entityService.BienAlmacen = new List<BienAlmacen> { bienAlmacen };

                await bienAlmacenRepository.UpdateBienAlmacen(entityService, almacenId);
            }
            catch (Exception ex)
            {
                // The error is logged before the rethrow, so callers still receive the exception.
                Logger.Error(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Lists rows and fills StockSistema from the product's balance rows for one warehouse.
        /// Without an "almacenId" key the id stays 0, so only balances recorded under warehouse 0
        /// count and every other item shows 0.
        /// </summary>
        public IEnumerable<BienAlmacenDTO> ListarBienAlmacen(Dictionary<string, object> parameters)
        {
            List<BienAlmacenDTO> list = new List<BienAlmacenDTO>();
            try
            {
                int almacenId = 0;
                if (parameters.ContainsKey("almacenId"))
                {
                    almacenId = Convert.ToInt32(parameters["almacenId"]);
                }

                foreach (var query in bienAlmacenRepository.ListarBienAlmacen(parameters))
                {
                    var item = Mapper.Map<BienAlmacenDTO>(query);
                    // Takes the first balance for the warehouse. With balances for warehouse 3
                    // (12) and warehouse 5 (4) and almacenId 5, StockSistema is 4; no match gives
                    // 0. MovimientoAlmacenSaldo must be loaded and non-null.
                    item.StockSistema = query.BienServicio.MovimientoAlmacenSaldo.Any(a => a.AlmacenId == almacenId) ? query.BienServicio.MovimientoAlmacenSaldo.First(x => x.AlmacenId == almacenId).CantidadSaldo : 0;
                    list.Add(item);
                }
                return list.ToList();

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Builds an in-memory XLSX sheet. Row 0 holds a bold, bordered title, row 2 the headers
        /// with row 1 left blank, and each item gets one row from row 3 on.
        /// </summary>
        public async Task<byte[]> ExportBienServicio(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;
                IEnumerable<BienAlmacen> listaBienAlmacen = await bienAlmacenRepository.ListarBienAlmacenRegistro(parameters);

                IWorkbook wb = new XSSFWorkbook();

                ISheet sheet1 = wb.CreateSheet("LISTADO DE PRECIOS");

                IFont font = wb.CreateFont();
                ICellStyle style1 = wb.CreateCellStyle();

                font.IsBold = true;
                style1.SetFont(font);
                style1.Alignment = HorizontalAlignment.Center;
                style1.BorderLeft = BorderStyle.Medium;
                style1.BorderTop = BorderStyle.Medium;
                style1.BorderRight = BorderStyle.Medium;
                style1.BorderBottom = BorderStyle.Medium;

                string[] titulos = new string[] { "DESCRIPCION", "UM", "P. VENTA", "P. MAYOR " };
                // The merged title spans row 0 from column 0 through column 10, which is eleven
                // cells and wider than the four header columns.
                CellRangeAddress cra = new CellRangeAddress(0, 0, 0, 10);
                sheet1.AddMergedRegion(cra);

                ICell cell = sheet1.CreateRow(0).CreateCell(0, CellType.String);
                cell.SetCellValue("LISTADO DE PRECIOS");
                // The style is set only on the first cell of the merged range, the one that holds
                // the text.
                sheet1.GetRow(0).GetCell(0).CellStyle = style1;

                // Widths are in 1/256 of a character, so 8700 is about 34 characters. The header
                // loop later sets column 0 to 4900, and that is the width that remains.
                sheet1.SetColumnWidth(0, 8700);

                //TITULOS
                IRow headerRow = sheet1.CreateRow(2);

                int rowHIndex = 0;
                // rowHIndex walks 0 to 3 along the titles. Each column is auto-sized and then
                // given the fixed width 4900, so the fixed width is what remains.
                titulos.ToList().ForEach(a =>
                {
                    var headerRowCell = headerRow.CreateCell(rowHIndex);
                    sheet1.AutoSizeColumn(rowHIndex);
                    sheet1.SetColumnWidth(rowHIndex, 4900);
                    sheet1.GetRow(2).GetCell(rowHIndex).CellStyle = style1;
                    headerRowCell.SetCellValue(a);
                    rowHIndex++;

                });

                int rowIndex = 3;
                foreach (BienAlmacen data in listaBienAlmacen)
                {
                    headerRow = sheet1.CreateRow(rowIndex);
                    headerRow.CreateCell(0).SetCellValue(data.BienServicio.Descripcion);
                    headerRow.CreateCell(1).SetCellValue(data.BienServicio.UnidadMedida.Nombre);
                    // Prices are written through ToString, so the sheet holds text cells rather
                    // than numeric ones.
                    headerRow.CreateCell(2).SetCellValue(data.PrecioVentaInc.ToString());
                    // Column 3 shows the PrecioNacional of the first price whose TipoPrecio code
                    // is "05". An empty list, or no such price, writes "0". Each item also needs
                    // BienServicio and its UnidadMedida loaded.
                    headerRow.CreateCell(3).SetCellValue((data.BienPrecio.Count() > 0) ? (data.BienPrecio.Where(x => x.TipoPrecio.Codigo == "05").FirstOrDefault()?.PrecioNacional.ToString() ?? "0") : "0");
                    rowIndex++;

                }
                //MemoryStream (RAM)
                MemoryStream stream = new MemoryStream();
                // Write serialises the whole workbook. MemoryStream.ToArray still works after
                // Close, so the bytes survive closing the stream.
                wb.Write(stream);
                stream.Close();

                // Only the array copy runs on the thread pool, and bytes is set before the await
                // returns.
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
        /// Passes the search text and the warehouse to the repository and maps the result. ToList
        /// materialises the mapped sequence before it is returned.
        /// </summary>
        public async Task<IEnumerable<BienAlmacenDTO>> ListarBienAlmacen(string query, int almacenId)
        {
            try
            {
                IEnumerable<BienAlmacen> bienAlmacen = await bienAlmacenRepository.ListarBienAlmacen(query, almacenId);
                return Mapper.Map<IEnumerable<BienAlmacen>, IEnumerable<BienAlmacenDTO>>(bienAlmacen).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maps the stored-procedure rows to their DTOs in one call, materialised with ToList.
        /// </summary>
        public async Task<IEnumerable<BienServicioStoreDTO>> ListarBienAlmacenStore(Dictionary<string, object> parameters)
        {
            try
            {
                IEnumerable<BienServicioStore> list = await bienAlmacenRepository.ListarBienAlmacenStore(parameters);
                return Mapper.Map<IEnumerable<BienServicioStore>, IEnumerable<BienServicioStoreDTO>>(list).ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Maps each row separately into a new list; no derived fields are added.
        /// </summary>
        public async Task<IEnumerable<BienAlmacenDTO>> ListarBienServicio(Dictionary<string, object> parameters)
        {
            List<BienAlmacenDTO> listDTO = new List<BienAlmacenDTO>();
            try
            {
                IEnumerable<BienAlmacen> bienAlmacen = await bienAlmacenRepository.ListarBienServicio(parameters);
                foreach (var item in bienAlmacen)
                {
                    var bienServicioDTO = Mapper.Map<BienAlmacenDTO>(item);
                    listDTO.Add(bienServicioDTO);
                }
                return listDTO.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maps rows and adds ImagenFisico from the first image flagged Principal. A null image
        /// collection, or no principal image, leaves it null. BienServicio itself must be loaded.
        /// </summary>
        public async Task<IEnumerable<BienAlmacenDTO>> ListarVentaRapida(Dictionary<string, object> parameters)
        {
            try
            {
                List<BienAlmacenDTO> listDTO = new List<BienAlmacenDTO>();
                IEnumerable<BienAlmacen> bienAlmacen = await bienAlmacenRepository.ListarVentaRapida(parameters);

                bienAlmacen.ToList().ForEach(b =>
                {
                    var bienServicioDTO = Mapper.Map<BienAlmacenDTO>(b);
                    bienServicioDTO.ImagenFisico = b.BienServicio.BienImagen?.FirstOrDefault(a => a.Principal)?.NombreFisico;
                    listDTO.Add(bienServicioDTO);
                });
                return listDTO.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs the repository refresh and returns a new, unfilled DTO, so nothing from the refresh
        /// reaches the caller.
        /// </summary>
        public BienAlmacenDTO RefrecarBienes(Dictionary<string, object> parameters)
        {
            try
            {
                BienAlmacenDTO bienalmacen = new BienAlmacenDTO();
                bienAlmacenRepository.RefrecarBienes(parameters);
                return bienalmacen;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }
        public BienAlmacenDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotSupportedException();
        }

        public List<BienAlmacenDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotSupportedException();
        }

        public List<BienAlmacenDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same pattern as Create: the update commits only when Complete runs, and failures are
        /// logged and rethrown.
        /// </summary>
        public void Update(BienAlmacenDTO entity)
        {
            try
            {
                var model = Mapper.Map<BienAlmacen>(entity);
                using (var ts = new System.Transactions.TransactionScope())
                {
                    bienAlmacenRepository.Update(model);
                    ts.Complete();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Imports items and records them as an initial stock entry, all inside one scope. The
        /// saved rows from the repository feed a movement header, and its MovAlmacenId then links
        /// one detail row per saved item. The input list is returned, not the repository's result.
        /// </summary>
        public async Task<List<BienAlmacenStoreModel>> ImportarBienAlmacen(List<BienAlmacenStoreModel> entidads)
        {
            try
            {
                using (var ts = new System.Transactions.TransactionScope(
                    belriVex.Common.FlujoTransaccion.Asincrono))
                {
                    List<BienAlmacenStore> listModel = Mapper.Map<List<BienAlmacenStoreModel>, List<BienAlmacenStore>>(entidads);

                    //GUARDAR BIENALMACEN
                    var returnList = await bienAlmacenRepository.ImportarBienAlmacen(listModel);

                    // One timestamp is shared by the header's delivery, creation and modification
                    // dates.
                    var dateTimeNow = DateTime.Now;
                    //ALMACENO EN CABECERA DE ALMACENMOVIMIENTO
                    var BienMovimientoStore = new BienMovimientoStore();
                    {

                        // These assignments sit in a plain block, not an object initializer.
                        // Warehouse, period and staff come from the first input item, so all items
                        // are taken to share them. An empty list makes First throw
                        // InvalidOperationException, and Complete is then skipped.
                        BienMovimientoStore.MovimientoAlmacenId = 0;
                        BienMovimientoStore.MovAlmacen = string.Empty;
                        BienMovimientoStore.NumDocCs = string.Empty;
                        BienMovimientoStore.NumeroGuiaRemision = string.Empty;
                        BienMovimientoStore.NumeroDocumentoAdi = string.Empty;
                        BienMovimientoStore.Operacion = string.Empty;
                        BienMovimientoStore.Concepto = string.Empty;
                        BienMovimientoStore.TipoMovimientoId = null;
                        BienMovimientoStore.MovimientoAlmacenOriginalId = null;
                        BienMovimientoStore.AlmacenId = entidads.First().AlmacenId;
                        BienMovimientoStore.AlmacenOrgId = null;
                        BienMovimientoStore.ClienteId = null;
                        BienMovimientoStore.MonedaId = null;
                        BienMovimientoStore.FechaEntrega = dateTimeNow;
                        BienMovimientoStore.PeriodEmpresaId = entidads.First().PeriodoEmpresaId;
                        BienMovimientoStore.MesContableId = null;
                        BienMovimientoStore.TipoOperacionId = null;
                        BienMovimientoStore.PersonalId = entidads.First().PersonalId;
                        BienMovimientoStore.TipoDocumentoId = null;
                        BienMovimientoStore.ImpuestoID = null;
                        BienMovimientoStore.EstadoOperacionId = 1;
                        BienMovimientoStore.Descuento = 0;
                        // The header quantity totals the saved rows, so 10, 5 and 2 give 17.
                        BienMovimientoStore.Cantidad = returnList.Sum(x => x.Cantidad);
                        BienMovimientoStore.Impuesto = 0;
                        BienMovimientoStore.SubTotal = 0;
                        BienMovimientoStore.PrecioTotal = 0;
                        BienMovimientoStore.FechaCreacion = dateTimeNow;
                        BienMovimientoStore.FechaModifica = dateTimeNow;
                        BienMovimientoStore.UsuarioCreacionId = 1;

                    }
                    // The header must be saved first, because each detail row points to its
                    // MovAlmacenId.
                    var objetoMovalmacenCabecera = await bienAlmacenRepository.InsertarMovimientoAlmacen(BienMovimientoStore);


                    //INSERTAR LOS DETALLES DEL MOVALMACEN

                    List<BienMovimientoStore> listaDetalle = new List<BienMovimientoStore>();

                    // Builds the details from the rows the repository returned, not from the
                    // input, so ids and UnidadMedidadId reflect what was saved.
                    foreach (var item in returnList)
                    {
                        var temp = new BienMovimientoStore();
                        temp.MovimientoAlmacenId = 0;
                        temp.MovAlmacenId = objetoMovalmacenCabecera.MovAlmacenId;
                        temp.BienServicioId = item.BienServicioId;
                        temp.UnidadMedidaId = item.UnidadMedidadId;
                        temp.PeriodEmpresaId = entidads.First().PeriodoEmpresaId;
                        temp.MesContableId = null;
                        temp.AlmacenId = entidads.First().AlmacenId;
                        temp.MarcaId = null;
                        // Each detail is an entry of type "I", with StockIngreso equal to its
                        // quantity.
                        temp.TipoMovimiento = "I";
                        temp.Cantidad = item.Cantidad;
                        temp.StockIngreso = item.Cantidad;
                        temp.PesoNeto = item.PesoNeto;
                        temp.PesoBruto = item.PesoBruto;
                        temp.ValorUnitario = item.CostoCompraSinIgv;
                        temp.Diferencia = 0;
                        temp.ValorOrden = 0;
                        temp.ValorPromo = 0;
                        temp.ValorMovimiento = 0;
                        // Line total without tax: 4 units at 2.50 give 10.00. ValorUnitario
                        // carries the same cost.
                        temp.SubTotal = item.Cantidad * item.CostoCompraSinIgv;
                        temp.CantidadAnt = 0;
                        temp.CantidadSal = 0;
                        temp.ValorUnitAnt = 0;
                        temp.CantidadIngresoAnt = 0;
                        temp.CantidadIngreso = 0;
                        temp.ValorIngresoAnt = 0;
                        temp.ValorIngreso = 0;
                        temp.CantidadSal = 0;
                        temp.ValorSalida = 0;
                        temp.MontoSal = 0;
                        temp.Estado = EstadoConstante.ACTIVO;
                        temp.UsuarioCreacionId = 1;
                        temp.Observacion = string.Empty;
                        listaDetalle.Add(temp);
                    }

                    await bienAlmacenRepository.InsertarInventarioInicial(listaDetalle);
                    // Completed only after the header and the details are stored; any earlier
                    // exception disposes the scope without a commit.
                    ts.Complete();
                }

                return entidads;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Maps product rows to DTOs; errors are logged before they are rethrown.
        /// </summary>
        public async Task<IEnumerable<BienServicioStoreDTO>> ListarProductos(Dictionary<string, object> parameters)
        {
            try
            {
                IEnumerable<BienServicioStore> list = await bienAlmacenRepository.ListarProductos(parameters);
                return Mapper.Map<IEnumerable<BienServicioStore>, IEnumerable<BienServicioStoreDTO>>(list).ToList();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }
        #endregion
    }
}
