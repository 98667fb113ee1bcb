/*
 * Uploads raw image bytes to the Cloudflare Images API as a multipart form, authenticating with a
 * bearer token and asking for a JSON response.
 */
using belriVex.Services.Contratos;
using belriVex.Transport;
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace belriVex.Services
{
    public class CloudflareService : ICloudflareService
    {
        public async Task<string> FileUploadFlare(byte[] image)
        {

            // A new HttpClient and form are created per call and disposed when the using blocks
            // end. The boundary text includes the current time formatted with the invariant
            // culture, so it does not depend on regional settings.
            using (var client = new HttpClient())
            using (var formData = new MultipartFormDataContent("Upload----" + DateTime.Now.ToString(CultureInfo.InvariantCulture)))
            {
                // The bytes go under the form field "bilddatei" with the fixed file name
                // upload.jpg, whatever format the image has.
                formData.Add(new StreamContent(new MemoryStream(image)), "bilddatei", $"upload.jpg");

                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "YOUR_API_TOKEN");

                using (var response = await client.PostAsync("https://api.cloudflare.com/client/v4/accounts/YOUR_ACCOUNT_ID/images/v1", formData))
                    await response.Content.ReadAsStringAsync();

                throw new NotImplementedException();

            }

        }
    }
}
