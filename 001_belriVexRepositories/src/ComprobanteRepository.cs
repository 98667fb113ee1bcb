/*
 * Reads documents out of SQL Server stored procedures and maps them into store objects that carry
 * an issuer, a receiver, totals and a list of lines. Each public method follows the same path:
 * take its keys from the parameter dictionary, open the context's raw connection, run one
 * procedure, map the header row of the first result set with a Llenar helper, move to the second
 * result set and map each line row with another helper, then attach the lines to the header. A
 * missing header row makes the method throw ExceptionHandlers rather than return null. NotaDebito
 * reuses NotaCredito, and LlenarItem serves both the invoice and the note methods, so those
 * procedures must return the same line columns.
 */
using belriVex.Common;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Factory;
using belriVex.Infra.Data;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

namespace belriVex.Repositories
{
    /// <summary>
    /// Repository whose methods bypass Entity Framework queries and read stored procedure results
    /// directly through a DbCommand built on the context's connection.
    /// </summary>
    public class ComprobanteRepository : RepositoryBase<ComprobanteStore>, IComprobanteRepository
    {

        /// <summary>
        /// The context goes to RepositoryBase, which exposes it as _applicationDbContext; the
        /// methods below use it only to reach its underlying connection.
        /// </summary>
        public ComprobanteRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }

        /// <summary>
        /// Loads one invoice or receipt with its lines for the order given under the "ordenId" key,
        /// via dbo.lista_comprobante.
        /// </summary>
        public async Task<ComprobanteStore> FacturaBoleta(Dictionary<string, Object> parameters)
        {
            ComprobanteStore entidad = null;
            List<DetalleDocumentoStore> listaItem = new List<DetalleDocumentoStore>();
            using (var cmd = this._applicationDbContext.Database.Connection.CreateCommand())
            {                
                // A missing "ordenId" key sends 0 to the procedure; a value Convert.ToInt32 cannot
                // parse, such as "abc", throws a FormatException before the connection is opened.
                int ordenId = parameters.ContainsKey("ordenId") ? Convert.ToInt32(parameters["ordenId"]) : 0;
                cmd.Connection.Open();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@orden_id", ordenId));
                cmd.CommandText = "dbo.lista_comprobante";
                // One reader serves both result sets, and it is forward-only, so the header must
                // be read completely before the lines.
                var reader = await cmd.ExecuteReaderAsync();
                // The entity is reassigned on every header row, so if the procedure returned
                // several rows only the last one would be kept.
                while (reader.Read())
                {
                    entidad = LlenarEntidad(reader);
                }
                // Moves the reader to the second result set, which holds the document lines.
                await reader.NextResultAsync();
                // Lines are numbered by their order in the result set and not by any column: three
                // rows get Id 1, 2 and 3.
                int contador = 1;
                while (reader.Read())
                {
                    DetalleDocumentoStore items = new DetalleDocumentoStore();
                    items = LlenarItem(reader);
                    items.Id = contador;
                    listaItem.Add(items);
                    contador++;
                }
                // With no header row there is no document to send.
                if (entidad == null) throw new ExceptionHandlers("No se encontró el comprobante " + ordenId);
                // Lines are attached only after the null check, since with no header there is
                // nothing to attach them to.
                entidad.Items.AddRange(listaItem);
                // Closing is explicit because the using block disposes the command, not the
                // connection it borrowed from the context.
                cmd.Connection.Close();
            }
            return entidad;
        }

