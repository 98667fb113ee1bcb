/*
 * Each write saves at once through the shared context, so every call is its own SaveChanges.
 * Searches go through SearchFor, which asks the overridable IncludeEntity and BuildWhere for
 * eager-loaded paths and a filter, then hands both to ExecuteSearch together with ordering and a
 * row limit.
 */
using belriVex.Infra.Data;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;

namespace belriVex.Infra.Factory
{
    /// <summary>
    /// Base of every repository: CRUD over the entity's DbSet and the search that the repositories
    /// shape through IncludeEntity, BuildWhere and SearchFor.
    /// </summary>
    public class RepositoryBase<T> : IRepositoryBase<T> where T : class
    {
        protected ApplicationDbContext _applicationDbContext;

        public RepositoryBase(ApplicationDbContext applicationDbContext)
        {
            _applicationDbContext = applicationDbContext;
        }

        /// <summary>
        /// Resolved from the context on each access, so every repository built on the same context
        /// works on the same tracked entities.
        /// </summary>
        protected DbSet<T> _DbSet { get { return _applicationDbContext.Set<T>(); } }

        /// <summary>
        /// Navigation paths to eager-load in searches; the base includes none.
        /// </summary>
        public virtual string[] IncludeEntity()
        {
            return new string[] { };
        }

        /// <summary>
        /// The base filter keeps every row, so a repository that doesn't override this searches the
        /// whole set.
        /// </summary>
        public virtual Expression<Func<T, bool>> BuildWhere(Dictionary<string, object> parameterList)
        {
            return PredicateBuilder.True<T>();
        }

        public virtual List<T> SearchFor(Dictionary<string, object> parameterList, int pageCount, string orderBy)
        {
            return ExecuteSearch(IncludeEntity(), BuildWhere(parameterList), pageCount, orderBy);
        }

        public virtual T GetById(int id)
        {
            // Find returns an already tracked entity without querying, and null when no row has
            // the key.
            return _DbSet.Find(id);
        }

        public virtual void Insert(T entity)
        {
            _DbSet.Add(entity);
            _applicationDbContext.SaveChanges();
        }

        public virtual void Insert(List<T> entities)
        {
            _DbSet.AddRange(entities);
            _applicationDbContext.SaveChanges();
        }

        public virtual void Update(T entity)
        {
            var entry = _applicationDbContext.Entry(entity);
            // Attaching first lets an entity built outside this context be saved; setting Modified
            // then writes all of its properties.
            if (entry.State == EntityState.Detached)
            {
                _DbSet.Attach(entity);
            }
            entry.State = EntityState.Modified;
            _applicationDbContext.SaveChanges();
        }

        public virtual void Delete(T entity)
        {
            // Remove only accepts a tracked entity, so a detached one is attached first.
            if (_applicationDbContext.Entry(entity).State == EntityState.Detached)
            {
                _DbSet.Attach(entity);
            }
            _DbSet.Remove(entity);
            _applicationDbContext.SaveChanges();
        }

        protected List<T> ExecuteSearch(string[] includes, Expression<Func<T, bool>> where, string orderBy)
        {
            // A page size of 0 means no row limit.
            return ExecuteSearch(includes, where, 0, orderBy);
        }

        /// <summary>
        /// orderBy names a property of T, optionally followed by "desc"; pageSize above zero limits the rows.
        /// </summary>
        protected List<T> ExecuteSearch(string[] includes, Expression<Func<T, bool>> where, int pageSize, string orderBy)
        {
            IQueryable<T> query = _DbSet;
            foreach (var include in includes ?? new string[] { })
            {
                query = query.Include(include);
            }
            // A null filter falls back to the always-true one.
            query = query.Where(where ?? PredicateBuilder.True<T>());
            if (!string.IsNullOrWhiteSpace(orderBy))
            {
                // "Nombre desc" splits into ["Nombre", "desc"] and sorts descending; "Nombre"
                // alone sorts ascending. With two spaces, parts[1] is empty and the sort is
                // ascending. A name that isn't a property or field of T makes PropertyOrField
                // throw.
                var parts = orderBy.Trim().Split(' ');
                var parameter = Expression.Parameter(typeof(T), "x");
                var property = Expression.PropertyOrField(parameter, parts[0]);
                var lambda = Expression.Lambda(property, parameter);
                var method = parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase) ? "OrderByDescending" : "OrderBy";
                // The key's type is only known at run time, so the Queryable call is built by hand
                // with type arguments T and the property's type.
                query = query.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable), method,
                    new[] { typeof(T), property.Type }, query.Expression, Expression.Quote(lambda)));
            }
            // Take comes after the sort, so the limit keeps the first rows in that order.
            if (pageSize > 0)
            {
                query = query.Take(pageSize);
            }
            return query.ToList();
        }

        protected string GetEntityValidationErrorMessage(DbEntityValidationException ex)
        {
            // Two failures give, for example, "Codigo: message; Nombre: message".
            var errors = ex.EntityValidationErrors
                .SelectMany(e => e.ValidationErrors)
                .Select(e => e.PropertyName + ": " + e.ErrorMessage);
            return string.Join("; ", errors);
        }
    }
}
