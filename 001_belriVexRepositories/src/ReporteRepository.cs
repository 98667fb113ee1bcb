/*
 * Runs two profit reports through stored procedures on the Entity Framework context's own database
 * connection and turns each result row into a VentaReporte. Each public method reads optional
 * filters from a string-keyed dictionary, opens the connection, binds the filters as SQL
 * parameters, runs the procedure and maps rows with its own private filler, because the two
 * procedures return different column sets. The fillers read columns by name, so a renamed or
 * missing column makes the indexer throw. A NULL in a numeric column makes Convert.ToDecimal
 * throw, while a NULL in a text column becomes an empty string.
 */
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Threading.Tasks;
using belriVex.Domain.StoreProcedure;

namespace belriVex.Repositories
{
    public class ReporteRepository: RepositoryBase<VentaReporte>, IReporteRepository
    {
        public ReporteRepository(ApplicationDbContext ApplicationDbContext) : base(ApplicationDbContext)
        {

        }

        /// <summary>
        /// Builds the per-product profit report for a date range, optionally narrowed by staff,
        /// company and warehouse, and returns an empty list when the procedure yields no rows.
        /// </summary>
        public async Task<IEnumerable<VentaReporte>> ListarUtilidadAsync(Dictionary<string, object> parameters)
        {
            List<VentaReporte> listaEntidad = new List<VentaReporte>();

            using (DbCommand cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                // A missing date key leaves null and a missing id key leaves 0. The dates go out
                // as strings in whatever format the caller stored, with no parsing here.
                string fechaInicio = parameters.ContainsKey("fechaInicio") ? Convert.ToString(parameters["fechaInicio"]): null;
                string fechaFinal = parameters.ContainsKey("fechaFinal") ? Convert.ToString(parameters["fechaFinal"]) : null;
                int personalId = parameters.ContainsKey("personalId") ? Convert.ToInt32(parameters["personalId"]) : 0;
                int empresaId = parameters.ContainsKey("empresaId") ? Convert.ToInt32(parameters["empresaId"]) : 0;
                int almacenId = parameters.ContainsKey("almacenId") ? Convert.ToInt32(parameters["almacenId"]) : 0;

                // The connection belongs to the context; it is opened here before executing and
                // closed once every row has been read.
                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@fecha_inicio", fechaInicio));
                cmd.Parameters.Add(new SqlParameter("@fecha_final", fechaFinal));
                // Passing int variables keeps the SqlParameter(string, object) overload. A literal
                // 0 written here would bind to the SqlParameter(string, SqlDbType) overload
                // instead, setting a type rather than a value.
                cmd.Parameters.Add(new SqlParameter("@personal_id", personalId));
                cmd.Parameters.Add(new SqlParameter("@empresa_id", empresaId));
                cmd.Parameters.Add(new SqlParameter("@almacen_id", almacenId));
                cmd.CommandText = "dbo.spl_utilidad_producto";

                // Only the execute call is awaited; the rows are then pulled one at a time with
                // the synchronous Read.
                DbDataReader reader = await cmd.ExecuteReaderAsync();

                while (reader.Read())
                {
                    VentaReporte entidad = LlenarEntidad(reader);                    
                    listaEntidad.Add(entidad);
                }

                cmd.Connection.Close();
            }
            return listaEntidad;
        }

