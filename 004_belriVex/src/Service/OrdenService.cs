/*
 * Maps sales documents between the Orden entity from OrdenRepository and OrdenDTO. Presentar adds
 * the customer's display name and the latest submission state for list and detail reads. Every
 * insert and update method passes the repository method for its document type to Guardar. Guardar
 * maps items and payments, stamps dates, numbers a new document that has no Codigo, runs that save
 * and copies OrdenId and Codigo back onto the caller's DTO. ExportFactura turns the lines of
 * ListarFactura into a spreadsheet built in memory. Save errors are logged and then rethrown
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using belriVex.Domain;
using belriVex.Repositories;
using belriVex.Transport;

namespace belriVex.Service
{
    /// <summary>
    /// Sales documents over OrdenRepository, which runs each save in its own database transaction
    /// (stock balances, the order with its items and payments, and the pending EnvioDocumento).
    /// A new document without Codigo takes the next number of its series.
    /// </summary>
    public class OrdenService : EntityService<OrdenDTO, Orden>, IOrdenService
    {
        /// <summary>
        /// Held as the concrete OrdenRepository because each document type is saved through its own
        /// Insertar or Actualizar method, not the generic base operations.
        /// </summary>
        private readonly OrdenRepository ordenRepository;
        /// <summary>
        /// Used only by Guardar, to take the next number of a series for a new document that
        /// arrives without Codigo.
        /// </summary>
        private readonly IPeriodoCorrelativoRepository periodoCorrelativoRepository;

        public OrdenService(OrdenRepository ordenRepository, IPeriodoCorrelativoRepository periodoCorrelativoRepository) : base(ordenRepository)
        {
            this.ordenRepository = ordenRepository;
            this.periodoCorrelativoRepository = periodoCorrelativoRepository;
        }

        public List<OrdenDTO> ListarPedido(Dictionary<string, object> parameters)
        {
            // Every listed order goes through Presentar, so each row carries the customer text and
            // submission state, not only the mapped fields.
            return ordenRepository.ListarPedidos(parameters).Select(Presentar).ToList();
        }

        public async Task<OrdenDTO> BuscarFacturaId(int ordenId)
        {
            // When the repository finds nothing, Presentar gets null and returns the mapper's
            // result for null, without the extra fields.
            return Presentar(await ordenRepository.BuscarFacturaId(ordenId));
        }

        /// <summary>
        /// The document with what the screens show of it: the customer's name (Cliente) and the state
        /// of its submission to the billing gateway (EstadoLetra P/A/F..., EstadoTexto, RequestId).
        /// </summary>
        private static OrdenDTO Presentar(Orden orden)
        {
            // The mapping runs before the null check, so a null order still returns whatever the
            // mapper yields for null.
            var dto = Mapper.Map<OrdenDTO>(orden);
            if (orden == null)
            {
                return dto;
            }
            var cliente = orden.Cliente;
            // RazonSocial wins when it is not empty; otherwise the three name parts are joined
            // with spaces and trimmed. For example, Nombres "N", ApellidoPaterno "P" and a null
            // ApellidoMaterno give "N P " and then "N P". A missing customer gives an empty
            // string.
            dto.Cliente = cliente == null ? string.Empty : !string.IsNullOrEmpty(cliente.RazonSocial) ? cliente.RazonSocial
                : (cliente.Nombres + " " + cliente.ApellidoPaterno + " " + cliente.ApellidoMaterno).Trim();
            // The latest submission is the one with the highest EnvioDocumentoId. A null or empty
            // collection leaves envio null, so RequestId and EstadoLetra stay null and EstadoTexto
            // is empty.
            var envio = orden.EnvioDocumento?.OrderByDescending(x => x.EnvioDocumentoId).FirstOrDefault();
            dto.RequestId = envio?.RequestId;
            dto.EstadoLetra = envio?.EstadoEnvio;
            // Only "A" and "P" have their own text; any other state, null included, shows as
            // OBSERVADO.
            dto.EstadoTexto = envio == null ? string.Empty : envio.EstadoEnvio == "A" ? "ACEPTADO" : envio.EstadoEnvio == "P" ? "PENDIENTE" : "OBSERVADO";
            return dto;
        }

        public async Task<OrdenDTO> NotaVentaId(int ordenId)
        {
            // This read skips Presentar, so Cliente, RequestId and the state fields stay as the
            // mapper leaves them.
            return Mapper.Map<OrdenDTO>(await ordenRepository.GetOrden(ordenId));
        }

        /// <summary>
        /// The flag marks a new document: true sets FechaCreacion and allows numbering, while the
        /// Actualizar methods pass false and keep the Codigo they carry.
        /// </summary>
        public Task<OrdenDTO> InsertarFactura(OrdenDTO orden) => Guardar(orden, ordenRepository.InsertarFactura, true);

        public Task<OrdenDTO> ActualizarFactura(OrdenDTO orden) => Guardar(orden, ordenRepository.ActualizarFactura, false);

        public Task<OrdenDTO> InsertarBoleta(OrdenDTO orden) => Guardar(orden, ordenRepository.InsertarBoleta, true);

        public Task<OrdenDTO> ActualizarBoleta(OrdenDTO orden) => Guardar(orden, ordenRepository.ActualizarBoleta, false);

        public Task<OrdenDTO> InsertarNotaVenta(OrdenDTO orden) => Guardar(orden, ordenRepository.InsertarNotaVenta, true);

        public Task<OrdenDTO> InsertarVentaExpress(OrdenDTO orden) => Guardar(orden, ordenRepository.InsertarVentaExpress, true);

        public Task<OrdenDTO> InsertarNotaCredito(OrdenDTO orden) => Guardar(orden, ordenRepository.InsertarNotaCredito, true);

        public Task<OrdenDTO> InsertarNotaDebito(OrdenDTO orden) => Guardar(orden, ordenRepository.InsertarNotaDebito, true);

        public async Task ActualizarNotaCredito(OrdenDTO orden)
        {
            // The repository update returns no entity, so the lambda hands back the same mapped
            // entity, and the DTO gets back the OrdenId and Codigo it already had.
            await Guardar(orden, async x => { await ordenRepository.ActualizarNotaCredito(x); return x; }, false);
        }

        /// <summary>
        /// The last sales lines (ListarFactura) as a one-sheet .xlsx, one row per document.
        /// </summary>
        public async Task<byte[]> ExportFactura(Dictionary<string, object> parameters)
        {
            // Lines without an Orden are dropped, and Distinct then collapses repeated Orden
            // values using Orden's own equality.
            var ordenes = (await ordenRepository.ListarFactura(parameters)).Select(x => x.Orden).Where(x => x != null).Distinct();
            var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
            var sheet = workbook.CreateSheet("VENTAS");
            var headers = new[] { "DOCUMENTO", "SERIE-NÚMERO", "FECHA DE EMISIÓN", "RUC DNI", "CLIENTE", "ESTADO", "B.I", "IMPUESTO", "TOTAL" };
            var row = sheet.CreateRow(0);
            for (int i = 0; i < headers.Length; i++)
            {
                row.CreateCell(i).SetCellValue(headers[i]);
                // NPOI widths are in 1/256 of a character, so 4900 is about 19 characters for
                // every column.
                sheet.SetColumnWidth(i, 4900);
            }
            int rowIndex = 1;
            foreach (var item in ordenes)
            {
                row = sheet.CreateRow(rowIndex++);
                row.CreateCell(0).SetCellValue(item.DocumentoComercial?.Nombre);
                row.CreateCell(1).SetCellValue(item.Codigo);
                // The date is written as dd/MM/yyyy text, so the spreadsheet holds a string rather
                // than a date cell.
                row.CreateCell(2).SetCellValue(item.FechaEmision.ToString("dd/MM/yyyy"));
                row.CreateCell(3).SetCellValue(item.Cliente?.NumeroDocumento);
                row.CreateCell(4).SetCellValue(item.Cliente?.RazonSocial);
                row.CreateCell(5).SetCellValue(item.EstadoOperacion?.Nombre);
                // The three amounts are converted to double because NPOI numeric cells take
                // doubles.
                row.CreateCell(6).SetCellValue((double)item.SubTotal);
                row.CreateCell(7).SetCellValue((double)item.TotalImpuesto);
                row.CreateCell(8).SetCellValue((double)item.TotalPedido);
            }
            using (var stream = new MemoryStream())
            {
                // Writing into the MemoryStream and copying it with ToArray gives the whole .xlsx
                // file as bytes, with nothing on disk.
                workbook.Write(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Maps the document with its items (OrderItemList) and payments (FormaCancelacionDTOs),
        /// numbers a new one from its series and saves it through the repository.
        /// </summary>
        private async Task<OrdenDTO> Guardar(OrdenDTO dto, Func<Orden, Task<Orden>> guardar, bool nuevo)
        {
            try
            {
                // The header is mapped first; items and payments are mapped separately from their
                // own DTO lists.
                var orden = Mapper.Map<Orden>(dto);
                // A null item or payment list becomes an empty list, so the loop below and the
                // repository never see null collections.
                orden.OrdenItem = Mapper.Map<List<OrdenItem>>(dto.OrderItemList ?? new List<OrdenItemDTO>());
                orden.FormaCancelacion = Mapper.Map<List<FormaCancelacion>>(dto.FormaCancelacionDTOs ?? new List<FormaCancelacionDTO>());
                foreach (var item in orden.OrdenItem)
                {
                    // Both stamps get the current time on every save, new or updated, for each
                    // item.
                    item.FechaCreacion = item.FechaModificacion = DateTime.Now;
                }
                if (nuevo)
                {
                    orden.FechaCreacion = DateTime.Now;
                    // A Codigo given by the caller is kept; only a null, empty or blank one is
                    // replaced by the series counter.
                    if (string.IsNullOrWhiteSpace(orden.Codigo))
                    {
                        // The key values come from the DTO, not the mapped entity. The call goes
                        // to the repository directly, without the TransactionScope that
                        // PeriodoCorrelativoService puts around the same call.
                        orden.Codigo = periodoCorrelativoRepository.ObtenerCorrelativo(new Dictionary<string, object>
                        {
                            { "serieId", dto.SerieId },
                            { "documentoComercialId", dto.DocumentoComercialId },
                            { "almacenId", dto.AlmacenId },
                            { "periodoEmpresaId", dto.PeriodoEmpresaId }
                        });
                        // An empty number means the series has no correlativo set up; the save
                        // stops here before the repository is called.
                        if (string.IsNullOrEmpty(orden.Codigo))
                        {
                            throw new ApplicationException("No tiene configurado el correlativo de la serie del comprobante");
                        }
                    }
                }
                // The delegate returns the saved entity; only its OrdenId and Codigo are copied
                // back, and the caller's own DTO is returned rather than a fresh mapping.
                var saved = await guardar(orden);
                dto.OrdenId = saved.OrdenId;
                dto.Codigo = saved.Codigo;
                return dto;
            }
            catch (Exception ex)
            {
                // The error is logged with the base logger, and a plain throw rethrows it with its
                // original stack trace.
                logger.Error(ex);
                throw;
            }
        }
    }
}
