/*
 * Sends JSON requests to the API whose base address comes from the UrlApiRest app setting, through
 * one HttpClient per instance. PostAsync and PutAsync serialize any object into a UTF-8 JSON body
 * with Json.NET and return the raw response, so callers must check the status themselves. GetAsync
 * and PostFileAsync turn an HttpRequestException into a response whose status is NotFound, so to
 * their callers a transport failure looks like a 404 rather than an exception. PostFileAsync sends
 * a byte array as multipart form data, with two headers set on that request only.
 */
using belriVex.Common;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Deserializers;
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace belriVex.Services
{
    public class ServiceClient : IServiceClient
    {
        /// <summary>
        /// Created in the constructor and used by every HTTP method here. Relative endpoint strings
        /// are resolved against its BaseAddress, and the JSON Accept header added to its defaults
        /// goes out on every request, SendAsync included.
        /// </summary>
        private readonly HttpClient _httpClient;

        public ServiceClient()
        {
            // new Uri throws when the UrlApiRest setting is missing or is not an absolute URI, so
            // a bad configuration fails when the client is constructed rather than at the first
            // request.
            this._httpClient = new HttpClient() { BaseAddress = new Uri(System.Configuration.ConfigurationManager.AppSettings["UrlApiRest"]) };
            this._httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        private static StringContent GetPayload(object data)
        {
            // Used by PostAsync and PutAsync. Json.NET serializes the object with default
            // settings, and the body is labelled application/json with a utf-8 charset.
            return new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
        }

        public async Task<HttpResponseMessage> PostAsync(string endpoint, object data)
        {
            var payload = GetPayload(data);
            // HttpClient does not throw for error status codes, so a 4xx or 5xx reply comes back
            // as an ordinary response. Network failures and timeouts still propagate, because this
            // method catches nothing.
            var response = await _httpClient.PostAsync(endpoint, payload);
            return response;
        }

        public async Task<HttpResponseMessage> PutAsync(string endpoint, object data)
        {
            var payload = GetPayload(data);
            var response = await _httpClient.PutAsync(endpoint, payload);
            return response;
        }

        public async Task<HttpResponseMessage> GetAsync(string endpoint, string args = null)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // The query string is joined by plain concatenation, so args must already be
                // URL-encoded. With args null the URL ends in a bare "?".
                response = await _httpClient.GetAsync(endpoint + "?" + args);
            }
            catch (HttpRequestException ex)
            {
                // A new HttpResponseMessage starts at 200 OK, so this assignment is the only thing
                // that marks the failure; the object carries no request message.
                response.StatusCode = HttpStatusCode.NotFound;
            }
            return response;
        }

        public Task<IRestResponse> PostRestAsync(string endpoint, object data)
        {
            throw new NotImplementedException();
        }

        public Task<IRestResponse> PutRestAsync(string endpoint, object data)
        {
            throw new NotImplementedException();
        }

        private RestSharp.RestClient client = new RestSharp.RestClient();
        [Obsolete]
        public async Task<IRestResponse> GetRestAsync(string endpoint, string args = null)
        {
            var request = new RestRequest(endpoint, Method.GET);
            request.AddParameter("name", "value");
            request.AddUrlSegment("id", "123");

            var response = await client.ExecuteGetTaskAsync(request);
            return response;
        }

        public async Task<HttpResponseMessage> PostFileAsync(string endpoint, AwsFileUpload file)
        {
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // Disposing the multipart content at the end of this block also disposes the
                // StreamContent and its MemoryStream, and that happens only after SendAsync has
                // completed.
                using (var content = new MultipartFormDataContent())
                {
                    MemoryStream ms = new MemoryStream(file.File);

                    // file.Filename serves as both the form field name and the file name in the
                    // part's content disposition.
                    content.Add(new StreamContent(ms), file.Filename, file.Filename);
                    // The document headers are set on this request only, so the default headers
                    // of this instance are left as they are.
                    var request = new HttpRequestMessage(HttpMethod.Post, endpoint) { Content = content };
                    request.Headers.Add("NroDocumento", file.NroDocumento);
                    request.Headers.Add("Ruta", file.Ruta);

                    response = await _httpClient.SendAsync(request);

                    return response;
                }
                
            }
            catch (HttpRequestException ex)
            {
                // Only HttpRequestException is caught. Other exceptions, such as the
                // TaskCanceledException HttpClient throws on timeout, still reach the caller.
                response.StatusCode = HttpStatusCode.NotFound;
            }
            return response;
        }
    }
}
