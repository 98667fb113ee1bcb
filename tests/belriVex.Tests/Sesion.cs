/*
 * Holds one signed-in conversation with the running site over HTTP. Cookies persist across calls,
 * redirects are returned rather than followed, and every POST carries the current anti-forgery
 * token. Ingresar must run first to sign in and fetch that token; Post, Json and Grabar then build
 * on one another.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace belriVex.Tests
{
    /// <summary>
    /// A browser session against the running application (./run.sh test starts it): signs in and
    /// calls actions as the page's scripts do.
    /// </summary>
    public class Sesion
    {
        /// <summary>
        /// An environment variable overrides the default base address.
        /// </summary>
        public static readonly string Base = Environment.GetEnvironmentVariable("BELRIVEX_URL") ?? "http://127.0.0.1:8080/";
        private readonly HttpClient http;
        private string token;

        public Sesion()
        {
            // The cookie container keeps the sign-in and anti-forgery cookies between calls, and a
            // redirect comes back as a 302 instead of being followed.
            http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(Base) };
            http.DefaultRequestHeaders.Add("X-Requested-With", "XMLHttpRequest");
        }

        public static async Task<Sesion> Ingresar(string usuario = "admin", string clave = "admin")
        {
            var sesion = new Sesion();
            sesion.token = Token(await sesion.http.GetStringAsync("Account/Login"));
            await sesion.Post("Account/Login", new Dictionary<string, string> { { "userName", usuario }, { "password", clave } });
            // MVC's anti-forgery token is bound to the signed-in user, so the token from the login
            // page no longer validates; a fresh one is read from the home page.
            sesion.token = Token(await sesion.http.GetStringAsync(""));
            return sesion;
        }

        public static string Token(string html)
        {
            // The pattern depends on the order of the attributes. With no match, Groups[1].Value
            // is an empty string, and later posts then go out without a valid token.
            return Regex.Match(html, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
        }

        public Task<HttpResponseMessage> Get(string url) { return http.GetAsync(url); }

        public async Task<string> Texto(string url) { return await (await Get(url)).Content.ReadAsStringAsync(); }

        public Task<HttpResponseMessage> Post(string url, IDictionary<string, string> campos = null)
        {
            // The caller's fields are copied, so their dictionary is left unchanged. If the caller
            // already has a field named __RequestVerificationToken, this Add throws.
            var datos = new Dictionary<string, string>(campos ?? new Dictionary<string, string>()) { { "__RequestVerificationToken", token } };
            return http.PostAsync(url, new FormUrlEncodedContent(datos));
        }

        public async Task<JToken> Json(string url, IDictionary<string, string> campos = null)
        {
            var respuesta = await Post(url, campos);
            var texto = await respuesta.Content.ReadAsStringAsync();
            if (!respuesta.IsSuccessStatusCode)
            {
                // The status code and body go into the message, so a failing test shows the
                // server's answer.
                throw new InvalidOperationException(url + " " + (int)respuesta.StatusCode + ": " + texto);
            }
            return JToken.Parse(texto);
        }

        /// <summary>
        /// Posts a form as the shared script does: EditAction, and the fields as the JSON string Header.
        /// </summary>
        public Task<JToken> Grabar(string url, string editAction, object header, object detalle = null)
        {
            var campos = new Dictionary<string, string> { { "EditAction", editAction }, { "Header", JObject.FromObject(header).ToString() } };
            if (detalle != null)
            {
                campos.Add("Detail", JToken.FromObject(detalle).ToString());
            }
            return Json(url, campos);
        }
    }
}
