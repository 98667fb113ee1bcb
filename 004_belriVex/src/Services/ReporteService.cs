/*
 * Builds the utilidad reports in two forms: Excel workbooks returned as byte arrays, and a DTO
 * list. Each workbook method fetches rows from the repository with the caller's parameter
 * dictionary. It then uses NPOI's XSSF (.xlsx) model to lay out a title row, a header row and one
 * row per record, writes the workbook to a MemoryStream and returns its bytes. ListarUtilidadAsync
 * maps the same repository rows FileUtilidad uses to VentaReporteDTO and rescales two percentage
 * fields. Cell styles are created once per workbook and shared by every cell given them.
 */
using AutoMapper;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class ReporteService : IServiceBase<VentaReporteDTO>, IReporteService
    {
        private readonly IReporteRepository _reporteRepository;

        public ReporteService(IReporteRepository reporteRepository)
        {
            _reporteRepository = reporteRepository;
        }

        /// <summary>
        /// Metodo util para crear el excel de utilidades
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<byte[]> ExcelUtilidad(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;
                // The whole result set is awaited before any sheet work starts, so the workbook is
                // built from a complete list held in memory.
                var list = await _reporteRepository.ListarUtilidadesAsync(parameters);

                // XSSFWorkbook produces the .xlsx format, which is why the fill styles below can
                // be cast to XSSFCellStyle and given an XSSFColor.
                var wb = new XSSFWorkbook();
                ISheet sheet = wb.CreateSheet("UTILIDAD");

                // This one bold font object is shared by titleStyle and titleNameStyle, so
                // changing it alters the title cell and every header cell alike.
                var fontT = wb.CreateFont();

                //TITULO ESTILO

                ICellStyle titleStyle = wb.CreateCellStyle();
                fontT.IsBold = true;
                titleStyle.SetFont(fontT);
                titleStyle.Alignment = HorizontalAlignment.Center;

                //CABEZERA ESTILO

                titleStyle.BorderLeft = BorderStyle.Medium;
                // These borders go on titleStyle, which styles the header row; titleNameStyle,
                // used for the report title, gets no borders.
                titleStyle.BorderTop = BorderStyle.Medium;
                titleStyle.BorderRight = BorderStyle.Medium;
                titleStyle.BorderBottom = BorderStyle.Medium;

                //ESTILO TITULOS

                ICellStyle titleNameStyle = wb.CreateCellStyle();
                fontT.IsBold = true;
                titleNameStyle.SetFont(fontT);
                titleNameStyle.Alignment = HorizontalAlignment.Center;

                // Fifteen headings, indexes 0 to 14. Their order must match the cell indexes the
                // body loop writes; for example, UTILIDAD is index 13 and item.UtilidadNeta goes
                // to cell 13.
                string[] headerCells = new string[] { "DESCRIPCION", "CANTIDAD", "VALOR UNITARIO", "MARGEN %", "PASARELA %" ,
                    "COSTO PLATAFORMA", "COSTO PASARELA", "IMPUESTO PASARELA", "TOTAL COSTO PASARELA",
                    "PRECIO UNITARIO", "PRECIO UNITARIO  + PASARELA", "PRECIO UNITARIO IMPUESTO", "PRECIO UNITARIO TOTAL",
                    "UTILIDAD", "MARGEN UTILIDAD" };
                CellRangeAddress cr1 = new CellRangeAddress(headerCells == null ? 0 : 0, headerCells == null ? 0 : 0,
                    headerCells == null ? 0 : 0, headerCells == null ? 0 : 14);

                // Merges row 0 across columns 0 to 14, the same width as the fifteen headings, so
                // the centered title spans the whole table.
                sheet.AddMergedRegion(cr1);

                // Row 0 holds the title, and row 1 is left empty as spacing above the dates.
                var headerRow = sheet.CreateRow(headerCells == null ? 0 : 0);

                //CREACION DEL TITULO
                headerRow.CreateCell(0, CellType.String).SetCellValue("REPORTE UTILIDAD");
                // Only the top-left cell of the merged title region gets a style; the region's
                // other cells are never created.
                sheet.GetRow(0).GetCell(0).CellStyle = titleNameStyle;
                // NPOI widths are in 1/256ths of a character, so 8700 is about 34 characters; the
                // header loop resets this column later.
                sheet.SetColumnWidth(0, 8700);

                //FECHAS

                headerRow = sheet.CreateRow(2);
                headerRow.CreateCell(3, CellType.String).SetCellValue("FECHA INICIO:");
                // The dictionary must hold fechaInicio and fechaFinal: a missing key throws
                // KeyNotFoundException and a null value throws on ToString. The values are written
                // as text, exactly as ToString renders them.
                headerRow.CreateCell(4, CellType.String).SetCellValue(parameters["fechaInicio"].ToString());
                headerRow.CreateCell(7, CellType.String).SetCellValue("FECHA FINAL:");
                headerRow.CreateCell(8, CellType.String).SetCellValue(parameters["fechaFinal"].ToString());

                // CABEZERA 

                int rowIndex = 4;
                // Headings sit in row 4 (Excel row 5), leaving row 3 blank under the dates.
                headerRow = sheet.CreateRow(rowIndex);
                int rowHIndex = 0;
                // rowHIndex is captured by the lambda and advanced once per heading, so heading i
                // lands in column i.
                headerCells.ToList().ForEach(a =>
                {
                    var cellh = headerRow.CreateCell(rowHIndex);
                    sheet.AutoSizeColumn(0);
                    // Each pass sets column 0 to 9900 and then the current column to 5900. On the
                    // first pass column 0 briefly gets 5900, but every later pass restores 9900,
                    // so column 0 ends at 9900 and columns 1 to 14 at 5900.
                    sheet.SetColumnWidth(0, 9900);
                    sheet.AutoSizeColumn(rowHIndex);
                    sheet.SetColumnWidth(rowHIndex, 5900);
                    // Reaches the same newly created cell as cellh, by way of the sheet.
                    sheet.GetRow(rowIndex).GetCell(rowHIndex).CellStyle = titleStyle;
                    cellh.SetCellValue(a);
                    rowHIndex++;
                });

                //CELDA UTILIDAD

                byte[] rgb = new byte[] { 0x70, 0xD8, 0x82 };
                // Style for the UTILIDAD column: a solid fill from the three RGB bytes above, a
                // black font, right-aligned. The cast holds because the workbook is XSSF.
                XSSFCellStyle cellCft = (XSSFCellStyle)wb.CreateCellStyle();
                var font = wb.CreateFont();
                font.Color = IndexedColors.Black.Index;
                cellCft.SetFillForegroundColor(new XSSFColor(rgb));
                cellCft.SetFont(font);
                cellCft.FillPattern = FillPattern.SolidForeground;
                cellCft.Alignment = HorizontalAlignment.Right;

                //CELDAS PASARELA

                byte[] rgb05 = new byte[] { 0x6B, 0x9A, 0xED };
                // A second fill style laid out like cellCft but with its own color bytes, applied
                // to cells 4 to 8 of every body row.
                XSSFCellStyle cellCfM = (XSSFCellStyle)wb.CreateCellStyle();
                var font05 = wb.CreateFont();
                font05.Color = IndexedColors.Black.Index;
                cellCfM.SetFillForegroundColor(new XSSFColor(rgb05));
                cellCfM.SetFont(font);
                cellCfM.FillPattern = FillPattern.SolidForeground;
                cellCfM.Alignment = HorizontalAlignment.Right;

                // CUERPO

                int rowBIndex = 5;
                // Body rows start at row 5, right under the headings; three items fill rows 5, 6
                // and 7 (Excel rows 6 to 8). An empty list leaves only the title, dates and
                // headings.
                foreach (var item in list)
                {
                    headerRow = sheet.CreateRow(rowBIndex);
                    headerRow.CreateCell(0).SetCellValue(item.Descripcion);
                    // Each amount is rounded to two decimals with Decimal.Round, which rounds
                    // halves to even (2.345 becomes 2.34, 2.355 becomes 2.36). It is then
                    // converted to double because NPOI numeric cells store doubles.
                    headerRow.CreateCell(1).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.Cantidad, 2)));
                    headerRow.CreateCell(2).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.CostoMovimiento, 2)));
                    headerRow.CreateCell(3, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.MargenLista, 2)));
                    headerRow.CreateCell(4, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.MargenPasarela, 2)));
                    headerRow.CreateCell(5, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.CostoPlataforma, 2)));
                    headerRow.CreateCell(6, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.CostoPasarela, 2)));
                    headerRow.CreateCell(7, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.ImpuestoPasarela, 2)));
                    headerRow.CreateCell(8, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.CostoTotalPasarela, 2)));

                    // Styles can only be set on cells that exist, so this block follows the
                    // creation of cells 4 to 8.
                    sheet.GetRow(rowBIndex).GetCell(4).CellStyle = cellCfM;
                    sheet.GetRow(rowBIndex).GetCell(5).CellStyle = cellCfM;
                    sheet.GetRow(rowBIndex).GetCell(6).CellStyle = cellCfM;
                    sheet.GetRow(rowBIndex).GetCell(7).CellStyle = cellCfM;
                    sheet.GetRow(rowBIndex).GetCell(8).CellStyle = cellCfM;

                    headerRow.CreateCell(9, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.PrecioUnitario, 2)));
                    headerRow.CreateCell(10, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.PrecioUnitarioPasarela, 2)));
                    headerRow.CreateCell(11, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.PrecioUnitarioImpuesto, 2)));
                    headerRow.CreateCell(12, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.PrecioUnitarioTotal, 2)));
                    headerRow.CreateCell(13, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.UtilidadNeta, 2)));

                    // Only the UTILIDAD cell in each row gets the cellCft fill.
                    sheet.GetRow(rowBIndex).GetCell(13).CellStyle = cellCft;

                    headerRow.CreateCell(14, CellType.Numeric).SetCellValue(Convert.ToDouble(System.Decimal.Round(item.MargenUtilidad, 2)));
                    rowBIndex++;
                }

                // wb.Write serializes the whole workbook into the stream. MemoryStream.ToArray
                // still returns the buffer's contents after Close, so the bytes can be read
                // afterwards.
                MemoryStream ms = new MemoryStream();
                wb.Write(ms);
                ms.Close();

                // Copies the stream into bytes on a thread-pool thread; the await ensures bytes is
                // assigned before it is returned.
                await Task.Run(() =>
                {
                    bytes = ms.ToArray();
                });
                return bytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Metodo util para crear el Excel de reporte utilidad
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<byte[]> FileUtilidad(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;
                // Same repository query as ListarUtilidadAsync, so the workbook and the DTO list
                // draw on the same rows.
                var list = await _reporteRepository.ListarUtilidadAsync(parameters);

                var wb = new XSSFWorkbook();
                // Two sheets: rows whose Moneda is USD go to the first and rows whose Moneda is
                // PEN go to the second.
                ISheet sheet = wb.CreateSheet("VENTA DOLARES");
                ISheet sheetS = wb.CreateSheet("VENTA EN SOLES");

                var fontT = wb.CreateFont();

                //TITULO ESTILO

                ICellStyle titleStyle = wb.CreateCellStyle();
                fontT.IsBold = true;
                titleStyle.SetFont(fontT);
                titleStyle.Alignment = HorizontalAlignment.Center;

                //CABEZERA ESTILO

                titleStyle.BorderLeft = BorderStyle.Medium;
                titleStyle.BorderTop = BorderStyle.Medium;
                titleStyle.BorderRight = BorderStyle.Medium;
                titleStyle.BorderBottom = BorderStyle.Medium;

                string[] headerCells = new string[] { "NRO DOCUMENTO", "CLIENTE", "NRO FACTURA", "CÓDIGO", "UNIDADES", "COSTO UNITARIO", "TOTAL COSTO",
                    "PRECIO VENTA", "TOTAL VENTA", "UTILIDAD", "MARGEN %" };
                // Merges row 0 across columns 0 to 10, matching the eleven headings.
                CellRangeAddress cr1 = new CellRangeAddress(headerCells == null ? 0 : 0, headerCells == null ? 0 : 0,
                    headerCells == null ? 0 : 0, headerCells == null ? 0 : 10);

                sheet.AddMergedRegion(cr1);
                // The same CellRangeAddress is added to the second sheet as well, so both titles
                // span columns 0 to 10.
                sheetS.AddMergedRegion(cr1);

                var headerRow = sheet.CreateRow(headerCells == null ? 0 : 0);
                var headerRows = sheetS.CreateRow(headerCells == null ? 0 : 0);
                headerRow.CreateCell(0, CellType.String).SetCellValue("REPORTE DE VENTAS DOLARES");
                headerRows.CreateCell(0, CellType.String).SetCellValue("REPORTE DE VENTAS SOLES");
                // Here the title uses titleStyle, so unlike ExcelUtilidad it also carries the
                // medium borders.
                sheet.GetRow(0).GetCell(0).CellStyle = titleStyle;
                sheet.SetColumnWidth(0, 8700);
                sheetS.GetRow(0).GetCell(0).CellStyle = titleStyle;
                sheetS.SetColumnWidth(0, 8700);

                // Headings go in row 2 on both sheets; row 1 stays empty.
                headerRow = sheet.CreateRow(2);
                headerRows = sheetS.CreateRow(2);
                int rowHIndex = 0;
                headerCells.ToList().ForEach(a =>
                {
                    var cellh = headerRow.CreateCell(rowHIndex);
                    sheet.AutoSizeColumn(rowHIndex);
                    // 4900 is about 19 characters wide and replaces the width AutoSizeColumn just
                    // computed.
                    sheet.SetColumnWidth(rowHIndex, 4900);
                    sheet.GetRow(2).GetCell(rowHIndex).CellStyle = titleStyle;
                    cellh.SetCellValue(a);
                    rowHIndex++;
                });
                // The second sheet needs its own counter, because rowHIndex ends at 11 after the
                // first loop.
                int rowHIndex2 = 0;
                headerCells.ToList().ForEach(a =>
                {
                    var cellh2 = headerRows.CreateCell(rowHIndex2);
                    sheetS.AutoSizeColumn(rowHIndex2);
                    sheetS.SetColumnWidth(rowHIndex2, 4900);
                    sheetS.GetRow(2).GetCell(rowHIndex2).CellStyle = titleStyle;
                    cellh2.SetCellValue(a);
                    rowHIndex2++;
                });

                // Data starts at row 3 on each sheet, and each sheet keeps its own row counter so
                // its rows stay contiguous. For items in the order USD, PEN, USD, the dollar sheet
                // gets rows 3 and 4 and the soles sheet gets row 3.
                int rowBIndex = 3;
                foreach (var item in list)
                {
                    // The string comparison is ordinal and case-sensitive, so lowercase usd or any
                    // other currency code appears on neither sheet, and a null Moneda throws.
                    if (item.Moneda.Equals("USD"))
                    {
                        headerRow = sheet.CreateRow(rowBIndex);
                        headerRow.CreateCell(0).SetCellValue(item.NumeroDocumento);
                        headerRow.CreateCell(1).SetCellValue(item.RazonSocial);
                        headerRow.CreateCell(2).SetCellValue(item.Serie);
                        headerRow.CreateCell(3).SetCellValue(item.CodigoComercial);
                        // Quantities and costs are written as text formatted to two decimals in
                        // the current culture, for example 3.456 becomes the string 3.46, so these
                        // cells are not numeric in the sheet.
                        headerRow.CreateCell(4).SetCellValue(item.Cantidad.ToString("0.00"));
                        headerRow.CreateCell(5).SetCellValue(item.CostoUnitario.ToString("0.00"));
                        rowBIndex++;
                    }
                }

                // The list is walked a second time for the PEN sheet, with a row counter that
                // starts again at 3.
                int rowBBIndex = 3;
                foreach (var item in list)
                {
                    if (item.Moneda.Equals("PEN"))
                    {
                        headerRows = sheetS.CreateRow(rowBBIndex);
                        headerRows.CreateCell(0).SetCellValue(item.NumeroDocumento);
                        headerRows.CreateCell(1).SetCellValue(item.RazonSocial);
                        headerRows.CreateCell(2).SetCellValue(item.Serie);
                        headerRows.CreateCell(3).SetCellValue(item.CodigoComercial);
                        headerRows.CreateCell(4).SetCellValue(item.Cantidad.ToString("0.00"));
                        headerRows.CreateCell(5).SetCellValue(item.CostoUnitario.ToString("0.00"));
                        rowBBIndex++;
                    }
                }

                // Serialized the same way as in ExcelUtilidad: write, close, then read the bytes
                // back with ToArray.
                MemoryStream ms = new MemoryStream();
                wb.Write(ms);
                ms.Close();

                await Task.Run(() =>
                {
                    bytes = ms.ToArray();
                });

                return bytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Metodo util para generar el reporte de utilidad
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public async Task<IEnumerable<VentaReporteDTO>> ListarUtilidadAsync(Dictionary<string, object> parameters)
        {
            try
            {
                // Awaits the repository rows and maps them to VentaReporteDTO with the static
                // AutoMapper Mapper.
                var ventas = Mapper.Map<IEnumerable<VentaReporteDTO>>(await _reporteRepository.ListarUtilidadAsync(parameters));
                ventas.ToList().ForEach(d =>
                {
                    // Both percentage fields are multiplied by 100 on each DTO, so a stored 0.18
                    // becomes 18.
                    d.PorcenajeSnIgv = d.PorcenajeSnIgv * 100;
                    d.PorcenajeCnIgv = d.PorcenajeCnIgv * 100;
                });
                // Returned as a concrete list.
                return ventas.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public VentaReporteDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(VentaReporteDTO entity) { throw new NotImplementedException(); }
        public List<VentaReporteDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(VentaReporteDTO entity) { throw new NotImplementedException(); }
    }
}
