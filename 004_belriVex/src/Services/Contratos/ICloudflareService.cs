/*
 * Uploads an image passed as raw bytes asynchronously and returns a string result.
 */
using System.Threading.Tasks;

namespace belriVex.Services.Contratos
{
    public interface ICloudflareService
    {
        Task<string> FileUploadFlare(byte[] image);
    }
}
