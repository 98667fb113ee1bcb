using RestSharp;
using System;
using System.Configuration;
using System.Net;
using System.Threading.Tasks;

namespace belriVex.Services.RestClient
{
    /// <summary>
    /// Every endpoint is resolved against the UrlApiRest app setting.
    /// </summary>
    public class RestSharpClient : IRestSharpClient
    {
        private RestSharp.RestClient client = new RestSharp.RestClient();

        public RestSharpClient()
        {
            // This replaces the client built by the field initializer, which has no base URL.
            client = new RestSharp.RestClient(ConfigurationManager.AppSettings["UrlApiRest"]);
        }

        public async Task<IRestResponse> GetAsync(string endpoint, string args = null)
        {
            var resource = string.IsNullOrEmpty(args)
                ? endpoint
                : endpoint + (endpoint.Contains("?") ? "&" : "?") + args.TrimStart('?', '&');
            var request = new RestRequest(resource, Method.GET);
            // RestSharp does not throw on error status codes; callers must check StatusCode and
            // ResponseStatus on the returned response.
            return await client.ExecuteAsync(request);
        }

        public async Task<IRestResponse> PostAsync(string endpoint, object data)
        {
            var request = new RestRequest(endpoint, Method.POST);
            // AddJsonBody serializes data as the JSON request body.
            request.AddJsonBody(data);
            return await client.ExecuteAsync(request);
        }

        public async Task<IRestResponse> PutAsync(string endpoint, object data)
        {
            var request = new RestRequest(endpoint, Method.PUT);
            request.AddJsonBody(data);
            return await client.ExecuteAsync(request);
        }
    }

    /// <summary>
    /// A new result reads as successful, with non-null Links and Response, until a caller changes
    /// it. Paging and data start as null.
    /// </summary>
    public class ServiceResult
    {
        public ServiceResult()
        {
            success = true;
            Links = new Links();
            Response = new Response();
        }

        public string ResponseId { get; set; }
        /// <summary>
        /// Metadatos de Paginado
        /// </summary>
        public Paging Paging { get; set; }
        /// <summary>
        /// Datos de Respuesta
        /// </summary>
        public object data { get; set; }
        /// <summary>
        /// Error
        /// </summary>
        public string error { get; set; }
        /// <summary>
        /// Exito de Respuesta
        /// </summary>
        public bool success { get; set; }
        /// <summary>
        /// Enlaces para búsqueda de XML, PDF y CDR
        /// </summary>
        public Links Links { get; set; }

        public Response Response { get; set; }
    }

    public class Paging
    {
        public Uri First { get; set; }
        public Uri Previous { get; set; }
        public Uri Next { get; set; }
        public Uri Last { get; set; }
    }

    public class Links
    {
        /// <summary>
        /// Enlace de búsqueda de Xml
        /// </summary>
        public Uri Xml { get; set; }
        /// <summary>
        /// Enlace de búsqueda de PDF
        /// </summary>
        public Uri Pdf { get; set; }
        /// <summary>
        /// Enlace de búsqueda de CDR
        /// </summary>
        public Uri Cdr { get; set; }
    }

    public class Response
    {
        /// <summary>
        /// This stays 0 until it is set.
        /// </summary>
        public HttpStatusCode Code { get; set; }
        public string Description { get; set; }
        public string MensajeError { get; set; }
    }

    public class Data
    {
        public string ResponseId { get; set; }
        public string DocumentoId { get; set; } // Id de búsqueda para consumo exitoso de endpoint
        public string FileName { get; set; } // Nombre de archivo
        public string Hash { get; set; } // Hash de documento
        public string Qr { get; set; } // QR en PNG
    }
}
