/*
 * Fetches exchange-rate data over HTTP from the base address in the UrlTipoCambio app setting and
 * turns each response into a TipoCambioRequest. ConsultaTipoAnio and ConsultaTipoFecha send the
 * dictionary as a query string to /tipo-cambio-sunat and deserialize the JSON body.
 * ConsultaTipoDia and its async counterpart call /api/exchange and parse the plain body text as a
 * decimal into Venta. The two /tipo-cambio-sunat methods let exceptions escape, while the two
 * /api/exchange methods turn any failure into an empty TipoCambioRequest.
 */
using belriVex.Common;
using belriVex.Services.Contratos;
using belriVex.Transport.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class TipoCambioService : ITipoCambioService
    {
        /// <summary>
        /// Created once per service instance. Every method adds to its DefaultRequestHeaders, so
        /// callers sharing one instance also share that header state.
        /// </summary>
        private readonly HttpClient _httpClient;
        public TipoCambioService()
        {
            // A missing UrlTipoCambio setting gives null here, and the Uri constructor then
            // throws, so the service cannot be built without it.
            _httpClient = new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["UrlTipoCambio"]) };
        }

        public async Task<TipoCambioRequest> ConsultaTipoAnio(Dictionary<string, object> parameters)
        {
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var queryParam = WebHelper.ConcatParamUri(parameters);
            // The leading slash resolves the path from the root of BaseAddress, so a path segment
            // in the configured URL is not kept.
            HttpResponseMessage response = await _httpClient.GetAsync("/tipo-cambio-sunat" + queryParam);
            if (response.IsSuccessStatusCode)
            {
                var resultado = await response.Content.ReadAsStringAsync();
                var tipoCambio = JsonConvert.DeserializeObject<TipoCambioRequest>(resultado);
                return tipoCambio;
            }
            // A non-success status is handled the same way as success: the body is still
            // deserialized, so the caller receives whatever fields the error JSON shares with
            // TipoCambioRequest.
            var resultado2 = await response.Content.ReadAsStringAsync();
            var tipoCambio2 = JsonConvert.DeserializeObject<TipoCambioRequest>(resultado2);
            return tipoCambio2;
        }

        public TipoCambioRequest ConsultaTipoDia(Dictionary<string, object> parameters)
        {
            try
            {
                _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var queryParam = WebHelper.ConcatParamUri(parameters);
                // .Result blocks the calling thread until the response arrives; a failure surfaces
                // as an AggregateException, which the catch below also absorbs.
                HttpResponseMessage response = _httpClient.GetAsync("/api/exchange").Result;
                if (response.IsSuccessStatusCode)
                {
                    var resultado = response.Content.ReadAsStringAsync().Result;

                    // Convert.ToDecimal parses with the current culture: a body of 3.75 gives
                    // Venta 3.75 where the decimal separator is a point, and text that is not a
                    // number throws and ends in the catch.
                    var tipoCambio = new TipoCambioRequest { Venta = Convert.ToDecimal(resultado) }; 
                    return tipoCambio;
                }
                var resultado2 = response.Content.ReadAsStringAsync().Result;

                // The error body is parsed the same way, so a numeric error body becomes a rate
                // and any other text falls through to the catch.
                var tipoCambio2 = new TipoCambioRequest { Venta = Convert.ToDecimal(resultado2) };
                return tipoCambio2;
            }
            catch (Exception)
            {
                // Network errors, non-numeric bodies and parse failures all yield a
                // TipoCambioRequest with default property values instead of an exception.
                return  new TipoCambioRequest ();
            }

        }

        public async Task<TipoCambioRequest> ConsultaTipoDiaAsync(Dictionary<string, object> parameters)
        {
            try
            {
                _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var queryParam = WebHelper.ConcatParamUri(parameters);
                HttpResponseMessage response = await _httpClient.GetAsync("/api/exchange");
                if (response.IsSuccessStatusCode)
                {
                    var resultado = await response.Content.ReadAsStringAsync();

                    var tipoCambio = new TipoCambioRequest { Venta = Convert.ToDecimal(resultado) };
                    return tipoCambio;
                }
                var resultado2 = await response.Content.ReadAsStringAsync();

                var tipoCambio2 = new TipoCambioRequest { Venta = Convert.ToDecimal(resultado2) };
                return tipoCambio2;
            }
            catch (Exception)
            {
                return new TipoCambioRequest();
            }
        }

        public async Task<TipoCambioRequest> ConsultaTipoFecha(Dictionary<string, object> parameters)
        {
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var queryParam = WebHelper.ConcatParamUri(parameters);
            HttpResponseMessage response = await _httpClient.GetAsync("/tipo-cambio-sunat" + queryParam);
            if (response.IsSuccessStatusCode)
            {
                var resultado = await response.Content.ReadAsStringAsync();
                var tipoCambio = JsonConvert.DeserializeObject<TipoCambioRequest>(resultado);
                return tipoCambio;
            }
            var resultado2 = await response.Content.ReadAsStringAsync();
            var tipoCambio2 = JsonConvert.DeserializeObject<TipoCambioRequest>(resultado2);
            return tipoCambio2;
        }
    }
}