        /// <summary>
        /// Loads a daily summary and its groups via dbo.lista_resumen, following the same
        /// header-then-lines pattern as FacturaBoleta.
        /// </summary>
        public async Task<ResumenDiarioStore> ResumenDiario(Dictionary<string, Object> parameters)
        {
            ResumenDiarioStore entidad = null;
            List<GrupoResumenNuevo> listaItem = new List<GrupoResumenNuevo>();
            using (var cmd = this._applicationDbContext.Database.Connection.CreateCommand())
            {
                // Unlike the other methods, the key is kept as text and sent as @ordenId; a
                // missing key sends an empty string.
                string ordenId = parameters.ContainsKey("ordenId") ? Convert.ToString(parameters["ordenId"]) : string.Empty;
                cmd.Connection.Open();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@ordenId",ordenId));
                cmd.CommandText = "dbo.lista_resumen";
                var reader = await cmd.ExecuteReaderAsync();
                while (reader.Read())
                {
                    entidad = LlenarResumen(reader);
                }
                await reader.NextResultAsync();
                // Groups are numbered 1, 2, 3 and so on in the order the procedure returns them.
                int contador = 1;
                while (reader.Read())
                {
                    GrupoResumenNuevo items = new GrupoResumenNuevo();
                    items = LlenarResumenItem(reader);
                    items.Id = contador;
                    listaItem.Add(items);
                    contador++;
                }
                // The message reports the text value of ordenId, which is empty when the key was
                // missing.
                if (entidad == null) throw new ExceptionHandlers("No se encontró el comprobante " + ordenId);
                entidad.Resumenes.AddRange(listaItem);
                cmd.Connection.Close();
            }
            return entidad;
        }

        /// <summary>
        /// Loads a dispatch guide with the goods it transports via dbo.spl_guia_remision, keyed by
        /// "guiaRemisionId".
        /// </summary>
        public async Task<GuiaRemisionStore> GuiaRemision(Dictionary<string, Object> parameters)
        {
            GuiaRemisionStore entidad = null;
            List<DetalleGuia> listaItem = new List<DetalleGuia>();
            using (var cmd = this._applicationDbContext.Database.Connection.CreateCommand())
            {
                // A missing "guiaRemisionId" key sends 0 as @guia_rem_id.
                int guiaRemisionId = parameters.ContainsKey("guiaRemisionId") ? Convert.ToInt32(parameters["guiaRemisionId"]) : 0;
                cmd.Connection.Open();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@guia_rem_id", guiaRemisionId));
                cmd.CommandText = "dbo.spl_guia_remision";
                var reader = await cmd.ExecuteReaderAsync();
                while (reader.Read())
                {
                    entidad = LlenarGuiaRemision(reader);
                }
                await reader.NextResultAsync();
                int contador = 1;
                while (reader.Read())
                {
                    DetalleGuia items = new DetalleGuia();
                    items = LlenarItemGuia(reader);
                    // The counter overwrites both Correlativo and the LineaReferencia of 0 set in
                    // LlenarItemGuia, so the second row gets 2 in both fields.
                    items.Correlativo = contador;
                    items.LineaReferencia = contador;
                    listaItem.Add(items);
                    contador++;
                }
                if (entidad == null) throw new ExceptionHandlers("No se encontró la guía de remisión " + guiaRemisionId);
                entidad.BienesATransportar.AddRange(listaItem);
                cmd.Connection.Close();
            }
            return entidad;
        }

        /// <summary>
        /// Loads a void communication and its listed documents via dbo.sp_documento_baja, which
        /// takes an order, a warehouse and a reason.
        /// </summary>
        public async Task<ComunicacionBajaStore> DocumentoBaja(Dictionary<string, Object> parameters)
        {
            ComunicacionBajaStore entidad = null;
            List<DocumentoBaja> listaItem = new List<DocumentoBaja>();
            using (var cmd = this._applicationDbContext.Database.Connection.CreateCommand())
            {
                // Each missing key has its own default: 0 for ordenId and almacenId, an empty
                // string for motivo.
                int ordenId = parameters.ContainsKey("ordenId") ? Convert.ToInt32(parameters["ordenId"]) : 0;
                int almacenId = parameters.ContainsKey("almacenId") ? Convert.ToInt32(parameters["almacenId"]) : 0;
                string motivo = parameters.ContainsKey("motivo") ? Convert.ToString(parameters["motivo"]) : string.Empty;

                cmd.Connection.Open();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@orden_id", ordenId));
                cmd.Parameters.Add(new SqlParameter("@almacen_id", almacenId));
                cmd.Parameters.Add(new SqlParameter("@motivo", motivo));
                cmd.CommandText = "dbo.sp_documento_baja";
                var reader = await cmd.ExecuteReaderAsync();
                while (reader.Read())
                {
                    entidad = LlenarBaja(reader);
                }
                await reader.NextResultAsync();
                // These rows get no counter; each keeps the Id read from its "id" column in
                // LlenarDocumentoBaja.
                while (reader.Read())
                {
                    DocumentoBaja item = new DocumentoBaja();
                    item = LlenarDocumentoBaja(reader);
                    listaItem.Add(item);
                }
                // The message names only the order id, even though warehouse and reason are also
                // sent.
                if (entidad == null) throw new ExceptionHandlers("No se encontró el comprobante " + ordenId);
                entidad.Bajas.AddRange(listaItem);
                cmd.Connection.Close();
            }
            return entidad;
        }

