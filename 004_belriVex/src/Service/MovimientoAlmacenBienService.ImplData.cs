/*
 * Maps warehouse-movement items between domain entities and DTOs through the repository, and
 * builds reports from the same item data. ExportTransferencia and ExportCompras fetch items with
 * ListarmovAlmacenBien and lay them out in an NPOI XLSX sheet, with a title in row 0, headers in
 * row 2 and data from row 3, then return the file as bytes. ReporteAlmacenBien and
 * ReporteInventario take the company header from the first returned item and turn every item into
 * a detail line with rounded amounts; ReporteInventario also downloads the logo through the
 * storage service. The repository and storage service arrive through the constructor and, with the
 * static logger, are the only state the methods share.
 */
using AutoMapper;
using belriVex.Domain;
using belriVex.Transport;
using belriVex.Transport.ViewModel;
using NLog;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using belriVex.Infra.Factory.Core;
using belriVex.Repositories;
using System.IO;
using belriVex.Common;
using belriVex.Transport.Reportes;
using belriVex.Services.Interfaces;


namespace belriVex.Service
{
    /// <summary>
    /// Serves both the generic service contract and the movement-item contract; because GetById and
    /// Insert throw NotImplementedException, callers add items through Create.
    /// </summary>
    public class MovimientoAlmacenBienService : IServiceBase<MovimientoAlmacenBienDTO>, IMovimientoAlmacenBienService
    {
        /// <summary>
        /// One logger shared by all instances; only the report, search and update paths log an
        /// exception before rethrowing it.
        /// </summary>
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        private IMovimientoAlmacenBienRepository movimientoAlmacenBienRepository;
        /// <summary>
        /// Used only by ReporteInventario, to fetch the company logo bytes.
        /// </summary>
        private IAwsAzureService awsS3Service;
        public MovimientoAlmacenBienService(IMovimientoAlmacenBienRepository movimientoAlmacenBienRepository,
            IAwsAzureService awsS3Service)
        {
            this.movimientoAlmacenBienRepository = movimientoAlmacenBienRepository;
            this.awsS3Service = awsS3Service;
        }

