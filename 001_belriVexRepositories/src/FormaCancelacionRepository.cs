/*
 * Lists the FormaCancelacion rows of one order, or every row when no ordenId is given.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    public class FormaCancelacionRepository : RepositoryBase<FormaCancelacion>, IFormaCancelacionRepository
    {
        public FormaCancelacionRepository(ApplicationDbContext applicationContext) : base(applicationContext)
        {

        }

        public IEnumerable<FormaCancelacion> ListarFormaCancela(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<FormaCancelacion>();

            if (parameters.ContainsKey("ordenId"))
            {
                // Convert.ToInt32 accepts a number or a numeric string, so {"ordenId": "15"} keeps
                // rows with OrdenId 15. An unparsable value throws before the query runs.
                var ordenId = Convert.ToInt32(parameters["ordenId"]);
                predicate = predicate.And(a => a.OrdenId == ordenId);
            }

            return _applicationDbContext.FormaCancelacion.Where(predicate).ToList();
        }
    }
}