        /// <summary>
        /// Loads a note and its lines via dbo.list_notas; the lines are mapped by LlenarItem, the
        /// same helper used by FacturaBoleta.
        /// </summary>
        public async Task<NotaCreditoStore> NotaCredito(Dictionary<string, Object> parameters)
        {
            NotaCreditoStore entidad = null;
            List<DetalleDocumentoStore> listaItem = new List<DetalleDocumentoStore>();
            using (var cmd = this._applicationDbContext.Database.Connection.CreateCommand())
            {
                int ordenId = parameters.ContainsKey("ordenId") ? Convert.ToInt32(parameters["ordenId"]) : 0;
                cmd.Connection.Open();
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@orden_id", ordenId));
                cmd.CommandText = "dbo.list_notas";
                var reader = await cmd.ExecuteReaderAsync();
                while (reader.Read())
                {
                    entidad = LlenarNotaCredito(reader);
                }
                await reader.NextResultAsync();
                // Numbering starts again at 1 for each note.
                int contador = 1;
                while (reader.Read())
                {
                    DetalleDocumentoStore items = new DetalleDocumentoStore();
                    items = LlenarItem(reader);
                    items.Id = contador;
                    listaItem.Add(items);
                    contador++;
                }
                if (entidad == null) throw new ExceptionHandlers("No se encontró el comprobante " + ordenId);
                entidad.Items.AddRange(listaItem);
                cmd.Connection.Close();
            }
            return entidad;
        }

        /// <summary>
        /// dbo.list_notas returns the note of any order, credit or debit, so a debit note is read
        /// the same way and copied into its own type.
        /// </summary>
        public async Task<NotaDebitoStore> NotaDebito(Dictionary<string, Object> parameters)
        {
            // The JSON round trip copies every property whose name matches between the two types;
            // a property of NotaCreditoStore with no counterpart in NotaDebitoStore is dropped.
            NotaCreditoStore nota = await NotaCredito(parameters);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<NotaDebitoStore>(Newtonsoft.Json.JsonConvert.SerializeObject(nota));
        }

