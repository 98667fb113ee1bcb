/*
 * Reads and writes EnvioDocumento rows through the shared ApplicationDbContext, with one listing
 * that calls a stored procedure instead. Filtered reads start from PredicateBuilder.True, add an
 * And clause for each key found in the parameters dictionary, and let Entity Framework run the
 * query. Writes open a transaction on the context's database, load the matching rows, change the
 * tracked entities in place, save, and commit. They roll back and rethrow on the exceptions they
 * catch. AnularDocumento and ResumenDiario insert a new row linked to a DocumentoComercial found
 * by a fixed code, while the update methods change rows already stored.
 */
using belriVex.Common;
using belriVex.Domain;
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;



namespace belriVex.Repositories
{
    /// <summary>
    /// Every query and save goes through _applicationDbContext from RepositoryBase, so all methods
    /// share one context and its change tracking.
    /// </summary>
    public class EnvioDocumentoRepository : RepositoryBase<EnvioDocumento>, IEnvioDocumentoRepository
    {
        public EnvioDocumentoRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }

        public IEnumerable<EnvioDocumento> ListarEnvioDocumento(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<EnvioDocumento>();
            // The predicate stays true, so every row comes back in one list, newest FechaCreacion
            // first.
            return _applicationDbContext.EnvioDocumento.Where(predicate).OrderByDescending(x => x.FechaCreacion).ToList();
        }

        /// <summary>
        /// Marks every row that shares the given OrdenId. Each one gets the incoming RequestId and
        /// EstadoEnvio "A", whatever other fields envioDocumento carries. If no row matches,
        /// nothing is saved but the commit still runs, and the argument is returned either way.
        /// </summary>
        public async Task<EnvioDocumento> UpdateEnvioDocumento(EnvioDocumento envioDocumento)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // ToList loads the rows first, so the ForEach edits tracked entities that
                    // SaveChangesAsync then writes as updates.
                    _applicationDbContext.EnvioDocumento.Where(x => x.OrdenId == envioDocumento.OrdenId).ToList().ForEach(a =>
                    {
                        a.RequestId = envioDocumento.RequestId;
                        a.EstadoEnvio = "A";
                    });

                    await _applicationDbContext.SaveChangesAsync();


