/*
 * Fills three ranking-style lists (stock per product, top customers, top products) by calling
 * stored procedures on the context's database connection and mapping each row into a ReporteScore;
 * no SQL parameters are added to any command. Every public method follows the same sequence: open
 * the connection, set the procedure name, read rows through a private filler, then close the
 * connection. Each filler sets only the ReporteScore properties its procedure returns. Stock and
 * top-product rows share BienServicioId, Codigo and Descripcion, while top-customer rows use
 * ClienteId, NumeroDocumento and Denominacion. All calls here are synchronous.
 */
using belriVex.Domain.StoreProcedure;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace belriVex.Repositories
{
    public class ReporteScoreRepository : RepositoryBase<ReporteScore>, IReporteScoreRepository
    {
        public ReporteScoreRepository(ApplicationDbContext applicationDbContext) : base(applicationDbContext)
        {
        }
        /// <summary>
        /// Returns one ReporteScore per row of the stock procedure; an empty result gives an empty
        /// list.
        /// </summary>
        public IEnumerable<ReporteScore> ListarStockProduct(Dictionary<string, object> parameters)
        {
            var Lst = new List<ReporteScore>();
            var almacenId = 0;

            using (DbCommand cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                if (parameters.ContainsKey("almacenId"))
                {
                    almacenId = Convert.ToInt32(parameters["almacenId"]);
                }

                // ExecuteReader needs an open connection, so Open must come first. The Close after
                // the loop puts the context's connection back to closed.
                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "dbo.spl_reporte_listar_stock";

                DbDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    ReporteScore Entidad = LlenarStockProducto(reader);
                    Lst.Add(Entidad);
                }

                cmd.Connection.Close();
            }
            return (Lst);
        }

        /// <summary>
        /// Cantidad comes from cant_sald here, whereas the top-product filler reads cantidad. A
        /// NULL in any numeric column makes its Convert call throw.
        /// </summary>
        private ReporteScore LlenarStockProducto(DbDataReader reader)
        {
            ReporteScore entidad = new ReporteScore
            {
                BienServicioId = Convert.ToInt32(reader["bien_servicio_id"]),                
                Codigo = Convert.ToString(reader["bien_servicio"]),
                Descripcion = Convert.ToString(reader["nombre"]),
                Cantidad = Convert.ToDecimal(reader["cant_sald"]),
            };

            return (entidad);
        }

        /// <summary>
        /// Returns one entry per customer row from the top-customer procedure, in the order the
        /// procedure yields them.
        /// </summary>
        public IEnumerable<ReporteScore> ListarTopCustomer(Dictionary<string, object> parameters)
        {
            var Lst = new List<ReporteScore>();
            var almacenId = 0;
            ReporteScore entidad = null;

            using (DbCommand cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                if (parameters.ContainsKey("almacenId"))
                {
                    almacenId = Convert.ToInt32(parameters["almacenId"]);
                }

                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "dbo.spl_reporte_top_cliente";

                DbDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    entidad = LlenarTopCliente(reader);
                    Lst.Add(entidad);
                }

                cmd.Connection.Close();
            }
            return (Lst);
        }

        /// <summary>
        /// Only the customer fields and Cantidad are set; the product fields stay at their
        /// defaults.
        /// </summary>
        private ReporteScore LlenarTopCliente(DbDataReader reader)
        {
            ReporteScore entidad = new ReporteScore
            {
                ClienteId = Convert.ToInt32(reader["cliente_id"]),
                NumeroDocumento = Convert.ToString(reader["num_doc_ident"]),
                Denominacion = Convert.ToString(reader["denominacion"]),
                Cantidad = Convert.ToDecimal(reader["cantidad"]),
            };

            return (entidad);
        }

        /// <summary>
        /// Same sequence as ListarStockProduct, but against the top-product procedure.
        /// </summary>
        public IEnumerable<ReporteScore> ListarTopProducto(Dictionary<string, object> parameters)
        {
            var Lst = new List<ReporteScore>();
            var almacenId = 0;

            using (DbCommand cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                if (parameters.ContainsKey("almacenId"))
                {
                    almacenId = Convert.ToInt32(parameters["almacenId"]);
                }

                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "dbo.spl_reporte_top_producto";

                DbDataReader reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    var Entidad = LlenarTopProducto(reader);
                    Lst.Add(Entidad);
                }

                cmd.Connection.Close();
            }
            return (Lst);
        }

        /// <summary>
        /// Identical to LlenarStockProducto except that Cantidad is read from the cantidad column
        /// rather than cant_sald.
        /// </summary>
        private ReporteScore LlenarTopProducto(DbDataReader reader)
        {
            ReporteScore entidad = new ReporteScore
            {
                BienServicioId = Convert.ToInt32(reader["bien_servicio_id"]),
                Codigo = Convert.ToString(reader["bien_servicio"]),
                Descripcion = Convert.ToString(reader["nombre"]),
                Cantidad = Convert.ToDecimal(reader["cantidad"]),
            };

            return (entidad);
        }
    }
}