        /// <summary>
        /// Maps the note header row; the dates come through Convert.ToDateTime, so a null or
        /// unparseable date column throws instead of producing an empty string.
        /// </summary>
        private NotaCreditoStore LlenarNotaCredito(DbDataReader reader)
        {
            // Issue and due dates keep only the date part as year-month-day text, and the time is
            // fixed at midnight rather than read from the row.
            NotaCreditoStore comprobante = new NotaCreditoStore()
            {
                Formato = Convert.ToString(reader["formato"]),
                IdDocumento = Convert.ToString(reader["codigo"]),
                TipoDocumento = Convert.ToString(reader["cod_doc_com"]),
                FechaEmision = Convert.ToDateTime(reader["fecha_emision"]).ToString("yyyy-MM-dd"),
                FechaVencimiento = Convert.ToDateTime(reader["fecha_vencim"]).ToString("yyyy-MM-dd"),
                HoraEmision = "00:00:00",
                Moneda = Convert.ToString(reader["cod_moneda"]),
                MonedaTexto = Convert.ToString(reader["moneda_nombre"]),
                Simbolo = Convert.ToString(reader["simbolo"]),
                Discrepancias = new List<Discrepancia>()
                {
                    new Discrepancia()
                    {
                        // The same serie_ref and tipo_doc_ref columns fill both the discrepancy
                        // and the related document, so both point at the one referenced document.
                        NroReferencia = Convert.ToString(reader["serie_ref"]),
                        Tipo = Convert.ToString(reader["tipo_doc_ref"]),
                        Descripcion = Convert.ToString(reader["descripcion"])
                    }
                },
                Relacionados = new List<DocumentoRelacionado>()
                {
                    new DocumentoRelacionado()
                    {
                        // Only one related document is ever built, taken from the header row.
                        NroDocumento = Convert.ToString(reader["serie_ref"]),
                        TipoDocumento = Convert.ToString(reader["tipo_doc_ref"])
                    }
                },
                Emisor = new Contribuyente()
                {
                    NroDocumento = Convert.ToString(reader["nro_doc_emp"]),
                    TipoDocumento = Convert.ToString(reader["doc_ident_emp"]),
                    NombreLegal = Convert.ToString(reader["nombre_legal_emp"]),
                    NombreComercial = Convert.ToString(reader["nombre_com_emp"]),
                    Ubigeo = Convert.ToString(reader["ubigeo_emp"]),
                    Direccion = Convert.ToString(reader["direccion_empresa"]),
                    Urbanizacion = Convert.ToString(reader["urbanizacion_emp"]),
                    Departamento = Convert.ToString(reader["depart_emp"]),
                    Provincia = Convert.ToString(reader["prov_nom_emp"]),
                    Distrito = Convert.ToString(reader["dit_nom_emp"]),
                    Telefono = Convert.ToString(reader["telefono"])
                },
                Receptor = new Contribuyente()
                {
                    TipoDocumento = Convert.ToString(reader["doc_ident_cli"]),
                    NroDocumento = Convert.ToString(reader["nro_doc_cli"]),
                    NombreLegal = Convert.ToString(reader["cliente"]),
                    NombreComercial = Convert.ToString(reader["nombre_com_cli"]),
                    Ubigeo = Convert.ToString(reader["ubigeo_cli"]),
                    Direccion = Convert.ToString(reader["direccion_cli"]),
                    Urbanizacion = Convert.ToString(reader["urbanizacion_cli"]),
                    Departamento = Convert.ToString(reader["depart_cli"]),
                    Provincia = Convert.ToString(reader["prov_nom_cli"]),
                    Distrito = Convert.ToString(reader["dit_nom_cli"])
                },
                Gravadas = Convert.ToDecimal(reader["sub_total"]),
                TotalIgv = Convert.ToDecimal(reader["impuesto"]),
                Inafectas = Convert.ToDecimal(reader["total_inafec"]),
                Exoneradas = Convert.ToDecimal(reader["total_exone"]),
                TotalVenta = Convert.ToDecimal(reader["total_pedido"]),
                Gratuitas = decimal.Zero,
                DescuentoGlobal = decimal.Zero,
                TotalOtrosTributos = decimal.Zero,
                TotalIsc = decimal.Zero,
                MontoPercepcion = decimal.Zero,
                MontoDetraccion = decimal.Zero
            };

            // Tax groups without a source column are set to zero, while Convert.ToDecimal on a
            // null amount column would throw InvalidCastException.
            return comprobante;
        }