        /// <summary>
        /// Builds the profit list for a date range only. It calls a different procedure with a
        /// different column set, so rows go through LlenarEntidadUtilidad rather than
        /// LlenarEntidad.
        /// </summary>
        public async Task<IEnumerable<VentaReporte>> ListarUtilidadesAsync(Dictionary<string, object> parameters)
        {
            List<VentaReporte> listaEntidad = new List<VentaReporte>();

            using (DbCommand cmd = _applicationDbContext.Database.Connection.CreateCommand())
            {
                string fechaInicio = parameters.ContainsKey("fechaInicio") ? Convert.ToString(parameters["fechaInicio"]) : null;
                string fechaFinal = parameters.ContainsKey("fechaFinal") ? Convert.ToString(parameters["fechaFinal"]) : null;

                cmd.Connection.Open();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@fecha_inicio", fechaInicio));
                cmd.Parameters.Add(new SqlParameter("@fecha_final", fechaFinal));
                cmd.CommandText = "dbo.spl_lista_utilidad";

                DbDataReader reader = await cmd.ExecuteReaderAsync();

                while (reader.Read())
                {
                    VentaReporte entidad = LlenarEntidadUtilidad(reader);
                    listaEntidad.Add(entidad);
                }

                cmd.Connection.Close();
            }
            return listaEntidad;
        }
        /// <summary>
        /// Maps one row of the profit list. Only cost, margin, gateway, price and profit fields are
        /// set, and the other VentaReporte properties keep their defaults.
        /// </summary>
        private VentaReporte LlenarEntidadUtilidad(DbDataReader reader)
        {
            VentaReporte entidad = new VentaReporte
            {
                CodigoComercial = Convert.ToString(reader["codigo_com"]),
                Descripcion = Convert.ToString(reader["descripcion"]),
                Cantidad = Convert.ToDecimal(reader["cantidad"]),
                CostoMovimiento = Convert.ToDecimal(reader["valor_unit_mov"]),
                MargenLista = Convert.ToDecimal(reader["margen_lista"]),
                MargenPasarela = Convert.ToDecimal(reader["pasarela_porcen"]),
                CostoPlataforma = Convert.ToDecimal(reader["costo_plataforma"]),
                CostoPasarela = Convert.ToDecimal(reader["costo_pasarela"]),
                ImpuestoPasarela = Convert.ToDecimal(reader["impuesto_pasarela"]),
                CostoTotalPasarela = Convert.ToDecimal(reader["costo_total_pasarela"]),
                PrecioUnitario = Convert.ToDecimal(reader["precio_unit_no_pasarela"]),
                PrecioUnitarioPasarela = Convert.ToDecimal(reader["precio_unit_mas_pasarela"]),
                PrecioUnitarioImpuesto = Convert.ToDecimal(reader["prec_unit_pasa_impuesto"]),
                PrecioUnitarioTotal = Convert.ToDecimal(reader["precio_total"]),
                UtilidadNeta = Convert.ToDecimal(reader["utilidad_neta"]),
                MargenUtilidad = Convert.ToDecimal(reader["margen_utilidad"]),
            };

            return entidad;
        }

        /// <summary>
        /// Maps one row of the per-product report: customer, document, currency, amounts with and
        /// without IGV, taxes and the user. Serie is filled from the orden column.
        /// </summary>
        private VentaReporte LlenarEntidad(DbDataReader reader)
        {
            VentaReporte entidad = new VentaReporte
            {
                NumeroDocumento = Convert.ToString(reader["num_doc_ident"]),
                RazonSocial = Convert.ToString(reader["razon_social"]),
                Serie = Convert.ToString(reader["orden"]),
                CodigoComercial = Convert.ToString(reader["codigo_com"]),
                Descripcion = Convert.ToString(reader["descripcion"]),
                Moneda = Convert.ToString(reader["moneda"]),
                Pasarela = Convert.ToString(reader["pasarela"]),
                Cantidad = Convert.ToDecimal(reader["cantidad"]),
                CostoUnitarioSnIgv = Convert.ToDecimal(reader["costo_unit_sn_igv"]),
                CostoUnitarioCnIgv = Convert.ToDecimal(reader["costo_unit_cn_igv"]),
                CostoPasarelaSnIgv = Convert.ToDecimal(reader["costo_pasa_sn_igv"]),
                CostoPasarelaCnIgv = Convert.ToDecimal(reader["costo_pasa_cn_igv"]),
                CostoUnitario = Convert.ToDecimal(reader["costo_unitario"]),
                MargenLista = Convert.ToDecimal(reader["margen_lista"]),
                PrecioUnitarioSnIgv = Convert.ToDecimal(reader["precio_unitario_sn_igv"]),
                PrecioUnitarioCnIgv = Convert.ToDecimal(reader["precio_unitario_cn_igv"]),
                UtilidadSnIgv = Convert.ToDecimal(reader["utilidad_sn_igv"]),
                UtilidadCnIgv = Convert.ToDecimal(reader["utilidad_cn_igv"]),
                PorcenajeSnIgv = Convert.ToDecimal(reader["porcentaje_sn_igv"]),
                PorcenajeCnIgv = Convert.ToDecimal(reader["porcentaje_cn_igv"]),
                ImpuestoSunat = Convert.ToDecimal(reader["impuesto_sunat"]),
                RentaPorcentaje = Convert.ToDecimal(reader["renta_porcent"]),
                ImpuestoRenta = Convert.ToDecimal(reader["impuesto_renta"]),
                ImpuestoTotal = Convert.ToDecimal(reader["impuesto_total"]),
                Usuario = Convert.ToString(reader["usuario"]),
            };

            return entidad;
        }
    }
}
