/*
 * Checks sign-in end to end over HTTP. The right credentials redirect and open a home page with
 * the full menu; a wrong password re-renders the login with an error and leaves the client without
 * access. Each test uses its own cookie container, so no sign-in leaks between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// Signs in through the running application (./run.sh test starts it behind nginx).
    /// </summary>
    public class SignInTests
    {
        private static readonly string Base = Sesion.Base;

        private static HttpClient Cliente(CookieContainer cookies)
        {
            return new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false }) { BaseAddress = new Uri(Base) };
        }

        /// <summary>
        /// Follows the same flow as Sesion.Ingresar, but returns the login POST's own response so
        /// the tests can assert its status code.
        /// </summary>
        private static async Task<HttpResponseMessage> Ingresar(HttpClient http, string usuario, string clave)
        {
            var pagina = await http.GetStringAsync("Account/Login");
            var token = Regex.Match(pagina, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            var datos = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "__RequestVerificationToken", token }, { "userName", usuario }, { "password", clave }
            });
            return await http.PostAsync("Account/Login", datos);
        }

        [Fact]
        public async Task AdminSignsInAndSeesHomeAndEveryScreenInTheMenu()
        {
            var cookies = new CookieContainer();
            var http = Cliente(cookies);
            var respuesta = await Ingresar(http, "admin", "admin");
            // A successful sign-in answers with a redirect, which is visible because redirects are
            // not followed.
            Assert.Equal(HttpStatusCode.Redirect, respuesta.StatusCode);

            var inicio = await http.GetStringAsync("");
            Assert.Contains("Caja chica", inicio);
            Assert.Contains("admin", inicio);

            var respuestaMenu = await http.PostAsync("Menu/GetMenu", new StringContent(""));
            var menu = JArray.Parse(await respuestaMenu.Content.ReadAsStringAsync());
            // Menu groups are flattened into their nodes' URLs. Because the count of distinct
            // screens is checked exactly, adding or removing a screen changes this test.
            var pantallas = menu.SelectMany(m => m["Nodes"]).Select(n => (string)n["Url"]).ToList();
            Assert.Contains("/AM/Cliente/Bandeja", pantallas);
            Assert.Contains("/OP/FacturaVenta/Bandeja", pantallas);
            Assert.Equal(55, pantallas.Distinct().Count());
        }

        [Fact]
        public async Task WrongPasswordIsRefusedAndSignsNobodyIn()
        {
            var cookies = new CookieContainer();
            var http = Cliente(cookies);
            var respuesta = await Ingresar(http, "admin", "otra");
            Assert.Equal(HttpStatusCode.OK, respuesta.StatusCode);
            // The page may HTML-encode characters in the message, so the body is decoded before
            // the search.
            Assert.Contains("incorrectos", WebUtility.HtmlDecode(await respuesta.Content.ReadAsStringAsync()));

            var inicio = await http.GetAsync("");
            // Without the sign-in cookie, the home page redirects to Account/Login.
            Assert.Equal(HttpStatusCode.Redirect, inicio.StatusCode);
            Assert.Contains("Account/Login", inicio.Headers.Location.ToString());
        }
    }
}