                    // Commit runs only after the save succeeds; a failure jumps to the catch,
                    // which rolls back instead.
                    context.Commit();
                    return envioDocumento;

                }
                catch (Exception ex)
                {
                    context.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Copies status, description, RequestId and the three URLs onto the row with the same
        /// EnvioDocumentoId, and stamps FechaModificacion and FechaEnvio with the local time of
        /// this call.
        /// </summary>
        public override void Update(EnvioDocumento envioDocumento)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.EnvioDocumento.Where(x => x.EnvioDocumentoId == envioDocumento.EnvioDocumentoId).ToList().ForEach(a =>
                    {
                        a.RequestId = envioDocumento.RequestId;
                        a.EstadoEnvio = envioDocumento.EstadoEnvio;
                        a.FechaModificacion = System.DateTime.Now;
                        a.FechaEnvio = System.DateTime.Now;
                        a.EnvioDocumentoId = envioDocumento.EnvioDocumentoId;
                        a.Descripcion = envioDocumento.Descripcion;
                        a.UrlPdf = envioDocumento.UrlPdf;
                        a.UrlCdr = envioDocumento.UrlCdr;
                        a.UrlXml = envioDocumento.UrlXml;
                    });

                    _applicationDbContext.SaveChanges();

                    context.Commit();
                }
                catch (DbEntityValidationException ex)
                {
                    // Only entity validation failures are caught here. They are rethrown as a
                    // plain Exception whose message is built by GetEntityValidationErrorMessage.
                    context.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
            }
        }

        /// <summary>
        /// Skips LINQ and runs the stored procedure dbo.spl_list_document on the context's own
        /// connection, mapping each result row through LlenarEntidad.
        /// </summary>
        public IEnumerable<EnvioDocumentoStore> ListarEnvioDocumentoStore(Dictionary<string, object> parameters)
        {
            List<EnvioDocumentoStore> resultList = new List<EnvioDocumentoStore>();
            EnvioDocumentoStore resultItem = null;

            using (var command = _applicationDbContext.Database.Connection.CreateCommand())
            {
                // A missing key sends 0 for that parameter: {"almacenId": "3"} gives @almacen_id =
                // 3 and @docComercialId = 0. A value that Convert.ToInt32 cannot parse throws
                // before the connection opens.
                var almacenId = parameters.ContainsKey("almacenId") ? Convert.ToInt32(parameters["almacenId"]) : (int?)0;
                var docComercialId = parameters.ContainsKey("docComercialId") ? Convert.ToInt32(parameters["docComercialId"]) : (int?)0;

                // ExecuteReader needs an open connection; it is closed again once every row has
                // been read.
                command.Connection.Open();
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add(new SqlParameter("@docComercialId", docComercialId));
                command.Parameters.Add(new SqlParameter("@almacen_id", almacenId));
                command.CommandText = "dbo.spl_list_document";
                DbDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    resultItem = LlenarEntidad(reader);
                    resultList.Add(resultItem);
                }
                command.Connection.Close();
            }
            return resultList;
        }

        /// <summary>
        /// Maps one reader row onto an EnvioDocumentoStore by column name. envio_doc_id and
        /// fecha_emision are converted directly, so a NULL in either throws. Text columns go
        /// through Convert.ToString, which turns NULL into an empty string. orden_id and
        /// fecha_envio are read into nullable types through SqlReaderHelper.GetValue.
        /// </summary>
        private EnvioDocumentoStore LlenarEntidad(DbDataReader reader)
        {
            EnvioDocumentoStore entidad = new EnvioDocumentoStore();

            entidad.EnvioDocumentoId = Convert.ToInt32(reader["envio_doc_id"]);
            entidad.OrdenId = Common.SqlReaderHelper.GetValue<int?>(reader, "orden_id");
            entidad.CodigoFormaPago = Convert.ToString(reader["cod_forma_pago"]);
            entidad.FormaPago = Convert.ToString(reader["forma_pago"]);
            entidad.NumeroDocumento = Convert.ToString(reader["num_doc_ident"]);
            entidad.RequestId = Convert.ToString(reader["request_id"]);
            entidad.Descripcion = Convert.ToString(reader["descripcion"]);
            entidad.Codigo = Convert.ToString(reader["codigo"]);
            entidad.Documento = Convert.ToString(reader["documento"]);
            entidad.FechaEmision = Convert.ToDateTime(reader["fecha_emision"]);
            entidad.FechaEnvio = Common.SqlReaderHelper.GetValue<DateTime?>(reader, "fecha_envio");
            entidad.Cliente = Convert.ToString(reader["razon_social"]);
            entidad.Almacen = Convert.ToString(reader["almacen"]);
            entidad.EstadoLetra = Convert.ToString(reader["estado_envio"]);

            return entidad;
        }

        /// <summary>
        /// Every filter is optional; with no keys, every submission is returned together with its
        /// DocumentoComercial.
        /// </summary>
        public async Task<List<EnvioDocumento>> ListDocumento(Dictionary<string, object> parameters)
        {
            // Each key present narrows the result with AND, so {"almacenId": 2, "guiaRemisionId":
            // 9} keeps only rows that have both values.
            var predicate = PredicateBuilder.True<EnvioDocumento>();

            if (parameters.ContainsKey("rowList"))
            {
                // The value must be a List<int>, or this cast throws. Its ids become a Contains
                // test, which keeps rows whose EnvioDocumentoId is in the list.
                var rowList = (List<int>)parameters["rowList"];
                predicate = predicate.And(x => rowList.Contains(x.EnvioDocumentoId));

            }

            if (parameters.ContainsKey("almacenId"))
            {
                var almacenId = Convert.ToInt32(parameters["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == almacenId);
            }

            if (parameters.ContainsKey("guiaRemisionId"))
            {
                var guiaRemisionId = Convert.ToInt32(parameters["guiaRemisionId"]);
                predicate = predicate.And(x => x.GuiaRemisionId == guiaRemisionId);
            }

            return await _applicationDbContext.EnvioDocumento.Include(x => x.DocumentoComercial).Where(predicate).ToListAsync();
        }

        /// <summary>
        /// Inserts envioDocumento as a new row tied to the DocumentoComercial whose Codigo is
        /// "801", with FechaCreacion set to now. It returns the same instance that was added.
        /// </summary>
        public async Task<EnvioDocumento> AnularDocumento(EnvioDocumento envioDocumento)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // First throws when no DocumentoComercial has this code, before anything is
                    // added.
                    var documento = _applicationDbContext.DocumentoComercial.Where(a => a.Codigo == "801").First();
                    envioDocumento.DocumentoComercialId = documento.DocumentoComercialId;
                    envioDocumento.FechaCreacion = DateTime.Now;
                    _applicationDbContext.EnvioDocumento.Add(envioDocumento);
                    await _applicationDbContext.SaveChangesAsync();

                    context.Commit();

                    return envioDocumento;
                }
                catch (DbEntityValidationException ex)
                {
                    context.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Does the same insert as AnularDocumento but links the row to the DocumentoComercial with
        /// Codigo "800". Here any exception, not only a validation error, triggers the rollback.
        /// </summary>
        public async Task<EnvioDocumento> ResumenDiario(EnvioDocumento envioDocumento)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    var documento = _applicationDbContext.DocumentoComercial.Where(a => a.Codigo == "800").First();
                    envioDocumento.DocumentoComercialId = documento.DocumentoComercialId;
                    envioDocumento.FechaCreacion = DateTime.Now;
                    _applicationDbContext.EnvioDocumento.Add(envioDocumento);
                    await _applicationDbContext.SaveChangesAsync();

                    context.Commit();

                    return envioDocumento;
                }
                catch (Exception ex)
                {
                    context.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Each key adds its own filter, one on EnvioDocumentoId and one on RequestId; when
        /// nothing matches, First throws.
        /// </summary>
        public EnvioDocumento GetEnvioDocumento(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<EnvioDocumento>();

            if (parameters.ContainsKey("envioDocumentoId"))
            {
                var id = Convert.ToInt32(parameters["envioDocumentoId"]);
                predicate = predicate.And(a => a.EnvioDocumentoId == id);
            }
            if (parameters.ContainsKey("requestId"))
            {
                var id = Convert.ToString(parameters["requestId"]);
                predicate = predicate.And(a => a.RequestId == id);
            }

            // The Include chains load DocumentoComercial, Orden with its Cliente and
            // DocumentoComercial, GuiaRemision, and Almacen through Sucursal to Empresa in the
            // same query. If neither key was given, the first row the database returns is used.
            return _applicationDbContext.EnvioDocumento
                .Include(x => x.DocumentoComercial)
                .Include(a => a.Orden.Cliente)
                .Include(a => a.Orden.DocumentoComercial)
                .Include(a => a.GuiaRemision)
                .Include(a => a.Almacen.Sucursal.Empresa)
                .Where(predicate).First();
        }


        /// <summary>
        /// Updates every row with the given OrdenId, as UpdateEnvioDocumento does, but copies
        /// EstadoEnvio, Descripcion and the three URLs from the argument and stamps both dates.
        /// Unlike Update, it matches by OrdenId, so one call can change several rows.
        /// </summary>
        public async Task<EnvioDocumento> UpdateEnvioDirecto(EnvioDocumento envioDocumento)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.EnvioDocumento.Where(x => x.OrdenId == envioDocumento.OrdenId).ToList().ForEach(a =>
                    {
                        a.RequestId = envioDocumento.RequestId;
                        a.EstadoEnvio = envioDocumento.EstadoEnvio;
                        a.FechaModificacion = System.DateTime.Now;
                        a.FechaEnvio = System.DateTime.Now;
                        a.Descripcion = envioDocumento.Descripcion;
                        a.UrlPdf = envioDocumento.UrlPdf;
                        a.UrlCdr = envioDocumento.UrlCdr;
                        a.UrlXml = envioDocumento.UrlXml;
                    });

                    await _applicationDbContext.SaveChangesAsync();

                    context.Commit();
                    return envioDocumento;
                }
                catch (DbEntityValidationException ex)
                {
                    context.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
            }
        }
    }
}
