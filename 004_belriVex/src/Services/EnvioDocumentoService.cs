/*
 * Sends pending electronic documents to a remote billing API and records each outcome on the
 * document's send record. Each send method lists send records through envioDocumentoRepository,
 * builds the payload through comprobanteRepository, posts it with serviceClient, parses the JSON
 * body into ServiceResult, and writes back status "A" on acceptance or "F" on rejection, throwing
 * after an "F". EnviarResumen sends many records as one summary post, and Update posts the
 * DocumentoBaja payload and marks the record "N". EnvioCorreoDocumento forwards one stored
 * record's data and links to an SMTP service, and the two remaining read methods only map
 * repository results to DTOs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using belriVex.Services.Contratos;
using belriVex.Services.RestClient;
using belriVex.Services.Security;
using belriVex.Services.Interfaces;
using belriVex.Transport;
using belriVex.Transport.StoreProcedure;
using Newtonsoft.Json;
using NLog;

namespace belriVex.Services
{
    /// <summary>
    /// Every method catches any exception and rethrows the same exception object to the caller,
    /// logging it first except in EnviarGuiaRemision, so repository, HTTP and JSON failures all
    /// reach the caller.
    /// </summary>
    public  class EnvioDocumentoService : IEnvioDocumentoService
    {

        /// <summary>
        /// Source of the send records to process and target of every status write-back.
        /// </summary>
        private readonly IEnvioDocumentoRepository envioDocumentoRepository;
        /// <summary>
        /// Posts payloads to relative routes of the billing API and returns the raw
        /// HttpResponseMessage.
        /// </summary>
        private readonly IServiceClient serviceClient;
        /// <summary>
        /// Used only by EnvioCorreoDocumento to hand a mail request to the "smtp/invoices" route.
        /// </summary>
        private readonly ISupportSmtpClient supportSmtpClient;
        /// <summary>
        /// Builds the payload for each document type from stored data, keyed by order id or by
        /// guide id.
        /// </summary>
        private readonly IComprobanteRepository comprobanteRepository;


        public EnvioDocumentoService(IEnvioDocumentoRepository envioDocumentoRepository, IServiceClient serviceClient
            , ISupportSmtpClient supportSmtpClient, IComprobanteRepository comprobanteRepository)
        {
            this.envioDocumentoRepository = envioDocumentoRepository;
            this.serviceClient = serviceClient;
            this.supportSmtpClient = supportSmtpClient;
            this.comprobanteRepository = comprobanteRepository;
        }
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Handles records one at a time in list order. A rejection throws after saving the
        /// failure, so later records in the list are not sent in this call. A non-2xx status or an
        /// unmatched type code skips the record with no write-back. On normal completion the
        /// returned ServiceResult is always the new empty one, never the API's answer.
        /// </summary>
        public async Task<ServiceResult> EnviarDocumento(Dictionary<string, object> parameters)
        {

            ServiceResult resultado = new ServiceResult();
            try
            {
                Dictionary<string, object> clienteFacturador = new Dictionary<string, object>();
                HttpResponseMessage response = null;
                List<EnvioDocumento> listDocument = await this.envioDocumentoRepository.ListDocumento(parameters);
                foreach (EnvioDocumento item in listDocument)
                {
                    // Reset on each pass so an unmatched type code cannot reuse the previous
                    // item's response; a null response skips the record below.
                    response = null;
                    ComprobanteStore comprobanteStore = new ComprobanteStore();
                    NotaDebitoStore notaDebitoStore;
                    NotaCreditoStore notaCreditoStore;
                    GuiaRemisionStore guiaRemision;
                    // TrimEnd strips trailing padding, so a code of "01 " still matches case "01".
                    // Codes 01 and 03 use the same payload query and differ only in route, 07 and
                    // 08 use the note queries, and 09 looks up by GuiaRemisionId instead of
                    // OrdenId.
                    switch (item.DocumentoComercial.Codigo.TrimEnd())
                    {
                        case "01":
                            clienteFacturador = new Dictionary<string, object>();
                            clienteFacturador.Add("ordenId", item.OrdenId);
                            comprobanteStore = await comprobanteRepository.FacturaBoleta(clienteFacturador);
                            // Each attempt gets a fresh GUID in "N" format (32 hex digits, no
                            // hyphens), so posting the same order again carries a new RequestId.
                            comprobanteStore.RequestId = Guid.NewGuid().ToString("N");
                            response = await serviceClient.PostAsync("facturas/v1/documento", comprobanteStore);
                            break;
                        case "03":
                            clienteFacturador = new Dictionary<string, object>();
                            clienteFacturador.Add("ordenId", item.OrdenId);
                            comprobanteStore = await comprobanteRepository.FacturaBoleta(clienteFacturador);
                            comprobanteStore.RequestId = Guid.NewGuid().ToString("N");
                            response = await serviceClient.PostAsync("boletas/v1/documento", comprobanteStore);
                            break;
                        case "07":
                            notaCreditoStore = new NotaCreditoStore();
                            clienteFacturador = new Dictionary<string, object>();
                            clienteFacturador.Add("ordenId", item.OrdenId);
                            notaCreditoStore = await comprobanteRepository.NotaCredito(clienteFacturador);
                            notaCreditoStore.RequestId = Guid.NewGuid().ToString("N");
                            response = await serviceClient.PostAsync("notascreditos/v1/documento", notaCreditoStore);
                            break;
                        case "08":
                            notaDebitoStore = new NotaDebitoStore();
                            clienteFacturador = new Dictionary<string, object>();
                            clienteFacturador.Add("ordenId", item.OrdenId);
                            notaDebitoStore = await comprobanteRepository.NotaDebito(clienteFacturador);
                            notaDebitoStore.RequestId = Guid.NewGuid().ToString("N");
                            response = await serviceClient.PostAsync("notasdebitos/v1/documento", notaDebitoStore);
                            break;
                        case "09":
                            guiaRemision = new GuiaRemisionStore();
                            clienteFacturador = new Dictionary<string, object>();
                            clienteFacturador.Add("guiaRemisionId", item.GuiaRemisionId);
                            guiaRemision = await comprobanteRepository.GuiaRemision(clienteFacturador);
                            guiaRemision.RequestId = Guid.NewGuid().ToString("N");
                            response = await serviceClient.PostAsync("guiasremision/v1/documento", guiaRemision);
                            break;
                    }
                    // Only a 2xx response is parsed; any other status leaves the record untouched
                    // and the loop moves on.
                    if (response != null && response.IsSuccessStatusCode)
                    {
                        ServiceResult result = JsonConvert.DeserializeObject<ServiceResult>(await response.Content.ReadAsStringAsync());
                        // success is the API's own verdict inside a 2xx body, separate from the
                        // HTTP status.
                        if(result.success)
                        {
                            // The record stores the API's ResponseId, the three document links
                            // (null when the response has none) and the response description.
                            EnvioDocumento model = new EnvioDocumento();
                            model.EnvioDocumentoId = item.EnvioDocumentoId;
                            model.RequestId = result.ResponseId;
                            model.EstadoEnvio = "A";
                            model.UrlPdf = result?.Links?.Pdf?.ToString();
                            model.UrlCdr = result?.Links?.Cdr?.ToString();
                            model.UrlXml = result?.Links?.Xml?.ToString();
                            model.Descripcion = result.Response.Description;
                            this.envioDocumentoRepository.Update(model);
                        }
                        else
                        {
                            EnvioDocumento model = new EnvioDocumento();
                            model.EnvioDocumentoId = item.EnvioDocumentoId;
                            // On rejection a missing ResponseId is stored as an empty string
                            // rather than null, and the error text becomes the description.
                            model.RequestId = result.ResponseId == null ? string.Empty : result.ResponseId;
                            model.EstadoEnvio = "F";
                            model.UrlPdf = result?.Links?.Pdf?.ToString();
                            model.UrlCdr = result?.Links?.Cdr?.ToString();
                            model.UrlXml = result?.Links?.Xml?.ToString();
                            model.Descripcion = result.error;
                            this.envioDocumentoRepository.Update(model);
                            // Thrown inside the try, so the catch below logs it and rethrows it,
                            // ending the whole batch.
                            throw new ExceptionHandlers(result.error);
                        }
                    }

                }
                

            }
            catch (Exception ex)
            {

                logger.Error(ex);
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// Sends the dispatch guides listed for these parameters. Each guide payload is looked up
        /// by the list item's GuiaRemisionId. The "A"/"F" handling matches
        /// EnviarDocumento, and a rejection ends the loop.
        /// </summary>
        public async Task<ServiceResult> EnviarGuiaRemision(Dictionary<string, object> parameters)
        {

            ServiceResult resultado = new ServiceResult();
            try
            {
                List<EnvioDocumento> listDocument = await this.envioDocumentoRepository.ListDocumento(parameters);
                foreach (EnvioDocumento item in listDocument)
                {
                    // Each guide payload is posted as returned by the repository; unlike
                    // EnviarDocumento, no RequestId is set on it here.
                    Dictionary<string, object> clienteFacturador = new Dictionary<string, object>();
                    clienteFacturador.Add("guiaRemisionId", item.GuiaRemisionId);
                    GuiaRemisionStore guiaRemisionStore = await comprobanteRepository.GuiaRemision(clienteFacturador);
                    HttpResponseMessage response = await serviceClient.PostAsync("guiasremision/v1/documento", guiaRemisionStore);
                    // A non-2xx status skips the record with no write-back.
                    if (response.IsSuccessStatusCode)
                    {
                        ServiceResult result = JsonConvert.DeserializeObject<ServiceResult>(await response.Content.ReadAsStringAsync());
                        if (result.success)
                        {
                            EnvioDocumento model = new EnvioDocumento();
                            model.EnvioDocumentoId = item.EnvioDocumentoId;
                            model.RequestId = result.ResponseId;
                            model.EstadoEnvio = "A";
                            model.UrlPdf = result?.Links?.Pdf?.ToString();
                            model.UrlCdr = result?.Links?.Cdr?.ToString();
                            model.UrlXml = result?.Links?.Xml?.ToString();
                            model.Descripcion = result.Response.Description;
                            this.envioDocumentoRepository.Update(model);
                        }
                        else
                        {
                            EnvioDocumento model = new EnvioDocumento();
                            model.EnvioDocumentoId = item.EnvioDocumentoId;
                            model.RequestId = result.ResponseId == null ? string.Empty : result.ResponseId;
                            model.EstadoEnvio = "F";
                            model.UrlPdf = result?.Links?.Pdf?.ToString();
                            model.UrlCdr = result?.Links?.Cdr?.ToString();
                            model.UrlXml = result?.Links?.Xml?.ToString();
                            model.Descripcion = result.error;
                            this.envioDocumentoRepository.Update(model);
                            throw new ExceptionHandlers(result.error);
                        }

                    }
                }


            }
            catch (Exception ex)
            {

                
                // Rethrown without logging.
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// Sends all listed records as one daily summary. The list must not be empty, because
        /// First() throws on an empty list and that exception is logged and rethrown. The one
        /// summary verdict is applied to every record, and after acceptance an extra record for the
        /// summary itself is saved.
        /// </summary>
        public async Task<ServiceResult> EnviarResumen(Dictionary<string, object> parameters)
        {
            ServiceResult resultado = new ServiceResult();
            try
            {
                List<EnvioDocumento> envioDocumentoLst = await this.envioDocumentoRepository.ListDocumento(parameters);
                // The first record's warehouse id is kept for the summary record saved at the end;
                // if AlmacenId is null, Convert.ToInt32 yields 0.
                int almacenId = Convert.ToInt32(envioDocumentoLst.First().AlmacenId);
                ResumenDiarioStore resumenDiario = new ResumenDiarioStore();
                Dictionary<string, object> clienteFacturador = new Dictionary<string, object>();
                // Only when the caller passes "rowList" are the listed order ids joined into one
                // comma string: orders 5, 8 and 12 give "5,8,12", and a null id leaves an empty
                // slot, as in "5,,12". Without "rowList", ResumenDiario gets an empty parameter
                // dictionary.
                if (parameters.ContainsKey("rowList"))
                {
                    List<int?> idOrdenes = envioDocumentoLst.Select(a => a.OrdenId).ToList();
                    string strList = string.Join(",", idOrdenes);
                    clienteFacturador.Add("ordenId", strList);
                }
                resumenDiario = await comprobanteRepository.ResumenDiario(clienteFacturador);
                HttpResponseMessage response = await serviceClient.PostAsync("resumenDiarios/v1/documento", resumenDiario);
                // The body is parsed here before the status is checked, and parsed again below
                // into results; both hold the same content.
                ServiceResult result = JsonConvert.DeserializeObject<ServiceResult>(await response.Content.ReadAsStringAsync());
                if (response.IsSuccessStatusCode)
                {
                    ServiceResult results = JsonConvert.DeserializeObject<ServiceResult>(await response.Content.ReadAsStringAsync());
                    // The one verdict is written to each record in turn. On rejection the first
                    // record is marked "F" and the throw stops the loop, so the remaining records
                    // keep their previous state.
                    foreach (EnvioDocumento item in envioDocumentoLst)
                    {
                        if (result.success)
                        {
                            EnvioDocumento model = new EnvioDocumento();
                            model.EnvioDocumentoId = item.EnvioDocumentoId;
                            model.RequestId = result.ResponseId;
                            model.EstadoEnvio = "A";
                            model.UrlPdf = result?.Links?.Pdf?.ToString();
                            model.UrlCdr = result?.Links?.Cdr?.ToString();
                            model.UrlXml = result?.Links?.Xml?.ToString();
                            model.Descripcion = result.Response.Description;
                            this.envioDocumentoRepository.Update(model);
                        }
                        else
                        {
                            EnvioDocumento model = new EnvioDocumento();
                            model.EnvioDocumentoId = item.EnvioDocumentoId;
                            model.RequestId = result.ResponseId == null ? string.Empty : result.ResponseId;
                            model.EstadoEnvio = "F";
                            model.UrlPdf = result?.Links?.Pdf?.ToString();
                            model.UrlCdr = result?.Links?.Cdr?.ToString();
                            model.UrlXml = result?.Links?.Xml?.ToString();
                            model.Descripcion = result.error;
                            this.envioDocumentoRepository.Update(model);
                            throw new ExceptionHandlers(result.error);
                        }

                    }
                    // Reached only when every record was marked "A". The summary record takes the
                    // payload's IdDocumento as Codigo, the first record's warehouse and the
                    // current local time.
                    EnvioDocumento envioDoc = new EnvioDocumento();
                    envioDoc.Codigo = resumenDiario.IdDocumento;
                    envioDoc.RequestId = results.ResponseId == null ? string.Empty : results.ResponseId;
                    envioDoc.AlmacenId = almacenId;
                    envioDoc.EstadoEnvio =  "A";
                    envioDoc.UrlPdf = results?.Links?.Pdf?.ToString();
                    envioDoc.UrlCdr = results?.Links?.Cdr?.ToString();
                    envioDoc.UrlXml = results?.Links?.Xml?.ToString();
                    envioDoc.Descripcion = result.Response.Description;
                    envioDoc.FechaEmision = DateTime.Now;
                    await this.envioDocumentoRepository.ResumenDiario(envioDoc);
                }

            }
            catch (Exception ex)
            {

                logger.Error(ex);
                throw ex;
            }
            return resultado;
        }

        /// <summary>
        /// Reads one stored record and maps it with AutoMapper to reach the issuing company,
        /// through warehouse and branch, and the order's customer. It then posts a mail request.
        /// Company fields are read without null checks, so a missing warehouse, branch or company
        /// throws here. Customer and order fields use null-conditional access and may be null.
        /// </summary>
        public async Task<ServiceResult> EnvioCorreoDocumento(Dictionary<string, object> parameters)
        {
            logger.Trace("Inicio: EnvioCorreoDocumento");
            try
            {
                EnvioDocumento envioDocumento = this.envioDocumentoRepository.GetEnvioDocumento(parameters);

                EnvioDocumentoDTO comprobanteDTO = AutoMapper.Mapper.Map<EnvioDocumentoDTO>(envioDocumento);
                // The sender address reuses the company's SMTP user name, and server, port and
                // login also come from the company record. The recipient is the customer's
                // CorreoUno. The issue date uses the dd/MM/yyyy pattern, where "/" is the current
                // culture's date separator.
                MailKitModel smtpModel = new MailKitModel
                {
                    RequestId = envioDocumento.RequestId,
                    NumeroDocumentoEmisor = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.NumeroRuc,
                    NombreEmpresaEmisor = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.RazonSocial,
                    PaginaWeb = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.PaginaWeb,
                    UrlLogo = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.UrlLogo,
                    NombreCliente = comprobanteDTO?.OrdenDTO?.ClienteDTO?.NombresCliente,
                    NumeroDocumento = comprobanteDTO?.OrdenDTO?.ClienteDTO?.NumeroDocumento,
                    TipoDocumento = comprobanteDTO?.OrdenDTO?.DocumentoComercialDTO.Nombre,
                    FechaEmision = comprobanteDTO?.OrdenDTO?.FechaEmision.ToString("dd/MM/yyyy"),
                    Codigo = comprobanteDTO.CodigoDocumento,
                    NumeroSerie = comprobanteDTO.Codigo,
                    UrlXml = comprobanteDTO.UrlXml,
                    UrlPdf = comprobanteDTO.UrlPdf,
                    FromAdressTitle = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.AliasCorreo,
                    Usuario = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.Usuario,
                    Contrasena = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.Contrasena,
                    ServerSmtp = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.ServerSmtp,
                    PuertoSmtp = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.PuertoSmtp,
                    FromAddress = comprobanteDTO.AlmacenDto.SucursalDTO.EmpresaDTO.Usuario,
                    ToAdressTitle = comprobanteDTO?.OrdenDTO?.ClienteDTO?.NombreCompleto,
                    ToEmailAddress = comprobanteDTO?.OrdenDTO?.ClienteDTO?.CorreoUno,
                    Subject = "Comprobante de Documento Electrónico " + envioDocumento.Codigo
                };
                // Nothing returned by this call is read; once it completes, the method returns a
                // new empty ServiceResult.
                await this.supportSmtpClient.PostInvoiceAsync("smtp/invoices", smtpModel);

                logger.Trace("Final: EnvioCorreoDocumento");

            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            return new ServiceResult();
        }

        /// <summary>
        /// Synchronous read: the single record found for the parameters is mapped to a DTO.
        /// </summary>
        public EnvioDocumentoDTO GetEnvioDocumento(Dictionary<string, object> parameters)
        {
            try
            {
                return AutoMapper.Mapper.Map<EnvioDocumentoDTO>(this.envioDocumentoRepository.GetEnvioDocumento(parameters));
            }
            catch (Exception ex)
            {

                logger.Error(ex);
                throw ex;
            }
        }

        public IEnumerable<EnvioDocumentoModel> ListarEnvioDocumentoStore(Dictionary<string, object> parameters)
        {
            try
            {
                // Maps the repository's store rows to models and returns them as a list.
                return AutoMapper.Mapper.Map<IEnumerable<EnvioDocumentoStore>, IEnumerable<EnvioDocumentoModel>>(this.envioDocumentoRepository.ListarEnvioDocumentoStore(parameters)).ToList();
            }
            catch (Exception ex)
            {

                logger.Error(ex);
                throw ex;
            }
            
        }

        /// <summary>
        /// Posts the DocumentoBaja payload built from the DTO's OrdenId, AlmacenId and Descripcion
        /// (sent as "motivo"). It marks the record "N" on acceptance, or "F" and throws on
        /// rejection, then saves a separate record for the request. A non-2xx status skips all
        /// writes, and in every non-throwing case the input DTO is returned as given.
        /// </summary>
        public async Task<EnvioDocumentoDTO> Update(EnvioDocumentoDTO documentoDTO)
        {
            logger.Trace("Incio::: Anular comprobante");
            try
            {
                // The mapped entity is used only for its EnvioDocumentoId, which picks the record
                // to update.
                EnvioDocumento envioDocumento = AutoMapper.Mapper.Map<EnvioDocumento>(documentoDTO);

                Dictionary<string, object> clienteFacturador = new Dictionary<string, object>
                    {
                        { "ordenId", documentoDTO.OrdenId},
                        { "almacenId", documentoDTO.AlmacenId},
                        { "motivo", documentoDTO.Descripcion}

                    };
                ComunicacionBajaStore modelo = await comprobanteRepository.DocumentoBaja(clienteFacturador);
                HttpResponseMessage response = await serviceClient.PostAsync("comunicacionBaja/v1/documento", modelo);
                if (response.IsSuccessStatusCode)
                {
                    ServiceResult result = JsonConvert.DeserializeObject<ServiceResult>(await response.Content.ReadAsStringAsync());
                    if (result.success)
                    {
                        EnvioDocumento model = new EnvioDocumento();
                        model.EnvioDocumentoId = envioDocumento.EnvioDocumentoId;
                        model.RequestId = result.ResponseId;
                        model.EstadoEnvio = "N";
                        model.UrlPdf = result?.Links?.Pdf?.ToString();
                        model.UrlCdr = result?.Links?.Cdr?.ToString();
                        model.UrlXml = result?.Links?.Xml?.ToString();
                        model.Descripcion = result.Response.Description;
                        this.envioDocumentoRepository.Update(model);
                    }
                    else
                    {
                        EnvioDocumento model = new EnvioDocumento();
                        model.EnvioDocumentoId = envioDocumento.EnvioDocumentoId;
                        model.RequestId = result.ResponseId == null ? string.Empty : result.ResponseId;
                        model.EstadoEnvio = "F";
                        model.UrlPdf = result?.Links?.Pdf?.ToString();
                        model.UrlCdr = result?.Links?.Cdr?.ToString();
                        model.UrlXml = result?.Links?.Xml?.ToString();
                        model.Descripcion = result.error;
                        this.envioDocumentoRepository.Update(model);
                        throw new ExceptionHandlers(result.error);
                    }
                    // Reached only on acceptance, because rejection throws. The extra record
                    // carries the payload's IdDocumento as Codigo, the DTO's warehouse, status "A"
                    // and the current local time.
                    EnvioDocumento envioDoc = new EnvioDocumento();
                    envioDoc.Codigo = modelo.IdDocumento;
                    envioDoc.RequestId = result.ResponseId == null ? string.Empty : result.ResponseId;
                    envioDoc.AlmacenId = documentoDTO.AlmacenId;
                    envioDoc.EstadoEnvio = "A";
                    envioDoc.UrlPdf = result?.Links?.Pdf?.ToString();
                    envioDoc.UrlCdr = result?.Links?.Cdr?.ToString();
                    envioDoc.UrlXml = result?.Links?.Xml?.ToString();
                    envioDoc.Descripcion = result.Response.Description;
                    envioDoc.FechaEmision = DateTime.Now;
                    await this.envioDocumentoRepository.AnularDocumento(envioDoc);
                }
                logger.Trace("Final::: Anular comprobante");
                return documentoDTO;
            }
            catch (Exception ex)
            {

                logger.Error(ex);
                throw ex;
            }
        }

    }
}
