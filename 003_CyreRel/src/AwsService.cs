/*
 * Moves scan output between the local disk and Amazon S3 through one TransferUtility that the
 * constructor builds, with or without a proxy taken from app settings. The file and folder uploads
 * report progress through UploadProgress, and the folder and frame downloads report through
 * DownloadProgress. Each of these methods creates one UploadProcessEventArgs and updates it in
 * place before raising the event. Upload and Update send a NewScan to a single-scan or pair
 * workflow. That workflow registers the scan on the API server when needed, prepares its HTML
 * folder, pushes it to Bucket under the scan's AwsFolder, saves the record and then sends the
 * details to the API server.
 */
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using CyreRel.Properties;
using static CyreRel.GalrodorAPI;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace CyreRel
{
    /// <summary>
    /// Every public method works through the S3 client held in transferUtility and, unless told
    /// otherwise, the bucket in Bucket. Scan records are changed in place and written through
    /// AddUpdateScanInDB.
    /// </summary>
    public class AwsService : IService
    {     
        /// <summary>
        /// Created once in the constructor. Its S3Client is also used directly for listing,
        /// metadata and GetObject calls, so every request shares the same credentials, region and
        /// proxy settings.
        /// </summary>
        private TransferUtility transferUtility;
        /// <summary>
        /// Raised by uploadFile, uploadFolder and uploadFolderAsync. A handler gets the same args
        /// object on each callback of one call, so if it keeps the object it will later see newer
        /// values.
        /// </summary>
        public event UploadProgressHandler UploadProgress;
        /// <summary>
        /// Raised by DownloadFolder, DownloadFolderAsync and DownloadFrames before each file is
        /// fetched. The status therefore counts the files finished before the current one.
        /// </summary>
        public event UploadProgressHandler DownloadProgress;
        /// <summary>
        /// Bucket used by every request that takes no bucket argument. The constructor sets it from
        /// Resources.AWS_Bucket, and it stays settable from outside.
        /// </summary>
        public string Bucket { get; set; }

        RegionEndpoint RegionEndpoint = RegionEndpoint.USWest2;

        /// <summary>
        /// Builds the transfer utility from the stored user and key. The proxy path is taken only
        /// when the proxy setting is exactly the string "true". Any other value, or a missing
        /// setting, builds a direct client.
        /// </summary>
        public AwsService()
        {
            if (ConfigurationManager.AppSettings.Get("proxy") == "true")
            {
                // All proxy values come from appSettings. Int32.Parse throws if proxy_port is
                // missing or not a number, and that exception leaves the constructor, so no
                // service is created.
                AmazonS3Config config = new AmazonS3Config()
                {
                    ProxyCredentials = new System.Net.NetworkCredential(
                        ConfigurationManager.AppSettings.Get("proxy_user"),
                        ConfigurationManager.AppSettings.Get("proxy_password"),
                        ConfigurationManager.AppSettings.Get("proxy_domain")
                        ),
                    ProxyHost = ConfigurationManager.AppSettings.Get("proxy_host"),
                    ProxyPort = Int32.Parse(ConfigurationManager.AppSettings.Get("proxy_port")),
                    // for example -> "us-west-2"
                    RegionEndpoint = RegionEndpoint.USWest2
                };

                AmazonS3Client client = new AmazonS3Client(
                  Resources.AWS_user,
                  Resources.AWS_key,
                  config);

                transferUtility = new TransferUtility(client);
            }
            else
            {
                // Without a proxy, the utility creates its own client from the same user, key and
                // fixed US West 2 region.
                transferUtility = new TransferUtility(Resources.AWS_user, Resources.AWS_key, RegionEndpoint.USWest2);
            }
            // Backup and BackupAsync pass the backup bucket to uploadFile and leave Bucket as it is.
            Bucket = Resources.AWS_Bucket;
            Utils.LogInfo("AwsService/AwsService: aws service created | bucket=" + Bucket);
        }

        /// <summary>
        /// Uploads one local file to the given bucket, or to Bucket when null, under the key
        /// awsFolder/filename, keeping only the file name. For example, awsFolder "co/scan_1" with
        /// fileName "C:\tmp\cert.pdf" gives the key "co/scan_1/cert.pdf". The call blocks until the
        /// transfer ends and returns false on any exception.
        /// </summary>
        public bool uploadFile(string awsFolder, string fileName, string bucket = null)
        {
            // In show mode nothing is sent and success is reported, so callers carry on as if the
            // file were stored.
            if (Globals.settings.showMode)
            {
                Utils.LogInfo("AwsService/uploadFile: show mode - returning true to uploading " + fileName);
                return true;
            }
            // Created once per upload and then updated by every progress callback of that upload.
            UploadProcessEventArgs eg = new UploadProcessEventArgs();
            try
            {
                TransferUtilityUploadRequest request = new TransferUtilityUploadRequest
                {
                    BucketName = bucket ?? Bucket,
                    Key = awsFolder + "/" + Path.GetFileName(fileName),
                    FilePath = fileName
                };

                Utils.LogInfo("AwsService/uploadFile: uploading file | bucket=" + (bucket ?? Bucket) + " | awsFolder=" + awsFolder + " | fileName=" + fileName);

                // The SDK's PercentDone is passed through unchanged as the status, so a
                // single-file upload can report 100.
                request.UploadProgressEvent +=
                    (sender, e) =>
                    {
                        eg.Status = e.PercentDone;
                        eg.Source = ServiceType.AWS;
                        if (this.UploadProgress != null)
                        {
                            this.UploadProgress(eg);
                        }
                    };

                transferUtility.Upload(request);
            }
            catch (Exception ex)
            {
                // Only the first inner exception's message is pulled out for the log line, and the
                // full exception text follows it. The same pattern appears in the other catch
                // blocks.
                string innerExeption = "";
                if (ex.InnerException != null)
                {
                    innerExeption = ex.InnerException.Message;
                }
                Utils.LogInfo("AwsService/uploadFile: *** EXCEPTION! *** failed to upload file | innerException=" + innerExeption + " | Exception details: " + ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uploads every file under localPath, subfolders included, to Bucket with awsFolder as the
        /// key prefix, so relative paths under localPath are kept below that prefix. The call
        /// blocks until done and returns false on any exception.
        /// </summary>
        public bool uploadFolder(string awsFolder, string localPath)
        {
            UploadProcessEventArgs eg = new UploadProcessEventArgs();
            try
            {
                TransferUtilityUploadDirectoryRequest request =
                    new TransferUtilityUploadDirectoryRequest
                    {
                        BucketName = Bucket,
                        KeyPrefix = awsFolder,
                        Directory = localPath,
                        SearchOption = SearchOption.AllDirectories
                    };

                Utils.LogInfo("AwsService/uploadDirectory: uploading directory | bucket=" + Bucket + " | awsFolder=" + awsFolder + " | localPath=" + localPath);

                request.UploadDirectoryProgressEvent +=
                    (sender, e) =>
                    {
                        eg.Source = ServiceType.AWS;
                        // Progress is files done divided by total files, times 99, so the last
                        // file reports 99 rather than 100. For example, 3 of 10 files gives 0.3 *
                        // 99 = 29.7, which Convert.ToInt32 rounds to 30.
                        eg.Status = Convert.ToInt32((Convert.ToDouble(e.NumberOfFilesUploaded) / Convert.ToDouble(e.TotalNumberOfFiles)) * 99);
                        if (this.UploadProgress != null)
                        {                       
                            this.UploadProgress(eg);
                        }
                    };

                transferUtility.UploadDirectory(request);
            }
            catch (Exception ex)
            {
                string innerExeption = "";
                if (ex.InnerException != null)
                {
                    innerExeption = ex.InnerException.Message;
                }
                Utils.LogInfo("AwsService/uploadDirectory: *** EXCEPTION! *** failed to upload directory | innerException="+ innerExeption + " | Exception details: " + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same request and progress mapping as uploadFolder, but awaits instead of
        /// blocking. A cancelled token surfaces as an exception inside the try, so cancellation is
        /// logged and returns false rather than throwing.
        /// </summary>
        public async Task<bool> uploadFolderAsync(string awsFolder, string localPath, CancellationToken cancellation)
        {
            UploadProcessEventArgs eg = new UploadProcessEventArgs();
            try
            {
                TransferUtilityUploadDirectoryRequest request =
                    new TransferUtilityUploadDirectoryRequest
                    {
                        BucketName = Bucket,
                        KeyPrefix = awsFolder,
                        Directory = localPath,
                        SearchOption = SearchOption.AllDirectories
                    };

                Utils.LogInfo("AwsService/uploadDirectory: uploading directory | bucket=" + Bucket + " | awsFolder=" + awsFolder + " | localPath=" + localPath);

                request.UploadDirectoryProgressEvent +=
                    (sender, e) =>
                    {
                        eg.Source = ServiceType.AWS;
                        eg.Status = Convert.ToInt32((Convert.ToDouble(e.NumberOfFilesUploaded) / Convert.ToDouble(e.TotalNumberOfFiles)) * 99);
                        if (this.UploadProgress != null)
                        {                            
                            this.UploadProgress(eg);
                        }
                    };

                await transferUtility.UploadDirectoryAsync(request, cancellation);
            }
            catch (Exception ex)
            {
                string innerExeption = "";
                if (ex.InnerException != null)
                {
                    innerExeption = ex.InnerException.Message;
                }
                Utils.LogInfo("AwsService/uploadDirectory: *** EXCEPTION! *** failed to upload directory | innerException=" + innerExeption + " | Exception details: " + ex);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Downloads every non-empty object whose key starts with awsFolder from Bucket into dest,
        /// creating dest when the listing is not empty. Returns false when the listing has no
        /// objects or an S3 error occurs. File-system errors are not caught and reach the caller.
        /// </summary>
        public bool DownloadFolder(string awsFolder, string dest)
        {
            ListObjectsRequest listrequest = new ListObjectsRequest();
            listrequest.BucketName = Bucket;
            listrequest.Prefix = awsFolder;
            UploadProcessEventArgs eg = new UploadProcessEventArgs();
            eg.Source = ServiceType.AWS;
            int NumberOfFilesDownloaded = 0;
            try
            {
                // This single listing supplies both the objects to fetch and the count used as the
                // progress denominator.
                ListObjectsResponse list = transferUtility.S3Client.ListObjects(listrequest);

                if (list.S3Objects.Count > 0)
                {
                    if (!Directory.Exists(dest))
                    {
                        Directory.CreateDirectory(dest);
                    }

                    foreach (S3Object item in list.S3Objects)
                    {
                        // Zero-byte objects, such as folder marker keys, are skipped with no
                        // request and no progress event.
                        if (item.Size > 0)
                        {
                            // Status is computed before fetching, from files counted so far
                            // divided by all listed objects, skipped ones included. For example,
                            // the fourth of 10 listed objects reports 3 / 10 * 100 = 30.
                            eg.Status = Convert.ToInt32((Convert.ToDouble(NumberOfFilesDownloaded) / Convert.ToDouble(list.S3Objects.Count)) * 100);
                            if (this.DownloadProgress != null)
                            {
                                this.DownloadProgress(eg);
                            }

                            GetObjectRequest request = new GetObjectRequest { BucketName = Bucket, Key = item.Key };
                            using (GetObjectResponse transfer = transferUtility.S3Client.GetObject(request))
                            {
                                // The counter rises as soon as the response is open, even when the
                                // object is later skipped as lying outside dest or as the folder
                                // itself.
                                NumberOfFilesDownloaded++;
                                // Replace removes each occurrence of awsFolder from the key. For
                                // example, awsFolder "co/s1" with key "co/s1/img/a.jpg" leaves
                                // "/img/a.jpg".
                                string fileName = item.Key.Replace(awsFolder, "");

                                // when the folder itself
                                if (fileName.Length > 1)
                                {
                                    // The leftover name keeps its leading slash, so the example
                                    // above becomes dest + "//img/a.jpg".
                                    string filePath = dest + "/" + fileName;

                                    // Keys with segments such as ".." can resolve outside dest.
                                    // Those objects are logged and skipped, and the using block
                                    // still disposes the open response.
                                    if (!IsInsideFolder(dest + "/", filePath))
                                    {
                                        Utils.LogInfo("AwsService/DownloadFolder: skipping object outside destination folder | key=" + item.Key);
                                        continue;
                                    }

                                    // Any existing local copy is removed first, so the downloaded
                                    // object replaces it.
                                    if (File.Exists(filePath))
                                    {
                                        File.Delete(filePath);
                                    }

                                    transfer.WriteResponseStreamToFile(filePath);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An empty listing counts as failure here, which callers cannot tell apart
                    // from an S3 error.
                    Utils.LogInfo("AwsService/DownloadFolder: no items found on the server");
                    return false;
                }
            }
            catch (AmazonS3Exception ex)
            {
                string innerExeption = "";
                if (ex.InnerException != null)
                {
                    innerExeption = ex.InnerException.Message;
                }
                Utils.LogInfo("AwsService/DownloadFolder: *** EXCEPTION! *** failed to download folder | innerException=" + innerExeption + " | Exception details: " + ex);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Awaits the same listing, filtering and write steps as DownloadFolder. Unlike
        /// DownloadFolder, an empty listing only logs and still returns true. Cancellation and file
        /// errors are not caught and reach the awaiting caller; only AmazonS3Exception becomes
        /// false.
        /// </summary>
        public async Task<bool> DownloadFolderAsync(string awsFolder, string dest, CancellationToken cancellation)
        {
            ListObjectsRequest listrequest = new ListObjectsRequest();
            listrequest.BucketName = Bucket;
            listrequest.Prefix = awsFolder;                        
            UploadProcessEventArgs eg = new UploadProcessEventArgs();
            eg.Source = ServiceType.AWS;
            int NumberOfFilesDownloaded = 0;
            try
            {
                ListObjectsResponse list = await transferUtility.S3Client.ListObjectsAsync(listrequest, cancellation);

                if (list.S3Objects.Count > 0)
                {
                    if (!Directory.Exists(dest))
                    {
                        Directory.CreateDirectory(dest);
                    }

                    foreach (S3Object item in list.S3Objects)
                    {
                        if (item.Size > 0)
                        {
                            eg.Status = Convert.ToInt32((Convert.ToDouble(NumberOfFilesDownloaded) / Convert.ToDouble(list.S3Objects.Count)) * 100);
                            if (this.DownloadProgress != null)
                            {
                                this.DownloadProgress(eg);
                            }

                            GetObjectRequest request = new GetObjectRequest { BucketName = Bucket, Key = item.Key };
                            // The body is written with the synchronous WriteResponseStreamToFile,
                            // so only the listing and the GetObject request receive the
                            // cancellation token.
                            using (GetObjectResponse transfer = await transferUtility.S3Client.GetObjectAsync(request, cancellation))
                            {
                                NumberOfFilesDownloaded++;
                                string fileName = item.Key.Replace(awsFolder, "");

                                // when the folder itself
                                if (fileName.Length > 1)
                                {
                                    string filePath = dest + "/" + fileName;

                                    if (!IsInsideFolder(dest + "/", filePath))
                                    {
                                        Utils.LogInfo("AwsService/DownloadFolder: skipping object outside destination folder | key=" + item.Key);
                                        continue;
                                    }

                                    if (File.Exists(filePath))
                                    {
                                        File.Delete(filePath);
                                    }

                                    transfer.WriteResponseStreamToFile(filePath);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Utils.LogInfo("AwsService/DownloadFolder: no items found on the server");
                }
            }
            catch (AmazonS3Exception ex)
            {
                string innerExeption = "";
                if (ex.InnerException != null)
                {
                    innerExeption = ex.InnerException.Message;
                }
                Utils.LogInfo("AwsService/DownloadFolder: *** EXCEPTION! *** failed to download folder | innerException=" + innerExeption + " | Exception details: " + ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks awsFolder/fileName in Bucket with a metadata request, so nothing is downloaded.
        /// Any S3 error gives false: a 404 is logged as not found and other status codes are logged
        /// as failures. Exceptions that are not AmazonS3Exception propagate.
        /// </summary>
        public bool IsFileExists(string awsFolder, string fileName)
        {
            GetObjectMetadataRequest request = new GetObjectMetadataRequest
            {
                BucketName = Bucket,
                Key = awsFolder + "/" + fileName
            };

            try
            {
                transferUtility.S3Client.GetObjectMetadata(request);
            }
            catch (AmazonS3Exception s3Exception)
            {
                if (s3Exception.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    Utils.LogInfo("AwsService/IsFileExists: file " + fileName + " not found in AWS");
                }
                else
                {
                    Utils.LogInfo("AwsService/IsFileExists: *** EXCEPTION! *** file access failed | Exception details: " + s3Exception);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tells whether filePath, once resolved to an absolute path, lies under folder, ignoring
        /// case. The root gets a trailing separator so that a sibling with a longer name does not
        /// match. For example, root C:\out\ accepts C:\out\a.jpg but rejects C:\out2\a.jpg, and
        /// rejects C:\out\..\x.jpg, which resolves to C:\x.jpg.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            try
            {
                string root = Path.GetFullPath(folder);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                return Path.GetFullPath(filePath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Paths that GetFullPath rejects, for example ones with invalid characters, count
                // as outside, so the caller skips that object.
                return false;
            }
        }

        /// <summary>
        /// Downloads only the non-empty objects under awsFolder whose key contains "_zoom_" into
        /// dest, joining paths with a backslash. Returns true also when the listing is empty, and
        /// false only on an S3 error.
        /// </summary>
        public bool DownloadFrames(string awsFolder, string dest)
        {
            ListObjectsRequest listrequest = new ListObjectsRequest();
            listrequest.BucketName = Bucket;
            listrequest.Prefix = awsFolder;            
            UploadProcessEventArgs eg = new UploadProcessEventArgs();
            eg.Source = ServiceType.AWS;
            int NumberOfFilesDownloaded = 0;

            try
            {
                ListObjectsResponse list = transferUtility.S3Client.ListObjects(listrequest);

                if (list.S3Objects.Count > 0)
                {
                    if (!Directory.Exists(dest))
                    {
                        Directory.CreateDirectory(dest);
                    }
                    foreach (S3Object item in list.S3Objects)
                    {
                        if (item.Size > 0 && item.Key.Contains("_zoom_"))
                        {
                            // The expected total is half of all listed objects, and at least 1.
                            // With 9 objects the divisor is 4, so the third zoom file reports 2 /
                            // 4 * 100 = 50. With one object the divisor is 1.
                            eg.Status = Convert.ToInt32((Convert.ToDouble(NumberOfFilesDownloaded) / Convert.ToDouble(Math.Max(1, list.S3Objects.Count / 2))) * 100);
                            if (this.DownloadProgress != null)
                            {
                                this.DownloadProgress(eg);
                            }

                            GetObjectRequest request = new GetObjectRequest { BucketName = Bucket, Key = item.Key };
                            using (GetObjectResponse transfer = transferUtility.S3Client.GetObject(request))
                            {
                                NumberOfFilesDownloaded++;
                                string fileName = item.Key.Replace(awsFolder, "");

                                if (fileName.Length > 0)
                                {
                                    // With awsFolder "co/s1/" and key "co/s1/f_zoom_1.jpg", the
                                    // leftover is "f_zoom_1.jpg" and the target is
                                    // dest\f_zoom_1.jpg.
                                    string filePath = dest + @"\" + fileName;

                                    if (!IsInsideFolder(dest + @"\", filePath))
                                    {
                                        Utils.LogInfo("AwsService/DownloadFrames: skipping object outside destination folder | key=" + item.Key);
                                        continue;
                                    }

                                    if (File.Exists(filePath))
                                    {
                                        File.Delete(filePath);
                                    }

                                    transfer.WriteResponseStreamToFile(filePath);
                                }
                            }
                        }
                    }
                }
            }
            catch (AmazonS3Exception ex)
            {
                Utils.LogInfo("AwsService/DownloadFrames: *** EXCEPTION! *** failed to download folder | Exception details: " + ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fetches BackupNewData.db from the galrodorbackup bucket, with awsFolder joined into the
        /// bucket argument, and writes it to dest/BackupNewData.db. An S3 error returns false. Any
        /// other exception triggers one more identical attempt, and that attempt's own exception is
        /// not caught.
        /// </summary>
        public bool DownloadBackupNewDataFile(string awsFolder, string dest)
        {
            try
            {                
                transferUtility.Download(
                    dest + "/" + "BackupNewData.db",
                    "galrodorbackup/" + awsFolder,
                    "BackupNewData.db");
            }
            catch (AmazonS3Exception ex)
            {
                Utils.LogInfo("AwsService/DownloadFile: *** EXCEPTION! *** failed to download file | Exception details: " + ex);
                return false;
            }
            catch (Exception)
            {
                // The second attempt returns true once it completes. If it throws too, the
                // exception leaves the method.
                transferUtility.Download(
                   dest + "/" + "BackupNewData.db",
                   "galrodorbackup/" + awsFolder,
                   "BackupNewData.db");
                return true;
            }

            return true;
        }

        /// <summary>
        /// Fetches fileName from Bucket/awsFolder to the local path dest. The transfer utility
        /// writes dest first. The same object is then requested again, dest is deleted, and the
        /// response stream is written in its place. Only AmazonS3Exception is caught and turned
        /// into false.
        /// </summary>
        public bool DownloadFile(string awsFolder, string fileName, string dest)
        {
            try
            {
                GetObjectRequest request = new GetObjectRequest
                {
                    BucketName = Bucket + "/" + awsFolder,
                    Key = fileName
                };

                transferUtility.Download(
                    dest,
                    Bucket + "/" + awsFolder,
                    fileName);

                using (GetObjectResponse transfer = transferUtility.S3Client.GetObject(request))
                {
                    if (File.Exists(dest))
                    {
                        File.Delete(dest);
                    }

                    transfer.WriteResponseStreamToFile(dest);
                }
            }
            catch (AmazonS3Exception ex)
            {
                Utils.LogInfo("AwsService/DownloadFile: *** EXCEPTION! *** failed to download file | Exception details: " + ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Logs serverPath before and after, then returns it as the URL.
        /// </summary>
        public string GetScanUrl(NewScan scanResult, string serverPath, bool embed = false, bool edit = false)
        {
            Utils.LogInfo("AwsService/getScanUrl: generating scans aws url with options | original url: " + serverPath);

            string url = "";
            url = serverPath;
            Utils.LogInfo("AwsService/getScanUrl: new url: " + url);

            return url;
        }

        /// <summary>
        /// Publishes one non-pair scan. When TorbeRioServerPath is empty, the scan is first
        /// registered on the API server. Then the HTML folder is built, the certificate is copied
        /// into it, the folder is uploaded, counters are raised, the record is saved, temporary
        /// files are removed and the details are sent. Returns false if the local scan folder is
        /// missing, registration fails or the folder upload fails.
        /// </summary>
        private bool uploadSingleScan(NewScan scanResult, bool deleteTempFiles = true)
        {
            string awsPath = null;

            Utils.LogInfo("AwsService/uploadSingleScan: starting upload scan " + scanResult.Name);

            if (string.IsNullOrEmpty(scanResult.TorbeRioServerPath))
            {
                // creates a unique aws folder from scan name and format date
                if (string.IsNullOrEmpty(scanResult.AwsFolder))
                {
                    // The new folder is stored on the scan at once. If registration then fails,
                    // Upload saves the scan, and a later call reuses this folder instead of
                    // building one from a later date.
                    awsPath = Globals.settings.CompanyAWSFolder.Replace("http://", "https://") + "/" + Utils.FixSpecialChars(scanResult.Name) + "_" + Utils.GetFormatedDate();
                    scanResult.AwsFolder = awsPath;
                }                    
                else
                    awsPath = scanResult.AwsFolder;

                long size = 0;
                try
                {
                    // The size sent for registration is that of data\scans\<ScanID> under
                    // Globals.local_path. If that folder is missing, the upload stops before
                    // anything is registered.
                    size = Utils.GetDirectorySize(Globals.local_path + @"\data\scans\" + scanResult.ScanID);
                }
                    
                catch (DirectoryNotFoundException error)
                {
                    Utils.LogInfo($"AwsService/uploadSingleScan: *** ERROR! *** DirectoryNotFound");
                    return false;
                }

                // A null result means the API call failed. The scan then has no server ID or path,
                // so the next call registers it again.
                Dictionary<String, String> result = Globals.TorberioAPI.GenerateAwsPath("scanresult.html", awsPath, size);
                if (result == null)
                {
                    Utils.LogInfo("AwsService/uploadSingleScan: *** ERROR! *** connection to API server failed");
                    return false;
                }

                // The result must hold the keys id, share and embed; a missing key throws
                // KeyNotFoundException out of this method.
                scanResult.TorbeRioServerID = result["id"];
                scanResult.TorbeRioServerPath = GetScanUrl(scanResult, result["share"]);
                scanResult.TorbeRioServerEmbededPath = GetScanUrl(scanResult, result["embed"], true);
                // The API registration is saved before anything is uploaded. Once
                // TorbeRioServerPath is set, a later call with the same scan takes the else branch
                // and does not register a second time. The stored AwsFolder keeps the retry in the
                // same S3 folder.
                scanResult.AddUpdateScanInDB(false, false, "AwsService/uploadSingleScan 529");
            }
            else
            {
                awsPath = scanResult.AwsFolder;
                Utils.LogInfo("AwsService/uploadSingleScan: " + scanResult.Name + " already created on API server");
            }
             
            Utils.LogInfo("AwsService/uploadSingleScan: awsPath=" + awsPath);
            Utils.LogInfo("AwsService/uploadSingleScan: TorbeRioServerID=" + scanResult.TorbeRioServerID + " | TorbeRioServerPath=" + scanResult.TorbeRioServerPath + " | TorbeRioServerEmbededPath=" + scanResult.TorbeRioServerEmbededPath);

            // creates the html and returns the path of the html folder
            string htmlPath = Path.GetDirectoryName(HtmlBuilder.BuildSingleScan(scanResult, HTMLtype.AWS));
            // uploadFolder sends everything in htmlPath, so the logo and certificate are placed in
            // this folder before that call to go up with the page.
            Utils.LogInfo("AwsService/uploadSingleScan: htmlPath=" + htmlPath);

            // update company logo and details
            Utils.GetCompanyLogo(htmlPath);

            // copying certificate file in the path of the html folder
            if (!string.IsNullOrEmpty(scanResult.certFile))
            {
                Utils.LogInfo("AwsService/uploadSingleScan: copying certificate file: " + scanResult.certFile);
                try
                {
                    string saveInFileName = "";
                    // The read-only flag is cleared first so that the File.Delete further down can
                    // remove the original.
                    File.SetAttributes(scanResult.certFile, FileAttributes.Normal);
                    // The copy takes its web-safe name and overwrites any earlier copy with that
                    // name.
                    File.Copy(scanResult.certFile, htmlPath + @"\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)), true);
                    
                    // Only certificates stored under the program folder are deleted, and only when
                    // the scan is not also kept locally or on FTP.
                    if (scanResult.certFile.Contains(Globals.local_path))
                    {
                        // we'll delete the certificate file only if we don't want to save anywhere
                        if (!scanResult.savedLocal && !scanResult.savedFTP)
                        {
                            try
                            {
                                File.Delete(scanResult.certFile);
                            }
                            catch (IOException ex)
                            {
                                Utils.LogInfo("AwsService/uploadSingleScan: *** EXCEPTION! *** failed to delete certificate file | Exception details: " + ex);
                            }
                        } 
                    }
                    else
                        Utils.LogInfo("AwsService/uploadSingleScan: certFile not in program local path");

                    // From here on, certFile holds just the web-safe file name, matching the copy
                    // beside the HTML. The record saved later keeps this name.
                    saveInFileName = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));

                    try
                    {
                        scanResult.certFile = saveInFileName;
                    }
                    catch
                    {

                    }                    
                }
                catch (IOException ex)
                {
                    // If the copy failed but a file with the web-safe name is already in the HTML
                    // folder, the scan still points to that name. Otherwise certFile keeps its
                    // full path.
                    try
                    {
                        if (File.Exists(htmlPath + @"\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile))))
                            scanResult.certFile = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));
                    }
                    catch
                    {
                        Utils.LogInfo("AwsService/uploadSingleScan: *** EXCEPTION! *** failed to copy or delete certificate file | Exception details: " + ex);
                    }                    
                }
                catch (UnauthorizedAccessException ex)
                {
                    Utils.LogInfo("AwsService/uploadSingleScan: *** EXCEPTION! *** access to certificate file is denied | Exception details: " + ex);
                }
            }
           
            // A failed upload returns false before savedAWS or RecStatus change, and Upload then
            // sets the scan to WaitToUpload.
            if (!uploadFolder(awsPath, htmlPath))
            {
                Utils.LogInfo("AwsService/uploadSingleScan: *** ERROR! *** failed to upload scan");
                return false;
            }
            Utils.LogInfo("AwsService/uploadSingleScan: scan upload complete");

            // A failed counter update is logged but does not fail the method, because the files
            // are already in S3.
            if (!Globals.TorberioAPI.IncreaseScanCounter(awsPath))
            {
                Utils.LogInfo("AwsService/uploadSingleScan: *** ERROR! *** counters update failed");
            }            

            // update local scan variables
            scanResult.AwsFolder = awsPath;
            Utils.LogInfo("AwsService/uploadSingleScan: scanResult.AwsFolder=" + scanResult.AwsFolder);

            scanResult.savedAWS = true;
            // When deleteTempFiles is false, the status is left as it was and the HTML folder
            // below is kept.
            if (deleteTempFiles)
            {
                scanResult.RecStatus = RecordStatus.UploadComplete;
            }                

            Utils.LogInfo("AwsService/uploadSingleScan: finishing...");
            scanResult.AddUpdateScanInDB(false, false, "AwsService/uploadSingleScan 620");

            // removes the temporary file and directory
            try
            {
                // The HTML folder is deleted only when the caller allows it and the scan is not
                // also saved locally or to FTP.
                if (deleteTempFiles)
                {
                    if (!scanResult.savedLocal && !scanResult.savedFTP)
                    {
                        Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                    }                        
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("AwsService/uploadSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }

            // sends a request to update server
            Utils.LogInfo("AwsService/uploadSingleScan: sending scan info to API server...");
            // This save, unlike the earlier ones, passes true as its second argument, and it runs
            // just before the details go to the API server.
            scanResult.AddUpdateScanInDB(false, true, "uploadSingleScan 637");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, ServiceType.AWS);

            // if owner is defined, update it on the API server
            if (!string.IsNullOrEmpty(scanResult.Owner))
            {
                // The owner is sent with the server ID received at registration, or with the one
                // stored from an earlier run.
                Globals.TorberioAPI.UpdateScanOwner(scanResult.TorbeRioServerID, scanResult.Owner);
            }

            return true;
        }

        /// <summary>
        /// Publishes a pair scan with the same registration and save steps as uploadSingleScan, but
        /// with no certificate copy, counter update or owner update. The HTML folder is deleted
        /// whenever deleteTempFiles is set, whatever savedLocal or savedFTP say.
        /// </summary>
        private bool uploadPair(NewScan scanResult, bool deleteTempFiles = true)
        {
            string awsPath = null;

            Utils.LogInfo("AwsService/uploadPair: starting upload pair " + scanResult.Name);

            if (string.IsNullOrEmpty(scanResult.TorbeRioServerPath))
            {
                // creates a unique aws folder from scan name and format date
                if (string.IsNullOrEmpty(scanResult.AwsFolder))
                {
                    awsPath = Globals.settings.CompanyAWSFolder.Replace("http://", "https://") + "/" + Utils.FixSpecialChars(scanResult.Name) + "_" + Utils.GetFormatedDate();
                    scanResult.AwsFolder = awsPath;
                }
                else
                    awsPath = scanResult.AwsFolder;

                long size = 0;
                try
                {
                        size = Utils.GetDirectorySize(Globals.local_path + @"\data\scans\" + scanResult.ScanID);
                   
                }
                catch (DirectoryNotFoundException eror)
                {
                    Console.WriteLine(eror);
                    // The rethrow passes through Upload, which catches nothing, so the caller sees
                    // the exception and the scan status is not reset to WaitToUpload.
                    throw;
                }
                Dictionary<String, String> result = Globals.TorberioAPI.GenerateAwsPath("scanresult.html", awsPath, size);
                if (result == null)
                {
                    Utils.LogInfo("AwsService/uploadPair: *** ERROR! *** connection to API server failed");
                    return false;
                }

                scanResult.TorbeRioServerID = result["id"];
                scanResult.TorbeRioServerPath = GetScanUrl(scanResult, result["share"]);
                scanResult.TorbeRioServerEmbededPath = GetScanUrl(scanResult, result["embed"], true);
                scanResult.AddUpdateScanInDB(false, false, "AwsService/uploadPair 681");
            }
            else
            {
                awsPath = scanResult.AwsFolder;
                Utils.LogInfo("AwsService/uploadSingleScan: " + scanResult.Name + " already created on API server");
            }
                
            Utils.LogInfo("AwsService/uploadPair: TorbeRioServerID=" + scanResult.TorbeRioServerID + " | TorbeRioServerPath=" + scanResult.TorbeRioServerPath + " | TorbeRioServerEmbededPath=" + scanResult.TorbeRioServerEmbededPath);

            // create the html file
            var htmlFile = HtmlBuilder.BuildPair(scanResult, HTMLtype.AWS);
            var htmlPath = Path.GetDirectoryName(htmlFile);
            Utils.LogInfo("AwsService/uploadSingleScan: htmlPath=" + htmlPath);

            Utils.GetCompanyLogo(htmlPath);

            // This is the same folder as htmlPath. A failed upload returns false, and Upload
            // resets the status to WaitToUpload.
            if (!uploadFolder(awsPath, Path.GetDirectoryName(htmlFile)))
            {
                Utils.LogInfo("AwsService/uploadPair: *** ERROR! *** failed to upload pair");
                return false;
            }
            Utils.LogInfo("AwsService/uploadPair: pair upload complete");

            // update local scan variables
            scanResult.AwsFolder = awsPath;
            Utils.LogInfo("AwsService/uploadPair: AwsFolder=" + scanResult.AwsFolder);

            scanResult.savedAWS = true;
            if (deleteTempFiles)
            {
                scanResult.RecStatus = RecordStatus.UploadComplete;
            }                

            Utils.LogInfo("AwsService/uploadPair: finishing...");
            scanResult.AddUpdateScanInDB(false, false, "AwsService/uploadPair 711");

            // removes the temporary file and directory
            try
            {
                if (deleteTempFiles)
                {
                        Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("AwsService/uploadPair: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }

            // sends a request to update server
            Utils.LogInfo("AwsService/uploadPair: sending pair info to API server...");
            // Image is cleared on the record before the final save and the API update, so both
            // carry an empty Image for pairs.
            scanResult.Image = "";
            scanResult.AddUpdateScanInDB(false, true, "AwsService/uploadPair 727");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, ServiceType.AWS);

            return true;
        }

        /// <summary>
        /// Runs the backup upload on a thread-pool task. Being async void, it cannot be awaited and
        /// gives the caller no result. The bool from uploadFile is not read here. Unlike Backup, it
        /// makes no internet check.
        /// </summary>
        public async void BackupAsync(string fileToBackup)
        {
            var task = Task.Run(() =>
            {
                // The online flag and the file's existence are checked inside the task, when it
                // runs, not when BackupAsync is called.
                if (Globals.work_Online && File.Exists(fileToBackup))
                {
                    try
                    {
                        Utils.LogInfo("AwsService/BackupAsync: backuping file | fileToBackup=" + fileToBackup + " | CompanyAWSFolder=" + Globals.settings.CompanyAWSFolder);
                        // The backup bucket is passed to this upload only; Bucket is left as it is.
                        uploadFile(Globals.settings.CompanyAWSFolder, fileToBackup, "galrodorbackup");
                    }
                    catch (Exception ex)
                    {
                        string innerExeption = "";
                        if (ex.InnerException != null)
                        {
                            innerExeption = ex.InnerException.Message;
                        }
                        Utils.LogInfo("AwsService/BackupAsync: *** EXCEPTION! *** failed to backup file | innerException=" + innerExeption + " | Exception details: " + ex);
                    }
                }

            });
            await task;
        }

        public void Backup(string fileToBackup)
        {
            // The file is sent only when working online, an internet check passes and the file
            // exists. Otherwise nothing happens and nothing is logged.
            if (Globals.work_Online && Utils.CheckInternet() && File.Exists(fileToBackup))
            {
                try
                {
                    Utils.LogInfo("AwsService/Backup: backuping file | fileToBackup=" + fileToBackup + " | CompanyAWSFolder=" + Globals.settings.CompanyAWSFolder);

                    // Each backup of a file with the same name writes to the same key,
                    // CompanyAWSFolder/name, in the galrodorbackup bucket.
                    uploadFile(Globals.settings.CompanyAWSFolder, fileToBackup, "galrodorbackup");
                }
                catch (Exception ex)
                {
                    string innerExeption = "";
                    if (ex.InnerException != null)
                    {
                        innerExeption = ex.InnerException.Message;
                    }
                    Utils.LogInfo("AwsService/Backup: *** EXCEPTION! *** failed to backup file | innerException=" + innerExeption + " | Exception details: " + ex);
                }
            }
        }

        // upload scan+images
        public bool Upload(NewScan scanResult, bool deleteTempFiles = true)
        {
            // Chooses the workflow by PairScan. When that workflow returns false, the scan is set
            // to WaitToUpload and saved. When offline, false is returned and the scan is left
            // untouched.
            if (Globals.work_Online)
            {
                if (!scanResult.PairScan)
                {
                    if (!uploadSingleScan(scanResult, deleteTempFiles))
                    {
                        Utils.LogInfo("AwsService/Upload: upload single scan work failed");
                        scanResult.RecStatus = RecordStatus.WaitToUpload;
                        scanResult.AddUpdateScanInDB(false, false, null);
                        return false;
                    }
                }
                else
                {
                    if (!uploadPair(scanResult, deleteTempFiles))
                    {
                        Utils.LogInfo("AwsService/Upload: upload pair work failed");
                        scanResult.RecStatus = RecordStatus.WaitToUpload;
                        scanResult.AddUpdateScanInDB(false, false, null);
                        return false;
                    }
                }
            }
            else
            {
                Utils.LogInfo("AwsService/Upload: offline version, no aws upload possible");
                return false;
            }

            Utils.LogInfo("AwsService/Upload: upload work successful");
            return true;
        }

        /// <summary>
        /// Sends only the certificate: it is copied into LocalScanFolder under its web-safe name,
        /// that copy is uploaded to the scan's AwsFolder, and the API server is then told to update
        /// from the table. Returns false only when the certificate upload fails; copy errors are
        /// logged and the API call still happens.
        /// </summary>
        public bool ScanFromTableUpdate(NewScan scanResult, bool deleteFolder = false)
        {
            Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: starting CompanyDetailsUpdate scan " + scanResult.Name);

            // copying certificate file in the path of the html folder
            if (!string.IsNullOrEmpty(scanResult.certFile))
            {
                Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: copying certificate file: from " + scanResult.certFile + " to " + scanResult.LocalScanFolder + @"\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)));
                // A certFile with no directory part is already a bare name, so nothing is copied
                // or uploaded for it.
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(scanResult.certFile)))
                {
                    try
                    {
                        File.SetAttributes(scanResult.certFile, FileAttributes.Normal);
                        if (!Directory.Exists(scanResult.LocalScanFolder))
                        { Directory.CreateDirectory(scanResult.LocalScanFolder); }
                        File.Copy(scanResult.certFile, scanResult.LocalScanFolder + @"\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)), true);

                        if (!uploadFile(scanResult.AwsFolder, scanResult.LocalScanFolder + @"\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile))))
                        {
                            Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: *** ERROR! *** failed to upload certFile");
                            return false;
                        }
                        Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: certFile upload complete");

                        // we'll delete the certificate file only if we don't want to save anywhere
                        if (scanResult.certFile.Contains(Globals.local_path))
                        {
                            // certFile becomes the bare name only inside this branch. When the
                            // original is kept, certFile keeps its full path.
                            if (!scanResult.savedLocal && !scanResult.savedFTP)
                            {
                                try
                                {
                                    File.Delete(scanResult.certFile);
                                }
                                catch (Exception ex)
                                {
                                    Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: *** EXCEPTION! *** failed to delete certificate file | Exception details: " + ex);
                                }
                                scanResult.certFile = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));
                            }
                        }
                    }
                    catch (IOException ex)
                    {
                        Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: *** EXCEPTION! *** failed to copy certificate file | Exception details: " + ex);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: *** EXCEPTION! *** access to certificate file is denied | Exception details: " + ex);
                    }
                }
            }

            Globals.TorberioAPI.UpdateScanFromTable(scanResult, ServiceType.AWS);

            // removes the temporary folder
            try
            {
                if (deleteFolder)
                {
                    Utils.DeleteFilesAndFoldersRecursively(scanResult.LocalScanFolder);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("AwsService/updateSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }
            return true;
        }

        /// <summary>
        /// Uploads the whole LocalScanFolder again to the scan's AwsFolder, then asks the API
        /// server to update the company details. The folder is removed afterwards only when
        /// deleteFolder is true. Returns false only when the folder upload fails.
        /// </summary>
        public bool ScanCompanyDetailsUpdate(NewScan scanResult, bool deleteFolder = false)
        {
            Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: starting CompanyDetailsUpdate scan " + scanResult.Name);

            if (!uploadFolder(scanResult.AwsFolder, scanResult.LocalScanFolder))
            {
             
                Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: *** ERROR! *** failed to upload scan");
                return false;
            }
            Utils.LogInfo("AwsService/ScanCompanyDetailsUpdate: scan upload complete");      

            Globals.TorberioAPI.UpdateScanCompanyDetails(scanResult, ServiceType.AWS);

            // removes the temporary folder
            try
            {
                if (deleteFolder)
                {
                    Utils.DeleteFilesAndFoldersRecursively(scanResult.LocalScanFolder);
                }               
            }
            catch (Exception ex)
            {
                Utils.LogInfo("AwsService/updateSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }
            return true;
        }

        /// <summary>
        /// Makes no S3 request: only the API server is updated, then the local folder is removed if
        /// asked. Always returns true.
        /// </summary>
        public bool ScanDefaultsUpdate(NewScan scanResult, bool deleteFolder = false)
        {
            Utils.LogInfo("AwsService/ScanDefaultsUpdate: starting DefaultsUpdate scan " + scanResult.Name);
            Globals.TorberioAPI.UpdateScanDefaults(scanResult, ServiceType.AWS);

            // removes the temporary folder
            try
            {
                if (deleteFolder)
                {
                    Utils.DeleteFilesAndFoldersRecursively(scanResult.LocalScanFolder);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("AwsService/updateSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }
            return true;
        }


        /// <summary>
        /// Same shape as ScanDefaultsUpdate but with the B2C update call; always returns true.
        /// </summary>
        public bool ScanB2cUpdate(NewScan scanResult, bool deleteFolder = false)
        {
            Utils.LogInfo("AwsService/ScanB2cUpdate: starting B2cUpdate scan " + scanResult.Name);
            Globals.TorberioAPI.UpdateScanB2c(scanResult, ServiceType.AWS);

            // removes the temporary folder
            try
            {
                if (deleteFolder)
                {
                    Utils.DeleteFilesAndFoldersRecursively(scanResult.LocalScanFolder);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("AwsService/updateSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }
            return true;
        }
        /// <summary>
        /// Publishes an already registered single scan again from LocalScanFolder. The certificate
        /// is copied in, AwsFolder gets the company folder in front when needed, the folder is
        /// uploaded if it exists, the record is saved, temporary files are removed and the details
        /// are sent. Returns false only when the folder upload fails.
        /// </summary>
        private bool updateSingleScan(NewScan scanResult)
        {
            Utils.LogInfo("AwsService/updateSingleScan: starting update scan " + scanResult.Name);
            // GetScanUrl returns its path unchanged, so both paths keep their saved values.
            scanResult.TorbeRioServerPath = GetScanUrl(scanResult, scanResult.TorbeRioServerPath, false, true);
            scanResult.TorbeRioServerEmbededPath = GetScanUrl(scanResult, scanResult.TorbeRioServerEmbededPath, true, true);

            Utils.LogInfo("AwsService/updateSingleScan: TorbeRioServerID=" + scanResult.TorbeRioServerID + " | TorbeRioServerPath=" + scanResult.TorbeRioServerPath + " | TorbeRioServerEmbededPath=" + scanResult.TorbeRioServerEmbededPath);

            Utils.LogInfo("AwsService/updateSingleScan: htmlPath=" + scanResult.LocalScanFolder);

            // The logo is fetched into the folder only when logoUpdate is set. The flag is cleared
            // further down only if the folder is deleted.
            if (scanResult.logoUpdate)
            {
                Utils.GetCompanyLogo(scanResult.LocalScanFolder);
            }                

            // copying certificate file in the path of the html folder
            if (!string.IsNullOrEmpty(scanResult.certFile))
            {
                Utils.LogInfo("AwsService/updateSingleScan: copying certificate file: " + scanResult.certFile);
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(scanResult.certFile)))
                {
                            try
                            {
                                File.SetAttributes(scanResult.certFile, FileAttributes.Normal);
                                if (!Directory.Exists(scanResult.LocalScanFolder)) { Directory.CreateDirectory(scanResult.LocalScanFolder); }
                                File.Copy(scanResult.certFile, scanResult.LocalScanFolder + @"\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)), true);

                                // Unlike uploadSingleScan, the original under the program folder
                                // is deleted whatever savedLocal and savedFTP say, and certFile
                                // becomes the bare name whenever the copy succeeds.
                                if (scanResult.certFile.Contains(Globals.local_path))
                                {
                                    try
                                    {
                                        File.Delete(scanResult.certFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        Utils.LogInfo("AwsService/updateSingleScan: *** EXCEPTION! *** failed to delete certificate file | Exception details: " + ex);
                                    }
                                }
                                scanResult.certFile = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));
                            }
                            catch (IOException ex)
                            {
                                Utils.LogInfo("AwsService/updateSingleScan: *** EXCEPTION! *** failed to copy certificate file | Exception details: " + ex);
                            }
                            catch (UnauthorizedAccessException ex)
                            {
                                Utils.LogInfo("AwsService/updateSingleScan: *** EXCEPTION! *** access to certificate file is denied | Exception details: " + ex);
                            }
                }
            }

            // A folder name with no slash is taken as relative to the company folder, so "Room_1"
            // becomes CompanyAWSFolder + "/Room_1". The next AddUpdateScanInDB saves the change.
            if (!scanResult.AwsFolder.Contains("/"))
            {
                scanResult.AwsFolder = Globals.settings.CompanyAWSFolder + "/" + scanResult.AwsFolder;
            }

            // new upload
            // checking if scanresult local folder exists - if dont dont upload
            if (Directory.Exists(scanResult.LocalScanFolder))
            {
                // When LocalScanFolder does not exist, nothing is uploaded, but the method carries
                // on and marks the scan as saved to AWS.
                if (!uploadFolder(scanResult.AwsFolder, scanResult.LocalScanFolder))
                {

                    Utils.LogInfo("AwsService/updateSingleScan: *** ERROR! *** failed to upload scan");
                    return false;
                }
            }
            Utils.LogInfo("AwsService/updateSingleScan: scan upload complete");
           
            scanResult.savedAWS = true;

            Utils.LogInfo("AwsService/updateSingleScan: finishing...");
            scanResult.AddUpdateScanInDB(false, false, "AwsService/updateSingleScan 876");

            // removes the temporary file and directory
            try
            {
                // Local files are kept when the scan is also saved locally or to FTP. In that case
                // logoUpdate stays set and RecStatus is not changed below.
                if (!scanResult.savedLocal && !scanResult.savedFTP)
                {
                    scanResult.logoUpdate = false;
                    Utils.DeleteFilesAndFoldersRecursively(scanResult.LocalScanFolder);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("AwsService/updateSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }

            // sends a request to update server
            Utils.LogInfo("AwsService/updateSingleScan: sending scan info to API server...");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, ServiceType.AWS);
            // UploadComplete is set only after the API update, and the final save then writes it.
            if (!scanResult.savedLocal && !scanResult.savedFTP) scanResult.RecStatus = RecordStatus.UploadComplete;
            scanResult.AddUpdateScanInDB(false, true, "AwsService/updateSingleScan 890");
            return true;
        }

        /// <summary>
        /// Publishes a pair again from LocalScanFolder, with no certificate handling. The record is
        /// saved before the upload, so a new AwsFolder is stored even if the upload fails. Returns
        /// false only when the folder upload fails.
        /// </summary>
        private bool updatePair(NewScan scanResult)
        {
            Utils.LogInfo("AwsService/updatePair: starting update pair " + scanResult.Name);
            scanResult.TorbeRioServerPath = GetScanUrl(scanResult, scanResult.TorbeRioServerPath, false, true);
            scanResult.TorbeRioServerEmbededPath = GetScanUrl(scanResult, scanResult.TorbeRioServerEmbededPath, true, true);

            Utils.LogInfo("AwsService/updatePair: TorbeRioServerID=" + scanResult.TorbeRioServerID + " | TorbeRioServerPath=" + scanResult.TorbeRioServerPath + " | TorbeRioServerEmbededPath=" + scanResult.TorbeRioServerEmbededPath);

            Utils.LogInfo("AwsService/updatePair: htmlPath=" + scanResult.LocalScanFolder);

            if (scanResult.logoUpdate) Utils.GetCompanyLogo(scanResult.LocalScanFolder);

            string awsPath = Globals.settings.CompanyAWSFolder + "/" + Utils.FixSpecialChars(scanResult.Name) + "_" + Utils.GetFormatedDate();

            // aws folder doesnt exist - create one
            if (string.IsNullOrEmpty(scanResult.AwsFolder))
            {
                scanResult.AwsFolder = awsPath;
            }
            else
                awsPath = scanResult.AwsFolder;

            scanResult.AddUpdateScanInDB(false, false, "AwsService/updatePair 916");
            if (Directory.Exists(scanResult.LocalScanFolder))
            {
                if (!uploadFolder(scanResult.AwsFolder, scanResult.LocalScanFolder))
                {
                    Utils.LogInfo("AwsService/updatePair: *** ERROR! *** failed to upload pair");
                    return false;
                }
            }
            Utils.LogInfo("AwsService/updatePair: pair upload complete");

            scanResult.savedAWS = true;

            Utils.LogInfo("AwsService/updatePair: finishing...");
            scanResult.AddUpdateScanInDB(false, false, "AwsService/updatePair 931");

            // removes the temporary file and directory
            try
            {
                if (!scanResult.savedLocal && !scanResult.savedFTP)
                {
                    Utils.DeleteFilesAndFoldersRecursively(scanResult.LocalScanFolder);
                }                   
            }
            catch (Exception ex)
            {
                Utils.LogInfo("AwsService/updatePair: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }

            // sends a request to update server
            Utils.LogInfo("AwsService/updatePair: sending pair info to API server...");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, ServiceType.AWS);
            // logoUpdate is cleared only in the same case in which the folder was deleted above.
            if (!scanResult.savedLocal && !scanResult.savedFTP)
            {
                scanResult.logoUpdate = false;
                scanResult.RecStatus = RecordStatus.UploadComplete;               
            }
            scanResult.AddUpdateScanInDB(false, true, "AwsService/updatePair 916");
            return true;
        }

        /// <summary>
        /// Chooses updateSingleScan or updatePair by PairScan. On failure, the scan status is not
        /// changed here. When offline, false is returned and the scan is not touched.
        /// </summary>
        public bool Update(NewScan scanResult)
        {
            if (Globals.work_Online)
            {
                if (!scanResult.PairScan)
                {
                    if (!updateSingleScan(scanResult))
                    {
                        Utils.LogInfo("AwsService/Update: update single scan work failed");
                        return false;
                    }
                }
                else
                {
                    if (!updatePair(scanResult))
                    {
                        Utils.LogInfo("AwsService/Update: update pair work failed");
                        return false;
                    }
                }
            }
            else
            {
                Utils.LogInfo("AwsService/Update: offline version, no aws update possible");
                return false;
            }

            Utils.LogInfo("AwsService/Update: update work successful");
            return true;
        }

        /// <summary>
        /// Makes no S3 or API call and always reports success.
        /// </summary>
        public bool Delete(NewScan scanResult, bool isOverwriteMode = false)
        {
            return true;
        }

        public ServiceType GetServiceType()
        {
            return ServiceType.AWS;
        }

        /// <summary>
        /// The legacy record is only removed through the API; the ScanResult Upload/Update
        /// overloads exist for IService and always throw.
        /// </summary>
        public bool Delete(ScanResult scanResult, bool isOverwriteMode = false)
        {
            // True is returned whatever the API call does.
            Globals.TorberioAPI.DeleteScan(scanResult.AWSPath, scanResult);
            return true;
        }

        public bool Upload(ScanResult scanResult, bool deleteFiles = true)
        {
            throw new NotSupportedException();
        }

        public bool Update(ScanResult scanResult)
        {
            throw new NotSupportedException();
        }

        #region NotifyDelegates
        /// <summary>
        /// Shared by UploadProgress and DownloadProgress. Handlers receive the per-call args with
        /// Source set to AWS and Status as a percentage.
        /// </summary>
        public delegate void UploadProgressHandler(UploadProcessEventArgs e);
#endregion
    }
}
