/*
 * Reads warehouse balance data from the repository and turns it into DTO lists or Excel (XLSX)
 * workbooks; it never writes data. ListarKardexStore and ExportKardex fetch the same kardex store
 * rows and run the same running-balance pass over them. That pass keeps per-item totals that reset
 * whenever the item id changes. ListarKardexStore then returns the rows as DTOs, while
 * ExportKardex writes them to a sheet. ListarStockValorizado maps valued-stock rows with details
 * of their linked item, and ExportKardexValorizado writes those same repository rows to a sheet as
 * they come. Every create, update, delete, get and SearchFor member throws NotSupportedException,
 * and each working method logs any exception before rethrowing it.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Transactions;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using belriVex.Repositories;
using belriVex.Service.Contracts;
using belriVex.Transport;
using belriVex.Transport.StoreProcedure;
using NLog;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace belriVex.Service
{
    public class MovimientoAlmacenSaldoService : IEntityServiceBase<MovimientoAlmacenSaldoDTO>, IMovimientoAlmacenSaldoService
    {
        /// <summary>
        /// One NLog logger is shared by all instances. It records the trace markers of the balance
        /// pass and every caught exception.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Injected through the constructor. Each read in this class goes through this repository.
        /// </summary>
        private readonly IMovimientoAlmacenSaldoRepository movimientoAlmacenSaldoRepository;

        public MovimientoAlmacenSaldoService(IMovimientoAlmacenSaldoRepository movimientoAlmacenSaldoRepository) 
        {
            this.movimientoAlmacenSaldoRepository = movimientoAlmacenSaldoRepository;
        }

        public void Create(MovimientoAlmacenSaldoDTO entity)
        {
            throw new NotSupportedException();
        }

        public void Delete(MovimientoAlmacenSaldoDTO entity)
        {
            throw new NotSupportedException();
        }

        public MovimientoAlmacenSaldoDTO GetById(int id)
        {
            throw new NotSupportedException();
        }

        public void Insert(MovimientoAlmacenSaldoDTO entity)
        {
            throw new NotSupportedException();
        }

        public void Insert(List<MovimientoAlmacenSaldoDTO> entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Rows of one item must arrive next to each other, because the totals reset whenever
        /// BienServicioId differs from the previous row's. Unlike ExportKardex, this method does no
        /// sorting, so it relies on the repository's order.
        /// </summary>
        public async Task<IEnumerable<KardexStoreDTO>> ListarKardexStore(Dictionary<string, object> parameters)
        {
            IEnumerable<KardexStoreDTO> listMovimientoAlmacenSaldo;
            try
            {
                // Repository rows are mapped to DTOs first. The balance pass below then overwrites
                // the balance fields on those DTOs.
                listMovimientoAlmacenSaldo = Mapper.Map<IEnumerable<KardexStore>, IEnumerable<KardexStoreDTO>>( await movimientoAlmacenSaldoRepository.ListarKardexStore(parameters));

                // Running totals for the current item: quantities and amounts of inflows (IG) and
                // of outflows (SL), plus montoSaldo, which gathers the MontoSaldo values that SL
                // rows carry in.
                decimal cantidadIngresoSaldo = 0;
                decimal cantidadSalidaSaldo = 0;

                decimal costoIngreso = 0;
                decimal valorSalida = 0;

                decimal montoSaldo = 0;

                logger.Trace("Inicio:: ");
                int bienServicioId = 0;
                int index = 0;
                listMovimientoAlmacenSaldo.ToList().ForEach(r =>
                {
                    logger.Trace("Index::"+index.ToString());
                    // A new item id starts every total from zero. The first row always counts as a
                    // change unless its id is 0, in which case the totals are already zero.
                    if (bienServicioId != r.BienServicioId)
                    {
                        bienServicioId = r.BienServicioId;
                        cantidadIngresoSaldo = 0;
                        cantidadSalidaSaldo = 0;

                        costoIngreso = 0;
                        valorSalida = 0;

                        montoSaldo = 0;
                    } else
                    {
                        bienServicioId = r.BienServicioId;
                    }
                    switch (r.Operacion)
                    {
                        case "IG":
                            // An IG row's incoming CantidadSaldo is taken as the quantity received
                            // and added to the total before the same field is overwritten with the
                            // running balance. Example: a first IG row with CantidadSaldo 10 and
                            // MontoIngreso 50 ends with balance 10, MontoSaldo 50 and unit cost 5.
                            cantidadIngresoSaldo += r.CantidadSaldo;
                            costoIngreso += r.MontoIngreso;
                            r.CantidadSaldo = cantidadIngresoSaldo + cantidadSalidaSaldo;
                            // A zero balance skips the division, which would otherwise throw
                            // DivideByZeroException, and stores the whole amount as the unit cost.
                            if (!r.CantidadSaldo.Equals(0))
                            {
                                r.CostoUnitSaldo = (costoIngreso-montoSaldo)/ r.CantidadSaldo;
                            } else
                            {
                                r.CostoUnitSaldo = costoIngreso-montoSaldo;
                            }
                            r.MontoSaldo = costoIngreso - montoSaldo;
                            break;
                        case "SL":
                            // The balance is the sum of both quantity totals, so an outflow lowers
                            // it only when its values are negative. Example: after the IG row
                            // above, an SL row with CantidadSalida -4 and ValorSalida -20 gives
                            // balance 6, MontoSaldo 30 and unit cost 5.
                            cantidadSalidaSaldo += r.CantidadSalida;
                            valorSalida += r.ValorSalida;
                            // The row's MontoSaldo is read into montoSaldo before it is
                            // overwritten. Later IG rows of the same item subtract this total,
                            // while SL rows use costoIngreso plus valorSalida instead.
                            montoSaldo += r.MontoSaldo;
                            r.CantidadSaldo = cantidadIngresoSaldo + cantidadSalidaSaldo;
                            if (!r.CantidadSaldo.Equals(0))
                            {
                                r.CostoUnitSaldo = (costoIngreso + valorSalida) / r.CantidadSaldo;
                            }
                            else
                            {
                                r.CostoUnitSaldo = costoIngreso + valorSalida;
                            }
                            r.MontoSaldo = costoIngreso + valorSalida;
                            break;
                        // Any other Operacion code leaves the row's values as they came and leaves
                        // the totals untouched.
                        default:
                            break;
                    }
                });
                logger.Trace("Final:::");
                return listMovimientoAlmacenSaldo.ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public IEnumerable<KardexProductoDTO> ListarKardex(Dictionary<string, object> parameters)
        {
            try
            {
                // ToList runs inside the try, so failures while reading or mapping are logged here
                // before being rethrown.
                return Mapper.Map<IEnumerable<KardexProducto>, IEnumerable<KardexProductoDTO>>(movimientoAlmacenSaldoRepository.ListarKardex(parameters)).ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Each row needs its BienServicio loaded. Missing unit or brand links become null, but a
        /// missing BienServicio fails on the stock limits, and that failure is logged and rethrown.
        /// </summary>
        public IEnumerable<MovimientoAlmacenSaldoDTO> ListarStockValorizado(Dictionary<string, object> parameters)
        {
            List<MovimientoAlmacenSaldoDTO> movimientoAlmacenDTOList = new List<MovimientoAlmacenSaldoDTO>();
            try
            {
                movimientoAlmacenSaldoRepository.ListarStockValorizado(parameters).ToList().ForEach(a => {
                    MovimientoAlmacenSaldoDTO movimientoAlmacenDTO = Mapper.Map<MovimientoAlmacenSaldoDTO>(a);
                    // The item id and the unit, brand and stock limits are copied by hand from the
                    // linked item, on top of what the mapper produces.
                    movimientoAlmacenDTO.BienServicioId = a.BienServicioId;
                    movimientoAlmacenDTO.UnidadMedida = a.BienServicio?.UnidadMedida?.Abreaviatura;
                    movimientoAlmacenDTO.Marca = a.BienServicio?.Marca?.Nombre;
                    movimientoAlmacenDTO.StockMinimo = a.BienServicio.StockMinimo;
                    movimientoAlmacenDTO.StockMaximo = a.BienServicio.StockMaximo;
                    // When the balance quantity is negative, the outflow columns show the
                    // cumulative outflow values (the ...Saldo fields) instead of the row's own.
                    if (movimientoAlmacenDTO.CantidadSaldo < 0)
                    {
                        movimientoAlmacenDTO.CantidadSalida = movimientoAlmacenDTO.CantidadSalidaSaldo;
                        movimientoAlmacenDTO.ValorUnitSalida = movimientoAlmacenDTO.ValorUnitSalidaSaldo;
                        movimientoAlmacenDTO.ValorSalida = movimientoAlmacenDTO.MontoSalidaSaldo;
                    }
                    movimientoAlmacenDTOList.Add(movimientoAlmacenDTO);
                });

                return movimientoAlmacenDTOList.ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        public MovimientoAlmacenSaldoDTO SearchFor(Dictionary<string, object> parameterList)
        {
            throw new NotSupportedException();
        }

        public List<MovimientoAlmacenSaldoDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            throw new NotSupportedException();
        }

        public List<MovimientoAlmacenSaldoDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            throw new NotSupportedException();
        }

        public void Update(MovimientoAlmacenSaldoDTO entity)
        {
            throw new NotSupportedException();
        }

        public async Task<byte[]> ExportKardex(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;

                // Sorting by BienServicioId groups each item's rows for the balance pass. The sort
                // is stable, so the repository order is kept within an item. ToList already
                // returns a List, so the as-cast succeeds.
                List<KardexStore> listKardex = (await movimientoAlmacenSaldoRepository.ListarKardexStore(parameters)).OrderBy(a => a.BienServicioId).ToList() as List<KardexStore>;

                decimal cantidadIngresoSaldo = 0;
                decimal cantidadSalidaSaldo = 0;

                decimal costoIngreso = 0;
                decimal valorSalida = 0;

                decimal montoSaldo = 0;

                int bienServicioId = 0;
                // Same balance pass as in ListarKardexStore, here applied to the domain entities
                // that are written to the sheet below.
                listKardex.ToList().ForEach(r =>
                {
                    if (bienServicioId != r.BienServicioId)
                    {
                        bienServicioId = r.BienServicioId;
                        cantidadIngresoSaldo = 0;
                        cantidadSalidaSaldo = 0;

                        costoIngreso = 0;
                        valorSalida = 0;

                        montoSaldo = 0;
                    } else
                    {
                        bienServicioId = r.BienServicioId;
                    }
                    switch (r.Operacion)
                    {
                        case "IG":
                            cantidadIngresoSaldo += r.CantidadSaldo;
                            costoIngreso += r.MontoIngreso;
                            r.CantidadSaldo = cantidadIngresoSaldo + cantidadSalidaSaldo;
                            if (!r.CantidadSaldo.Equals(0))
                            {
                                r.CostoUnitSaldo = (costoIngreso - montoSaldo) / r.CantidadSaldo;
                            }
                            else
                            {
                                r.CostoUnitSaldo = costoIngreso - montoSaldo;
                            }
                            r.MontoSaldo = costoIngreso - montoSaldo;
                            break;
                        case "SL":
                            cantidadSalidaSaldo += r.CantidadSalida;
                            valorSalida += r.ValorSalida;
                            montoSaldo += r.MontoSaldo;
                            r.CantidadSaldo = cantidadIngresoSaldo + cantidadSalidaSaldo;
                            if (!r.CantidadSaldo.Equals(0))
                            {
                                r.CostoUnitSaldo = (costoIngreso + valorSalida) / r.CantidadSaldo;
                            }
                            else
                            {
                                r.CostoUnitSaldo = costoIngreso + valorSalida;
                            }
                            r.MontoSaldo = costoIngreso + valorSalida;
                            break;
                        default:
                            break;
                    }
                });

                // One shared bold, centered, medium-bordered style is applied to every header cell
                // of the two header rows.
                IWorkbook workbook = new XSSFWorkbook();
                ISheet hSheet = workbook.CreateSheet("Kardex Producto");
                IFont hFont = workbook.CreateFont();
                ICellStyle hStyle = workbook.CreateCellStyle();
                hFont.IsBold = true;
                hStyle.SetFont(hFont);
                hStyle.Alignment = HorizontalAlignment.Center;
                hStyle.BorderLeft = BorderStyle.Medium;
                hStyle.BorderTop = BorderStyle.Medium;
                hStyle.BorderRight = BorderStyle.Medium;
                hStyle.BorderBottom = BorderStyle.Medium;

                // Each entry is "label,column". Splitting on the comma gives the label and the
                // column of the first cell of its group, so labels must not contain commas.
                string[] headers0 = new string[] { "INFORMACIÓN GENERAL,0", "INGRESOS,4", "SALIDAS,7", "SALDO,10" };
                string[] headers = new string[] {"FECHA", "TIPO DOCUMENTO", "NRO DOCUMENTO", "DESCRIPCION", "CANTIDAD", "COSTO UNITARIO", "COSTO TOTAL",
                        "CANTIDAD", "COSTO UNITARIO", "COSTO TOTAL" , "CANTIDAD", "COSTO UNITARIO", "COSTO TOTAL" };


                #region Merge info general
                // The merged ranges span columns 0-3, 4-6, 7-9 and 10-12 of the first row. Their
                // start columns match the ones in headers0, so each label sits over its group.
                CellRangeAddress range1 = new CellRangeAddress(0, 0, 0, 3);
                CellRangeAddress range2 = new CellRangeAddress(0, 0, 4, 6);
                CellRangeAddress range3 = new CellRangeAddress(0, 0, 7, 9);
                CellRangeAddress range4 = new CellRangeAddress(0, 0, 10, 12);

                hSheet.AddMergedRegion(range1);
                hSheet.AddMergedRegion(range2);
                hSheet.AddMergedRegion(range3);
                hSheet.AddMergedRegion(range4);
                #endregion

                IRow headerRow0 = hSheet.CreateRow(0);
                headers0.ToList().ForEach(a => {
                    int columnIndex = Convert.ToInt32(a.Split(',').Last());
                    string nameColumn = a.Split(',').First();

                    ICell cell = headerRow0.CreateCell(columnIndex);
                    hSheet.AutoSizeColumn(columnIndex);
                    // This fixed width replaces the auto-size result just before it. NPOI counts
                    // width in 1/256 of a character, so 4900 is about 19 characters.
                    hSheet.SetColumnWidth(columnIndex, 4900);
                    hSheet.GetRow(0).GetCell(columnIndex).CellStyle = hStyle;
                    cell.SetCellValue(nameColumn);
                });

                // The second header row gives one label per column, from 0 to 12 in order.
                IRow headerRow = hSheet.CreateRow(1);
                int rowHIndex = 0;
                headers.ToList().ForEach(a => {

                    ICell cell = headerRow.CreateCell(rowHIndex);
                    hSheet.AutoSizeColumn(rowHIndex);
                    hSheet.SetColumnWidth(rowHIndex, 4900);
                    hSheet.GetRow(1).GetCell(rowHIndex).CellStyle = hStyle;
                    cell.SetCellValue(a);
                    rowHIndex++;
                });

                // Data starts under the two header rows.
                int rowIndex = 2;
                foreach (var val in listKardex)
                {
                    headerRow = hSheet.CreateRow(rowIndex);
                    // The slashes in the date format are replaced by the current culture's date
                    // separator.
                    headerRow.CreateCell(0).SetCellValue(val.FechaPedido.ToString("dd/MM/yyyy"));
                    headerRow.CreateCell(1).SetCellValue(val.TipoDocumento);
                    headerRow.CreateCell(2).SetCellValue(val.Serie);
                    headerRow.CreateCell(3).SetCellValue(val.Descripcion);

                    // Numbers are written as text formatted with two decimals. The text uses the
                    // current culture's decimal separator, so the sheet holds strings, not numeric
                    // cells.
                    headerRow.CreateCell(4).SetCellValue(val.CantidadIngreso.ToString("0.00"));
                    headerRow.CreateCell(5).SetCellValue(val.ValorUnitario.ToString("0.00"));
                    headerRow.CreateCell(6).SetCellValue(val.MontoIngreso.ToString("0.00"));

                    headerRow.CreateCell(7).SetCellValue(val.CantidadSalida.ToString("0.00"));
                    headerRow.CreateCell(8).SetCellValue(val.CostoUnitSalida.ToString("0.00"));
                    headerRow.CreateCell(9).SetCellValue(val.ValorSalida.ToString("0.00"));

                    headerRow.CreateCell(10).SetCellValue(val.CantidadSaldo.ToString("0.00"));
                    headerRow.CreateCell(11).SetCellValue(val.CostoUnitSaldo.ToString("0.00"));
                    headerRow.CreateCell(12).SetCellValue(val.MontoSaldo.ToString("0.00"));
                    rowIndex++;
                }

                // MemoryStream.ToArray still works after Close, so the bytes can be copied once
                // the workbook has been written.
                MemoryStream stream = new MemoryStream();
                workbook.Write(stream);
                stream.Close();

                await Task.Run(() =>
                {
                    bytes = stream.ToArray();
                });

                return bytes;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Writes the valued-stock rows as they come from the repository, with no balance pass and
        /// without the DTO adjustments of ListarStockValorizado.
        /// </summary>
        public async Task<byte[]> ExportKardexValorizado(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;

                IEnumerable<MovimientoAlmacenSaldo> listKardex = movimientoAlmacenSaldoRepository.ListarStockValorizado(parameters);

                IWorkbook workbook = new XSSFWorkbook();
                ISheet hSheet = workbook.CreateSheet("Kardex Producto");
                IFont hFont = workbook.CreateFont();
                ICellStyle hStyle = workbook.CreateCellStyle();
                hFont.IsBold = true;
                hStyle.SetFont(hFont);
                hStyle.Alignment = HorizontalAlignment.Center;
                hStyle.BorderLeft = BorderStyle.Medium;
                hStyle.BorderTop = BorderStyle.Medium;
                hStyle.BorderRight = BorderStyle.Medium;
                hStyle.BorderBottom = BorderStyle.Medium;

                // The labels for columns 0-3 stand alone in the first row, and their second-row
                // labels are empty. Convert.ToInt32 accepts the leading space in " 4".
                string[] headers0 = new string[] { "CÓDIGO,0", "DESCRIPCIÓN,1", "MARCA,2", "U.M,3", "MOVIMIENTO, 4", "PRECIOS,7", "SALDO FINAL,9", "VALORIZADO,11" };
                string[] headers = new string[] { "", "", "", "", "ULTIMO PRECIO", "STOCK ANTERIOR", "STOCK ACTUAL",
            "COSTO ANTERIOR", "COSTO UNITARIO" , "CANTIDAD SALIDA", "VALOR SALIDA", "VALOR ING. ANTERIOR", "VALOR INGRESO", "VALORIZADO"};

                #region Merge info general
                // Only the groups from column 4 onward are merged: 4-6, 7-8, 9-10 and 11-13. Each
                // starts at the column given in headers0.
                CellRangeAddress range1 = new CellRangeAddress(0, 0, 4, 6);
                CellRangeAddress range2 = new CellRangeAddress(0, 0, 7, 8);
                CellRangeAddress range3 = new CellRangeAddress(0, 0, 9, 10);
                CellRangeAddress range4 = new CellRangeAddress(0, 0, 11, 13);

                hSheet.AddMergedRegion(range1);
                hSheet.AddMergedRegion(range2);
                hSheet.AddMergedRegion(range3);
                hSheet.AddMergedRegion(range4);
                #endregion

                IRow headerRow0 = hSheet.CreateRow(0);
                headers0.ToList().ForEach(a => {

                    int columnIndex = Convert.ToInt32(a.Split(',').Last());
                    string nameColumn = a.Split(',').First();

                    ICell cell = headerRow0.CreateCell(columnIndex);
                    hSheet.AutoSizeColumn(columnIndex);
                    hSheet.SetColumnWidth(columnIndex, 4900);
                    hSheet.GetRow(0).GetCell(columnIndex).CellStyle = hStyle;
                    cell.SetCellValue(nameColumn);
                });

                IRow headerRow = hSheet.CreateRow(1);
                int rowHIndex = 0;
                headers.ToList().ForEach(a => {

                    ICell cell = headerRow.CreateCell(rowHIndex);
                    hSheet.AutoSizeColumn(rowHIndex);
                    hSheet.SetColumnWidth(rowHIndex, 4900);
                    hSheet.GetRow(1).GetCell(rowHIndex).CellStyle = hStyle;
                    cell.SetCellValue(a);
                    rowHIndex++;
                });


                int rowIndex = 2;
                foreach (var val in listKardex)
                {
                    headerRow = hSheet.CreateRow(rowIndex);

                    // Each row needs both BienServicio and its UnidadMedida loaded. Only the brand
                    // tolerates a missing link and then leaves the cell empty.
                    headerRow.CreateCell(0).SetCellValue(val.BienServicio.Codigo);
                    headerRow.CreateCell(1).SetCellValue(val.BienServicio.Descripcion);
                    headerRow.CreateCell(2).SetCellValue(val.BienServicio?.Marca?.Nombre?.ToString());
                    headerRow.CreateCell(3).SetCellValue(val.BienServicio.UnidadMedida.Abreaviatura);

                    headerRow.CreateCell(4).SetCellValue(val.CantidadIngreso.ToString("0.00"));
                    headerRow.CreateCell(5).SetCellValue(val.CantidadAnterior.ToString("0.00"));
                    headerRow.CreateCell(6).SetCellValue(val.CantidadSaldo.ToString("0.00"));

                    // Column 7 (COSTO ANTERIOR) and column 11 (VALOR ING. ANTERIOR) are both
                    // filled from ValorIngresoAnterior.
                    headerRow.CreateCell(7).SetCellValue(val.ValorIngresoAnterior.ToString("0.00"));
                    headerRow.CreateCell(8).SetCellValue(val.ValorUnitario.ToString("0.00"));

                    headerRow.CreateCell(9).SetCellValue(val.CantidadSalida.ToString("0.00"));
                    headerRow.CreateCell(10).SetCellValue(val.ValorSalida.ToString("0.00"));

                    headerRow.CreateCell(11).SetCellValue(val.ValorIngresoAnterior.ToString("0.00"));
                    headerRow.CreateCell(12).SetCellValue(val.ValorIngreso.ToString("0.00"));

                    // The VALORIZADO column shows the row's MontoSaldo as stored.
                    headerRow.CreateCell(13).SetCellValue(val.MontoSaldo.ToString("0.00"));
                    rowIndex++;
                }

                MemoryStream stream = new MemoryStream();
                workbook.Write(stream);
                stream.Close();

                // The byte copy runs on a thread-pool task, and the method awaits it before
                // returning the array.
                await Task.Run(() =>
                {
                    bytes = stream.ToArray();
                });

                return bytes;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
    }
}
