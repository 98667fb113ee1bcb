/*
 * Stores and fetches a company's files either in a cloud store or on local disk. Every public
 * method first looks the company up by the upload's NroDocumento. An Online company uses S3 or an
 * Azure blob container according to the CloudAzureAws setting; any other company, including one
 * not found, uses a folder tree under the FileUpload setting. Every local file path goes through
 * ObtenerRutaArchivo, which rejects a path that resolves outside its root folder. Only the upload
 * creates folders, and an online Azure upload also posts the file to the service client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using belriVex.Common;
using System.Configuration;
using NLog;
using belriVex.Domain;
using belriVex.Repositories.Contracts;
using belriVex.Services.Interfaces;
using belriVex.Services.Contratos;
using Azure.Storage.Blobs;
using belriVex.Transport;
using RestSharp;

namespace belriVex.Services
{
    public class AwsAzureService : IAwsAzureService
    {
        /// <summary>
        /// Static NLog logger shared by all instances; each download method logs any exception
        /// before rethrowing it, while the upload logs only AmazonS3Exception.
        /// </summary>
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Built once per instance from the BlobKeyStorageAzure setting; every Azure branch takes
        /// the container named by BloContainerAzure from it.
        /// </summary>
        BlobServiceClient _blobServiceClient;
        /// <summary>
        /// Queried with the key numeroRuc to get the company's Online flag and its NumeroRuc folder
        /// name.
        /// </summary>
        private readonly IEmpresaRepository empresaRepository;
        /// <summary>
        /// Used only by the online Azure upload, to post a copy of the file's bytes to
        /// filesDownload/UploadFile.
        /// </summary>
        private readonly IServiceClient _serviceClient;
        private readonly ICloudflareService _cloudflareService;


        /// <summary>
        /// AWS key pair read from app settings when the instance is created; each S3 branch wraps
        /// it in BasicAWSCredentials for a new client.
        /// </summary>
        private readonly string _accessKey = ConfigurationManager.AppSettings["AWSAccessKey"];
        private readonly string _secretKey= ConfigurationManager.AppSettings["AWSSecretKey"];
        /// <summary>
        /// S3 bucket name joined with upload.Ruta to form each request's BucketName, with Filename
        /// as the key: bucket docs and Ruta logos give docs/logos.
        /// </summary>
        private readonly string _buketName = ConfigurationManager.AppSettings["AWSBuketName"];
        private readonly string _buketFolderName= ConfigurationManager.AppSettings["AWSFolderName"];
        /// <summary>
        /// Root folder for offline companies. Files go to root\NumeroRuc\Ruta\Filename, or to
        /// root\Ruta\Filename when RutaGeneral is true; the AWS offline branch of AmazonS3Download
        /// always uses the company folder.
        /// </summary>
        private readonly string _buketFileUpload = ConfigurationManager.AppSettings["FileUpload"];
        private readonly string _blobKeyStorage = ConfigurationManager.AppSettings["BlobKeyStorageAzure"];
        private readonly string _container = ConfigurationManager.AppSettings["BloContainerAzure"];

        /// <summary>
        /// Provider switch. The upload acts only on the exact strings AWS and AZURE, and for any
        /// other value it stores nothing yet returns true; AmazonS3Download and FileDownloadAsync
        /// read from Azure for every value other than AWS.
        /// </summary>
        private readonly string _buketCloud = ConfigurationManager.AppSettings["CloudAzureAws"];

        public AwsAzureService(IEmpresaRepository empresaRepository, IServiceClient serviceClient, ICloudflareService cloudflareService)
        {
            this.empresaRepository = empresaRepository;
            // Field initializers run before the constructor body, so _blobKeyStorage already holds
            // its setting when the client is created here.
            _blobServiceClient= new BlobServiceClient(_blobKeyStorage);
            _serviceClient = serviceClient;
            _cloudflareService = cloudflareService;
        }

        /// <summary>
        /// Joins a root folder, a subfolder and a file name into an absolute path, and throws
        /// UnauthorizedAccessException when the result resolves outside the root. Example: root
        /// Files\20100\, Ruta LOGO and name a.png give Files\20100\LOGO\a.png under the application
        /// folder and pass, while Ruta ..\..\x resolves to x directly under the application folder
        /// and throws.
        /// </summary>
        private static string ObtenerRutaArchivo(string directorio, string ruta, string nombreArchivo)
        {
            // The paths are built with Windows separators; a relative root hangs from the application folder.
            directorio = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, directorio.Replace('\\', Path.DirectorySeparatorChar));
            // GetFullPath resolves . and .. segments in the root, and Path.Combine keeps an
            // already absolute root setting as given.
            string baseFullPath = Path.GetFullPath(directorio);
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFullPath += Path.DirectorySeparatorChar;
            // Roots here often end in a backslash already, so the joined string can hold doubled
            // separators; GetFullPath collapses them along with any . or .. in Ruta or the file
            // name.
            string fullPath = Path.GetFullPath((directorio + "\\" + ruta + "\\" + nombreArchivo).Replace('\\', Path.DirectorySeparatorChar));
            // Compared ignoring case, as Windows paths are.
            if (!fullPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException("La ruta del archivo no es válida.");
            return fullPath;
        }

        /// <summary>
        /// Stores upload.Stream under upload.Filename and returns true if no exception escapes.
        /// Both the S3 transfer and the local write read the stream from its current position.
        /// </summary>
        public async Task<bool> AmazonS3UploadAsync(AwsFileUpload upload)
        {
            Empresa empresa = new Empresa();
            try
            {
                #region codigoaws
                //Chequear si es que tiene configurado los depositos en la Nube.

                var _sEmpresa = new Dictionary<string, object>();
                // The company is matched by numeroRuc against the upload's NroDocumento.
                _sEmpresa.Add("numeroRuc", upload.NroDocumento);
                empresa = empresaRepository.GetEmpresa(_sEmpresa);
                // A company that is not found is treated as offline, so its file goes to local
                // disk.
                if (empresa == null)
                    empresa = new Empresa { Online = false };
                // Equals is case-sensitive, so a setting written as aws or Azure matches neither
                // branch.
                if (_buketCloud.Equals("AWS"))
                {
                    if (empresa.Online)
                    {
                        var _credentials = new BasicAWSCredentials(_accessKey, _secretKey);
                        var _bucketName = _buketName + '/' + upload.Ruta;
                        var _folderName = string.Empty;
                        // A new client is created for each call, fixed to the US East 1 region.
                        var _s3Client = new AmazonS3Client(_credentials, Amazon.RegionEndpoint.USEast1);
                        var _fileTransferUtility = new Amazon.S3.Transfer.TransferUtilityUploadRequest
                        {
                            BucketName = _bucketName,
                            Key = upload.Filename,
                            InputStream = upload.Stream,
                            ContentType = upload.ContentType
                        };
                        if (_folderName == string.Empty || _folderName == null)
                        {
                            _fileTransferUtility.BucketName = _bucketName;
                        }
                        else
                        {
                            _fileTransferUtility.BucketName = _bucketName + "/" + _folderName;
                        }
                        // The transfer is awaited, so the method returns only after the upload
                        // completes; an AmazonS3Exception from it is logged and rethrown below.
                        var _fileTransferUtilityUploadAsync = new Amazon.S3.Transfer.TransferUtility(_s3Client);
                        await _fileTransferUtilityUploadAsync.UploadAsync(_fileTransferUtility);
                    }
                    else
                    {
                        // Offline case: the company folder, or the shared root when RutaGeneral is
                        // true; both end in a backslash so the RutasDocumento names append
                        // directly.
                        string dirName = string.Empty;
                        if (upload.RutaGeneral == true)
                        {
                            dirName = _buketFileUpload + "\\";
                        }
                        else
                        {
                            dirName = _buketFileUpload + "\\" + empresa.NumeroRuc + "\\";
                        }

                        // Root missing: it is created, then the chosen folder gets CERTIFICADO and
                        // LOGO. With RutaGeneral true the folder is the root, which now exists, so
                        // the inner else puts both subfolders in the root.
                        if (!Directory.Exists(_buketFileUpload))
                        {
                            Directory.CreateDirectory(_buketFileUpload);
                            if (!Directory.Exists(dirName))
                            {
                                Directory.CreateDirectory(dirName);
                                if (!Directory.Exists(dirName + RutasDocumento.CERTIFICADO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.CERTIFICADO);
                                }
                                if (!Directory.Exists(dirName + RutasDocumento.LOGO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.LOGO);
                                }
                            }
                            else
                            {
                                if (!Directory.Exists(dirName + RutasDocumento.CERTIFICADO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.CERTIFICADO);
                                }
                                if (!Directory.Exists(dirName + RutasDocumento.LOGO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.LOGO);
                                }
                            }

                        }
                        else if (!Directory.Exists(dirName))
                        {
                            // Root present, company folder absent: the folder is created with
                            // CERTIFICADO, LOGO and ARCHIVOS.
                            Directory.CreateDirectory(dirName);
                            if (!Directory.Exists(dirName + RutasDocumento.CERTIFICADO))
                            {
                                Directory.CreateDirectory(dirName + RutasDocumento.CERTIFICADO);
                            }
                            if (!Directory.Exists(dirName + RutasDocumento.LOGO))
                            {
                                Directory.CreateDirectory(dirName + RutasDocumento.LOGO);
                            }
                            if (!Directory.Exists(dirName + RutasDocumento.ARCHIVOS))
                            {
                                Directory.CreateDirectory(dirName + RutasDocumento.ARCHIVOS);
                            }
                        }
                        else
                        {
                            // Both exist: only a company folder is topped up with missing
                            // subfolders; the shared root is left as it is.
                            if (upload.RutaGeneral == false)
                            {
                                if (!Directory.Exists(dirName + RutasDocumento.CERTIFICADO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.CERTIFICADO);
                                }
                                if (!Directory.Exists(dirName + RutasDocumento.LOGO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.LOGO);
                                }
                                if (!Directory.Exists(dirName + RutasDocumento.ARCHIVOS))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.ARCHIVOS);
                                }
                            }

                        }
                        // The parent of the destination is created next because Ruta may name
                        // folders that the set-up above did not make.
                        string destino = ObtenerRutaArchivo(dirName, upload.Ruta, upload.Filename);
                        Directory.CreateDirectory(Path.GetDirectoryName(destino));
                        // File.Create replaces any file already at destino. The buffer size is the
                        // stream length, so Convert.ToInt32 throws OverflowException for a stream
                        // longer than int.MaxValue bytes.
                        FileStream fs2 = File.Create(destino, Convert.ToInt32(upload.Stream.Length));
                        byte[] bytes2 = new byte[upload.Stream.Length];
                        // The whole content is read into memory and written in one call before the
                        // file is closed.
                        upload.Stream.Read(bytes2, 0, bytes2.Length);
                        fs2.Write(bytes2, 0, bytes2.Length);
                        fs2.Close();
                    }
                }
                else if (_buketCloud.Equals("AZURE"))
                {
                    //Azure 
                    if (empresa.Online)
                    {
                        // Online Azure: the blob name is Filename alone, so uploads with the same
                        // Filename under different Ruta values write to one blob in the container.
                        BlobContainerClient containerClient = _blobServiceClient.GetBlobContainerClient(_container);
                        BlobClient blobClient = containerClient.GetBlobClient(upload.Filename);
                        var blobHeader = new Azure.Storage.Blobs.Models.BlobHttpHeaders();
                        blobHeader.ContentType = upload.ContentType;

                        await blobClient.UploadAsync(upload.Stream, blobHeader);

                        // After the blob upload, the same file is copied as bytes, through the
                        // ReadAllBytes extension on the stream, into a new AwsFileUpload that
                        // keeps NroDocumento, Filename, ContentType and Ruta.
                        AwsFileUpload fileUpload = new AwsFileUpload
                        {
                            File = upload.Stream.ReadAllBytes(),
                            NroDocumento = upload.NroDocumento,
                            Filename = upload.Filename,
                            ContentType = upload.ContentType,
                            Ruta = upload.Ruta
                        };
                        // Both the blob upload and this post must complete without exception for
                        // the method to return true.
                        await _serviceClient.PostFileAsync("filesDownload/UploadFile", fileUpload);
                    }
                    else
                    {
                        string dirName = string.Empty;
                        if (upload.RutaGeneral == true)
                        {
                            dirName = _buketFileUpload + "\\";
                        }
                        else
                        {
                            dirName = _buketFileUpload + "\\" + empresa.NumeroRuc + "\\";
                        }

                        // Root missing: it is created, and the chosen folder gets CERTIFICADO,
                        // LOGO and ARCHIVOS; the shared root gets them too when RutaGeneral is
                        // true.
                        if (!Directory.Exists(_buketFileUpload))
                        {
                            Directory.CreateDirectory(_buketFileUpload);
                            if (!Directory.Exists(dirName))
                            {
                                Directory.CreateDirectory(dirName);
                                if (!Directory.Exists(dirName + RutasDocumento.CERTIFICADO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.CERTIFICADO);
                                }
                                if (!Directory.Exists(dirName + RutasDocumento.LOGO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.LOGO);
                                }

                                if (!Directory.Exists(dirName + RutasDocumento.ARCHIVOS))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.ARCHIVOS);
                                }
                            }
                            else
                            {
                                if (!Directory.Exists(dirName + RutasDocumento.CERTIFICADO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.CERTIFICADO);
                                }
                                if (!Directory.Exists(dirName + RutasDocumento.LOGO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.LOGO);
                                }

                                if (!Directory.Exists(dirName + RutasDocumento.ARCHIVOS))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.ARCHIVOS);
                                }
                            }

                        }
                        else if (!Directory.Exists(dirName))
                        {
                            // Root present, company folder absent: the folder is created with
                            // CERTIFICADO and LOGO only.
                            Directory.CreateDirectory(dirName);
                            if (!Directory.Exists(dirName + RutasDocumento.CERTIFICADO))
                            {
                                Directory.CreateDirectory(dirName + RutasDocumento.CERTIFICADO);
                            }
                            if (!Directory.Exists(dirName + RutasDocumento.LOGO))
                            {
                                Directory.CreateDirectory(dirName + RutasDocumento.LOGO);
                            }
                        }
                        else
                        {
                            // As in the AWS branch, only a company folder is topped up here.
                            if (upload.RutaGeneral == false)
                            {
                                if (!Directory.Exists(dirName + RutasDocumento.CERTIFICADO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.CERTIFICADO);
                                }
                                if (!Directory.Exists(dirName + RutasDocumento.LOGO))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.LOGO);
                                }
                                if (!Directory.Exists(dirName + RutasDocumento.ARCHIVOS))
                                {
                                    Directory.CreateDirectory(dirName + RutasDocumento.ARCHIVOS);
                                }
                            }

                        }
                        // Same resolve, create and write sequence as the AWS offline branch.
                        string destino = ObtenerRutaArchivo(dirName, upload.Ruta, upload.Filename);
                        Directory.CreateDirectory(Path.GetDirectoryName(destino));
                        FileStream fs2 = File.Create(destino, Convert.ToInt32(upload.Stream.Length));
                        byte[] bytes2 = new byte[upload.Stream.Length];
                        upload.Stream.Read(bytes2, 0, bytes2.Length);
                        fs2.Write(bytes2, 0, bytes2.Length);
                        fs2.Close();
                    }
                }
                #endregion
                // Reached whenever no exception escaped, including when the provider setting
                // matched neither branch.
                return true;
            }

            catch (AmazonS3Exception ex)
            {
                // Only S3 errors are logged here; file-system, Azure and HTTP errors reach the
                // caller unlogged.
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Reads from where AmazonS3UploadAsync stored the file: S3 or Azure for online companies,
        /// as the provider setting says, and otherwise the local folder RutaGeneral picks.
        /// </summary>
        public async Task<byte[]> AmazonS3DownloadAsync(AwsFileUpload upload)
        {
            try
            {
                byte[] _file = null;
                var _sEmpresa = new Dictionary<string, object>();
                _sEmpresa.Add("numeroRuc", upload.NroDocumento);
                var empresa = empresaRepository.GetEmpresa(_sEmpresa);
                if (empresa == null)
                    empresa = new Empresa { Online = false };

                // An online company reads from S3 only when the setting is exactly AWS; any other
                // setting sends it to Azure.
                if (empresa.Online && _buketCloud == "AWS")
                {
                    var _credentials = new BasicAWSCredentials(_accessKey, _secretKey);
                    var _bucketName = _buketName + '/' + upload.Ruta;
                    var _folderName = string.Empty;
                    var _s3Client = new AmazonS3Client(_credentials, Amazon.RegionEndpoint.USEast1);
                    var _objectDownload = new GetObjectRequest
                    {
                        BucketName = _bucketName,
                        Key = upload.Filename
                    };
                    if (_folderName == "" || _folderName == null)
                    {
                        _objectDownload.BucketName = _bucketName;
                    }
                    else
                    {
                        _objectDownload.BucketName = _bucketName + "/" + _folderName;
                    }
                    // GetObject blocks; only the copy of the response body into memory is awaited.
                    GetObjectResponse _response = _s3Client.GetObject(_objectDownload);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        await _response.ResponseStream.CopyToAsync(ms);
                        _file = ms.ToArray();
                    }
                }
                else if (empresa.Online)
                {
                    BlobClient blobClient = _blobServiceClient.GetBlobContainerClient(_container).GetBlobClient(upload.Filename);
                    // Blob name is Filename alone, matching the online Azure upload; the whole
                    // content is buffered into the array.
                    _file = (await blobClient.DownloadAsync()).Value.Content.ReadAllBytes();
                }
                else
                {
                    // The company folder has no trailing backslash here; ObtenerRutaArchivo
                    // supplies one when joining, so the path matches the one the upload wrote.
                    string dirNameEmpresa = upload.RutaGeneral == true ? _buketFileUpload + "\\" : _buketFileUpload + "\\" + empresa.NumeroRuc;
                    string pathToSave = ObtenerRutaArchivo(dirNameEmpresa, upload.Ruta, upload.Filename);
                    // No existence check: a missing file throws an IO exception such as
                    // FileNotFoundException, which is logged and rethrown, whereas
                    // AmazonS3Download and FileDownloadAsync skip a missing file.
                    _file =File.ReadAllBytes(pathToSave);
                }
                return _file;
            }
            catch (AmazonS3Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            catch(Exception ex)
            {
                // Every exception, S3 or not, is logged before it is rethrown.
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Blocking counterpart of AmazonS3DownloadAsync. It picks the provider first, reading
        /// Azure for any setting other than AWS, then checks Online. It returns null instead of
        /// throwing when a local file is missing.
        /// </summary>
        public byte[] AmazonS3Download(AwsFileUpload upload)
        {
            try
            {
                byte[] _file = null;
                var _sEmpresa = new Dictionary<string, object>();
                _sEmpresa.Add("numeroRuc", upload.NroDocumento);
                var empresa = empresaRepository.GetEmpresa(_sEmpresa);
                if (empresa == null)
                    empresa = new Empresa { Online = false };

                if (_buketCloud == "AWS")
                {
                    if (empresa.Online)
                    {
                        var _credentials = new BasicAWSCredentials(_accessKey, _secretKey);
                        var _bucketName = _buketName + '/' + upload.Ruta;
                        var _folderName = string.Empty;
                        var _s3Client = new AmazonS3Client(_credentials, Amazon.RegionEndpoint.USEast1);
                        var _objectDownload = new GetObjectRequest
                        {
                            BucketName = _bucketName,
                            Key = upload.Filename
                        };
                        if (_folderName == "" || _folderName == null)
                        {
                            _objectDownload.BucketName = _bucketName;
                        }
                        else
                        {
                            _objectDownload.BucketName = _bucketName + "/" + _folderName;
                        }
                        // The request uses the same bucket and key rules as the upload, so it
                        // addresses the object the AWS upload stored.
                        GetObjectResponse _response = _s3Client.GetObject(_objectDownload);

                        using (MemoryStream ms = new MemoryStream())
                        {
                            _response.ResponseStream.CopyTo(ms);
                            _file = ms.ToArray();
                        }
                    }
                    else
                    {
                        // The company folder is always used in this branch, even when RutaGeneral
                        // is true.
                        string dirNameEmpresa = _buketFileUpload + "\\" + empresa.NumeroRuc;
                        string pathToSave = ObtenerRutaArchivo(dirNameEmpresa, upload.Ruta, upload.Filename);
                        // A missing file leaves _file null, which is returned to the caller.
                        if (System.IO.File.Exists(pathToSave))
                        {
                            _file = File.ReadAllBytes(pathToSave);
                        }
                    }
                }
                else
                {
                    //AZURE
                    if (empresa.Online)
                    {
                        BlobContainerClient containerClient = _blobServiceClient.GetBlobContainerClient(_container);
                        BlobClient blobClient = containerClient.GetBlobClient(upload.Filename);
                        // Synchronous blob download; its content stream is read fully into the
                        // array.
                        var _t = blobClient.Download();

                        _file = _t.Value.Content.ReadAllBytes();
                    }
                    else
                    {
                        string dirName = string.Empty;
                        if (upload.RutaGeneral == true)
                        {
                            dirName = _buketFileUpload + "\\";
                        }
                        else
                        {
                            dirName = _buketFileUpload + "\\" + empresa.NumeroRuc + "\\";
                        }

                        // Offline Azure honours RutaGeneral, unlike the offline AWS branch above.
                        string pathToSave = ObtenerRutaArchivo(dirName, upload.Ruta, upload.Filename);

                        if (System.IO.File.Exists(pathToSave))
                        {
                            _file = File.ReadAllBytes(pathToSave);
                        }
                    }
                }                
                return _file;
            }
            catch (AmazonS3Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Same provider and folder routing as AmazonS3Download, but the bytes go into upload.File
        /// and the caller's own object is returned. When a local file is missing, upload.File keeps
        /// whatever value it arrived with.
        /// </summary>
        public async Task<AwsFileUpload> FileDownloadAsync(AwsFileUpload upload)
        {
            try
            {
                byte[] _file = null;
                var _sEmpresa = new Dictionary<string, object>();
                _sEmpresa.Add("numeroRuc", upload.NroDocumento);
                var empresa = empresaRepository.GetEmpresa(_sEmpresa);
                if (empresa == null)
                    empresa = new Empresa { Online = false };
                if (_buketCloud == "AWS")
                {
                    if (empresa.Online)
                    {
                        var _credentials = new BasicAWSCredentials(_accessKey, _secretKey);
                        var _bucketName = _buketName + '/' + upload.Ruta;
                        var _folderName = string.Empty;
                        var _s3Client = new AmazonS3Client(_credentials,Amazon.RegionEndpoint.USEast1);
                        var _objectDownload = new GetObjectRequest
                        {
                            BucketName = _bucketName,
                            Key = upload.Filename
                        };
                        if (_folderName == "" || _folderName == null)
                        {
                            _objectDownload.BucketName = _bucketName;
                        }
                        else
                        {
                            _objectDownload.BucketName = _bucketName + "/" + _folderName;
                        }
                        // GetObject blocks even in this async method; only the Azure branch
                        // awaits.
                        GetObjectResponse _response = _s3Client.GetObject(_objectDownload);

                        using (MemoryStream ms = new MemoryStream())
                        {
                            _response.ResponseStream.CopyTo(ms);
                            _file = ms.ToArray();
                            // Assigned inside the using block, after ToArray has already copied
                            // the bytes out of the stream.
                            upload.File = _file;
                        }
                    }
                    else
                    {
                        string dirName = string.Empty;
                        if (upload.RutaGeneral == true)
                        {
                            dirName = _buketFileUpload + "\\";
                        }
                        else
                        {
                            dirName = _buketFileUpload + "\\" + empresa.NumeroRuc + "\\";
                        }

                        string pathToSave = ObtenerRutaArchivo(dirName, upload.Ruta, upload.Filename);

                        if (System.IO.File.Exists(pathToSave))
                        {
                            _file = File.ReadAllBytes(pathToSave);
                            upload.File = _file;
                        }
                    }
                }
                else
                {
                    if (empresa.Online)
                    {
                        BlobContainerClient containerClient = _blobServiceClient.GetBlobContainerClient(_container);
                        BlobClient blobClient = containerClient.GetBlobClient(upload.Filename);
                        // Awaited blob download; the content is buffered fully before it is stored
                        // in upload.File.
                        var _s = await blobClient.DownloadAsync();
                        var _stream = _s.Value.Content;
                        byte[] bytes = _stream.ReadAllBytes();

                        upload.File = bytes;
                    }
                    else
                    {
                        string dirName = string.Empty;
                        if (upload.RutaGeneral == true)
                        {
                            dirName = _buketFileUpload + "\\";
                        }
                        else
                        {
                            dirName = _buketFileUpload + "\\" + empresa.NumeroRuc + "\\";
                        }

                        string pathToSave = ObtenerRutaArchivo(dirName, upload.Ruta, upload.Filename);

                        if (System.IO.File.Exists(pathToSave))
                        {
                            _file = File.ReadAllBytes(pathToSave);
                            upload.File = _file;
                        }
                    }
                }
                // Returns the same instance the caller passed, now carrying the file bytes if any
                // were found.
                return upload;
            }
            catch (Exception ex)
            {
                // Any failure, from the lookup, S3, Azure or disk, is logged and rethrown.
                logger.Error(ex);
                throw ex;
            }
        }
    }
}
