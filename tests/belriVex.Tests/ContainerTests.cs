/*
 * Scans the web assembly for every concrete IController and resolves each one from a lifetime
 * scope of the container that ContainerConfig.Build returns. Any controller with an unregistered
 * dependency makes Resolve throw and fails the test.
 */
using System.Linq;
using System.Web.Mvc;
using Autofac;
using belriVex.Web;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// The container the start builds (Global.asax) makes every controller with all its services.
    /// </summary>
    public class ContainerTests
    {
        [Fact]
        public void EveryControllerIsBuiltWithItsServices()
        {
            var controladores = typeof(ContainerConfig).Assembly.GetTypes()
                .Where(t => typeof(IController).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            // The lower bound keeps the test from passing when the scan finds too few controllers
            // or none at all.
            Assert.True(controladores.Count >= 57);
            using (var contenedor = ContainerConfig.Build())
            using (var alcance = contenedor.BeginLifetimeScope())
            {
                foreach (var tipo in controladores)
                {
                    Assert.NotNull(alcance.Resolve(tipo));
                }
            }
        }
    }
}
