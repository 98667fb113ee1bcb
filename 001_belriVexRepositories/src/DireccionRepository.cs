using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    /// <summary>
    /// Addresses of customers and suppliers.
    /// </summary>
    public class DireccionRepository : RepositoryBase<DireccionCliente>, IDireccionRepository
    {
        public DireccionRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// The district with its province, department and country, shown next to each address.
        /// </summary>
        public override string[] IncludeEntity()
        {
            return new string[] { "Distrito.Provincia.Departamento.Pais" };
        }

        /// <summary>
        /// Filters by customer; screens spell the key "clienteId" or "ClienteId".
        /// </summary>
        public override Expression<Func<DireccionCliente, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var parameters = new Dictionary<string, object>(parameterList, StringComparer.OrdinalIgnoreCase);
            var predicate = PredicateBuilder.True<DireccionCliente>();
            if (parameters.ContainsKey("clienteId"))
            {
                int clienteId = Convert.ToInt32(parameters["clienteId"]);
                predicate = predicate.And(x => x.ClienteId == clienteId);
            }
            return predicate;
        }

        public IEnumerable<DireccionCliente> ListarDireccion(Dictionary<string, object> parameters)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameters), "DireccionId");
        }
    }
}
