/*
 * Lists the details of goods or services, each with its parent BienServicio loaded. An optional
 * "bienServicioId" narrows the list to the details of a single parent.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Z.EntityFramework.Plus;


namespace belriVex.Repositories
{
    public class DetalleBienServicioRepository : RepositoryBase<DetalleBienServicio>, IDetalleBienServicioRepository
    {
        public DetalleBienServicioRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }
        public IEnumerable<DetalleBienServicio> ListarDetalleBienServicio(Dictionary<string, object> parameters)
        {
            // Match-all start: without the key every detail is returned; with bienServicioId 7
            // only rows whose BienServicioId is 7 remain.
            var whereQuery = PredicateBuilder.True<DetalleBienServicio>();
            if (parameters.ContainsKey("bienServicioId"))
            {
                var selectId = Convert.ToInt32(parameters["bienServicioId"]);
                whereQuery = PredicateBuilder.And(whereQuery, x => x.BienServicioId == selectId);
            }
            // IncludeOptimized loads the parent of each returned row alongside the filtered query.
            return (from a in _applicationDbContext.DetalleBienServicio.IncludeOptimized(a => a.BienServicio)
                    .Where(whereQuery)
                    select a).ToList();
        }

    }
}
