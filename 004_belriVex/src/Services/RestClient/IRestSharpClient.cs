/*
 * Declares async POST, PUT and GET calls on an endpoint string, each returning RestSharp's
 * IRestResponse; GET takes an optional args string.
 */
using RestSharp;
using System.Threading.Tasks;

namespace belriVex.Services.RestClient
{
    public interface IRestSharpClient
    {
        Task<IRestResponse> PostAsync(string endpoint, object data);

        Task<IRestResponse> PutAsync(string endpoint, object data);

        Task<IRestResponse> GetAsync(string endpoint, string args = null);
    }
}
