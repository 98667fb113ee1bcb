/*
 * Turns the application's order and dispatch-guide DTOs into the electronic document models from
 * the Sunat namespace: invoices, receipts, credit and debit notes, and dispatch guides. Each
 * public method receives loosely typed arguments and casts them to the concrete DTOs. It then
 * reaches the issuing company through the header's period, branch and company chain, and builds
 * the header, issuer, recipient, line items and totals in that order. The four order-based methods
 * reject an order with no lines and log any later failure before rethrowing it; the guide method
 * does neither. The methods share no state beyond the static logger, so they can be called in any
 * order.
 */
using belriVex.Services.Sunat;
using belriVex.Transport;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Services.Mappers
{
    /// <summary>
    /// Holds no instance state, so one instance can serve any number of calls, and each method
    /// works independently of the others.
    /// </summary>
    public class DocumentoMapper
    {
        /// <summary>
        /// Static, so every instance writes through the same NLog logger, which
        /// GetCurrentClassLogger names after this class.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Maps a sales order header and its lines into an invoice model. orden must be an OrdenDTO
        /// and documento an IEnumerable of OrdenItemDTO. Any other type fails at the casts with an
        /// InvalidCastException, which is raised before the try block and so is not logged here.
        /// </summary>
        public DocumentoElectronico FacturaMap(object orden, object documento)
        {
            logger.Trace("Inicio:: FacturaMap");

            OrdenDTO cabecera = (OrdenDTO)orden;
            // The issuing company is reached through period, branch and company, so every link in
            // that chain must be loaded. A null link throws a NullReferenceException before the
            // try block.
            EmpresaDTO empresa = cabecera.PeriodoEmpresaDTO.SucursalDTO.EmpresaDTO;
            IEnumerable<OrdenItemDTO> detalle = (IEnumerable<OrdenItemDTO>)documento;

            // An order with no lines is rejected with an ApplicationException. A null documento
            // instead makes Count throw an ArgumentNullException. Both happen outside the try, so
            // neither reaches logger.Error. Count enumerates the sequence once here, and Select
            // enumerates it again further down.
            if (detalle.Count() == 0)
            {
                var e = new ApplicationException("El documento no tiene detalle.");
                throw e;
            }

            try
            {
                // Line counter captured by the Select lambda below. Each projected line takes the
                // current value and then increments it, so three lines get Ids 1, 2 and 3.
                int item = 1;
                // Both dates come from the emission date in year-month-day form, and the codes are
                // trimmed of surrounding whitespace. A null DocumentoComercialDTO, MonedaDTO,
                // TipoOperacionDTO or FormaPagoDTO throws here and is logged by the catch below.
                DocumentoElectronico docu = new DocumentoElectronico
                {
                    Formato = cabecera.Formato,
                    IdDocumento = cabecera.Codigo.Trim(),
                    TipoDocumento = cabecera.DocumentoComercialDTO.Codigo.Trim(),
                    FechaEmision = cabecera.FechaEmision.ToString("yyyy-MM-dd"),
                    FechaVencimiento = cabecera.FechaEmision.ToString("yyyy-MM-dd"),
                    Moneda = cabecera.MonedaDTO.Codigo.Trim(),
                    TipoOperacion = cabecera.TipoOperacionDTO.Codigo.Trim(),
                    FormaPago = cabecera.FormaPagoDTO.Nombre,
                };
                // The issuer uses the company's legal name for both legal and trade name, and its
                // address for both address and urbanization. The district, province and department
                // chain is read without null checks and each name is trimmed, so a company without
                // a complete location throws.
                docu.Emisor = new Contribuyente
                {
                    NroDocumento = empresa.NumeroRuc.Trim(),
                    TipoDocumento = empresa.DocumentoIdentidadDTO.Codigo.Trim(),
                    NombreLegal = empresa.RazonSocial,
                    NombreComercial = empresa.RazonSocial,
                    Ubigeo = empresa.DistritoDTO.Ubigeo,
                    Direccion = empresa.Direccion,
                    Urbanizacion = empresa.Direccion,
                    Departamento = empresa.DistritoDTO.ProvinciaDTO.DepartamentoDTO.Nombre.Trim(),
                    Provincia = empresa.DistritoDTO.ProvinciaDTO.Nombre.Trim(),
                    Distrito = empresa.DistritoDTO.Nombre.Trim()
                };
                // Unlike the issuer, the recipient's location fields use null-conditional access.
                // A client without a district therefore yields null Ubigeo, Departamento,
                // Provincia and Distrito instead of failing. ClienteDTO, its document number and
                // its identity type must still be present. The street name fills both Direccion
                // and Urbanizacion.
                docu.Receptor = new Contribuyente
                {
                    NroDocumento = cabecera.ClienteDTO.NumeroDocumento.Trim(),
                    TipoDocumento = cabecera.ClienteDTO.DocumentoIdentidadDTO.Codigo.Trim(),
                    NombreLegal = cabecera.ClienteDTO.RazonSocial,
                    NombreComercial = cabecera.ClienteDTO.NombreComercial,
                    Ubigeo = cabecera.ClienteDTO?.DistritoDTO?.Ubigeo,
                    Direccion = cabecera.ClienteDTO.NombreVia,
                    Urbanizacion = cabecera.ClienteDTO.NombreVia,
                    Departamento = cabecera.ClienteDTO?.DistritoDTO?.ProvinciaDTO?.DepartamentoDTO?.Nombre,
                    Provincia = cabecera.ClienteDTO?.DistritoDTO?.ProvinciaDTO?.Nombre,
                    Distrito = cabecera?.ClienteDTO?.DistritoDTO?.Nombre
                };
                // ToList runs the projection immediately, so the shared counter advances exactly
                // once per line during this call. A line without a unit of measure gets a null
                // UnidadMedida, but BienServicioDTO and TipoImpuestoDTO must be present on every
                // line. TipoPrecio is always "01", PrecioReferencial repeats the unit value, and
                // selective and other taxes are fixed at zero.
                docu.Items = detalle.Select(x => new DetalleDocumento
                {
                    Id = item++,
                    Cantidad = x.Cantidad,
                    UnidadMedida = x.UnidadMedidaDTO?.Abreaviatura,
                    CodigoItem = x.BienServicioDTO.Codigo,
                    Descripcion = x.BienServicioDTO.Descripcion,
                    TipoImpuesto = x.TipoImpuestoDTO.Codigo,
                    TipoPrecio = "01",
                    PrecioUnitario = x.ValorUnitario,
                    PrecioGravada = x.ValorGravada,
                    PrecioReferencial = x.ValorUnitario,
                    Impuesto = x.ValorImpuesto,
                    Descuento = x.ValorDescuento,
                    TotalVenta = x.ImporteTotal,
                    ImpuestoSelectivo = 0.00M,
                    OtroImpuesto = 0.00M,
                    PlacaVehiculo = String.Empty
                }).ToList();

                // Header totals are copied from the order, not summed from the lines, so they
                // agree with the items only as far as the order data does. The free, global
                // discount, other-tax, ISC, perception, detraction and advance amounts are always
                // zero, and the plate and advance references are null.
                docu.Gravadas = cabecera.SubTotal;
                docu.Gratuitas = 0.00M;
                docu.Inafectas = cabecera.TotalInafecto;
                docu.Exoneradas = cabecera.TotalExonerado;
                docu.DescuentoGlobal = 0.00M;
                docu.TotalOtrosTributos = 0.00M;
                docu.TotalIgv = cabecera.TotalImpuesto;
                docu.TotalIsc = 0.00M;
                docu.TotalVenta = cabecera.TotalPedido;
                docu.PlacaVehiculo = null;
                docu.MontoPercepcion = 0.00M;
                docu.MontoDetraccion = 0.00M;
                docu.TipoDocAnticipo = null;
                docu.DocAnticipo = null;
                docu.MonedaAnticipo = null;
                docu.MontoAnticipo = 0.00M;

                logger.Trace("Final:: FacturaMap");
                return docu;
            }
            catch (Exception ex)
            {
                // Failures after the line check, such as a missing navigation property inside the
                // mapping, are logged at Error level and then passed on to the caller.
                logger.Error(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Maps an order into a receipt model. The casts, the empty-line check, the header, issuer
        /// and recipient, and the totals follow the same rules as FacturaMap. The difference lies
        /// in how each line gets its unit of measure and tax type.
        /// </summary>
        public DocumentoElectronico BoletaMap(object orden, object documento)
        {
            logger.Trace("Inicio:: FacturaMap");

            OrdenDTO cabecera = (OrdenDTO)orden;
            EmpresaDTO empresa = cabecera.PeriodoEmpresaDTO.SucursalDTO.EmpresaDTO;
            // Same cast and null behaviour as in FacturaMap: a wrong type or a null sequence fails
            // before the try and is not logged.
            IEnumerable<OrdenItemDTO> detalle = (IEnumerable<OrdenItemDTO>)documento;

            if (detalle.Count() == 0)
            {
                var e = new ApplicationException("El documento no tiene detalle.");
                throw e;
            }

            try
            {
                int item = 1;
                DocumentoElectronico docu = new DocumentoElectronico
                {
                    Formato = cabecera.Formato,
                    IdDocumento = cabecera.Codigo.Trim(),
                    TipoDocumento = cabecera.DocumentoComercialDTO.Codigo.Trim(),
                    FechaEmision = cabecera.FechaEmision.ToString("yyyy-MM-dd"),
                    FechaVencimiento = cabecera.FechaEmision.ToString("yyyy-MM-dd"),
                    Moneda = cabecera.MonedaDTO.Codigo.Trim(),
                    TipoOperacion = cabecera.TipoOperacionDTO.Codigo.Trim(),
                    FormaPago = cabecera.FormaPagoDTO.Nombre,
                };
                docu.Emisor = new Contribuyente
                {
                    NroDocumento = empresa.NumeroRuc.Trim(),
                    TipoDocumento = empresa.DocumentoIdentidadDTO.Codigo.Trim(),
                    NombreLegal = empresa.RazonSocial,
                    NombreComercial = empresa.RazonSocial,
                    Ubigeo = empresa.DistritoDTO.Ubigeo,
                    Direccion = empresa.Direccion,
                    Urbanizacion = empresa.Direccion,
                    Departamento = empresa.DistritoDTO.ProvinciaDTO.DepartamentoDTO.Nombre.Trim(),
                    Provincia = empresa.DistritoDTO.ProvinciaDTO.Nombre.Trim(),
                    Distrito = empresa.DistritoDTO.Nombre.Trim()
                };
                docu.Receptor = new Contribuyente
                {
                    NroDocumento = cabecera.ClienteDTO.NumeroDocumento.Trim(),
                    TipoDocumento = cabecera.ClienteDTO.DocumentoIdentidadDTO.Codigo.Trim(),
                    NombreLegal = cabecera.ClienteDTO.RazonSocial,
                    NombreComercial = cabecera.ClienteDTO.NombreComercial,
                    Ubigeo = cabecera.ClienteDTO?.DistritoDTO?.Ubigeo,
                    Direccion = cabecera.ClienteDTO.NombreVia,
                    Urbanizacion = cabecera.ClienteDTO.NombreVia,
                    Departamento = cabecera.ClienteDTO?.DistritoDTO?.ProvinciaDTO?.DepartamentoDTO?.Nombre,
                    Provincia = cabecera.ClienteDTO?.DistritoDTO?.ProvinciaDTO?.Nombre,
                    Distrito = cabecera?.ClienteDTO?.DistritoDTO?.Nombre
                };
                // A line without its own unit of measure takes the product's unit, so
                // BienServicioDTO.UnidadMedidaDTO must then be present. A line without a tax type
                // takes the product's tax type code, which ends up null if the product or its tax
                // type is also missing. Ids still run 1, 2, 3 in enumeration order.
                docu.Items = detalle.Select(x => new DetalleDocumento
                {
                    Id = item++,
                    Cantidad = x.Cantidad,
                    UnidadMedida = (x.UnidadMedidaDTO == null ? x.BienServicioDTO.UnidadMedidaDTO.Abreaviatura : x.UnidadMedidaDTO?.Abreaviatura),
                    CodigoItem = x.BienServicioDTO.Codigo,
                    Descripcion = x.BienServicioDTO.Descripcion,
                    TipoImpuesto = (x.TipoImpuestoDTO == null ? x.BienServicioDTO?.TipoImpuestoDTO?.Codigo : x.TipoImpuestoDTO?.Codigo),
                    TipoPrecio = "01",
                    PrecioUnitario = x.ValorUnitario,
                    PrecioGravada = x.ValorGravada,
                    PrecioReferencial = x.ValorUnitario,
                    Impuesto = x.ValorImpuesto,
                    Descuento = x.ValorDescuento,
                    TotalVenta = x.ImporteTotal,
                    ImpuestoSelectivo = 0.00M,
                    OtroImpuesto = 0.00M,
                    PlacaVehiculo = String.Empty
                }).ToList();

                // Totals come from the order header with the same fixed zeros and nulls as in the
                // invoice mapping.
                docu.Gravadas = cabecera.SubTotal;
                docu.Gratuitas = 0.00M;
                docu.Inafectas = cabecera.TotalInafecto;
                docu.Exoneradas = cabecera.TotalExonerado;
                docu.DescuentoGlobal = 0.00M;
                docu.TotalOtrosTributos = 0.00M;
                docu.TotalIgv = cabecera.TotalImpuesto;
                docu.TotalIsc = 0.00M;
                docu.TotalVenta = cabecera.TotalPedido;
                docu.PlacaVehiculo = null;
                docu.MontoPercepcion = 0.00M;
                docu.MontoDetraccion = 0.00M;
                docu.TipoDocAnticipo = null;
                docu.DocAnticipo = null;
                docu.MonedaAnticipo = null;
                docu.MontoAnticipo = 0.00M;

                logger.Trace("Final:: FacturaMap");
                return docu;
            }
            catch (Exception ex)
            {
                // As in FacturaMap, only failures raised inside the try are logged before being
                // rethrown.
                logger.Error(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Construye el mapper de nota de credito
        /// </summary>
        /// <param name="orden"></param>
        /// <param name="documento"></param>
        /// <param name="referencia"></param>
        /// <returns></returns>
        public DocumentoElectronico NotaCreditoMap(object orden, object documento, object referencia)
        {
            logger.Trace("Inicio:: BoletaMap");

            // The casts and the empty-line check match FacturaMap. In addition, referencia must be
            // an IEnumerable of OrdenDTO holding the documents this note refers to.
            OrdenDTO cabecera = (OrdenDTO)orden;
            EmpresaDTO empresa = cabecera.PeriodoEmpresaDTO.SucursalDTO.EmpresaDTO;
            IEnumerable<OrdenItemDTO> detalle = (IEnumerable<OrdenItemDTO>)documento;
            // A null referencia passes this cast and only fails later inside the try, when Select
            // is called. That case is therefore logged before it is rethrown.
            IEnumerable<OrdenDTO> documentoRelacionado = (IEnumerable<OrdenDTO>)referencia;

            if (detalle.Count() == 0)
            {
                var e = new ApplicationException("El documento no tiene detalle.");
                throw e;
            }

            try
            {
                int item = 1;
                // Unlike the invoice, the due date is taken from FechaEntrega, and HoraEmision
                // adds the emission time as 24-hour hours, minutes and seconds. The payment form
                // is fixed to "EFECTIVO" and no operation type is set. Discrepancias holds one
                // entry per referenced order, built from that order's code and its TipoNotaDTO
                // code; TipoNotaDTO must not be null. Every entry uses this note's own Observacion
                // as its description.
                DocumentoElectronico docu = new DocumentoElectronico
                {
                    Formato = cabecera.Formato,
                    IdDocumento = cabecera.Codigo.Trim(),
                    TipoDocumento = cabecera.DocumentoComercialDTO.Codigo.Trim(),
                    FechaEmision = cabecera.FechaEmision.ToString("yyyy-MM-dd"),
                    FechaVencimiento = Convert.ToDateTime(cabecera.FechaEntrega).ToString("yyy-MM-dd"),
                    HoraEmision = Convert.ToDateTime(cabecera.FechaEmision).ToString("HH:mm:ss"),
                    Moneda = cabecera.MonedaDTO.Codigo.Trim(),
                    FormaPago = "EFECTIVO",
                    Discrepancias = documentoRelacionado.Select(x => new Discrepancia { NroReferencia = x.Codigo?.Trim(), Tipo = x.TipoNotaDTO.Codigo?.Trim(), Descripcion = cabecera.Observacion }).ToList()
                };
                // Relacionados is projected from the same referenced orders in the same order, so
                // entry n here and entry n in Discrepancias describe the same document. An empty
                // referencia leaves both lists empty. Each referenced order needs a
                // DocumentoComercialDTO.
                docu.Relacionados = documentoRelacionado.Select(x => new DocumentoRelacionado { NroDocumento = x.Codigo?.Trim(), TipoDocumento = x.DocumentoComercialDTO.Codigo?.Trim() }).ToList();
                // Same issuer rules as the invoice, with the company telephone added.
                docu.Emisor = new Contribuyente
                {
                    NroDocumento = empresa.NumeroRuc.Trim(),
                    TipoDocumento = empresa.DocumentoIdentidadDTO.Codigo.Trim(),
                    NombreLegal = empresa.RazonSocial,
                    NombreComercial = empresa.RazonSocial,
                    Ubigeo = empresa.DistritoDTO.Ubigeo,
                    Direccion = empresa.Direccion,
                    Urbanizacion = empresa.Direccion,
                    Departamento = empresa.DistritoDTO.ProvinciaDTO.DepartamentoDTO.Nombre.Trim(),
                    Provincia = empresa.DistritoDTO.ProvinciaDTO.Nombre.Trim(),
                    Distrito = empresa.DistritoDTO.Nombre.Trim(),
                    Telefono = empresa.Telefono
                };
                // The recipient differs from the invoice: Nombres is used as the trade name,
                // NumeroVia fills both address fields, and the client's telephone is added. The
                // location fields still tolerate a missing district.
                docu.Receptor = new Contribuyente
                {
                    NroDocumento = cabecera.ClienteDTO.NumeroDocumento.Trim(),
                    TipoDocumento = cabecera.ClienteDTO.DocumentoIdentidadDTO.Codigo.Trim(),
                    NombreLegal = cabecera.ClienteDTO.RazonSocial,
                    NombreComercial = cabecera.ClienteDTO.Nombres,
                    Ubigeo = cabecera.ClienteDTO?.DistritoDTO?.Ubigeo,
                    Direccion = cabecera.ClienteDTO.NumeroVia,
                    Urbanizacion = cabecera.ClienteDTO.NumeroVia,
                    Departamento = cabecera.ClienteDTO?.DistritoDTO?.ProvinciaDTO?.DepartamentoDTO?.Nombre,
                    Provincia = cabecera.ClienteDTO?.DistritoDTO?.ProvinciaDTO?.Nombre,
                    Distrito = cabecera?.ClienteDTO?.DistritoDTO?.Nombre,
                    Telefono = cabecera.ClienteDTO.Telefono
                };
                // Both UnidadMedidaDTO and TipoImpuestoDTO are read here without null checks.
                // Every line must therefore carry its own unit and tax type; there is no fallback
                // to the product as in BoletaMap.
                docu.Items = detalle.Select(x => new DetalleDocumento
                {
                    Id = item++,
                    Cantidad = x.Cantidad,
                    UnidadMedida = x.UnidadMedidaDTO.Abreaviatura,
                    CodigoItem = x.BienServicioDTO.Codigo,
                    Descripcion = x.BienServicioDTO.Descripcion,
                    TipoImpuesto = x.TipoImpuestoDTO.Codigo,
                    TipoPrecio = "01",
                    PrecioUnitario = x.ValorUnitario,
                    PrecioGravada = x.ValorGravada,
                    PrecioReferencial = x.ValorUnitario,
                    Impuesto = x.ValorImpuesto,
                    Descuento = x.ValorDescuento,
                    TotalVenta = x.ImporteTotal,
                    ImpuestoSelectivo = 0.00M,
                    OtroImpuesto = 0.00M,
                    PlacaVehiculo = String.Empty
                }).ToList();

                // Totals are copied from the note's own header, not from the referenced documents.
                docu.Gravadas = cabecera.SubTotal;
                docu.Gratuitas = 0.00M;
                docu.Inafectas = cabecera.TotalInafecto;
                docu.Exoneradas = cabecera.TotalExonerado;
                docu.DescuentoGlobal = 0.00M;
                docu.TotalOtrosTributos = 0.00M;
                docu.TotalIgv = cabecera.TotalImpuesto;
                docu.TotalIsc = 0.00M;
                docu.TotalVenta = cabecera.TotalPedido;
                docu.PlacaVehiculo = null;
                docu.MontoPercepcion = 0.00M;
                docu.MontoDetraccion = 0.00M;
                docu.TipoDocAnticipo = null;
                docu.DocAnticipo = null;
                docu.MonedaAnticipo = null;
                docu.MontoAnticipo = 0.00M;

                var data = JsonConvert.SerializeObject(docu);
                logger.Trace("Final:: FacturaMap");


                return docu;
            }
            catch (Exception ex)
            {
                // Failures inside the try, including a null referencia, are logged at Error level
                // and rethrown.
                logger.Error(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Builds a debit note through exactly the same steps and field rules as NotaCreditoMap.
        /// Any difference in the result comes from the order data, such as its
        /// DocumentoComercialDTO code.
        /// </summary>
        public DocumentoElectronico NotaDebitoMap(object orden, object documento, object referencia)
        {
            logger.Trace("Inicio:: BoletaMap");

            OrdenDTO cabecera = (OrdenDTO)orden;
            EmpresaDTO empresa = cabecera.PeriodoEmpresaDTO.SucursalDTO.EmpresaDTO;
            IEnumerable<OrdenItemDTO> detalle = (IEnumerable<OrdenItemDTO>)documento;
            // referencia must be an IEnumerable of OrdenDTO; each element becomes one discrepancy
            // and one related document.
            IEnumerable<OrdenDTO> documentoRelacionado = (IEnumerable<OrdenDTO>)referencia;

            if (detalle.Count() == 0)
            {
                var e = new ApplicationException("El documento no tiene detalle.");
                throw e;
            }

            try
            {
                int item = 1;
                // The due date comes from FechaEntrega and the emission time from FechaEmision,
                // and the payment form is fixed, as in the credit note. Each referenced order
                // needs a TipoNotaDTO.
                DocumentoElectronico docu = new DocumentoElectronico
                {
                    Formato = cabecera.Formato,
                    IdDocumento = cabecera.Codigo.Trim(),
                    TipoDocumento = cabecera.DocumentoComercialDTO.Codigo.Trim(),
                    FechaEmision = cabecera.FechaEmision.ToString("yyyy-MM-dd"),
                    FechaVencimiento = Convert.ToDateTime(cabecera.FechaEntrega).ToString("yyy-MM-dd"),
                    HoraEmision = Convert.ToDateTime(cabecera.FechaEmision).ToString("HH:mm:ss"),
                    Moneda = cabecera.MonedaDTO.Codigo.Trim(),
                    FormaPago = "EFECTIVO",
                    Discrepancias = documentoRelacionado.Select(x => new Discrepancia { NroReferencia = x.Codigo?.Trim(), Tipo = x.TipoNotaDTO.Codigo?.Trim(), Descripcion = cabecera.Observacion }).ToList()
                };
                // Parallel to Discrepancias: both lists are projected from the same sequence, so
                // their counts and order match.
                docu.Relacionados = documentoRelacionado.Select(x => new DocumentoRelacionado { NroDocumento = x.Codigo?.Trim(), TipoDocumento = x.DocumentoComercialDTO.Codigo?.Trim() }).ToList();
                docu.Emisor = new Contribuyente
                {
                    NroDocumento = empresa.NumeroRuc.Trim(),
                    TipoDocumento = empresa.DocumentoIdentidadDTO.Codigo.Trim(),
                    NombreLegal = empresa.RazonSocial,
                    NombreComercial = empresa.RazonSocial,
                    Ubigeo = empresa.DistritoDTO.Ubigeo,
                    Direccion = empresa.Direccion,
                    Urbanizacion = empresa.Direccion,
                    Departamento = empresa.DistritoDTO.ProvinciaDTO.DepartamentoDTO.Nombre.Trim(),
                    Provincia = empresa.DistritoDTO.ProvinciaDTO.Nombre.Trim(),
                    Distrito = empresa.DistritoDTO.Nombre.Trim(),
                    Telefono = empresa.Telefono
                };
                // The recipient uses Nombres, NumeroVia and the client's telephone, with
                // null-tolerant location fields.
                docu.Receptor = new Contribuyente
                {
                    NroDocumento = cabecera.ClienteDTO.NumeroDocumento.Trim(),
                    TipoDocumento = cabecera.ClienteDTO.DocumentoIdentidadDTO.Codigo.Trim(),
                    NombreLegal = cabecera.ClienteDTO.RazonSocial,
                    NombreComercial = cabecera.ClienteDTO.Nombres,
                    Ubigeo = cabecera.ClienteDTO?.DistritoDTO?.Ubigeo,
                    Direccion = cabecera.ClienteDTO.NumeroVia,
                    Urbanizacion = cabecera.ClienteDTO.NumeroVia,
                    Departamento = cabecera.ClienteDTO?.DistritoDTO?.ProvinciaDTO?.DepartamentoDTO?.Nombre,
                    Provincia = cabecera.ClienteDTO?.DistritoDTO?.ProvinciaDTO?.Nombre,
                    Distrito = cabecera?.ClienteDTO?.DistritoDTO?.Nombre,
                    Telefono = cabecera.ClienteDTO.Telefono
                };
                // Every line must carry its own unit of measure and tax type, and Ids are numbered
                // from 1 as ToList enumerates.
                docu.Items = detalle.Select(x => new DetalleDocumento
                {
                    Id = item++,
                    Cantidad = x.Cantidad,
                    UnidadMedida = x.UnidadMedidaDTO.Abreaviatura,
                    CodigoItem = x.BienServicioDTO.Codigo,
                    Descripcion = x.BienServicioDTO.Descripcion,
                    TipoImpuesto = x.TipoImpuestoDTO.Codigo,
                    TipoPrecio = "01",
                    PrecioUnitario = x.ValorUnitario,
                    PrecioGravada = x.ValorGravada,
                    PrecioReferencial = x.ValorUnitario,
                    Impuesto = x.ValorImpuesto,
                    Descuento = x.ValorDescuento,
                    TotalVenta = x.ImporteTotal,
                    ImpuestoSelectivo = 0.00M,
                    OtroImpuesto = 0.00M,
                    PlacaVehiculo = String.Empty
                }).ToList();

                // Header amounts are copied as-is, and the remaining tax, perception, detraction
                // and advance fields take fixed zeros or nulls.
                docu.Gravadas = cabecera.SubTotal;
                docu.Gratuitas = 0.00M;
                docu.Inafectas = cabecera.TotalInafecto;
                docu.Exoneradas = cabecera.TotalExonerado;
                docu.DescuentoGlobal = 0.00M;
                docu.TotalOtrosTributos = 0.00M;
                docu.TotalIgv = cabecera.TotalImpuesto;
                docu.TotalIsc = 0.00M;
                docu.TotalVenta = cabecera.TotalPedido;
                docu.PlacaVehiculo = null;
                docu.MontoPercepcion = 0.00M;
                docu.MontoDetraccion = 0.00M;
                docu.TipoDocAnticipo = null;
                docu.DocAnticipo = null;
                docu.MonedaAnticipo = null;
                docu.MontoAnticipo = 0.00M;
                var data = JsonConvert.SerializeObject(docu);
                logger.Trace("Final:: FacturaMap");

                return docu;
            }
            catch (Exception ex)
            {
                // Exceptions raised after the line check are logged and rethrown to the caller.
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Construye la estructura para generar una guia de remision
        /// </summary>
        /// <param name="cabecera">Cabecera de la guia de remision</param>
        /// <param name="documento">Detalle de la guia de remision</param>
        /// <returns></returns>
        public GuiaRemision GuiaRemisionMap(object cabecera, object documento)
        {
            logger.Trace("Inicio:: GuiaRemision");

            // cabecera must be a GuiaRemisionDTO and documento an IEnumerable of
            // GuiaRemisionBienDTO. There is no try/catch and no empty check here. An empty detail
            // yields an empty BienesATransportar list, and any exception reaches the caller
            // without being logged by this method.
            GuiaRemisionDTO guia = (GuiaRemisionDTO)cabecera;
            EmpresaDTO empresa = guia.PeriodoEmpresaDTO.SucursalDTO.EmpresaDTO;
            IEnumerable<GuiaRemisionBienDTO> detalle = (IEnumerable<GuiaRemisionBienDTO>)documento;

            int item = 1;
            // FechaInicioTraslado uses a null-conditional ToString, so a guide without
            // FechaPartida gets null rather than an error. The carrier's RUC and name come from
            // the guide's own EmpresaDTO, a different navigation from the issuing company reached
            // through the period. ConductorDTO, ConceptoTrasladoDTO and ModalidadTrasladoDTO must
            // be loaded. The shipment id, transshipment flag, gross weight and pallet count are
            // fixed defaults.
            GuiaRemision guiaElectronica = new GuiaRemision
            {
                IdDocumento = guia.Codigo,
                FechaEmision = guia.FechaEmision.ToString("yyyy-MM-dd"),
                TipoDocumento = guia.DocumentoComercialDTO.Codigo?.Trim(),
                Glosa = guia.Observacion,
                CodigoMotivoTraslado = guia.ConceptoTrasladoDTO.Codigo?.Trim(),
                DescripcionMotivo = guia.Observacion,
                FechaInicioTraslado = guia.FechaPartida?.ToString("yyy-MM-dd"),
                ModalidadTraslado = guia.ModalidadTrasladoDTO.Codigo?.Trim(),
                RucTransportista = guia.EmpresaDTO.NumeroRuc,
                RazonSocialTransportista = guia.EmpresaDTO.RazonSocial,
                NroPlacaVehiculo = guia.NumeroPlaca,
                NroDocumentoConductor = guia.ConductorDTO.NumeroDocumento,
                NumeroContenedor = guia.NumeroContenedor,
                CodigoPuerto = guia.NumeroPuerto,
                ShipmentId = "",
                Transbordo = false,
                PesoBrutoTotal = 0.00M,
                NroPallets = 0
            };
            // Unlike the order mappers, the sender reads Departamento and Provincia directly from
            // DistritoDTO, uses the company's Nombre and Urbanizacion, and trims nothing except
            // the identity code.
            guiaElectronica.Remitente =  new Contribuyente
            {
                NroDocumento = empresa.NumeroRuc,
                TipoDocumento = empresa.DocumentoIdentidadDTO.Codigo?.Trim(),
                NombreLegal = empresa.RazonSocial,
                NombreComercial = empresa.Nombre,
                Ubigeo = empresa.DistritoDTO.Ubigeo,
                Direccion = empresa.Direccion,
                Urbanizacion = empresa.Urbanizacion,
                Departamento = empresa.DistritoDTO.Departamento,
                Provincia = empresa.DistritoDTO.Provincia,
                Distrito = empresa.DistritoDTO.Nombre,
                Telefono = empresa.Telefono
            };
            // The recipient's district is read without null checks here, so a client without a
            // district throws. The telephone comes from the guide, not from the client.
            guiaElectronica.Destinatario = new Contribuyente {
                NroDocumento = guia.ClienteDTO.NumeroDocumento,
                TipoDocumento = guia.ClienteDTO.DocumentoIdentidadDTO.Codigo?.Trim(),
                NombreLegal = guia.ClienteDTO.RazonSocial,
                NombreComercial = guia.ClienteDTO.NombreComercial,
                Ubigeo = guia.ClienteDTO.DistritoDTO.Ubigeo,
                Direccion = guia.ClienteDTO.NombreVia,
                Urbanizacion = guia.ClienteDTO.NombreVia,
                Departamento = guia.ClienteDTO.DistritoDTO.Departamento,
                Provincia = guia.ClienteDTO.DistritoDTO.Provincia,
                Distrito = guia.ClienteDTO.DistritoDTO.Nombre,
                Telefono = guia.Telefono
            };
            // A single related document is built from the guide's NroDocumento, with type code
            // "01".
            guiaElectronica.DocumentoRelacionado = new DocumentoRelacionado
            {
                NroDocumento = guia.NroDocumento,
                TipoDocumento = "01"
            };
            // The departure and arrival addresses pair a ubigeo from two separate navigations,
            // DistritoDTO and DistritoDTODest, with free-text place names. Both districts must be
            // loaded.
            guiaElectronica.DireccionPartida = new Direccion
            {
                Ubigeo = guia.DistritoDTO.Ubigeo,
                DireccionCompleta = guia.LugarPartida
            };
            guiaElectronica.DireccionLlegada = new Direccion
            {
                Ubigeo = guia.DistritoDTODest.Ubigeo,
                DireccionCompleta = guia.LugarLlegada
            };
            // Correlativo is numbered like the item Ids in the order mappers: ToList evaluates
            // immediately, so two goods get 1 and 2. Each good needs a product and a unit of
            // measure, and LineaReferencia is always 0.
            guiaElectronica.BienesATransportar = detalle.Select(x => new DetalleGuia {
                Correlativo = item++,
                CodigoItem = x.BienServicioDTO.Codigo,
                Descripcion = x.BienServicioDTO.Descripcion,
                UnidadMedida = x.UnidadMedidaDTO.Abreaviatura,
                Cantidad = x.Cantidad,
                LineaReferencia =0
            }).ToList();
            JsonConvert.SerializeObject(guiaElectronica);

            logger.Trace("Final:: GuiaRemision");

            return guiaElectronica;
        }

    }
}
