/*
 * Queries and updates Marca rows through RepositoryBase. BuildWhere and ListarMarca each turn a
 * key/value dictionary into one predicate, adding a substring condition for each key they
 * recognise. SearchFor passes BuildWhere's predicate, IncludeEntity's empty list and the ordering
 * to the inherited ExecuteSearch. Update writes field changes inside its own transaction on the
 * inherited context.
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
    public class MarcaRepository : RepositoryBase<Marca>, IMarcaRepository
    {
        public MarcaRepository(ApplicationDbContext applicationContext) :
            base(applicationContext)
        {
        }

        public override string[] IncludeEntity()
        {
            return new string[] { };
        }

        /// <summary>
        /// Reads "codigo" and "nombre" with ToString, so a key that is present with a null value
        /// throws NullReferenceException, and a key that is left out adds no condition. Example:
        /// {codigo:"A1", nombre:"Sol"} keeps a Marca whose Codigo contains "A1" and whose Nombre
        /// contains "Sol".
        /// </summary>
        public override System.Linq.Expressions.Expression<Func<Marca, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            System.Linq.Expressions.Expression<Func<Marca, bool>> andCondition = PredicateBuilder.True<Marca>();

            if (parameterList.ContainsKey("codigo"))
            {
                string codigo = parameterList["codigo"].ToString();
                andCondition = PredicateBuilder.And(andCondition, x => x.Codigo.Contains(codigo));
            }

            if (parameterList.ContainsKey("nombre"))
            {
                string nombre = parameterList["nombre"].ToString();
                andCondition = PredicateBuilder.And(andCondition, x => x.Nombre.Contains(nombre));
            }

            return andCondition;
        }

        public override List<Marca> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }


        /// <summary>
        /// Exact match on Codigo; returns the first matching row, or null when there is none.
        /// </summary>
        public belriVex.Domain.Marca GetMarca(string codigo)
        {
            return _DbSet.Where(x => x.Codigo == codigo).FirstOrDefault();
        }

        #region reportes

        /// <summary>
        /// Uses the same filters as BuildWhere but queries the context directly rather than going
        /// through ExecuteSearch. It adds "query", which is a second substring test on Nombre, so
        /// when both "nombre" and "query" are given, Nombre must contain both values.
        /// </summary>
        public IEnumerable<Marca> ListarMarca(Dictionary<string, object> parameters)
        {
            var expression = PredicateBuilder.True<Marca>();


            if (parameters.ContainsKey("codigo"))
            {
                string codigo = parameters["codigo"].ToString();
                expression = PredicateBuilder.And<Marca>(expression, x => x.Codigo.Contains(codigo));
            }

            if (parameters.ContainsKey("nombre"))
            {
                string nombre = parameters["nombre"].ToString();
                expression = PredicateBuilder.And<Marca>(expression, x => x.Nombre.Contains(nombre));
            }

            if (parameters.ContainsKey("query"))
            {
                string nombre = parameters["query"].ToString();
                expression = PredicateBuilder.And<Marca>(expression, x => x.Nombre.Contains(nombre));
            }
       
            return _applicationDbContext.Marca.Where(expression).ToList();
        }

        #endregion

        /// <summary>
        /// Loads the rows with this MarcaId as tracked entities, copies the new values onto them
        /// and saves, all in one transaction. If no row has that id, nothing is written and the
        /// transaction still commits. Any exception rolls the transaction back and is rethrown.
        /// </summary>
        public override void Update(Marca entity)
        {
            using (var contextTransaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {

                    _applicationDbContext.Marca.Where(x => x.MarcaId == entity.MarcaId).ToList().ForEach(d =>
                    {
                        d.Codigo = entity.Codigo;
                        d.Nombre = entity.Nombre;
                        // An empty Imagen keeps the stored image, so an edit that sends no image
                        // leaves it in place. A null Imagen is not equal to string.Empty, so it
                        // overwrites the stored value.
                        d.Imagen = entity.Imagen == string.Empty ? d.Imagen : entity.Imagen;
                       
                    });
                    _applicationDbContext.SaveChanges();
                    contextTransaction.Commit();
                }
                catch (Exception ex)
                {
                    contextTransaction.Rollback();
                    throw ex;
                }
            }
        }




    }
}