        /// <summary>
        /// Maps one row of the documents being voided; its Id comes from the row itself, unlike the
        /// counters used for other line types.
        /// </summary>
        private DocumentoBaja LlenarDocumentoBaja(DbDataReader reader)
        {
            DocumentoBaja documento = new DocumentoBaja();
            documento.Id= Convert.ToInt32(reader["id"]);
            documento.Correlativo= Convert.ToString(reader["correlativo"]);
            documento.Serie = Convert.ToString(reader["num_serie"]);
            documento.TipoDocumento= Convert.ToString(reader["tipo_docu_com"]);
            documento.MotivoBaja = Convert.ToString(reader["motivo_baja"]);
            return documento;
        }
        /// <summary>
        /// Maps the void header; dates are taken as Convert.ToString text of their columns, with no
        /// date parsing or reformatting as in the invoice helpers.
        /// </summary>
        private ComunicacionBajaStore LlenarBaja(DbDataReader reader)
        {
            // A null column becomes an empty string through Convert.ToString, so missing issuer
            // fields do not throw here.
            ComunicacionBajaStore comprobante = new ComunicacionBajaStore()
            {
                IdDocumento = Convert.ToString(reader["serie"]),
                TipoDocumento = Convert.ToString(reader["tipo_documento"]),
                FechaEmision = Convert.ToString(reader["fecha_emision"]),
                FechaReferencia = Convert.ToString(reader["fecha_referencia"]),
                Emisor = new Contribuyente()
                {
                    NroDocumento = Convert.ToString(reader["nro_doc_emp"]),
                    TipoDocumento = Convert.ToString(reader["doc_ident_emp"]),
                    NombreLegal = Convert.ToString(reader["nombre_legal_emp"]),
                    NombreComercial = Convert.ToString(reader["nombre_com_emp"]),
                    Ubigeo = Convert.ToString(reader["ubigeo_emp"]),
                    Direccion = Convert.ToString(reader["direccion_empresa"]),
                    Urbanizacion = Convert.ToString(reader["urbanizacion_emp"]),
                    Departamento = Convert.ToString(reader["depart_emp"]),
                    Provincia = Convert.ToString(reader["prov_nom_emp"]),
                    Distrito = Convert.ToString(reader["dit_nom_emp"]),
                    Telefono = Convert.ToString(reader["telefono"])
                }
            };
            
            return comprobante;
        }

        /// <summary>
        /// Maps one sale line; the price type is always "01" and the selective and other taxes are
        /// always zero, whatever the row holds.
        /// </summary>
        private DetalleDocumentoStore LlenarItem(DbDataReader reader)
        {
            // Every decimal column must be non-null, because Convert.ToDecimal on DBNull throws;
            // text columns fall back to empty strings.
            DetalleDocumentoStore item = new DetalleDocumentoStore()
            {
                CodigoItem = Convert.ToString(reader["codigo"]),
                Descripcion = Convert.ToString(reader["descripcion"]),
                UnidadMedida = Convert.ToString(reader["unidad_medida"]),
                TipoImpuesto = Convert.ToString(reader["tipo_impuesto"]),
                TipoPrecio = "01",
                Cantidad = Convert.ToDecimal(reader["cantidad"]),
                PrecioUnitario = Convert.ToDecimal(reader["valor_unit"]),
                PrecioGravada = Convert.ToDecimal(reader["valor_grav"]),
                PrecioReferencial = Convert.ToDecimal(reader["valor_referen"]),
                Impuesto = Convert.ToDecimal(reader["valor_impu"]),
                Descuento = Convert.ToDecimal(reader["valor_desc"]),
                TotalVenta = Convert.ToDecimal(reader["importe_total"]),
                ImpuestoSelectivo = decimal.Zero,
                OtroImpuesto = decimal.Zero,
                PlacaVehiculo = string.Empty
            };
            return item;
        }

