/*
 * ListarAtributo applies a filter that starts always true and gets no further conditions, so it
 * returns every Atributo row, loaded at once into a list.
 */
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
    public class AtributoRepository : RepositoryBase<Atributo>,IAtributoRepository
    {

        #region [constructor]
        public AtributoRepository(ApplicationDbContext applicationContext)
         : base(applicationContext)
        {
        }

        #endregion

        public IEnumerable<Atributo> ListarAtributo()
        {
            System.Linq.Expressions.Expression<Func<Atributo, bool>> query = PredicateBuilder.True<Atributo>();

            return _applicationDbContext.Atributo.Where(query).ToList();
        }
    }
}
