/*
 * Reads dashboard sales figures by running stored procedures on the context's underlying
 * connection and copying each result row into a VentasReporte. Both public methods take an
 * optional "almacenId" from the parameter dictionary and pass it as the only procedure parameter.
 * Each opens the connection, executes a reader, fills a list row by row, and closes the connection
 * before returning the list. The monthly listing maps its columns inline, while the weekly listing
 * hands each row to a private mapping helper.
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
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public class DashboardRepository : RepositoryBase<VentasReporte>, IDashboardRepository
    {
        public DashboardRepository(ApplicationDbContext ApplicationDbContext) : base(ApplicationDbContext)
        {
        }

        public async Task<IEnumerable<VentasReporte>> ListarVentaMensual(Dictionary<string, object> parameters)
        {
            List<VentasReporte> listaEntidad = new List<VentasReporte>();

            using (DbCommand cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                // An absent key yields 0, so the procedure always receives a value; a present key
                // is converted, so a string "5" becomes 5.
                int? almacenId = parameters.ContainsKey("almacenId") ? Convert.ToInt32(parameters["almacenId"]) : 0;

                // The connection must be open before ExecuteReaderAsync runs, and it is closed
                // again once the rows are read.
                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@almacenId", almacenId));
                cmd.CommandText = "dbo.spd_listar_venta_mensual";

                var dataReader = await cmd.ExecuteReaderAsync();
                while (dataReader.Read())
                {
                    VentasReporte entidad = new VentasReporte();
                    entidad.NumeroRuc = Convert.ToString(dataReader["numero_ruc"]);
                    entidad.RazonSocial = Convert.ToString(dataReader["razon_social"]);
                    entidad.Promedio = Convert.ToDecimal(dataReader["promedio"]);
                    // The month column is read as a 16-bit value and widened to a nullable int;
                    // Convert throws on DBNull, so every row must carry a month.
                    entidad.Mes = (int?)Convert.ToInt16(dataReader["mes"]);
                    listaEntidad.Add(entidad);
                }
                cmd.Connection.Close();
            }
            return listaEntidad;

        }

        public async Task<IEnumerable<VentasReporte>> ListarVentas(Dictionary<string, object> parameters)
        {
            List<VentasReporte> listaEntidad = new List<VentasReporte>();
            VentasReporte entidad = null;

            using (DbCommand cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                // Same defaulting as the monthly listing: a missing warehouse key becomes 0.
                int? almacenId = parameters.ContainsKey("almacenId") ? Convert.ToInt32(parameters["almacenId"]) : 0;
                int? usuarioId = parameters.ContainsKey("usuarioId") ? Convert.ToInt32(parameters["usuarioId"]) : 0;

                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@almacenId", almacenId));
                cmd.CommandText = "dbo.spd_listar_venta_semanal";

                var dataReader = await cmd.ExecuteReaderAsync();
                while (dataReader.Read())
                {
                    entidad = LlenarEntidad(dataReader);
                    listaEntidad.Add(entidad);
                }
                cmd.Connection.Close();
            }
            return listaEntidad;

        }

        /// <summary>
        /// Maps the current row of the weekly result, so the reader must already be positioned on a
        /// row; each column name must match the procedure's output or the indexer throws.
        /// </summary>
        private VentasReporte LlenarEntidad(DbDataReader reader)
        {
            return new VentasReporte
            {
                NombreDia = Convert.ToString(reader["nom_dia"]),
                Dia = Convert.ToInt32(reader["dia"]),
                FechaEmision = Convert.ToDateTime(reader["fecha_orden"]),
                Usuario = Convert.ToString(reader["usuario"]),
                Cantidad = Convert.ToInt32(reader["cantidad"])
            };
        }

    }
}
