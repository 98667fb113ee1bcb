/*
 * Reads and deletes the item lines of a remission guide through the shared context from
 * RepositoryBase. The base search path is tailored by IncludeEntity and BuildWhere. IncludeEntity
 * supplies navigation names and BuildWhere supplies a predicate, and SearchFor passes both to
 * ExecuteSearch. The report and listing methods build their own Include chains. Deletion runs in
 * an explicit transaction.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Linq;

namespace belriVex.Repositories
{
    public class GuiaRemisionBienRepository : RepositoryBase<GuiaRemisionBien>, IGuiaRemisionBienRepository
    {
        public GuiaRemisionBienRepository(ApplicationDbContext applicationContext)
            : base(applicationContext)
        {

        }

        public override string[] IncludeEntity()
        {
            // Navigation property names, as strings, that ExecuteSearch eager-loads for each
            // result.
            return new string[] {"BienServicio","UnidadMedida"};
        }

        public override Expression<Func<GuiaRemisionBien, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var filter = PredicateBuilder.True<GuiaRemisionBien>();

            if (parameterList.ContainsKey("guiaRemisionId"))
            {
                // Convert.ToInt32 accepts a boxed int, long or numeric string, so "12" and 12 both
                // filter on guide 12; without the key every item line is returned.
                var guiaRemisionId = Convert.ToInt32(parameterList["guiaRemisionId"]);
                filter = filter.And(x => x.GuiaRemisionId == guiaRemisionId);
            }
         
            return filter;
        }

        public override List<GuiaRemisionBien> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            // Combines the includes and filter above with the caller's orderBy in the base search.
            return base.ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), orderBy);
        }

        public IEnumerable<GuiaRemisionBien> ReporteGuiaRemision(int guiaRemisionId)
        {
                // Loads in one query the whole graph the report reads. This covers the item's good
                // and its unit. From the parent guide it covers the staff, origin and destination
                // districts up to country, and the company both directly and through period and
                // branch. It also covers the transfer concept, vehicle, driver and client.
                return _applicationDbContext.GuiaRemisionBien
                    .Include(x => x.BienServicio.UnidadMedida)
                    .Include(x => x.GuiaRemision.Personal)
                    .Include(x => x.GuiaRemision.Distrito.Provincia.Departamento.Pais)
                    .Include(x => x.GuiaRemision.DistritoDest.Provincia.Departamento.Pais)
                    .Include(x => x.GuiaRemision.PeriodoEmpresa.Sucursal.Empresa)
                    .Include(x => x.GuiaRemision.Empresa)
                    .Include(x => x.GuiaRemision.ConceptoTraslado)
                    .Include(x => x.GuiaRemision.Vehiculo)
                    .Include(x => x.GuiaRemision.Conductor)
                    .Include(x=>x.GuiaRemision.Cliente)
                    .Where(x => x.GuiaRemisionId == guiaRemisionId).ToList();

        }

        public IEnumerable<GuiaRemisionBien> ListarGuiaRemision(Dictionary<string, object> parameters)
        {

            var filter = PredicateBuilder.True<GuiaRemisionBien>();

            if (parameters.ContainsKey("guiaRemisionId"))
            {
                var guiaRemisionId = Convert.ToInt32(parameters["guiaRemisionId"]);
                filter = filter.And(x => x.GuiaRemisionId == guiaRemisionId);
            }


            // Same guiaRemisionId filter as BuildWhere, but with the line's own unit and the
            // good's tax type loaded for listing.
            return _applicationDbContext.GuiaRemisionBien
                    .Include(x => x.BienServicio.UnidadMedida)
                    .Include(x => x.BienServicio.TipoImpuesto)
                    .Include(x => x.GuiaRemision.Cliente)
                    .Include(x => x.UnidadMedida)
                    .Where(filter).ToList();

        }

        public GuiaRemisionBien DeleteItem(int id)
        {
            using (var context = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // First throws when the id is absent; the catch then rolls back and rethrows,
                    // so nothing is removed.
                    var item = _applicationDbContext.GuiaRemisionBien.Where(x => x.GuiaRemisionBienId == id).First();
                    _applicationDbContext.GuiaRemisionBien.Remove(item);
                    _applicationDbContext.SaveChanges();

                    context.Commit();
                    // Returns a new empty instance, not the removed row.
                    return new GuiaRemisionBien();
                }
                catch (Exception ex)
                {
                    context.Rollback();
                    throw ex;
                }
            }
        }

        public GuiaRemisionBien GetGuiaRemisionBien(int guiaRemisionId)
        {
            // Matches on the parent GuiaRemisionId, not the line id. It returns one line of that
            // guide, or null when the guide has none.
            return _applicationDbContext.GuiaRemisionBien.FirstOrDefault(x => x.GuiaRemisionId == guiaRemisionId);
        }
    }
}
