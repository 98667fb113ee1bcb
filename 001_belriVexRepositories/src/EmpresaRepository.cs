/*
 * Stores and queries companies through the DbContext. Reads build predicates: BuildWhere overrides
 * the base builder and serves the dictionary listing, GetEmpresa builds its own exact-match
 * predicate, and the string overload of ListarEmpresa searches three fields at once. Writes run
 * inside an explicit database transaction, committed after SaveChanges and rolled back on any
 * exception before it is rethrown.
 */
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Infra.Factory;
using belriVex.Repositories.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace belriVex.Repositories
{
    public class EmpresaRepository : RepositoryBase<Empresa>, IEmpresaRepository
    {
        public EmpresaRepository(ApplicationDbContext applicationDbContext)
            : base(applicationDbContext)
        {
        }

        /// <summary>
        /// "nombre", "numeroRuc" and "telefono" match substrings; "empresaId" keeps one company and
        /// "empresaParentId" keeps that company and the ones registered under it.
        /// </summary>
        public override Expression<Func<Empresa, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            var predicate = PredicateBuilder.True<Empresa>();
            if (parameterList.ContainsKey("nombre"))
            {
                string nombre = Convert.ToString(parameterList["nombre"]);
                // One text matches either name field, so "nombre"="sur" keeps a company whose
                // Nombre or RazonSocial contains "sur".
                predicate = predicate.And(x => x.Nombre.Contains(nombre) || x.RazonSocial.Contains(nombre));
            }
            if (parameterList.ContainsKey("numeroRuc"))
            {
                string numeroRuc = Convert.ToString(parameterList["numeroRuc"]);
                predicate = predicate.And(x => x.NumeroRuc.Contains(numeroRuc));
            }
            if (parameterList.ContainsKey("telefono"))
            {
                string telefono = Convert.ToString(parameterList["telefono"]);
                predicate = predicate.And(x => x.Telefono.Contains(telefono));
            }
            if (parameterList.ContainsKey("empresaId"))
            {
                int empresaId = Convert.ToInt32(parameterList["empresaId"]);
                predicate = predicate.And(x => x.EmpresaId == empresaId);
            }
            if (parameterList.ContainsKey("empresaParentId"))
            {
                int empresaPadreId = Convert.ToInt32(parameterList["empresaParentId"]);
                // Example: empresaParentId 5 keeps company 5 itself and every company whose
                // EmpresaPadreId is 5; companies further down that chain are not reached.
                predicate = predicate.And(x => x.EmpresaPadreId == empresaPadreId || x.EmpresaId == empresaPadreId);
            }
            return predicate;
        }

        public IEnumerable<Empresa> ListarEmpresa(Dictionary<string, object> parameters)
        {
            // All filters are ANDed, so an empty dictionary returns every company, sorted by
            // RazonSocial and loaded before returning.
            return _DbSet.Where(BuildWhere(parameters)).OrderBy(x => x.RazonSocial).ToList();
        }

        public async Task<IEnumerable<Empresa>> ListarEmpresa(string query)
        {
            // A null query becomes an empty string and surrounding spaces are trimmed before the
            // text is matched as a substring of RazonSocial, Nombre or NumeroRuc.
            string texto = (query ?? string.Empty).Trim();
            return await _DbSet.Where(x => x.RazonSocial.Contains(texto) || x.Nombre.Contains(texto) || x.NumeroRuc.Contains(texto))
                               .OrderBy(x => x.RazonSocial)
                               .ToListAsync();
        }

        /// <summary>
        /// One company by exact "numeroRuc" or "empresaId"; null when none matches.
        /// </summary>
        public Empresa GetEmpresa(Dictionary<string, object> parameters)
        {
            var predicate = PredicateBuilder.True<Empresa>();
            if (parameters.ContainsKey("numeroRuc"))
            {
                // The value is trimmed before the exact comparison, so " X1 " and "X1" find the
                // same row.
                string numeroRuc = Convert.ToString(parameters["numeroRuc"]).Trim();
                predicate = predicate.And(x => x.NumeroRuc == numeroRuc);
            }
            if (parameters.ContainsKey("empresaId"))
            {
                int empresaId = Convert.ToInt32(parameters["empresaId"]);
                predicate = predicate.And(x => x.EmpresaId == empresaId);
            }
            // Both keys are optional and ANDed; with neither, the predicate accepts every row and
            // the first company found is returned, with no ordering applied.
            return _DbSet.Where(predicate).FirstOrDefault();
        }

        public void CreateEmpresa(Empresa empresa)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // SaveChanges writes the insert and runs entity validation, which is where
                    // DbEntityValidationException comes from.
                    _applicationDbContext.Empresa.Add(empresa);
                    _applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    // Rolls back first, then replaces the validation exception with a plain
                    // Exception carrying the text from GetEntityValidationErrorMessage, so callers
                    // see the field messages but not the original exception type.
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Copies the edited values onto the stored company. The parent company is kept, and so
        /// are the logo and certificate when the form sent no new file (empty name).
        /// </summary>
        public void UpdateEmpresa(Empresa empresa)
        {
            using (var transaction = _applicationDbContext.Database.BeginTransaction())
            {
                try
                {
                    // Single throws when no company has this id; that lands in the general catch,
                    // which rolls back and rethrows.
                    var actual = _applicationDbContext.Empresa.Single(x => x.EmpresaId == empresa.EmpresaId);
                    // The incoming object is edited before the copy, so the caller's instance also
                    // ends up with the stored parent and, when its own are empty, the stored logo
                    // and certificate.
                    empresa.EmpresaPadreId = actual.EmpresaPadreId;
                    // Example: Logo null or "" keeps the stored file name, while "new.png"
                    // replaces it; Certificado follows the same rule.
                    empresa.Logo = string.IsNullOrEmpty(empresa.Logo) ? actual.Logo : empresa.Logo;
                    empresa.Certificado = string.IsNullOrEmpty(empresa.Certificado) ? actual.Certificado : empresa.Certificado;
                    // SetValues copies every scalar property by name onto the tracked entity, so
                    // any field left null or default in empresa overwrites the stored value,
                    // except the three restored above.
                    _applicationDbContext.Entry(actual).CurrentValues.SetValues(empresa);
                    _applicationDbContext.SaveChanges();
                    transaction.Commit();
                }
                catch (DbEntityValidationException ex)
                {
                    transaction.Rollback();
                    throw new Exception(GetEntityValidationErrorMessage(ex));
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }
            }
        }
    }
}