        /// <summary>
        /// Maps the invoice or receipt header row, including issuer web page, purchase order and
        /// quote numbers that the note helper does not read.
        /// </summary>
        private ComprobanteStore LlenarEntidad(DbDataReader reader)
        {

            // Guide numbers stay empty and the advance payment fields stay null or zero, since no
            // column feeds them.
            ComprobanteStore comprobante = new ComprobanteStore()
            {
                Formato = Convert.ToString(reader["formato"]),
                IdDocumento = Convert.ToString(reader["codigo"]),
                TipoDocumento = Convert.ToString(reader["cod_doc_com"]),
                FechaEmision = Convert.ToDateTime(reader["fecha_emision"]).ToString("yyyy-MM-dd"),
                FechaVencimiento = Convert.ToDateTime(reader["fecha_vencim"]).ToString("yyyy-MM-dd"),
                HoraEmision = "00:00:00",
                Moneda = Convert.ToString(reader["cod_moneda"]),
                MonedaTexto = Convert.ToString(reader["moneda_nombre"]),
                Simbolo = Convert.ToString(reader["simbolo"]),
                OrdenCompra = Convert.ToString(reader["num_doc_oc"]),
                NroCotizacion = Convert.ToString(reader["num_doc_cot"]),
                GuiaRemision = string.Empty,
                GuiaTransporte = string.Empty,
                TipoOperacion = Convert.ToString(reader["cod_operacion"]),
                FormaPago = new List<FormaPagoStore>()
                {
                    new FormaPagoStore()
                    {
                        // A single payment entry is built whose amount is the whole order total
                        // from total_pedido, so the document always carries one payment.
                        Descripcion = "FormaPago",
                        MedioPago = Convert.ToString(reader["forma_pago"]),
                        Monto = Convert.ToDecimal(reader["total_pedido"]),
                        FechaVencimiento = Convert.ToDateTime(reader["fecha_vencim"]).ToString("yyy-MM-dd")
                    }
                  
                },
                Emisor = new Contribuyente()
                {
                    NroDocumento = Convert.ToString(reader["nro_doc_emp"]),
                   TipoDocumento = Convert.ToString(reader["doc_ident_emp"]),
                    NombreLegal = Convert.ToString(reader["nombre_legal_emp"]),
                    NombreComercial = Convert.ToString(reader["nombre_com_emp"]),
                    Ubigeo = Convert.ToString(reader["ubigeo_emp"]),
                    Direccion = Convert.ToString(reader["direccion_empresa"]),
                    Urbanizacion = Convert.ToString(reader["urbanizacion_emp"]),
                    Departamento = Convert.ToString(reader["depart_emp"]),
                    Provincia = Convert.ToString(reader["prov_nom_emp"]),
                    Distrito = Convert.ToString(reader["dit_nom_emp"]),
                    Telefono = Convert.ToString(reader["telefono"]),
                    PaginaWeb = Convert.ToString(reader["pagina_web"])
                },
                Receptor = new Contribuyente()
                {
                    TipoDocumento = Convert.ToString(reader["doc_ident_cli"]),
                    NroDocumento = Convert.ToString(reader["nro_doc_cli"]),
                   NombreLegal = Convert.ToString(reader["cliente"]),
                   NombreComercial = Convert.ToString(reader["nombre_com_cli"]),
                    Ubigeo = Convert.ToString(reader["ubigeo_cli"]),
                    Direccion = Convert.ToString(reader["direccion_cli"]),
                    Urbanizacion = Convert.ToString(reader["urbanizacion_cli"]),
                    Departamento = Convert.ToString(reader["depart_cli"]),
                    Provincia = Convert.ToString(reader["prov_nom_cli"]),
                    Distrito = Convert.ToString(reader["dit_nom_cli"])

                },
                Gravadas = Convert.ToDecimal(reader["sub_total"]),
                TotalIgv = Convert.ToDecimal(reader["impuesto"]),
                Gratuitas = decimal.Zero,
                Inafectas = Convert.ToDecimal(reader["total_inafec"]),
                Exoneradas =  Convert.ToDecimal(reader["total_exone"]),
                TotalVenta = Convert.ToDecimal(reader["total_pedido"]),
                DescuentoGlobal = decimal.Zero,
                TotalOtrosTributos = decimal.Zero ,
                TotalIsc =  decimal.Zero,
                PlacaVehiculo = null,
                MontoPercepcion = decimal.Zero,
                MontoDetraccion= decimal.Zero,
                TipoDocAnticipo = null,
                DocAnticipo = null,
                MonedaAnticipo= null,
                MontoAnticipo = decimal.Zero

            };
            return comprobante;
        }

        
        /// <summary>
        /// Maps one transported item; LineaReferencia starts at 0 and is replaced by the caller's
        /// counter.
        /// </summary>
        private DetalleGuia LlenarItemGuia(DbDataReader reader)
        {

            DetalleGuia item = new DetalleGuia()
            {
                CodigoItem = Convert.ToString(reader["codigo"]),
                Descripcion = Convert.ToString(reader["descripcion"]),
                UnidadMedida = Convert.ToString(reader["unidad_medida"]),
                Cantidad = Convert.ToDecimal(reader["cantidad"]),
                LineaReferencia = 0,
            };
            return item;
        }

