/*
 * Checks the home screen both through HomeController directly and through a logged-in session. A
 * new user's petty cash starts closed and opens only with numeric amounts, after which the home
 * page shows it open. Dashboard lists must come largest first, and the shared dropdowns must
 * contain the expected entries.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using belriVex.Controllers;
using belriVex.Helpers;
using belriVex.Transport;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belriVex.Tests
{
    public class HomeTests
    {
        [Fact]
        public void HomeShowsThePettyCashClosedForANewUser()
        {
            var home = Programa.Controlador<HomeController>();
            var vista = Assert.IsType<ViewResult>(home.Index());
            // The default user has no open box, so Aperturado is "0".
            Assert.Equal("0", Assert.IsType<HomeViewModel>(vista.Model).Aperturado);
        }

        [Fact]
        public void TheInfoPagesOpen()
        {
            var home = Programa.Controlador<HomeController>();
            Assert.IsType<ViewResult>(home.About());
            Assert.IsType<ViewResult>(home.Contact());
        }

        private static string Aperturado(string usuario)
        {
            // A new controller for the given user on every call, so the flag is read fresh after
            // each save.
            return ((HomeViewModel)((ViewResult)Programa.Controlador<HomeController>(usuario).Index()).Model).Aperturado;
        }

        [Fact]
        public async Task PettyCashOpensFromHomeOnlyWithValidAmounts()
        {
            // The opening form defaults the exchange rate to 3.75.
            var forma = Assert.IsType<CajaChicaDTO>(Assert.IsType<PartialViewResult>(Programa.Controlador<HomeController>("vendedor").Create()).Model);
            Assert.Equal(3.75m, forma.TipoCambio);

            // Through the running application: a saved box answers with the home page's link.
            var sesion = await Sesion.Ingresar("vendedor", "vendedor");
            // A non-numeric amount ("cien") must be refused and leave the box closed.
            var mal = await sesion.Grabar("Home/Create", "1", new { MontoSoles = "cien", MontoDolares = "0", TipoCambio = "3.75" });
            Assert.False((bool)mal["success"]);
            Assert.Equal("0", Aperturado("vendedor"));

            var bien = await sesion.Grabar("Home/Create", "1", new { MontoSoles = "100", MontoDolares = "20", TipoCambio = "3.75" });
            Assert.True((bool)bien["success"], (string)bien["message"]);
            // A successful opening returns "/" as the link to follow.
            Assert.Equal("/", (string)bien["url"]);
            Assert.Equal("1", Aperturado("vendedor"));
            var inicio = await sesion.Texto("");
            // The home page now renders the box as open and no longer offers the opening form.
            Assert.Contains("data-aperturado=\"1\"", inicio);
            Assert.DoesNotContain("/Home/Create", inicio);
        }

        [Fact]
        public async Task TheDashboardListsComeFromTheProceduresWithTheLargestFirst()
        {
            var home = Programa.Controlador<HomeController>();
            Assert.IsType<JArray>(Programa.Json(await home.ListWeekSale())["data"]);
            Assert.IsType<JArray>(Programa.Json(await home.ListMonthSale())["data"]);
            foreach (var lista in new[] { home.LitaTopProducto(), home.LitaTopCliente(), home.LitaTopStock() })
            {
                var cantidades = Programa.Json(lista)["data"].Select(f => (decimal)f["cantidad"]).ToList();
                // Each list must already equal its own descending sort. Ties and empty lists pass.
                Assert.Equal(cantidades.OrderByDescending(x => x), cantidades);
            }
        }

        [Fact]
        public void TheSharedDropdownsListUnitsBrandsTaxTypesPaymentFormsAndCurrencies()
        {
            var home = Programa.Controlador<HomeController>();
            Assert.Contains(Programa.Json(home.ListUnidadMedida()), u => (string)u["Text"] == "UNIDAD");
            Assert.Contains(Programa.Json(home.ListarMarca())["data"], m => (string)m["Text"] == "GENÉRICO");
            Assert.Contains(Programa.Json(home.LitaTipoAfectacion())["data"], t => (string)t["codigo"] == "10" && !string.IsNullOrEmpty((string)t["nombre"]));
            Assert.All(Programa.Json(home.ListarTipoAfecta())["data"], t => Assert.False(string.IsNullOrEmpty((string)t["Text"])));
            Assert.Contains(Programa.Json(home.ListarFomaPago())["data"], f => (string)f["Text"] == "CONTADO");
            // Only the two currencies are kept, and SOLES must come before DÓLARES. Other
            // currencies are ignored.
            Assert.Equal(new[] { "SOLES", "DÓLARES" }, Programa.Json(home.ListarMoneda())["data"].Select(m => (string)m["Text"]).Where(t => t == "SOLES" || t == "DÓLARES"));
        }
    }
}
