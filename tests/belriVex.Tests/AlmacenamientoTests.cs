/*
 * Saves a company flagged Online under a random RUC, then uploads a small text file for it through
 * IAwsAzureService. It checks that no copy is left in the local App_Data/archivos folder, and
 * reads the file back through both download methods, comparing the bytes. Only the company row
 * needs the database; the file itself goes through the service.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using belriVex.Common;
using belriVex.Domain;
using belriVex.Infra.Data;
using belriVex.Services.Interfaces;
using Xunit;

namespace belriVex.Tests
{
    /// <summary>
    /// Files of a company that keeps them online go to Azure Blob storage (azurite, started by ./run.sh test).
    /// </summary>
    public class AlmacenamientoTests
    {
        [Fact]
        public async Task OnlineCompanyFilesGoToBlobStorageAndComeBack()
        {
            // Random.Next excludes its upper bound, so this is always "205" plus eight digits (11
            // characters, e.g. "20512345678"). Each run gets its own company and file name.
            var ruc = "205" + new Random().Next(10000000, 99999999);
            using (var contexto = new ApplicationDbContext())
            {
                contexto.Empresa.Add(new Empresa { NumeroRuc = ruc, RazonSocial = "NUBE " + ruc + " S.A.C.", Online = true });
                contexto.SaveChanges();
            }
            var nombre = "nube-" + ruc + ".txt";
            var contenido = Encoding.UTF8.GetBytes("archivo de " + ruc);
            var servicio = Programa.Servicio<IAwsAzureService>();

            Assert.True(await servicio.AmazonS3UploadAsync(new AwsFileUpload
            {
                NroDocumento = ruc, Filename = nombre, Ruta = RutasDocumento.ARCHIVOS, ContentType = "text/plain", Stream = new MemoryStream(contenido)
            }));
            // This is where a local copy would be written. Its absence shows the upload went to
            // blob storage.
            Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "archivos", ruc, RutasDocumento.ARCHIVOS, nombre)));

            var descarga = await servicio.FileDownloadAsync(new AwsFileUpload { NroDocumento = ruc, Filename = nombre, Ruta = RutasDocumento.ARCHIVOS });
            Assert.Equal(contenido, descarga.File);
            // Both download paths must return the same bytes that were uploaded.
            Assert.Equal(contenido, await servicio.AmazonS3DownloadAsync(new AwsFileUpload { NroDocumento = ruc, Filename = nombre, Ruta = RutasDocumento.ARCHIVOS }));
        }
    }
}
