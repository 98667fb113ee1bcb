/*
 * Declares one async post of an object to an endpoint string, yielding an HttpResponseMessage.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface ISupportSmtpClient
    {
        Task<HttpResponseMessage> PostInvoiceAsync(string endpoint, object data);
    }
}
