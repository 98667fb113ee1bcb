/*
 * Declares an asynchronous HTTP client contract in two parallel families. One family returns
 * HttpResponseMessage and also includes a file-upload post; the other returns RestSharp
 * IRestResponse for post, put and get.
 */
using belriVex.Common;
using RestSharp;
using System.Net.Http;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public interface IServiceClient
    {
        #region Metodos base

        Task<HttpResponseMessage> PostAsync(string endpoint, object data); 
        Task<HttpResponseMessage> PutAsync(string endpoint, object data); 
        /// <summary>
        /// The args parameter defaults to null, so callers may omit it; the Rest get below follows
        /// the same rule.
        /// </summary>
        Task<HttpResponseMessage> GetAsync(string endpoint, string args = null);
        /// <summary>
        /// Posts an AwsFileUpload from belriVex.Common, and no RestSharp counterpart is declared
        /// for file uploads.
        /// </summary>
        Task<HttpResponseMessage> PostFileAsync(string endpoint, AwsFileUpload file);

        /// <summary>
        /// These Rest variants return RestSharp IRestResponse, whereas the methods above return
        /// HttpResponseMessage.
        /// </summary>
        Task<IRestResponse> PostRestAsync(string endpoint, object data);
        Task<IRestResponse> PutRestAsync(string endpoint, object data);
        Task<IRestResponse> GetRestAsync(string endpoint, string args = null);

        #endregion
    }
}
