/*
 * Builds the application's container once, with the mappings and MVC resolver the site installs at
 * start, and hands out controllers and services from it with no web server. Controlador wires each
 * controller to a fake HTTP context: a signed-in principal, an AJAX request, a pass-through
 * response and an in-memory session of its own. Json unwraps a JsonResult into a JToken so tests
 * can read its fields by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Autofac;
using belriVex.Services.Mappers;
using belriVex.Web;
using Newtonsoft.Json.Linq;

namespace belriVex.Tests
{
    /// <summary>
    /// The program as its start joins it (ContainerConfig, AutoMapper, MVC's resolver), without the
    /// web server: controllers come from the container with admin signed in and a session of their own.
    /// </summary>
    public static class Programa
    {
        /// <summary>
        /// Lazy runs this setup once, on the first Value, and lets only one thread run it, so tests
        /// running in parallel share one container. The resolver is set so code that asks MVC's
        /// DependencyResolver gets this same container.
        /// </summary>
        private static readonly Lazy<IContainer> Contenedor = new Lazy<IContainer>(() =>
        {
            AutoMapperConfiguration.Configure();
            var contenedor = ContainerConfig.Build();
            DependencyResolver.SetResolver(new AutofacResolver(contenedor));
            // RouteTable.Routes is static for the whole process, and adding a second route named
            // Default would throw, so the route is mapped only while the table is empty.
            if (RouteTable.Routes.Count == 0)
            {
                RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { action = "Index", id = UrlParameter.Optional });
            }
            return contenedor;
        });

        /// <summary>
        /// A controller with its services, as a request of the signed-in user gets it.
        /// </summary>
        public static T Controlador<T>(string usuario = "admin") where T : Controller
        {
            // Each call opens its own lifetime scope, so per-scope services are not shared between
            // two controllers taken from here.
            var controlador = Contenedor.Value.BeginLifetimeScope().Resolve<T>();
            var contexto = new Contexto(usuario);
            var ruta = new RouteData();
            // MVC route values name the controller without its suffix: BoletaVentaController gives
            // BoletaVenta.
            ruta.Values["controller"] = typeof(T).Name.Replace("Controller", "");
            controlador.ControllerContext = new ControllerContext(contexto, ruta, controlador);
            // The UrlHelper uses the same context and route table, so Url.Action inside an action
            // builds its paths from the Default route.
            controlador.Url = new UrlHelper(new RequestContext(contexto, ruta), RouteTable.Routes);
            return controlador;
        }

        /// <summary>
        /// A service as the container gives it to a request.
        /// </summary>
        public static T Servicio<T>()
        {
            return Contenedor.Value.BeginLifetimeScope().Resolve<T>();
        }

        /// <summary>
        /// The data of a JsonResult as JSON.
        /// </summary>
        public static JToken Json(ActionResult resultado)
        {
            // Any other result type fails this cast, so a test whose action answers with a view
            // instead of JSON fails here.
            return JToken.FromObject(((JsonResult)resultado).Data);
        }

        /// <summary>
        /// Each instance owns its own session, so state that one controller's actions store stays
        /// visible to later calls on that same controller only.
        /// </summary>
        private class Contexto : HttpContextBase
        {
            private readonly Solicitud solicitud = new Solicitud();
            private readonly Respuesta respuesta = new Respuesta();
            private readonly Sesion sesion = new Sesion();
            private readonly IDictionary items = new Hashtable();

            public Contexto(string usuario)
            {
                // A null user becomes an empty name, which GenericIdentity reports as not
                // authenticated; with no roles, every role check is false.
                User = new GenericPrincipal(new GenericIdentity(usuario ?? string.Empty), new string[0]);
            }

            public override IPrincipal User { get; set; }
            public override HttpRequestBase Request { get { return solicitud; } }
            public override HttpResponseBase Response { get { return respuesta; } }
            public override HttpSessionStateBase Session { get { return sesion; } }
            public override IDictionary Items { get { return items; } }
        }

        private class Solicitud : HttpRequestBase
        {
            /// <summary>
            /// This header, which is also read through the indexer below, makes MVC's IsAjaxRequest
            /// true, so actions answer as they do to the page's scripts.
            /// </summary>
            private readonly NameValueCollection cabeceras = new NameValueCollection { { "X-Requested-With", "XMLHttpRequest" } };
            public override NameValueCollection Headers { get { return cabeceras; } }
            public override string this[string key] { get { return cabeceras[key]; } }
            public override Uri Url { get { return new Uri("http://127.0.0.1/"); } }
            public override string ApplicationPath { get { return "/"; } }
            public override string AppRelativeCurrentExecutionFilePath { get { return "~/"; } }
            public override string PathInfo { get { return string.Empty; } }
            public override bool IsAuthenticated { get { return true; } }
            public override NameValueCollection ServerVariables { get { return new NameValueCollection(); } }
        }

        private class Respuesta : HttpResponseBase
        {
            /// <summary>
            /// UrlHelper passes every generated path through this method; returning it unchanged
            /// keeps URLs plain, where the base member would throw.
            /// </summary>
            public override string ApplyAppPathModifier(string virtualPath) { return virtualPath; }
        }

        private class Sesion : HttpSessionStateBase
        {
            private readonly Dictionary<string, object> valores = new Dictionary<string, object>();
            public override object this[string name]
            {
                // A missing key reads as null, as it does in a real session, so a cleared cart
                // reads as null.
                get { return valores.TryGetValue(name, out var valor) ? valor : null; }
                set { valores[name] = value; }
            }
            public override void Remove(string name) { valores.Remove(name); }
            public override void Clear() { valores.Clear(); }
        }
    }
}
