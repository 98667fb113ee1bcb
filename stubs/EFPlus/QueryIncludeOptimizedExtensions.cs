// Replacement of Z.EntityFramework.Plus (EF6) for belriVex: only IncludeOptimized, which the repositories call.
// It loads the navigation property with EF6's own Include.
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Z.EntityFramework.Plus
{
    public static class QueryIncludeOptimizedExtensions
    {
        /// <summary>Loads the related entity or collection named by the expression together with the query's entities.</summary>
        public static IQueryable<T> IncludeOptimized<T, TChild>(this IQueryable<T> query, Expression<Func<T, TChild>> navigation)
            where T : class
            where TChild : class
        {
            return query.Include(navigation);
        }
    }
}