        /// <summary>
        /// Maps the dispatch guide header; the format is fixed to "A4" and the shipment id to "001"
        /// for every guide.
        /// </summary>
        private GuiaRemisionStore LlenarGuiaRemision(DbDataReader reader)
        {

            // Dates here are kept as Convert.ToString text of their columns, not reparsed as in
            // the invoice helpers.
            GuiaRemisionStore comprobante = new GuiaRemisionStore()
            {
                Formato = "A4",
                IdDocumento = Convert.ToString(reader["codigo"]),
                FechaEmision = Convert.ToString(reader["fecha_emision"]),
                HoraEmision = "00:00:00",
                TipoDocumento = Convert.ToString(reader["codigo_tipo_doc"]),
                Glosa = Convert.ToString(reader["glosa"]),
                CodigoMotivoTraslado = Convert.ToString(reader["cod_tipo_traslado"]),
                DescripcionMotivo = Convert.ToString(reader["descrip_mot_tralado"]),
                FechaInicioTraslado = Convert.ToString(reader["fecha_partida"]),
                ModalidadTraslado = Convert.ToString(reader["codigo_modalida"]),
                RucTransportista = Convert.ToString(reader["nro_ruc_transporte"]),
                RazonSocialTransportista = Convert.ToString(reader["razon_social_transp"]),
                NroPlacaVehiculo = Convert.ToString(reader["numero_placa"]),
                NroDocumentoConductor = Convert.ToString(reader["nro_doc_cond"]),
                NumeroContenedor = Convert.ToString(reader["nro_contenedor"]),
                CodigoPuerto = Convert.ToString(reader["cod_puerto"]),
                NumeroDocumento = Convert.ToString(reader["num_doc"]),
                ShipmentId = "001",
                Transbordo = Convert.ToBoolean(reader["trasbordo"]),
                PesoBrutoTotal=Convert.ToDecimal(reader["peso_bruto"]),
                PaginaWeb = Convert.ToString(reader["pagina_web"]),
                Remitente = new Contribuyente()
                {
                    NroDocumento = Convert.ToString(reader["nro_doc_rem"]),
                    TipoDocumento = Convert.ToString(reader["tip_doc_iden_rem"]),
                    NombreLegal = Convert.ToString(reader["razon_soc_rem"]),
                    NombreComercial = Convert.ToString(reader["nombre_comercial_rem"]),
                    Ubigeo = Convert.ToString(reader["ubigeo_rem"]),
                    Direccion = Convert.ToString(reader["direcion_rem"]),
                    Urbanizacion = Convert.ToString(reader["urbanizacion_rem"]),
                    Departamento = Convert.ToString(reader["depart_rem"]),
                    Provincia = Convert.ToString(reader["prov_nom_rem"]),
                    Distrito = Convert.ToString(reader["dit_nom_rem"]),
                    Telefono = Convert.ToString(reader["telefono_rem"])
                },

                Destinatario = new Contribuyente()
                {
                    NroDocumento = Convert.ToString(reader["nro_doc_iden_cli"]),
                    TipoDocumento = Convert.ToString(reader["tipo_doc_cli"]),
                    NombreLegal = Convert.ToString(reader["razon_social_cli"]),
                    NombreComercial = Convert.ToString(reader["nombre_comer_cli"]),
                    Ubigeo = Convert.ToString(reader["ubigeo_cli"]),
                    Direccion = Convert.ToString(reader["direccion_cli"]),
                    Urbanizacion = Convert.ToString(reader["urbanizacion_cli"]),
                    Departamento = Convert.ToString(reader["depart_cli"]),
                    Provincia = Convert.ToString(reader["prov_nom_cli"]),
                    Distrito = Convert.ToString(reader["dit_nom_cli"]),
                    Telefono = Convert.ToString(reader["telefono_cli"])
                },
                DocumentoRelacionado = new DocumentoRelacionado()
                {
                    NroDocumento = Convert.ToString(reader["codigo_doc_rela"]),
                    TipoDocumento = Convert.ToString(reader["tipo_doc_com"])
                },
                DireccionPartida = new Direccion()
                {
                    Ubigeo = Convert.ToString(reader["ubigeo_part"]),
                    DireccionCompleta = Convert.ToString(reader["lugar_partida"]),
                    DireccionReporte= Convert.ToString(reader["lugar_part_rep"])
                },
                DireccionLlegada = new Direccion()
                {
                    Ubigeo = Convert.ToString(reader["ubigeo_llega"]),
                    DireccionCompleta = Convert.ToString(reader["lugar_llegada"]),
                    DireccionReporte = Convert.ToString(reader["lugar_lleg_rep"]),
                }


            };
            return comprobante;
        }
        /// <summary>
        /// Maps one summary group; a single "codigo" column feeds the document id, series and
        /// related document, and "tipo_doc_com" feeds both document types.
        /// </summary>
        private GrupoResumenNuevo LlenarResumenItem(DbDataReader reader)
        {
            // Each group gets status code 1, and only taxed amount, tax and total come from the
            // row; every other amount is zero.
            GrupoResumenNuevo item = new GrupoResumenNuevo()
            {
                IdDocumento = Convert.ToString(reader["codigo"]),
                Serie = Convert.ToString(reader["codigo"]),
                TipoDocumento = Convert.ToString(reader["tipo_doc_com"]),
                Moneda = Convert.ToString(reader["cod_moneda"]),
                TipoDocumentoReceptor = Convert.ToString(reader["tipo_doc_ident"]),
                NroDocumentoReceptor = Convert.ToString(reader["num_doc_ident"]),
                CodigoEstadoItem = 1,
                DocumentoRelacionado = Convert.ToString(reader["codigo"]),
                TipoDocumentoRelacionado = Convert.ToString(reader["tipo_doc_com"]),
                Exportacion = decimal.Zero,
                Exoneradas = decimal.Zero,
                Inafectas = decimal.Zero,
                Gravadas = Convert.ToDecimal(reader["sub_total"]),
                Gratuitas = decimal.Zero,
                TotalOtrosImpuestos = decimal.Zero,
                TotalIsc = decimal.Zero,
                TotalIgv = Convert.ToDecimal(reader["impuesto"]),
                TotalDescuentos = decimal.Zero,
                TotalVenta = Convert.ToDecimal(reader["total_pedido"])
            };

            return item;
        }

