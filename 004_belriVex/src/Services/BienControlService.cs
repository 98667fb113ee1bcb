/*
 * Builds expiry-control views of stocked items. Each repository record is mapped to a
 * BienControlDTO and given its stock balance and the whole days left until FechaExpira. It is then
 * tagged E, V or R by comparing those days with the numeric value of system parameter "0005".
 * ListarProductos returns that list, while ExportControl runs the same classification over the
 * async ListarControl result and writes it into a one-sheet XLSX workbook returned as bytes.
 * CreateControl maps incoming DTOs back to entities and hands them to the repository in one call.
 * The day-list helper supplies the inclusive day count used in the classification.
 */
using AutoMapper;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Transport;
using NLog;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class BienControlService : IServiceBase<BienControlDTO>, IBienControlService
    {
        private readonly IBienControlRepository _bienControlRepository;
        private readonly IParametroSistemaRepository _parametroSistemaRepository;
        /// <summary>
        /// Static and shared by every instance; of the methods here, only CreateControl writes to
        /// it.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();


        public BienControlService(IBienControlRepository bienControlRepository, IParametroSistemaRepository
            parametroSistemaRepository)
        {
            _bienControlRepository = bienControlRepository;
            _parametroSistemaRepository = parametroSistemaRepository;
        }


        public IEnumerable<BienControlDTO> ListarProductos(Dictionary<string, object> parameters)
        {
            try
            {
                var listsDTO = new List<BienControlDTO>();
                // Parameter "0005" is read before the records. Its ValorNumerico becomes
                // RangeDays, the upper bound in days for the R (POR_VENCER) state.
                ParametroSistema p = _parametroSistemaRepository.GetParametroSistema("0005");
                var lists = _bienControlRepository.ListarProductos(parameters);
                var RangeDays = Convert.ToInt32(p.ValorNumerico);
                lists.ToList().ForEach(d =>
                {
                    var controlDTO = Mapper.Map<BienControlDTO>(d);
                    // Stock is the CantidadSaldo of the first MovimientoAlmacenSaldo entry, or 0
                    // when the item has none. Which entry counts as first depends on how the
                    // repository loaded the collection.
                    controlDTO.Cantidad = d.BienServicio.MovimientoAlmacenSaldo.Count() > 0 ? d.BienServicio.MovimientoAlmacenSaldo.First().CantidadSaldo : 0;
                    // Inclusive count of calendar days from entry to expiry with times dropped;
                    // for example, 1 to 10 March gives 10. An expiry on an earlier day than the
                    // entry gives 0.
                    int daysCount = get_days_between_two_dates(d.FechaIngreso, d.FechaExpira).Count();
                    // Days left until expiry, measured from the current local time and rounded by
                    // Convert.ToInt32, which rounds halves to even: 6.5 days gives 6 and 7.5 gives
                    // 8. Items already past expiry give zero or a negative number.
                    int totalDias = Convert.ToInt32((d.FechaExpira - DateTime.Now).TotalDays);
                    // Working the algebra through, nroDias comes out equal to totalDias, and the
                    // inclusive day count cancels. Example: 10 days counted and 7 days to expiry
                    // give updateNroDias = 3, then nroDias = 10 - 3 = 7.
                    int updateNroDias = (daysCount - totalDias);
                    int nroDias = (daysCount - updateNroDias);
                    controlDTO.Dias = nroDias;

                    // With RangeDays = 30 as an example: nroDias 0 or -3 gives E (EXPIRADO), 31
                    // gives V (VIGENTE), and 1 to 30 gives R (POR_VENCER). The value 30 itself
                    // stays R because the V test is strict.
                    if (nroDias.Equals(0) || nroDias < 0)
                    {
                        controlDTO.LetraEstado = "E";
                        controlDTO.TextoEstado = EstadoProducto.EXPIRADO;
                    }
                    else if (RangeDays < nroDias)
                    {
                        controlDTO.LetraEstado = "V";
                        controlDTO.TextoEstado = EstadoProducto.VIGENTE;
                    }
                    else
                    {
                        controlDTO.LetraEstado = "R";
                        controlDTO.TextoEstado = EstadoProducto.POR_VENCER;
                    }
                    listsDTO.Add(controlDTO);
                });
                return listsDTO;
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        /// <summary>
        /// Lists every calendar day from start_date to end_date inclusive, as current-culture short
        /// date strings. Both ends are first truncated to midnight, so 1 March 23:00 to 3 March
        /// 01:00 yields three entries. If end_date falls on an earlier day, the loop never runs and
        /// the list is empty.
        /// </summary>
        public List<String> get_days_between_two_dates(DateTime start_date, DateTime end_date)
        {
            var result = new List<string>();
            var startDate = new DateTime(start_date.Year, start_date.Month, start_date.Day);
            var endDate = new DateTime(end_date.Year, end_date.Month, end_date.Day);
            for (var day = startDate; day <= endDate; day = day.AddDays(1))
            {
                result.Add(day.ToShortDateString());
            }

            return result;
        }

        /// <summary>
        /// Same approach per clock hour, with both ends truncated to the whole hour, so 08:45 to
        /// 10:10 yields 08:00, 09:00 and 10:00. Entries hold only the time text, so a range that
        /// crosses midnight repeats strings.
        /// </summary>
        public List<String> get_hours_between_two_dates(DateTime start_date, DateTime end_date)
        {
            var result = new List<string>();
            var startDate = new DateTime(start_date.Year, start_date.Month, start_date.Day, start_date.Hour, 0, 0);
            var endDate = new DateTime(end_date.Year, end_date.Month, end_date.Day, end_date.Hour, 0, 0);
            for (var day = startDate; day <= endDate; day = day.AddHours(1))
            {
                result.Add(day.ToShortTimeString());
            }

            return result;
        }

        /// <summary>
        /// Yields fromDate plus 0, 1, 2… whole days, keeping fromDate's time of day. The count is
        /// the whole-day part of the difference plus one, so 1st 10:00 to 3rd 09:00 (1 day 23 h)
        /// gives only the 1st and the 2nd. When toDate is two or more days earlier the count is
        /// negative and Enumerable.Range throws ArgumentOutOfRangeException.
        /// </summary>
        public IEnumerable<DateTime> DateRange(DateTime fromDate, DateTime toDate)
        {
            return Enumerable.Range(0, toDate.Subtract(fromDate).Days + 1)
                .Select(d => fromDate.AddDays(d));
        }


        public async Task<byte[]> ExportControl(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;
                // Repeats the mapping and state rules of ListarProductos over the async
                // ListarControl result, so both outputs agree on Dias and state for the same
                // record. A change to one block needs the same change in the other.
                var lists = await _bienControlRepository.ListarControl(parameters);
                var listsDTO = new List<BienControlDTO>();
                ParametroSistema p = _parametroSistemaRepository.GetParametroSistema("0005");
                var RangeDays = Convert.ToInt32(p.ValorNumerico);
                lists.ToList().ForEach(d =>
                {
                    var controlDTO = Mapper.Map<BienControlDTO>(d);
                    controlDTO.Cantidad = d.BienServicio.MovimientoAlmacenSaldo.Count() > 0 ? d.BienServicio.MovimientoAlmacenSaldo.First().CantidadSaldo : 0;
                    int daysCount = get_days_between_two_dates(d.FechaIngreso, d.FechaExpira).Count();
                    int totalDias = Convert.ToInt32((d.FechaExpira - DateTime.Now).TotalDays);
                    int updateNroDias = (daysCount - totalDias);
                    int nroDias = (daysCount - updateNroDias);
                    controlDTO.Dias = nroDias;

                    if (nroDias.Equals(0) || nroDias < 0)
                    {
                        controlDTO.LetraEstado = "E";
                        controlDTO.TextoEstado = EstadoProducto.EXPIRADO;
                    }
                    else if (RangeDays < nroDias)
                    {
                        controlDTO.LetraEstado = "V";
                        controlDTO.TextoEstado = EstadoProducto.VIGENTE;
                    }
                    else
                    {
                        controlDTO.LetraEstado = "R";
                        controlDTO.TextoEstado = EstadoProducto.POR_VENCER;
                    }
                    listsDTO.Add(controlDTO);
                });

                // Sheet layout: row 0 holds the title in a region merged over columns 0 to 10, and
                // row 1 stays empty. Row 2 holds the ten bold, bordered headers, and data starts
                // at row 3.
                IWorkbook wb = new NPOI.XSSF.UserModel.XSSFWorkbook();
                ISheet excelSheet = wb.CreateSheet("CONTROL PRODUCTO");
                IFont fontcenter = wb.CreateFont();
                ICellStyle styleHeader = wb.CreateCellStyle();
                fontcenter.IsBold = true;
                styleHeader.SetFont(fontcenter);
                styleHeader.Alignment = HorizontalAlignment.Center;
                styleHeader.BorderLeft = BorderStyle.Medium;
                styleHeader.BorderTop = BorderStyle.Medium;
                styleHeader.BorderRight = BorderStyle.Medium;
                styleHeader.BorderBottom = BorderStyle.Medium;
                var arrayHeaders = new string[] { "Código", "Estado", "Nro Serie", "Nro Lote", "Producto", "Marca", "Fecha Ingreso", "Fecha Expiración", "Nro Días", "Stock" };
                //MERGE CELL
                CellRangeAddress cellMergePrincipal = new CellRangeAddress(0, 0, 0, 10);
                excelSheet.AddMergedRegion(cellMergePrincipal);

                IRow row = excelSheet.CreateRow(0);
                row.CreateCell(0, CellType.String).SetCellValue("CONTROL PRODUCTO");
                row.GetCell(0).CellStyle = styleHeader;
                excelSheet.SetColumnWidth(0, 8700);

                IRow headerRow = excelSheet.CreateRow(2);
                int rowHIndex = 0;
                // The lambda captures rowHIndex and advances it once per header, so each header
                // lands in its own column. The fixed 4900 width set after AutoSizeColumn is the
                // one that remains, column 0 included.
                arrayHeaders.ToList().ForEach(a =>
                {
                    ICell cell = headerRow.CreateCell(rowHIndex);

                    excelSheet.AutoSizeColumn(rowHIndex);
                    excelSheet.SetColumnWidth(rowHIndex, 4900);
                    excelSheet.GetRow(2).GetCell(rowHIndex).CellStyle = styleHeader;
                    cell.SetCellValue(a);
                    rowHIndex++;
                });


                int cont = 3;
                foreach (var d in listsDTO)
                {
                    // Each DTO becomes one row, in list order. Codigo and Descripcion dereference
                    // BienServicioDTO directly, so it must be mapped for every record; a missing
                    // brand only leaves column 5 blank. Dates, days and stock are written as text,
                    // with dates in the current culture's default format.
                    headerRow = excelSheet.CreateRow(cont);
                    headerRow.CreateCell(0).SetCellValue(d.BienServicioDTO.Codigo.ToString());
                    headerRow.CreateCell(1).SetCellValue(d.TextoEstado);
                    headerRow.CreateCell(2).SetCellValue(d.NumeroSerie);
                    headerRow.CreateCell(3).SetCellValue(d.NumeroLote);
                    headerRow.CreateCell(4).SetCellValue(d.BienServicioDTO.Descripcion);
                    headerRow.CreateCell(5).SetCellValue(d.BienServicioDTO?.MarcaDTO?.Nombre);

                    headerRow.CreateCell(6).SetCellValue(d.FechaIngreso.ToString());
                    headerRow.CreateCell(7).SetCellValue(d.FechaExpira.ToString());
                    headerRow.CreateCell(8).SetCellValue(d.Dias.ToString()); //nroDias
                    headerRow.CreateCell(9).SetCellValue(d.Cantidad.ToString());
                    cont++;
                }

                //Aqui me aseguro que se cierre el fichero tras escribir
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                // The workbook is serialized into memory. MemoryStream.ToArray still returns the
                // written contents after Close, which is why the copy can follow it.
                wb.Write(stream);
                stream.Close();
                await Task.Run(() =>
                {
                    bytes = stream.ToArray();
                });

                return bytes;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Maps the whole list in one AutoMapper call and passes all entities to the repository
        /// together. Failures are logged before being rethrown.
        /// </summary>
        public void CreateControl(List<BienControlDTO> bienControlDTOs)
        {
            try
            {
                var bienControl = Mapper.Map<IEnumerable<BienControlDTO>, IEnumerable<BienControl>>(bienControlDTOs);
                _bienControlRepository.CreateControl(bienControl);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw ex;
            }
        }

        public BienControlDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(BienControlDTO entity) { throw new NotImplementedException(); }
        public List<BienControlDTO> SearchFor(Dictionary<string, object> parameterList, string orderBy = null) { throw new NotImplementedException(); }
        public void Update(BienControlDTO entity) { throw new NotImplementedException(); }
    }


}
