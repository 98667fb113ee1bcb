using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    /// <summary>
    /// Document series of each warehouse (e.g. "F001" for invoices of warehouse 1).
    /// </summary>
    public class SerieRepository : RepositoryBase<Serie>, ISerieRepository
    {
        public SerieRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// "almacenId", "estado" and the document by id ("documentoComercialId" or "documentoId")
        /// or by its code ("codigo", e.g. "01" invoice, "03" receipt) all match exactly.
        /// </summary>
        public override Expression<Func<Serie, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<Serie>();
            if (parameterList.ContainsKey("almacenId"))
            {
                int almacenId = Convert.ToInt32(parameterList["almacenId"]);
                predicate = predicate.And(x => x.AlmacenId == almacenId);
            }
            if (parameterList.ContainsKey("codigo"))
            {
                string codigo = Convert.ToString(parameterList["codigo"]).Trim();
                predicate = predicate.And(x => x.DocumentoComercial.Codigo == codigo);
            }
            foreach (var key in new[] { "documentoComercialId", "documentoId" }.Where(parameterList.ContainsKey))
            {
                int documentoComercialId = Convert.ToInt32(parameterList[key]);
                predicate = predicate.And(x => x.DocumentoComercialId == documentoComercialId);
            }
            if (parameterList.ContainsKey("estado"))
            {
                string estado = Convert.ToString(parameterList["estado"]);
                predicate = predicate.And(x => x.Estado == estado);
            }
            return predicate;
        }

        public IEnumerable<Serie> ListarSerie(Dictionary<string, object> parameters)
        {
            return _DbSet.Where(BuildWhere(parameters)).OrderBy(x => x.NumeroSerie).ToList();
        }

        /// <summary>
        /// The sale screens pass the chosen document as "documentoId"; the filters are the same.
        /// </summary>
        public IEnumerable<Serie> ListarSerieVenta(Dictionary<string, object> parameters)
        {
            return ListarSerie(parameters);
        }
    }
}
