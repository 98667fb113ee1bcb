using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace belriVex.Repositories
{
    /// <summary>
    /// Document counters. Each PeriodoCorrelativo row is the last number used for one table code
    /// ("0002" products, "0007" inventories, "0023" warehouse entries, ...) in one company period
    /// of a branch; the number is formatted with the table's Formato (e.g. "00000000").
    /// </summary>
    public class PeriodoCorrelativoRepository : RepositoryBase<PeriodoCorrelativo>, IPeriodoCorrelativoRepository
    {
        public PeriodoCorrelativoRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// Next product code from table "0002" of the company ("empresaId") when given.
        /// </summary>
        public string ObtenerCodigoProducto(Dictionary<string, object> parameters)
        {
            var correlativo = Incrementar(parameters);
            if (correlativo == null)
            {
                throw new ApplicationException("No tiene configurado el correlativo de productos");
            }
            return Formatear(correlativo);
        }

        /// <summary>
        /// Next number of the table for the period and branch; string.Empty when no counter is
        /// configured, which the callers turn into their own error. Sales documents give no table
        /// but their series ("serieId"): invoices, boletas and sales notes take their folio from the
        /// counters balance sales are numbered with (0015 invoices, 0017 boletas and sales notes), so
        /// both never give one number twice; other series are numbered after the highest numeric code
        /// of that series in Orden, e.g. "FC01-00000013".
        /// </summary>
        public string ObtenerCorrelativo(Dictionary<string, object> parameters)
        {
            int? serieId = Entero(parameters, "serieId");
            if (!parameters.ContainsKey("tabla") && serieId.HasValue)
            {
                var serie = _applicationDbContext.Serie.Find(serieId.Value);
                if (serie == null)
                {
                    return string.Empty;
                }
                string documento = _applicationDbContext.DocumentoComercial.Where(x => x.DocumentoComercialId == serie.DocumentoComercialId).Select(x => x.Codigo).FirstOrDefault()?.Trim();
                string tabla = documento == "01" ? "0015" : documento == "03" || documento == "12" ? "0017" : null;
                if (tabla != null)
                {
                    return OperacionFolio(new Dictionary<string, object> { { "tabla", tabla }, { "almacenId", serie.AlmacenId }, { "documentoComercialId", serie.DocumentoComercialId }, { "serieId", serie.SerieId } });
                }
                string prefijo = serie.NumeroSerie.Trim() + "-";
                // The highest code that is the series and a number (codes typed otherwise are passed over).
                string ultimo = _applicationDbContext.Orden.Where(x => x.Codigo.StartsWith(prefijo)).OrderByDescending(x => x.Codigo).Select(x => x.Codigo)
                    .AsEnumerable().FirstOrDefault(x => x.Length > prefijo.Length && x.Substring(prefijo.Length).All(char.IsDigit));
                int numero = ultimo == null ? 0 : int.Parse(ultimo.Substring(prefijo.Length));
                return prefijo + (numero + 1).ToString("00000000");
            }
            var correlativo = Incrementar(parameters);
            return correlativo == null ? string.Empty : Formatear(correlativo);
        }

        /// <summary>
        /// Folio of an operation: the series the warehouse has for the commercial document
        /// (or the one given in "serieId") followed by the next number, e.g. "T001-00000012". Without
        /// a series only the number is returned.
        /// </summary>
        public string OperacionFolio(Dictionary<string, object> parameters)
        {
            var correlativo = Incrementar(parameters);
            if (correlativo == null)
            {
                throw new ApplicationException("No tiene configurado el correlativo del documento");
            }
            string numero = Formatear(correlativo);
            int? almacenId = Entero(parameters, "almacenId");
            int? documentoComercialId = Entero(parameters, "documentoComercialId");
            int? serieId = Entero(parameters, "serieId");
            var serie = serieId.HasValue ? _applicationDbContext.Serie.Find(serieId.Value) : _applicationDbContext.Serie
                .Where(x => x.AlmacenId == almacenId && x.DocumentoComercialId == documentoComercialId)
                .OrderBy(x => x.SerieId).FirstOrDefault();
            return serie == null ? numero : serie.NumeroSerie.Trim() + "-" + numero;
        }

        /// <summary>
        /// Adds one to the matching counter and saves it, so the number is taken inside the
        /// caller's transaction. When no period is given the latest period that matches is used.
        /// The branch comes from "sucursalId" or else from the warehouse in "almacenId". Null when
        /// no "tabla" is given or no counter matches.
        /// </summary>
        private PeriodoCorrelativo Incrementar(Dictionary<string, object> parameters)
        {
            object valor;
            string tabla = parameters.TryGetValue("tabla", out valor) ? Convert.ToString(valor) : null;
            if (string.IsNullOrEmpty(tabla))
            {
                return null;
            }
            var query = _applicationDbContext.PeriodoCorrelativo.Include(x => x.Tabla).Where(x => x.Tabla.Codigo == tabla);

            int? periodoEmpresaId = Entero(parameters, "periodoEmpresaId");
            if (periodoEmpresaId.HasValue)
            {
                query = query.Where(x => x.PeriodoEmpresaId == periodoEmpresaId.Value);
            }
            int? sucursalId = Entero(parameters, "sucursalId");
            int? almacenId = Entero(parameters, "almacenId");
            if (!sucursalId.HasValue && almacenId.HasValue)
            {
                sucursalId = _applicationDbContext.Almacen.Where(x => x.AlmacenId == almacenId.Value)
                    .Select(x => (int?)x.SucursalId).FirstOrDefault();
            }
            if (sucursalId.HasValue)
            {
                query = query.Where(x => x.PeriodoEmpresa.SucursalId == sucursalId.Value);
            }
            int? empresaId = Entero(parameters, "empresaId");
            if (empresaId.HasValue)
            {
                query = query.Where(x => x.PeriodoEmpresa.Sucursal.EmpresaId == empresaId.Value);
            }

            var correlativo = query.OrderByDescending(x => x.PeriodoEmpresaId).FirstOrDefault();
            if (correlativo != null)
            {
                correlativo.Correlativo = correlativo.Correlativo + 1;
                _applicationDbContext.SaveChanges();
            }
            return correlativo;
        }

        private static string Formatear(PeriodoCorrelativo correlativo)
        {
            return correlativo.Correlativo.ToString(correlativo.Tabla.Formato).Trim();
        }

        /// <summary>
        /// Value of an id key, or null when the key is missing, null, empty or 0.
        /// </summary>
        private static int? Entero(Dictionary<string, object> parameters, string key)
        {
            object value;
            if (!parameters.TryGetValue(key, out value) || value == null || Convert.ToString(value).Trim() == string.Empty)
            {
                return null;
            }
            int id = Convert.ToInt32(value);
            return id == 0 ? (int?)null : id;
        }
    }
}
