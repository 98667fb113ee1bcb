/*
 * Queries and toggles FormaPago rows. The BuildWhere and SearchFor pair plugs into the base
 * ExecuteSearch with no includes, while ListarFormaPago and GetFormaPago query the set directly.
 * The two filters differ: BuildWhere matches codigo as a substring, but ListarFormaPago matches it
 * only as an exact value. Both match nombre as a substring and estado exactly. HabiliarFormaPago
 * flips a row's Estado inside a transaction.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Repositories
{
    public class FormaPagoRepository:RepositoryBase<FormaPago>, IFormaPagoRepository
    {
        public FormaPagoRepository(ApplicationDbContext applicationDbContext):base(applicationDbContext)
        {

        }

        public override string[] IncludeEntity()
        {
            return new string[] { };
        }

        public override Expression<Func<FormaPago, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            Expression<Func<FormaPago, bool>> predicate = PredicateBuilder.True<FormaPago>();

            if (parameterList.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameterList["codigo"]);
                // Contains becomes a substring test in the query, so codigo "01" also matches
                // "101" and "010".
                predicate = predicate.And(x => x.Codigo.Contains(codigo));
            }
            if (parameterList.ContainsKey("nombre"))
            {
                var nombre = Convert.ToString(parameterList["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(nombre));
            }

            if (parameterList.ContainsKey("estado"))
            {
                var estado = Convert.ToString(parameterList["estado"]);
                predicate = predicate.And(x => x.Estado == estado);

                
            }

            return predicate;
        }

        /// <summary>
        /// Builds the filter from the dictionary and passes it, with orderBy and the empty include
        /// list, to ExecuteSearch.
        /// </summary>
        public override List<FormaPago> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return this.ExecuteSearch(this.IncludeEntity(), this.BuildWhere(parameterList), orderBy);

        }

        public FormaPago GetFormaPago(string codigo)
        {
            // Matches the code exactly and returns null, rather than throwing, when no row has it.
            return _applicationDbContext.FormaPago.Where(x => x.Codigo == codigo).FirstOrDefault();
        }

        public IEnumerable<FormaPago> ListarFormaPago(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<FormaPago>();
            if (parameters.ContainsKey("codigo"))
            {
                var codigo = Convert.ToString(parameters["codigo"]);
                predicate = predicate.And(x => x.Codigo == codigo);
            }
            if (parameters.ContainsKey("nombre"))
            {
                var nombre = Convert.ToString(parameters["nombre"]);
                predicate = predicate.And(x => x.Nombre.Contains(nombre));
            }
            if (parameters.ContainsKey("estado"))
            {
                var estado = Convert.ToString(parameters["estado"]);
                predicate = predicate.And(x => x.Estado == estado);
            }

            return _applicationDbContext.FormaPago.Where(predicate).ToList();
        }

        /// <summary>
        /// Toggles the Estado of the row with formaPago's FormaPagoId: "A" becomes "I", and any
        /// other value, "I" included, becomes "A". Every toggle also blanks TipoPeriodo and Tipo
        /// and sets Periodo to 0. The argument is returned as passed.
        /// </summary>
        public FormaPago HabiliarFormaPago(FormaPago formaPago)
        {
            using (var context= _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    _applicationDbContext.FormaPago
                        .Where(x => x.FormaPagoId == formaPago.FormaPagoId)
                        .ToList()
                        .ForEach(d =>
                    {
                        if (d.Estado == "A")
                        {
                            d.Estado = "I";
                        }
                        else
                        {
                            d.Estado = "A";
                        }
                        d.TipoPeriodo = "";
                        d.Tipo = "";
                        d.Periodo = 0;

                    });
                    // The change is saved and committed together; any exception rolls the
                    // transaction back and is rethrown.
                    _applicationDbContext.SaveChanges();
                    context.Commit();


                }
                catch (Exception ex)
                {

                    context.Rollback();
                    throw ex;
                }
                return formaPago;
            }
        }
    }
}
