/*
 * Build makes the container once. Repositories are found by the "Repository" suffix in
 * AreaRepository's assembly and exposed through their interfaces, and all those in one request
 * scope share one ApplicationDbContext.
 */
using Autofac;
using belriVex.Infra.Data;
using belriVex.Infra.Ioc;
using belriVex.Repositories;
using System.Web.Mvc;

namespace belriVex.Web
{
    /// <summary>
    /// The application's container: the services of ServiceModule, every repository, one
    /// ApplicationDbContext per request and the controllers.
    /// </summary>
    public static class ContainerConfig
    {
        public static IContainer Build()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule(new ServiceModule());
            builder.RegisterAssemblyTypes(typeof(AreaRepository).Assembly)
                .Where(t => t.Name.EndsWith("Repository"))
                .AsImplementedInterfaces()
                .InstancePerLifetimeScope();
            builder.RegisterType<ApplicationDbContext>().AsSelf().InstancePerLifetimeScope();
            // Controllers are registered as their own concrete types, as MVC asks for them, and
            // each resolve gets a new instance.
            builder.RegisterAssemblyTypes(typeof(ContainerConfig).Assembly)
                .Where(t => typeof(IController).IsAssignableFrom(t) && !t.IsAbstract)
                .AsSelf()
                .InstancePerDependency();
            return builder.Build();
        }
    }
}
