/*
 * Reads NivelCalifica rows straight from the ApplicationDbContext held by RepositoryBase. One
 * method lists rows through a PredicateBuilder query, and the other returns the rows tied to one
 * BienServicio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Linq.Expressions;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;

namespace belriVex.Repositories
{
    public class NivelCalificaRepository : RepositoryBase<NivelCalifica>, INivelCalificaRepository
    {
        public NivelCalificaRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {
        }

        public IEnumerable<NivelCalifica> ListarNivelCalifica(Dictionary<string, object> parameters)
        {
            // No filter is added to this starting predicate and the parameters argument is never
            // read, so the rows returned are whatever PredicateBuilder.True admits.
            Expression<Func<NivelCalifica, bool>> query = PredicateBuilder.True<NivelCalifica>();
            return (_applicationDbContext.NivelCalifica.Where(query)).ToList();
        }


        /// <summary>
        /// Returns an empty list, not null, when no row has this BienServicioId; for example, 7
        /// returns only rows whose BienServicioId equals 7.
        /// </summary>
        public IEnumerable<NivelCalifica> NivelCalificaByIdBienServicio(int bienServicioId)
        {
            return _applicationDbContext.NivelCalifica.Where(x => x.BienServicioId ==bienServicioId).ToList();

        }
    }
}
