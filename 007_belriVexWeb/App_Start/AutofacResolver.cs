/*
 * Resolves MVC's services from one child scope per request, created on first use and kept in
 * HttpContext.Items. Outside a request, the root container answers instead. EndRequest has to run
 * when each request finishes to dispose the scope and what it created.
 */
using Autofac;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace belriVex.Web
{
    /// <summary>
    /// MVC's dependency resolver over the Autofac container: one lifetime scope per request,
    /// disposed when the request ends.
    /// </summary>
    public class AutofacResolver : IDependencyResolver
    {
        private const string ScopeKey = "belriVex.AutofacScope";
        private readonly ILifetimeScope container;

        public AutofacResolver(ILifetimeScope container)
        {
            this.container = container;
        }

        public ILifetimeScope RequestScope
        {
            get
            {
                var items = HttpContext.Current?.Items;
                if (items == null)
                {
                    // Instances resolved here belong to the root container and live until it is
                    // disposed.
                    return container;
                }
                var scope = items[ScopeKey] as ILifetimeScope;
                if (scope == null)
                {
                    scope = container.BeginLifetimeScope();
                    items[ScopeKey] = scope;
                }
                return scope;
            }
        }

        public object GetService(Type serviceType)
        {
            // ResolveOptional returns null for an unregistered type, which MVC takes as a cue to
            // use its own default.
            return RequestScope.ResolveOptional(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            // Autofac answers IEnumerable<T> with every registration of T, or an empty sequence
            // when there is none.
            var all = typeof(IEnumerable<>).MakeGenericType(serviceType);
            return ((IEnumerable<object>)RequestScope.Resolve(all)).ToList();
        }

        /// <summary>
        /// A request that never resolved anything has no stored scope, and the null check skips it.
        /// </summary>
        public static void EndRequest(HttpContext context)
        {
            (context.Items[ScopeKey] as IDisposable)?.Dispose();
        }
    }
}
