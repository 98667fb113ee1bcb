/*
 * Lists banks, optionally narrowed to those whose Nombre contains the text under the nombre key;
 * without that key the always-true starting filter returns every bank.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace belriVex.Repositories
{
    public class BancoRepository : RepositoryBase<Banco>,IBancoRepository
    {
        #region [constructor]
        public BancoRepository(ApplicationDbContext applicationContext)
            : base(applicationContext)
        {
        }


        #endregion

        #region [Queries]

        public IEnumerable<Banco> ListarBanco(Dictionary<string, object> parameters)
        {
            System.Linq.Expressions.Expression<Func<Banco, bool>> query = PredicateBuilder.True<Banco>();

            if (parameters.ContainsKey("nombre"))
            {
                // Convert.ToString turns a non-string value into its text form before the
                // substring match.
                var nombre = Convert.ToString(parameters["nombre"]);
                query = PredicateBuilder.And<Banco>(query, x => x.Nombre.Contains(nombre));


            }


            return _applicationDbContext.Banco.Where(query).ToList();
        }
        #endregion
    }
}