        /// <summary>
        /// Maps the summary header; its dates come from the server clock when the row is read, not
        /// from any column.
        /// </summary>
        private ResumenDiarioStore LlenarResumen(DbDataReader reader)
        {
            // The time is captured once so the issue and reference dates come from the same moment
            // and cannot fall on either side of midnight.
            DateTime fechaActual = DateTime.Now;
            ResumenDiarioStore comprobante = new ResumenDiarioStore()
            {
                IdDocumento = Convert.ToString(reader["secuencia"]),
                TipoDocumento = Convert.ToString(reader["tipo_documento"]),
                FechaEmision = fechaActual.ToString("yyyy-MM-dd"),
                FechaReferencia = fechaActual.ToString("yyy-MM-dd"),
                Emisor = new Contribuyente()
                {
                    NroDocumento = Convert.ToString(reader["nro_doc_emp"]),
                    TipoDocumento = Convert.ToString(reader["doc_ident_emp"]),
                    NombreLegal = Convert.ToString(reader["nombre_legal_emp"]),
                    NombreComercial = Convert.ToString(reader["nombre_com_emp"]),
                    Ubigeo = Convert.ToString(reader["ubigeo_emp"]),
                    Direccion = Convert.ToString(reader["direccion_empresa"]),
                    Urbanizacion = Convert.ToString(reader["urbanizacion_emp"]),
                    Departamento = Convert.ToString(reader["depart_emp"]),
                    Provincia = Convert.ToString(reader["prov_nom_emp"]),
                    Distrito = Convert.ToString(reader["dit_nom_emp"])
                }
                
            };
            
            return comprobante;
        }
    }
}
