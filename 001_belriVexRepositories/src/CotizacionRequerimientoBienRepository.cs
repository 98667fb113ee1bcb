/*
 * Reads CotizacionRequerimientoBien rows, optionally limited to one CotizacionRequerimientoId.
 * SearchFor uses the base ExecuteSearch with the string includes and the BuildWhere filter.
 * ReporteCotizacion and ListarCotizacionBien query the DbContext directly with typed Include
 * chains. The first loads the parent's company chain through PeriodoEmpresa and Sucursal. The
 * second loads Marca, TipoImpuesto and the parent's Impuesto instead.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace belriVex.Repositories
{
    public class CotizacionRequerimientoBienRepository : RepositoryBase<CotizacionRequerimientoBien>, ICotizacionRequerimientoBienRepository
    {
        public CotizacionRequerimientoBienRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        /// <summary>
        /// These navigation names go to ExecuteSearch; the SearchFor path requests only these two,
        /// fewer than the typed queries below load.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[]
            {
                "BienServicio",
                "UnidadMedida"
            };
        }

        public override System.Linq.Expressions.Expression<Func<CotizacionRequerimientoBien, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predica = PredicateBuilder.True<CotizacionRequerimientoBien>();

            // The filter is optional: without this key every row matches. Convert.ToInt32 turns
            // "15" or 15 into 15, gives 0 for null, and throws on text that is not a number.
            if (parameterList.ContainsKey("cotizacionRequerimientoId"))
            {
                // Converting into a local first makes the lambda capture a plain int rather than
                // the dictionary lookup.
                int cotizacionRequerimientoId = Convert.ToInt32(parameterList["cotizacionRequerimientoId"]);
                predica = predica.And(x => x.CotizacionRequerimientoId == cotizacionRequerimientoId);
            }
            return predica;
        }

        public override List<CotizacionRequerimientoBien> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        /// <summary>
        /// Each dotted Include path loads every navigation along it, for example
        /// CotizacionRequerimiento, PeriodoEmpresa, Sucursal and Empresa. The id is matched
        /// exactly, and ToList runs the query immediately.
        /// </summary>
        public IEnumerable<CotizacionRequerimientoBien> ReporteCotizacion(int cotizacionId)
        {
            return _applicationDbContext.CotizacionRequerimientoBien
                    .Include(x => x.CotizacionRequerimiento.PeriodoEmpresa.Sucursal.Empresa)
                    .Include(x => x.BienServicio.UnidadMedida)
                    .Include(x => x.CotizacionRequerimiento.Cliente)
                    .Include(x => x.CotizacionRequerimiento.FormaPago)
                    .Include(x => x.CotizacionRequerimiento.Moneda)
                    .Include(x => x.CotizacionRequerimiento.Personal)
                    .Where(x => x.CotizacionRequerimientoId == cotizacionId)
                    .ToList();

        }

        /// <summary>
        /// Applies the same optional id filter as BuildWhere, but builds the predicate locally and
        /// queries the set directly.
        /// </summary>
        public IEnumerable<CotizacionRequerimientoBien> ListarCotizacionBien(Dictionary<string, object> parameters)
        {

            var predicate = PredicateBuilder.True<CotizacionRequerimientoBien>();

            if (parameters.ContainsKey("cotizacionRequerimientoId"))
            {
                int cotizacionRequerimientoId = Convert.ToInt32(parameters["cotizacionRequerimientoId"]);
                predicate = predicate.And(x => x.CotizacionRequerimientoId == cotizacionRequerimientoId);
            }
            return _applicationDbContext.CotizacionRequerimientoBien
                .Include(x => x.BienServicio.UnidadMedida)
                .Include(x => x.CotizacionRequerimiento.Cliente)
                .Include(x => x.CotizacionRequerimiento.FormaPago)
                .Include(x => x.CotizacionRequerimiento.Moneda)
                .Include(x => x.Marca)
                .Include(x => x.TipoImpuesto)
                .Include(x => x.CotizacionRequerimiento.Impuesto)
                .Include(x => x.CotizacionRequerimiento.Personal)
                .Where(predicate).ToList();
        }

    }
}