        /// <summary>
        /// Converts the DTO to an entity with the static AutoMapper instance and hands it to the
        /// repository's Insert; any failure is rethrown without logging.
        /// </summary>
        public void Create(MovimientoAlmacenBienDTO entity)
        {
            try
            {
                var almacenAlmacenBien = Mapper.Map<MovimientoAlmacenBien>(entity);
                movimientoAlmacenBienRepository.Insert(almacenAlmacenBien);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Writes every returned item as one row, with no filtering, under ten headers that occupy
        /// columns 0 to 9.
        /// </summary>
        public async Task<byte[]> ExportTransferencia(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;
                var movimientoAlmacenBienList = await movimientoAlmacenBienRepository.ListarmovAlmacenBien(parameters);
                var workbook = new XSSFWorkbook();
                var sheet = workbook.CreateSheet("REGISTRO DE TRANSFERENCIA ");
                var font = workbook.CreateFont();
                // A single bold, centered, thin-bordered style is shared by the title cell and
                // every header cell, while data cells keep the default style.
                var style = workbook.CreateCellStyle();
                font.IsBold = true;
                style.SetFont(font);

                style.Alignment = HorizontalAlignment.Center;
                style.BorderLeft = BorderStyle.Thin;
                style.BorderTop = BorderStyle.Thin;
                style.BorderRight = BorderStyle.Thin;
                style.BorderBottom = BorderStyle.Thin;
                var headers = new string[] { "FECHA", "DOCUMENTO", "RAZON SOCIAL", "PRODUCTO", "CANTIDAD ", "VALOR UNITARIO", "TOTAL", "ALMACEN ORIGEN", "ALMACEN DESTINO", "MOVIMIENTO" };
                // CellRangeAddress takes firstRow, lastRow, firstCol and lastCol, so this merges
                // row 0 across columns 0 through 10 to let the title span the table.
                var mergedCell = new CellRangeAddress(0, 0, 0, 10);
                sheet.AddMergedRegion(mergedCell);
                sheet.CreateRow(0).CreateCell(0, CellType.String).SetCellValue("REGISTRO DE TRANSFERENCIA ");
                sheet.GetRow(0).GetCell(0).CellStyle = style;
                sheet.SetColumnWidth(0, 8700);
                var headerRow = sheet.CreateRow(2);
                var rowHIndex = 0;
                // rowHIndex is captured by the lambda and serves as the column counter;
                // AutoSizeColumn runs first, but the fixed width set next wins, and 4900 in units
                // of 1/256 character is about 19 characters.
                headers.ToList().ForEach(a =>
                {
                    var headerCell = headerRow.CreateCell(rowHIndex);
                    sheet.AutoSizeColumn(rowHIndex);
                    sheet.SetColumnWidth(rowHIndex, 4900);
                    // GetRow(2) returns the header row created just above, so each header cell
                    // gets the shared style as it is made.
                    sheet.GetRow(2).GetCell(rowHIndex).CellStyle = style;
                    headerCell.SetCellValue(a);
                    rowHIndex++;
                });
                // Data starts at row 3, which leaves row 1 empty as a spacer under the title.
                int rowIndex = 3;
                foreach (var item in movimientoAlmacenBienList)
                {
                    headerRow = sheet.CreateRow(rowIndex);
                    headerRow.CreateCell(0).SetCellValue(item.FechaCreacion.ToString());
                    // The null-conditional chain passes null when the movement or its commercial
                    // document is missing, but columns 7 to 9 dereference without checks, so each
                    // item needs MovimientoAlmacen with Almacen, AlmacenDest and TipoMovimiento
                    // loaded, and BienServicio must be present for columns 2 and 3.
                    headerRow.CreateCell(1).SetCellValue(item.MovimientoAlmacen?.DocumentoComercial?.Nombre);
                    headerRow.CreateCell(2).SetCellValue(item.BienServicio.Proveedor?.RazonSocial);
                    headerRow.CreateCell(3).SetCellValue(item.BienServicio.Descripcion);
                    // Quantities and amounts are written through ToString, so these cells hold
                    // text in the current culture's format rather than numeric values.
                    headerRow.CreateCell(4).SetCellValue(item.Cantidad.ToString());
                    headerRow.CreateCell(5).SetCellValue(item.ValorUnitario.ToString());
                    headerRow.CreateCell(6).SetCellValue(item.Importe.ToString());
                    headerRow.CreateCell(7).SetCellValue(item.MovimientoAlmacen.Almacen.Nombre);
                    headerRow.CreateCell(8).SetCellValue(item.MovimientoAlmacen.AlmacenDest.Nombre);
                    headerRow.CreateCell(9).SetCellValue(item.MovimientoAlmacen.TipoMovimiento.Nombre);
                    rowIndex++;
                }
                // MemoryStream keeps its buffer after Close, so ToArray still returns the full
                // workbook; Task.Run copies that buffer on the thread pool and assigns it to
                // bytes.
                MemoryStream stream = new MemoryStream();
                workbook.Write(stream);
                stream.Close();
                await Task.Run(() => bytes = stream.ToArray());
                return bytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Uses the same sheet layout as the transfer export but has nine headers, a single
        /// warehouse column and a filter on the document name.
        /// </summary>
        public async Task<byte[]> ExportCompras(Dictionary<string, object> parameters)
        {
            try
            {
                byte[] bytes = null;
                var movimientoAlmacenBienList = await movimientoAlmacenBienRepository.ListarmovAlmacenBien(parameters);
                var workbook = new XSSFWorkbook();
                var sheet = workbook.CreateSheet("REGISTRO DE COMPRAS");
                var font = workbook.CreateFont();
                var style = workbook.CreateCellStyle();
                font.IsBold = true;
                style.SetFont(font);

                style.Alignment = HorizontalAlignment.Center;
                style.BorderLeft = BorderStyle.Thin;
                style.BorderTop = BorderStyle.Thin;
                style.BorderRight = BorderStyle.Thin;
                style.BorderBottom = BorderStyle.Thin;
                var headers = new string[] { "Fecha de creacion", "Documento", "Razón Social", "Producto", "Cantidad", "Valor Unitario", "Total", "Lugar y Destino", "Movimiento" };
                var mergedCell = new CellRangeAddress(0, 0, 0, 10);
                sheet.AddMergedRegion(mergedCell);
                sheet.CreateRow(0).CreateCell(0, CellType.String).SetCellValue("REGISTRO DE COMPRAS");
                sheet.GetRow(0).GetCell(0).CellStyle = style;
                sheet.SetColumnWidth(0, 8700);
                var headerRow = sheet.CreateRow(2);
                var rowHIndex = 0;
                headers.ToList().ForEach(a =>
                {
                    var headerCell = headerRow.CreateCell(rowHIndex);
                    sheet.AutoSizeColumn(rowHIndex);
                    sheet.SetColumnWidth(rowHIndex, 4900);
                    sheet.GetRow(2).GetCell(rowHIndex).CellStyle = style;
                    headerCell.SetCellValue(a);
                    rowHIndex++;
                });
                int rowIndex = 3;
                foreach (var item in movimientoAlmacenBienList)
                {
                    // The string comparison is ordinal and case-sensitive, and a null anywhere in
                    // the chain yields null, which never equals the literal, so such items get no
                    // cells.
                    if (item.MovimientoAlmacen?.DocumentoComercial?.Nombre?.ToString() == "COMPRA GASTO")
                    {
                        headerRow = sheet.CreateRow(rowIndex);
                        // The date comes from the movement's FechaMovimiento, whereas the transfer
                        // export uses the item's FechaCreacion.
                        headerRow.CreateCell(0).SetCellValue(item.MovimientoAlmacen.FechaMovimiento.ToString());
                        headerRow.CreateCell(1).SetCellValue(item.MovimientoAlmacen?.DocumentoComercial?.Nombre?.ToString());
                        // When Proveedor is null, the ?. operator also short-circuits the
                        // ToString, so the cell receives null.
                        headerRow.CreateCell(2).SetCellValue(item.BienServicio.Proveedor?.RazonSocial.ToString());
                        headerRow.CreateCell(3).SetCellValue(item.BienServicio.Descripcion);
                        headerRow.CreateCell(4).SetCellValue(item.Cantidad.ToString());
                        headerRow.CreateCell(5).SetCellValue(item.ValorUnitario.ToString());
                        headerRow.CreateCell(6).SetCellValue(item.Importe.ToString());
                        headerRow.CreateCell(7).SetCellValue(item.MovimientoAlmacen.Almacen.Nombre.ToString());
                        headerRow.CreateCell(8).SetCellValue(item.MovimientoAlmacen.TipoMovimiento.Nombre);
                    }

                    // rowIndex advances for every item, including filtered-out ones, so items
                    // [COMPRA GASTO, other, COMPRA GASTO] fill sheet rows 3 and 5 and never create
                    // row 4.
                    rowIndex++;
                }
                MemoryStream stream = new MemoryStream();
                workbook.Write(stream);
                stream.Close();
                await Task.Run(() => bytes = stream.ToArray());
                return bytes;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maps each entity one by one so it can set Control to the number of entries in the item's
        /// BienServicio.BienControl collection, for example 3 entries give Control 3; BienServicio
        /// and BienControl must therefore be non-null on each entity.
        /// </summary>
        public IEnumerable<MovimientoAlmacenBienDTO> ListarMovimientoBien(Dictionary<string, object> parameters)
        {
            try
            {
                List<MovimientoAlmacenBienDTO> movimientoAlmacenBienDTOs = new List<MovimientoAlmacenBienDTO>();
                movimientoAlmacenBienRepository.ListarMovimientoBien(parameters).ToList().ForEach(d =>
                {
                    var item = Mapper.Map<MovimientoAlmacenBienDTO>(d);
                    item.Control = d.BienServicio.BienControl.Count();
                    movimientoAlmacenBienDTOs.Add(item);
                });
                return movimientoAlmacenBienDTOs.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public IEnumerable<MovimientoAlmacenBienDTO> ListarOrdenItem(Dictionary<string, object> parameters)
        {
            try
            {
                
                // Maps the whole sequence in one call, and ToList then materializes the mapped
                // result before it is returned.
                var movimientos = Mapper.Map<IEnumerable<MovimientoAlmacenBien>, IEnumerable<MovimientoAlmacenBienDTO>>(movimientoAlmacenBienRepository.ListarOrdenItem(parameters));
                return movimientos.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds a printable document for one movement id: the company header, code and date come
        /// from the first item, and the detail lines come from all items; an empty result makes
        /// First throw InvalidOperationException, which is logged and rethrown.
        /// </summary>
        public EntidadViewModel ReporteAlmacenBien(int movimientoBienId) 
        {
            EntidadViewModel documento = new EntidadViewModel();
            try
            {
                IEnumerable<MovimientoAlmacenBien> movimientoAlmacenBienList = movimientoAlmacenBienRepository.ReporteAlmacenBien(movimientoBienId);
                MovimientoAlmacenBien item = movimientoAlmacenBienList.First();
                documento.empresaView.RazonSocial = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.RazonSocial;
                documento.empresaView.NumeroDocumento = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc;
                documento.empresaView.Direccion = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.Direccion;
                documento.empresaView.Telefono = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.Telefono;
                documento.empresaView.LogoTipo = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.Logo;
                documento.Codigo = item.MovimientoAlmacen.Codigo;
                // The format pattern gives a two-digit day and month followed by a four-digit
                // year, separated by slashes.
                documento.FechaEmision = item.MovimientoAlmacen.FechaMovimiento.ToString("dd/MM/yyyy");
                // Cantidad and ValorUnitario use Math.Round's default to-even midpoint rule, while
                // Importe rounds the unrounded product away from zero; with Cantidad 3 and
                // ValorUnitario 0.125 the line shows 0.12 as the price but 0.38 as the amount, not
                // 3 × 0.12 = 0.36.
                documento.listItem = movimientoAlmacenBienList.Select(x => new DocumentoDetalleViewModel()
                {
                    Codigo = x.BienServicio.Codigo,
                    Descripcion = x.BienServicio.Descripcion,
                    UnidadMedida = x.BienServicio.UnidadMedida.Abreaviatura,
                    Cantidad = Math.Round(x.Cantidad, 2),
                    ValorUnitario = Math.Round(x.ValorUnitario, 2),
                    Importe = Math.Round((x.Cantidad * x.ValorUnitario), 2, MidpointRounding.AwayFromZero)
                }).ToList();
                return documento;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Builds the same header and lines as ReporteAlmacenBien from ListarMovimiento, but fills
        /// ImporteTotal instead of Importe and attaches the logo bytes; only the logo download is
        /// awaited, since the repository call is synchronous.
        /// </summary>
        public async Task<EntidadViewModel> ReporteInventario(Dictionary<string, object> parameters)
        {
            EntidadViewModel documento = new EntidadViewModel();
            try
            {
                IEnumerable<MovimientoAlmacenBien> movimientoAlmacenBienList = movimientoAlmacenBienRepository.ListarMovimiento(parameters);
                MovimientoAlmacenBien item = movimientoAlmacenBienList.First();
                documento.empresaView.RazonSocial = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.RazonSocial;
                documento.empresaView.NumeroDocumento = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.NumeroRuc;
                documento.empresaView.Direccion = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.Direccion;
                documento.empresaView.Telefono = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.Telefono;
                documento.empresaView.LogoTipo = item.MovimientoAlmacen.PeriodoEmpresa.Sucursal.Empresa.Logo;
                documento.Codigo = item.MovimientoAlmacen.Codigo;
                documento.FechaEmision = item.MovimientoAlmacen.FechaMovimiento.ToString("dd/MM/yyyy");
                // The download key combines the trimmed RUC, the LOGO route and the file name part
                // of the stored logo path, so a value such as "a/b/logo.png" becomes "logo.png"; a
                // null NumeroDocumento makes Trim throw, and that exception is logged and
                // rethrown.
                AwsFileUpload awsModel = new AwsFileUpload()
                {
                    NroDocumento = documento.empresaView.NumeroDocumento.Trim(),
                    Ruta = RutasDocumento.LOGO,
                    Filename = Path.GetFileName(documento.empresaView.LogoTipo)
                };
                AwsFileUpload downloadModel = await awsS3Service.FileDownloadAsync(awsModel);
                documento.LogoImg = downloadModel.File;
                documento.listItem = movimientoAlmacenBienList.Select(x => new DocumentoDetalleViewModel()
                {
                    Codigo = x.BienServicio.Codigo,
                    Descripcion = x.BienServicio.Descripcion,
                    UnidadMedida = x.BienServicio.UnidadMedida.Abreaviatura,
                    Cantidad = Math.Round(x.Cantidad, 2),
                    ValorUnitario = Math.Round(x.ValorUnitario, 2),
                    ImporteTotal = Math.Round((x.Cantidad * x.ValorUnitario), 2, MidpointRounding.AwayFromZero)
                }).ToList();
                return documento;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Delegates with pageCount 0, and the repository decides what page 0 means.
        /// </summary>
        public List<MovimientoAlmacenBienDTO> SearchFor(Dictionary<string, object> parametersList, string orderBy)
        {
            return SearchFor(parametersList, 0, orderBy);
        }

        public List<MovimientoAlmacenBienDTO> SearchFor(Dictionary<string, object> parametersList, int pageCount, string orderBy)
        {
            try
            {
                var entities = movimientoAlmacenBienRepository.SearchFor(parametersList, pageCount, orderBy);
                // The repository returns a List, which is mapped list-to-list; the ToList that
                // follows returns a new copy of the mapped list.
                var almacenAlmacenBienDTO = Mapper.Map<List<MovimientoAlmacenBien>, List<MovimientoAlmacenBienDTO>>(entities);
                return almacenAlmacenBienDTO.ToList();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Maps the DTO to an entity and passes it to the repository's Update; failures are logged
        /// and then rethrown.
        /// </summary>
        public void Update(MovimientoAlmacenBienDTO entity)
        {
            try
            {
                var almacenAlmacenBien = Mapper.Map<MovimientoAlmacenBien>(entity);
                movimientoAlmacenBienRepository.Update(almacenAlmacenBien);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Both members throw NotImplementedException, so new items go through Create.
        /// </summary>
        public MovimientoAlmacenBienDTO GetById(int id) { throw new NotImplementedException(); }
        public void Insert(MovimientoAlmacenBienDTO entity) { throw new NotImplementedException(); }
    }
}
