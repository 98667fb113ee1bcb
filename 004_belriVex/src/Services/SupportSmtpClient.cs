/*
 * Posts JSON payloads to the API whose base address comes from the UrlApiSupport app setting,
 * through one HttpClient per instance that sends a JSON Accept header. PostInvoiceAsync serializes
 * any object with Json.NET and returns the raw response without checking its status.
 */
using belriVex.Services.Contratos;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class SupportSmtpClient : ISupportSmtpClient
    {
        private readonly HttpClient _httpClient;

        public SupportSmtpClient()
        {
            // new Uri throws when the setting is missing or is not an absolute URI, so a bad
            // configuration stops construction.
            this._httpClient = new HttpClient() { BaseAddress = new Uri(System.Configuration.ConfigurationManager.AppSettings["UrlApiSupport"]) };
            this._httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        private static StringContent GetPayload(object data)
        {
            return new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
        }

        public async Task<HttpResponseMessage> PostInvoiceAsync(string endpoint, object data)
        {
            var payload = GetPayload(data);
            var response = await _httpClient.PostAsync(endpoint, payload);
            return response;
        }
    }
}
