/*
 * Declares Amazon S3 upload and download calls, each taking an AwsFileUpload; download comes in
 * async and blocking byte-array forms, and FileDownloadAsync returns an AwsFileUpload.
 */
using belriVex.Common;
using System.Threading.Tasks;

namespace belriVex.Services.Interfaces
{
    public interface IAwsAzureService
    {
        Task<bool> AmazonS3UploadAsync(AwsFileUpload upload);
        Task<byte[]> AmazonS3DownloadAsync(AwsFileUpload upload);
        byte[] AmazonS3Download(AwsFileUpload upload);
        Task<AwsFileUpload> FileDownloadAsync(AwsFileUpload upload);
    }
}
