/*
 * Handles petty-cash movements: creating one through the repository together with its branch id,
 * listing them as DTOs, and exporting a filtered set to an XLSX sheet. The export reads the
 * movements asynchronously and picks the company for the header. It then writes three merged
 * header rows, a coloured column header, one row per movement with a running balance, and a totals
 * row. The workbook is returned as a byte array. Income and expense are told apart only by the
 * movement type codes IG and SL.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using NLog;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class CajaChicaMovimientoService : IEntityServiceBase<CajaChicaMovimientoDTO>, ICajaChicaMovimientoService
    {
        private readonly ICajaChicaMovimientoRepository cajaChicaMovimientoRepository;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IAwsAzureService _awsS3Service;
        private readonly IEmpresaRepository empresaRepository;

        public CajaChicaMovimientoService(ICajaChicaMovimientoRepository cajaChicaMovimientoRepository,
            IAwsAzureService awsAzureService, IEmpresaRepository empresaRepository)
        {
            this.cajaChicaMovimientoRepository = cajaChicaMovimientoRepository;
            _awsS3Service = awsAzureService;
            this.empresaRepository = empresaRepository;
        }

        /// <summary>
        /// Maps the DTO to an entity and passes SucursalId as a separate argument. The caller gets
        /// back the same DTO instance it passed in, not a copy rebuilt from objDB.
        /// </summary>
        public async Task<CajaChicaMovimientoDTO> CreateCajaChicaMovimiento(CajaChicaMovimientoDTO cajaChicaMovimiento)
        {
            try
            {
                var objDB = Mapper.Map<CajaChicaMovimiento>(cajaChicaMovimiento);
                await cajaChicaMovimientoRepository.CreateCajaChicaMovimiento(objDB, cajaChicaMovimiento.SucursalId);
                return cajaChicaMovimiento;
            }
            catch (Exception e)
            {
                logger.Error(e);
                throw e;
            }
        }

        public IEnumerable<CajaChicaMovimientoDTO> ListarCajaChicaMovimiento(Dictionary<string, object> parameters)
        {
            try
            {
                var ListDTOs = Mapper.Map<IEnumerable<CajaChicaMovimientoDTO>>(cajaChicaMovimientoRepository.ListarCajaChicaMovimiento(parameters));
                return ListDTOs.ToList();
            }
            catch (Exception e)
            {
                logger.Error(e);
                throw e;
            }
        }

        /// <summary>
        /// The company header comes from the first movement, or from the user's company (empresaId)
        /// when the filter matches nothing, so an empty result exports the header and zero totals.
        /// </summary>
        public async Task<byte[]> ExportMovcaja(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;
                var cajachicamovimientos = await cajaChicaMovimientoRepository.ListarmovCajaChica(parameters);
                // The ?. guards only the empty list: when movements exist, the first one's
                // CajaChica and Sucursal must be loaded, or this line throws. The empresaId lookup
                // runs only when the list is empty, and then parameters must contain that key, or
                // the indexer throws KeyNotFoundException.
                var empresa = cajachicamovimientos.FirstOrDefault()?.CajaChica.Sucursal.Empresa ?? empresaRepository.GetById(Convert.ToInt32(parameters["empresaId"]));
                IWorkbook wb = new XSSFWorkbook();
                ISheet excelSheet = wb.CreateSheet("CajaChica");

                IFont font = wb.CreateFont();
                ICellStyle styleHeader = wb.CreateCellStyle();
                font.IsBold = true;
                styleHeader.SetFont(font);
                styleHeader.Alignment = HorizontalAlignment.Center;


                //Estilos del titulo
                IFont titleFont = wb.CreateFont();
                titleFont.FontName = "Arial";
                titleFont.FontHeightInPoints = (double)12;
                ICellStyle style3 = wb.CreateCellStyle();
                titleFont.IsBold = true;
                style3.SetFont(titleFont);
                style3.Alignment = HorizontalAlignment.Center;

                var arrayHeaders = new string[] { "FECHA", "NRO DOCUMENTO", "DESCRIPCIÓN", "INGRESO", "SALIDA", "SALDO" };
                //  MERGE CELL

                CellRangeAddress cellMergeRS = new CellRangeAddress(0, 0, 0, 6);
                CellRangeAddress cellMergeRuc = new CellRangeAddress(1, 1, 0, 6);
                CellRangeAddress cellMergeDireccion = new CellRangeAddress(2, 2, 0, 6);
                excelSheet.AddMergedRegion(cellMergeRS);
                excelSheet.AddMergedRegion(cellMergeRuc);
                excelSheet.AddMergedRegion(cellMergeDireccion);

                IRow row = excelSheet.CreateRow(0);
                row.CreateCell(0, CellType.String).SetCellValue(empresa.RazonSocial);
                row.GetCell(0).CellStyle = style3;


                IRow row1 = excelSheet.CreateRow(1);
                row1.CreateCell(0, CellType.String).SetCellValue("RUC: " + empresa.NumeroRuc);
                row1.GetCell(0).CellStyle = styleHeader;

                IRow row2 = excelSheet.CreateRow(2);
                row2.CreateCell(0, CellType.String).SetCellValue(empresa.Direccion);
                row2.GetCell(0).CellStyle = styleHeader;

                //Se crea el contendio del excel

                excelSheet.SetColumnWidth(0, 8700);

                // Raw RGB bytes for the header fill, used through XSSFColor together with a bold
                // white font in style7.
                byte[] rgb = new byte[] { 22, 126, 245 };

                XSSFCellStyle style7 = (XSSFCellStyle)wb.CreateCellStyle();
                IFont yellowFont = wb.CreateFont();
                yellowFont.IsBold = true;
                yellowFont.Color = NPOI.HSSF.Util.HSSFColor.White.Index;
                style7.SetFillForegroundColor(new XSSFColor(rgb));
                style7.SetFont(yellowFont);
                style7.FillPattern = FillPattern.SolidForeground;
                style7.Alignment = HorizontalAlignment.Center;

                IRow headerRow = excelSheet.CreateRow(5);
                int rowHIndex = 0;
                arrayHeaders.ToList().ForEach(a =>
                {
                    ICell cell = headerRow.CreateCell(rowHIndex);
                    excelSheet.AutoSizeColumn(rowHIndex);
                    excelSheet.SetColumnWidth(rowHIndex, 4900);
                    excelSheet.GetRow(5).GetCell(rowHIndex).CellStyle = style7;
                    cell.SetCellValue(a);
                    rowHIndex++;
                });


                //creacion de la tabla

                ICellStyle styleMonto = wb.CreateCellStyle();
                styleMonto.Alignment = HorizontalAlignment.Right;


                // cont is the next sheet row, starting just under the header at row 5.
                // saldoAnterior carries the running balance from row to row, while ingreso and
                // Dgasto accumulate the column totals.
                int cont = 6;
                decimal saldo = 0;
                decimal saldoAnterior = 0, ingreso = 0, Dgasto = 0;
                int i = 1;
                foreach (var d in cajachicamovimientos)
                {
                    headerRow = excelSheet.CreateRow(cont);
                    // The date uses the fixed dd/MM/yyyy format, while the amounts below use
                    // decimal.ToString under the current culture; every cell is text. A movement
                    // without Orden leaves the document number blank.
                    headerRow.CreateCell(0).SetCellValue(d.FechaCreacion.ToString("dd/MM/yyyy"));
                    headerRow.CreateCell(1).SetCellValue(d?.Orden?.Codigo);
                    headerRow.CreateCell(2).SetCellValue(d.Concepto);

                    // Only type code IG counts as income and only SL as expense. Any other code
                    // puts 0 in both columns and leaves the balance unchanged.
                    var Ingreso = d.TipoMovimiento.Codigo == "IG" ? d.Monto : 0;
                    var Gasto = d.TipoMovimiento.Codigo == "SL" ? d.Monto : 0;

                    // The first-row branch gives the same value as the else branch, because
                    // saldoAnterior starts at 0. Example in list order IG 100, SL 30, IG 50:
                    // balances 100, 70, 120, with totals 150 and 30. The balance follows the
                    // repository's ordering, so a different order changes the per-row SALDO but
                    // not the totals.
                    if (i.Equals(1))
                    {
                        saldo = (decimal)(Ingreso - Gasto);
                        saldoAnterior = saldo;
                        ingreso += Ingreso;
                        Dgasto += Gasto;
                    }
                    else
                    {
                        saldo = saldoAnterior + Ingreso - Gasto;
                        saldoAnterior = saldo;
                        ingreso += Ingreso;
                        Dgasto += Gasto;
                    }

                    headerRow.CreateCell(3).SetCellValue(Ingreso.ToString());
                    headerRow.GetCell(3).CellStyle = styleMonto;
                    headerRow.CreateCell(4).SetCellValue(Gasto.ToString());
                    headerRow.GetCell(4).CellStyle = styleMonto;
                    headerRow.CreateCell(5).SetCellValue(saldo.ToString());
                    headerRow.GetCell(5).CellStyle = styleMonto;

                    cont++;
                    i++;
                }

                // Totals sit two rows below the last movement, leaving one blank row; with three
                // movements on rows 6 to 8, cont is 9 and the totals land on row 11. The SALDO
                // total, ingreso minus Dgasto, equals the last running balance. With no movements,
                // every total is 0.
                headerRow = excelSheet.CreateRow(cont + 2);

                headerRow.CreateCell(2).SetCellValue("TOTALES");
                headerRow.GetCell(2).CellStyle = styleHeader;

                headerRow.CreateCell(3).SetCellValue(ingreso.ToString());
                headerRow.GetCell(3).CellStyle = styleMonto;
                headerRow.CreateCell(4).SetCellValue(Dgasto.ToString());
                headerRow.GetCell(4).CellStyle = styleMonto;
                headerRow.CreateCell(5).SetCellValue((ingreso - Dgasto).ToString());
                headerRow.GetCell(5).CellStyle = styleMonto;


                //Aqui me aseguro que se cierre el fichero tras escribir
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                // As in the product export, the bytes are read from the MemoryStream after it is
                // closed, which ToArray allows.
                wb.Write(stream);
                stream.Close();
                await Task.Run(() =>
                {
                    bytes = stream.ToArray();
                });

                return bytes;
            }
            catch (Exception x)
            {
                throw x;
            }
        }

        public void Create(CajaChicaMovimientoDTO entity) { throw new NotImplementedException(); }
        public void Delete(CajaChicaMovimientoDTO entity) { throw new NotImplementedException(); }
        public CajaChicaMovimientoDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(List<CajaChicaMovimientoDTO> entity) { throw new NotImplementedException(); }
        public List<CajaChicaMovimientoDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(CajaChicaMovimientoDTO entity) { throw new NotImplementedException(); }
    }
}
