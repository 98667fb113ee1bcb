using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    /// <summary>
    /// Supplier (person) types, stored as TipoPersona.
    /// </summary>
    public class TipoProveedorRepository : RepositoryBase<TipoPersona>, ITipoProveedorRepository
    {
        public TipoProveedorRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// The type with the exact "codigo"; null when none matches.
        /// </summary>
        public TipoPersona GetTipoProveedor(Dictionary<string, object> parameters)
        {
            string codigo = Convert.ToString(parameters["codigo"]);
            return _DbSet.Where(x => x.Codigo == codigo).FirstOrDefault();
        }
    }
}
