/*
 * Wraps one Amazon S3 bucket for the scan workflow. The constructors build a single
 * TransferUtility from access keys and a region, and every S3 operation goes through it, either as
 * a TransferUtility upload or as a direct call on its S3Client. The Bucket string may carry a key
 * prefix after its first slash; most methods split it into the real bucket name and a prefix
 * placed in front of each key, while uploadFolderAsync and CheckAwsConnection pass Bucket
 * unchanged. The public Upload and Update entry points build an HTML folder for a scan or pair,
 * push it with uploadFolder, then register it with the API server and save the scan record. Upload
 * and download progress reach subscribers through the UploadProgress and DownloadProgress events,
 * and most failures are logged and returned as false rather than thrown.
 */
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.S3.Transfer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static CyreRel.GalrodorAPI;

namespace CyreRel
{
    /// <summary>
    /// Implements IService for the external S3 target. Only the NewScan overloads of Upload and
    /// Update do any work; the ScanResult overloads throw NotSupportedException.
    /// </summary>
    public class ExternalAwsService : IService
    {
        /// <summary>
        /// A bucket name, optionally followed by "/" and a key prefix. For example,
        /// "media/clients/a" addresses bucket "media" with keys under "clients/a/". Each operation
        /// reads it afresh, so changing it after construction redirects later calls.
        /// </summary>
        public string Bucket { get; set; }
        /// <summary>
        /// Both events use this delegate. Within one operation, subscribers receive the same
        /// UploadProcessEventArgs instance again and again, with Status overwritten before each
        /// call.
        /// </summary>
        public delegate void UploadProgressHandler(UploadProcessEventArgs e);
        public event UploadProgressHandler UploadProgress;
        public event UploadProgressHandler DownloadProgress;
        /// <summary>
        /// Created once per instance with the credentials and region. Its S3Client is used directly
        /// for listing, getting, copying, deleting and metadata calls.
        /// </summary>
        private TransferUtility transferUtility;

        public ExternalAwsService()
        {
            // USWest2 is the fallback: any AwsRegion value without a case below leaves this value
            // in place.
            RegionEndpoint resultRegion = RegionEndpoint.USWest2;

            // The region comes from global settings. The newer regions further down are looked up
            // by their system name string instead of a RegionEndpoint field.
            switch (Globals.settings.ExternalCloudRegion)
            {
                case AwsRegion.USWest1:
                    resultRegion = RegionEndpoint.USWest1;
                    break;
                case AwsRegion.USWest2:
                    resultRegion = RegionEndpoint.USWest2;
                    break;
                case AwsRegion.APNortheast1:
                    resultRegion = RegionEndpoint.APNortheast1;
                    break;
                case AwsRegion.APSoutheast1:
                    resultRegion = RegionEndpoint.APSoutheast1;
                    break;
                case AwsRegion.APSoutheast2:
                    resultRegion = RegionEndpoint.APSoutheast2;
                    break;
                case AwsRegion.EUCentral1:
                    resultRegion = RegionEndpoint.EUCentral1;
                    break;
                case AwsRegion.EUWest1:
                    resultRegion = RegionEndpoint.EUWest1;
                    break;
                case AwsRegion.SAEast1:
                    resultRegion = RegionEndpoint.SAEast1;
                    break;
                case AwsRegion.USEast1:
                    resultRegion = RegionEndpoint.USEast1;
                    break;
                case AwsRegion.CNNorth1:
                    resultRegion = RegionEndpoint.CNNorth1;
                    break;
                case AwsRegion.USGovCloudWest1:
                    resultRegion = RegionEndpoint.USGovCloudWest1;
                    break;
                case AwsRegion.APSouth1:
                    resultRegion = RegionEndpoint.GetBySystemName("ap-south-1");
                    break;
                case AwsRegion.APNortheast2:
                    resultRegion = RegionEndpoint.GetBySystemName("ap-northeast-2");
                    break;
                case AwsRegion.EUWest2:
                    resultRegion = RegionEndpoint.GetBySystemName("eu-west-2");
                    break;
                case AwsRegion.USEast2:
                    resultRegion = RegionEndpoint.GetBySystemName("us-east-2");
                    break;
                case AwsRegion.CACentral1:
                    resultRegion = RegionEndpoint.GetBySystemName("ca-central-1");
                    break;
                case AwsRegion.EUWest3:
                    resultRegion = RegionEndpoint.GetBySystemName("eu-west-3");
                    break;
                default:
                    break;
            }
         
            // Credentials and bucket also come from Globals.settings, so that object must be
            // populated before this constructor runs.
            transferUtility = new TransferUtility(Globals.settings.ExternalCloudAccessKey, Globals.settings.ExternalCloudSecretAccessKey, resultRegion);
            this.Bucket = Globals.settings.ExternalCloudBucket;
            Utils.LogInfo("ExternalAwsService/ExternalAwsService: aws service created | bucket=" + Bucket);
        }
        /// <summary>
        /// Same region mapping as the parameterless constructor, but credentials, bucket and region
        /// come from the arguments instead of Globals.settings. Unmatched regions again fall back
        /// to USWest2.
        /// </summary>
        public ExternalAwsService(string awsAccessKey, string awsSecretAccessKey, string Bucket, AwsRegion awsRegion)
        {
            RegionEndpoint resultRegion = RegionEndpoint.USWest2;
            switch (awsRegion)
            {
                case AwsRegion.USWest1:
                    resultRegion = RegionEndpoint.USWest1;
                    break;
                case AwsRegion.USWest2:
                    resultRegion = RegionEndpoint.USWest2;
                    break;
                case AwsRegion.APNortheast1:
                    resultRegion = RegionEndpoint.APNortheast1;
                    break;
                case AwsRegion.APSoutheast1:
                    resultRegion = RegionEndpoint.APSoutheast1;
                    break;
                case AwsRegion.APSoutheast2:
                    resultRegion = RegionEndpoint.APSoutheast2;
                    break;
                case AwsRegion.EUCentral1:
                    resultRegion = RegionEndpoint.EUCentral1;
                    break;
                case AwsRegion.EUWest1:
                    resultRegion = RegionEndpoint.EUWest1;
                    break;
                case AwsRegion.SAEast1:
                    resultRegion = RegionEndpoint.SAEast1;
                    break;
                case AwsRegion.USEast1:
                    resultRegion = RegionEndpoint.USEast1;
                    break;
                case AwsRegion.CNNorth1:
                    resultRegion = RegionEndpoint.CNNorth1;
                    break;
                case AwsRegion.USGovCloudWest1:
                    resultRegion = RegionEndpoint.USGovCloudWest1;
                    break;
                case AwsRegion.APSouth1:
                    resultRegion = RegionEndpoint.APSouth1;
                    break;
                case AwsRegion.APNortheast2:
                    resultRegion = RegionEndpoint.APNortheast2;
                    break;
                case AwsRegion.EUWest2:
                    resultRegion = RegionEndpoint.EUWest2;
                    break;
                case AwsRegion.USEast2:
                    resultRegion = RegionEndpoint.USEast2;
                    break;
                case AwsRegion.CACentral1:
                    resultRegion = RegionEndpoint.CACentral1;
                    break;
                case AwsRegion.EUWest3:
                    resultRegion = RegionEndpoint.EUWest3;
                    break;
                default:
                    break;
            }
            transferUtility = new TransferUtility(awsAccessKey, awsSecretAccessKey, resultRegion);
            // The parameter shadows the property, so "this." is needed to assign the property
            // instead of assigning the argument to itself.
            this.Bucket = Bucket;
            Utils.LogInfo("ExternalAwsService/ExternalAwsService: aws service created | bucket=" + Bucket);
        }

        public bool uploadFile(String awsFolder, String fileName)
        {
            // One args object is created per call and reused by every progress callback of this
            // upload.
            UploadProcessEventArgs uploadEvnt = new UploadProcessEventArgs();
            try
            {
                TransferUtilityUploadRequest fileTransferUtilityRequest = new TransferUtilityUploadRequest
                {
                    FilePath = fileName
                };
                string bucketRoot = "";
                // For example, Bucket "media/clients/a", awsFolder "scan1" and fileName
                // "C:\tmp\v.mp4" give BucketName "media" and Key "clients/a/scan1/v.mp4". With
                // Bucket "media" the Key is just "scan1/v.mp4".
                if (Bucket.Contains("/"))
                {
                    var tempLst = Bucket.Split('/').ToList();
                    bucketRoot = fileTransferUtilityRequest.BucketName = tempLst[0];
                    // Drops the bucket name, so the join below yields only the prefix segments.
                    tempLst.Remove(tempLst[0]);
                    try { fileTransferUtilityRequest.Key = String.Join("/", tempLst) + "/" + awsFolder + "/" + Path.GetFileName(fileName); }
                    catch { fileTransferUtilityRequest.Key = awsFolder + "/" + Path.GetFileName(fileName); }
                }
                else
                {
                    // With no slash, the whole Bucket string is the bucket name and keys start at
                    // awsFolder.
                    fileTransferUtilityRequest.BucketName = bucketRoot = Bucket;
                    fileTransferUtilityRequest.Key = awsFolder + "/" + Path.GetFileName(fileName);
                }
                Utils.LogInfo("ExternalAwsService/uploadFile: uploading file | bucket=" + Bucket + " | awsFolder=" + awsFolder + " | fileName=" + fileName);
                // PercentDone is passed straight through, so Status here runs from 0 to 100,
                // unlike the folder upload, which scales to 99.
                fileTransferUtilityRequest.UploadProgressEvent += new EventHandler<UploadProgressArgs>((sender, e) =>
                {
                    uploadEvnt.Source = ServiceType.ExternalAWS;
                    uploadEvnt.Status = e.PercentDone;
                    if (UploadProgress != null)
                        UploadProgress(uploadEvnt);
                });
                // upload the file using this TransferUtility
                if (Globals.IsDeveloper)
                    Utils.LogInfo("ExternalAwsService/uploadFile:" + JsonConvert.SerializeObject(fileTransferUtilityRequest));
                // The calling thread waits here for the whole transfer. Failures surface as
                // exceptions and become false below.
                transferUtility.Upload(fileTransferUtilityRequest);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/uploadFile: *** EXCEPTION! *** failed to upload file |  Exception details: " + ex?.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Uploads every file under localPath, subfolders included, to keys under
        /// &lt;prefix&gt;/&lt;awsFolder&gt;/, keeping each file's path relative to localPath
        /// beneath that key prefix.
        /// </summary>
        public bool uploadFolder(String awsFolder, String localPath)
        {
            UploadProcessEventArgs uploadEvnt = new UploadProcessEventArgs();
            // Source is set once here because the same args object is reused for every progress
            // event.
            uploadEvnt.Source = ServiceType.ExternalAWS;
            try
            {
                TransferUtilityUploadDirectoryRequest directoryTransferUtilityRequest = new TransferUtilityUploadDirectoryRequest
                {
                    Directory = localPath,
                    SearchOption = SearchOption.AllDirectories,
                };
                string bucketRoot = "";
                if (Bucket.Contains("/"))
                {
                    var tempLst = Bucket.Split('/').ToList();
                    bucketRoot = directoryTransferUtilityRequest.BucketName = tempLst[0];
                    tempLst.Remove(tempLst[0]);
                    // For example, Bucket "media/clients/a" and awsFolder "scan1" give KeyPrefix
                    // "clients/a/scan1/". The trailing slash separates the folder from the
                    // uploaded file names.
                    try { directoryTransferUtilityRequest.KeyPrefix = String.Join("/", tempLst) + "/" + awsFolder + "/"; }
                    catch { directoryTransferUtilityRequest.KeyPrefix = awsFolder + "/"; }
                }
                else
                {
                    directoryTransferUtilityRequest.BucketName = bucketRoot = Bucket;
                    directoryTransferUtilityRequest.KeyPrefix = awsFolder + "/";
                }
                // Logs the resolved bucket and key prefix, not the raw Bucket string, so the log
                // shows where the files actually go.
                Utils.LogInfo("ExternalAwsService/uploadDirectory: uploading directory | bucket=" + directoryTransferUtilityRequest.BucketName + " | awsFolder=" + directoryTransferUtilityRequest.KeyPrefix + " | localPath=" + directoryTransferUtilityRequest.Directory);
                directoryTransferUtilityRequest.UploadDirectoryProgressEvent += new EventHandler<UploadDirectoryProgressArgs>((sender, e) =>
                {
                    // Progress is files done over total files, scaled to 99 instead of 100. For
                    // example, 3 of 4 files gives 0.75 × 99 = 74.25, which Convert.ToInt32 rounds
                    // to 74. This handler never reports more than 99.
                    uploadEvnt.Status = Convert.ToInt32((Convert.ToDouble(e.NumberOfFilesUploaded) / Convert.ToDouble(e.TotalNumberOfFiles)) * 99);
                    if (UploadProgress != null)
                        UploadProgress(uploadEvnt);
                });
                // upload the directory using this TransferUtility
                Utils.LogInfo("ExternalAwsService/uploadDirectory:ExternalAwsService/CheckAwsConnection" + JsonConvert.SerializeObject(directoryTransferUtilityRequest));
                // Blocks until all files are sent. Any error inside the transfer comes out as an
                // exception and is returned as false.
                transferUtility.UploadDirectory(directoryTransferUtilityRequest);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/uploadDirectory: *** EXCEPTION! *** failed to upload directory |  Exception details: " + ex?.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Cancellable async version of uploadFolder. Here Bucket is used as the bucket name and
        /// awsFolder as the key prefix exactly as given: nothing is split on "/" and no trailing
        /// slash is added.
        /// </summary>
        public async Task<bool> uploadFolderAsync(String awsFolder, String localPath, CancellationToken cancellation)
        {
            UploadProcessEventArgs uploadEvnt = new UploadProcessEventArgs();
            uploadEvnt.Source = ServiceType.ExternalAWS;
            try
            {
                TransferUtilityUploadDirectoryRequest directoryTransferUtilityRequest = new TransferUtilityUploadDirectoryRequest
                {
                    BucketName = Bucket,
                    KeyPrefix = awsFolder,
                    Directory = localPath,
                    SearchOption = SearchOption.AllDirectories,
                };
                // The logged bucket is the raw Bucket string, because no splitting happens in this
                // method.
                Utils.LogInfo("ExternalAwsService/uploadDirectory: uploading directory | bucket=" + directoryTransferUtilityRequest.BucketName + " | awsFolder=" + directoryTransferUtilityRequest.KeyPrefix + " | localPath=" + directoryTransferUtilityRequest.Directory);
                directoryTransferUtilityRequest.UploadDirectoryProgressEvent += new EventHandler<UploadDirectoryProgressArgs>((sender, e) =>
                {
                    // Same 0–99 scaling as uploadFolder. For example, 1 of 3 files gives 33.
                    uploadEvnt.Status = Convert.ToInt32((Convert.ToDouble(e.NumberOfFilesUploaded) / Convert.ToDouble(e.TotalNumberOfFiles)) * 99);
                    if (UploadProgress != null)
                        UploadProgress(uploadEvnt);
                });
                // A cancelled or failed transfer throws out of this await; the exception is logged
                // and the method returns false.
                await transferUtility.UploadDirectoryAsync(directoryTransferUtilityRequest, cancellation);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/uploadDirectory: *** EXCEPTION! *** failed to upload directory |  Exception details: " + ex?.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Downloads the objects under &lt;prefix&gt;/&lt;awsFolder&gt;/ into dest, creating dest
        /// when the listing returns anything. Returns false when the listing is empty or S3 reports
        /// an error. Other exceptions, such as file-system errors while writing, are not caught
        /// here and reach the caller.
        /// </summary>
        public bool DownloadFolder(string awsFolder, string dest)
        {
            ListObjectsRequest request = new ListObjectsRequest();
            // Declared outside the branch because the prefix segments are needed again later, when
            // keys are turned into local file names.
            List<string> tempLst = new List<string>();
            string bucketRoot = "";
            if (Bucket.Contains("/"))
            {
                tempLst = Bucket.Split('/').ToList();
                request.BucketName = bucketRoot = tempLst[0];
                tempLst.Remove(tempLst[0]);
                try { request.Prefix = String.Join("/", tempLst) + "/" + awsFolder + "/"; }
                catch { request.Prefix = awsFolder + "/"; }
            }
            else
            {
                request.BucketName = bucketRoot = Bucket;
                request.Prefix = awsFolder + "/";
            }
            // The args are named for uploads but are raised through DownloadProgress in this
            // method.
            UploadProcessEventArgs uploadEvnt = new UploadProcessEventArgs();
            uploadEvnt.Source = ServiceType.ExternalAWS;
            int index = 0;
            try
            {
                // A single ListObjects call. Only the keys returned in this one response are
                // processed; no further pages are requested.
                ListObjectsResponse listresponse = transferUtility.S3Client.ListObjects(request);
                if (listresponse.S3Objects.Count > 0)
                {
                    // dest is created only when there is something to download.
                    if (!Directory.Exists(dest))
                        Directory.CreateDirectory(dest);
                    foreach (var obj in listresponse.S3Objects)
                    {
                        // Objects of 0 or 1 byte are skipped, which drops empty objects such as
                        // zero-byte folder keys. Skipped objects still count in the progress
                        // denominator.
                        if (obj.Size > 1)
                        {
                            // Status is computed before index is incremented. With 4 eligible
                            // objects the reports are 0, 25, 50 and 75, so this method never
                            // reports 100.
                            uploadEvnt.Status = Convert.ToInt32((Convert.ToDouble(index) / Convert.ToDouble(listresponse.S3Objects.Count)) * 100);
                            if (DownloadProgress != null)
                                DownloadProgress(uploadEvnt);
                            var request2 = new GetObjectRequest
                            {
                                BucketName = bucketRoot,
                                Key = obj.Key
                            };
                            using (var response = transferUtility.S3Client.GetObject(request2))
                            {
                                index++;
                                // Every occurrence of awsFolder in the key is removed, not only
                                // the leading one. For example, with Bucket "media", key
                                // "scan1/img.png" becomes "/img.png", giving dest + "\/img.png".
                                string tmpdest = obj.Key.Replace(awsFolder, "");
                                string destfName = "";
                                if (tmpdest.Length > 0)
                                {
                                    // When Bucket has a prefix, the joined prefix is removed as
                                    // well. For example, "clients/a/scan1/img.png" with awsFolder
                                    // "scan1" becomes "clients/a//img.png" and then "//img.png".
                                    if (tempLst.Any())
                                        destfName = dest + "\\" + tmpdest.Replace(String.Join("/", tempLst), "");
                                    else
                                        destfName = dest + "\\" + tmpdest;
                                    // Objects whose resolved path falls outside dest, such as a
                                    // key with "..\" segments, are logged and skipped instead of
                                    // written.
                                    if (IsInsideFolder(dest, destfName))
                                    {
                                        // An existing file is deleted first, so the download
                                        // replaces it.
                                        if (File.Exists(destfName))
                                            File.Delete(destfName);
                                        response.WriteResponseStreamToFile(destfName);
                                    }
                                    else
                                        Utils.LogInfo("ExternalAwsService/DownloadFolder: skipping object outside destination folder | key=" + obj.Key);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An empty listing counts as failure here. The async and frames variants
                    // return true in the same case.
                    return false;
                }
            }
            catch (AmazonS3Exception e)
            {
                Utils.LogInfo("ExternalAwsService/DownloadFolder: *** EXCEPTION! *** failed to download folder | Exception details: " + e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs the same list-and-download loop as DownloadFolder on a thread-pool thread via
        /// Task.Run, so DownloadProgress handlers are called off the caller's thread. Windows Forms
        /// subscribers must marshal back to the UI thread before touching controls.
        /// </summary>
        public async Task<bool> DownloadFolderAsync(string awsFolder, string dest, CancellationToken cancellation)
        {
            return await Task.Run(() =>
            {
                ListObjectsRequest request = new ListObjectsRequest();
                string bucketRoot = "";
                if (Bucket.Contains("/"))
                {
                    var tempLst = Bucket.Split('/').ToList();
                    request.BucketName = bucketRoot = tempLst[0];
                    tempLst.Remove(tempLst[0]);
                    try { request.Prefix = String.Join("/", tempLst) + "/" + awsFolder + "/"; }
                    catch { request.Prefix = awsFolder + "/"; }
                }
                else
                {
                    request.BucketName = bucketRoot = Bucket;
                    request.Prefix = awsFolder + "/";
                }
                // A fresh args object per call, shared by all progress reports of this download.
                UploadProcessEventArgs uploadEvnt = new UploadProcessEventArgs();
                uploadEvnt.Source = ServiceType.ExternalAWS;
                int index = 0;
                try
                {
                    ListObjectsResponse listresponse = transferUtility.S3Client.ListObjects(request);
                    if (listresponse.S3Objects.Count > 0)
                    {
                        if (!Directory.Exists(dest))
                            Directory.CreateDirectory(dest);
                        foreach (var obj in listresponse.S3Objects)
                        {
                            // Cancellation is checked only between objects. A download already in
                            // progress finishes first, and files already written stay in dest when
                            // false is returned.
                            if (cancellation.IsCancellationRequested)
                                return false;
                            if (obj.Size > 1)
                            {
                                uploadEvnt.Status = Convert.ToInt32((Convert.ToDouble(index) / Convert.ToDouble(listresponse.S3Objects.Count)) * 100);
                                if (DownloadProgress != null)
                                    DownloadProgress(uploadEvnt);
                                var request2 = new GetObjectRequest
                                {
                                    BucketName = bucketRoot,
                                    Key = obj.Key
                                };
                                using (var response = transferUtility.S3Client.GetObject(request2))
                                {
                                    index++;
                                    // Here the full request prefix is stripped instead of
                                    // awsFolder alone. For example, with Prefix
                                    // "clients/a/scan1/", key "clients/a/scan1/img.png" becomes
                                    // "img.png" and is written to dest + "\img.png".
                                    string tmpdest = obj.Key.Replace(request.Prefix, "");
                                    if (tmpdest.Length > 0)
                                    {
                                        string destfName = dest + "\\" + tmpdest;
                                        if (IsInsideFolder(dest, destfName))
                                        {
                                            if (File.Exists(destfName))
                                                File.Delete(destfName);
                                            response.WriteResponseStreamToFile(destfName);
                                        }
                                        else
                                            Utils.LogInfo("ExternalAwsService/DownloadFolder: skipping object outside destination folder | key=" + obj.Key);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (AmazonS3Exception e)
                {
                    Utils.LogInfo("ExternalAwsService/DownloadFolder: *** EXCEPTION! *** failed to download folder | Exception details: " + e);
                    return false;
                }
                // Unlike DownloadFolder, an empty listing falls through to true.
                return true;
            });
        }
        /// <summary>
        /// Downloads only the non-empty objects under the folder whose keys contain "_zoom_", into
        /// dest, with the full request prefix stripped from each key as in DownloadFolderAsync.
        /// </summary>
        public bool DownloadFrames(string awsFolder, string dest)
        {
            ListObjectsRequest request = new ListObjectsRequest();
            string bucketRoot = "";
            if (Bucket.Contains("/"))
            {
                var tempLst = Bucket.Split('/').ToList();
                request.BucketName = bucketRoot = tempLst[0];
                tempLst.Remove(tempLst[0]);
                try { request.Prefix = String.Join("/", tempLst) + "/" + awsFolder + "/"; }
                catch { request.Prefix = awsFolder + "/"; }
            }
            else
            {
                request.BucketName = bucketRoot = Bucket;
                request.Prefix = awsFolder + "/";
            }
            UploadProcessEventArgs uploadEvnt = new UploadProcessEventArgs();
            uploadEvnt.Source = ServiceType.ExternalAWS;
            int index = 0;
            try
            {
                // One listing call, as in DownloadFolder, so only the keys in this response are
                // considered.
                ListObjectsResponse listresponse = transferUtility.S3Client.ListObjects(request);
                if (listresponse.S3Objects.Count > 0)
                {
                    if (!Directory.Exists(dest))
                        Directory.CreateDirectory(dest);
                    foreach (var obj in listresponse.S3Objects)
                    {
                        // Unlike DownloadFolder, 1-byte objects pass this check; only size 0 is
                        // skipped.
                        if (obj.Size > 0 && obj.Key.Contains("_zoom_"))
                        {
                            // The denominator is half the listed count, using integer division.
                            // For example, with 10 objects listed it is 5, so the match at index 2
                            // reports 2 / 5 × 100 = 40. Math.Max keeps the divisor at 1 when a
                            // single object is listed and 1 / 2 would be 0.
                            uploadEvnt.Status = Convert.ToInt32((Convert.ToDouble(index) / Convert.ToDouble(Math.Max(1, listresponse.S3Objects.Count / 2))) * 100);
                            if (DownloadProgress != null)
                                DownloadProgress(uploadEvnt);
                            var request2 = new GetObjectRequest
                            {
                                BucketName = bucketRoot,
                                Key = obj.Key
                            };
                            using (var response = transferUtility.S3Client.GetObject(request2))
                            {
                                index++;
                                // For example, Prefix "scan1/" turns key "scan1/a_zoom_1.jpg" into
                                // "a_zoom_1.jpg".
                                string tmpdest = obj.Key.Replace(request.Prefix, "");
                                if (tmpdest.Length > 0)
                                {
                                    string destfName = dest + "\\" + tmpdest;
                                    if (IsInsideFolder(dest, destfName))
                                    {
                                        if (File.Exists(destfName))
                                            File.Delete(destfName);
                                        response.WriteResponseStreamToFile(destfName);
                                    }
                                    else
                                        Utils.LogInfo("ExternalAwsService/DownloadFrames: skipping object outside destination folder | key=" + obj.Key);
                                }
                            }
                        }
                    }
                }
            }
            catch (AmazonS3Exception e)
            {
                Utils.LogInfo("ExternalAwsService/DownloadFrames: *** EXCEPTION! *** failed to download folder | Exception details: " + e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Downloads only the listed objects whose full key appears in filesNames. The names must
        /// therefore include any bucket prefix and the folder, such as "scan1/a.png", not just
        /// "a.png".
        /// </summary>
        public bool DownloadFilesFromScanFolder(string awsFolder, List<string> filesNames, string dest)
        {
            ListObjectsRequest request = new ListObjectsRequest();
            string bucketRoot = "";
            if (Bucket.Contains("/"))
            {
                var tempLst = Bucket.Split('/').ToList();
                request.BucketName = bucketRoot = tempLst[0];
                tempLst.Remove(tempLst[0]);
                try { request.Prefix = String.Join("/", tempLst) + "/" + awsFolder + "/"; }
                catch { request.Prefix = awsFolder + "/"; }
            }
            else
            {
                request.BucketName = bucketRoot = Bucket;
                request.Prefix = awsFolder + "/";
            }
            UploadProcessEventArgs uploadEvnt = new UploadProcessEventArgs();
            uploadEvnt.Source = ServiceType.ExternalAWS;
            int index = 0;
            try
            {
                // Listing narrows the candidates to the folder; the name filter below then picks
                // the exact keys.
                ListObjectsResponse listresponse = transferUtility.S3Client.ListObjects(request);
                if (listresponse.S3Objects.Count > 0)
                {
                    if (!Directory.Exists(dest))
                        Directory.CreateDirectory(dest);
                    foreach (var obj in listresponse.S3Objects)
                    {
                        // List.Contains does an exact, case-sensitive comparison and scans the
                        // list once for each listed object.
                        if (obj.Size > 0 && filesNames.Contains(obj.Key))
                        {
                            // The denominator is every listed object, not just the requested ones,
                            // so when few names are requested the reported Status stays low.
                            uploadEvnt.Status = Convert.ToInt32((Convert.ToDouble(index) / Convert.ToDouble(listresponse.S3Objects.Count)) * 100);
                            if (DownloadProgress != null)
                                DownloadProgress(uploadEvnt);
                            var request2 = new GetObjectRequest
                            {
                                BucketName = bucketRoot,
                                Key = obj.Key
                            };
                            using (var response = transferUtility.S3Client.GetObject(request2))
                            {
                                index++;
                                // As in DownloadFolder, every occurrence of awsFolder is removed
                                // from the key, and any bucket prefix segments stay in the local
                                // file name.
                                string tmpdest = obj.Key.Replace(awsFolder, "");
                                if (tmpdest.Length > 0)
                                {
                                    string destfName = dest + "\\" + tmpdest;
                                    if (IsInsideFolder(dest, destfName))
                                    {
                                        if (File.Exists(destfName))
                                            File.Delete(destfName);
                                        response.WriteResponseStreamToFile(destfName);
                                    }
                                    else
                                        Utils.LogInfo("ExternalAwsService/DownloadFilesFromScanFolder: skipping object outside destination folder | key=" + obj.Key);
                                }
                            }
                        }
                    }
                }
            }
            catch (AmazonS3Exception e)
            {
                Utils.LogInfo("ExternalAwsService/DownloadFolder: *** EXCEPTION! *** failed to download folder | Exception details: " + e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Downloads one object, &lt;prefix&gt;/&lt;awsFolder&gt;/&lt;fileName&gt;, to dest. Here
        /// dest is the full local file path, not a folder, and an existing file there is replaced.
        /// No progress events are raised, and only S3 errors become false.
        /// </summary>
        public bool DownloadFile(string awsFolder, string fileName, string dest)
        {
            try
            {
                var request = new GetObjectRequest
                {
                };
                string bucketRoot = "";
                if (Bucket.Contains("/"))
                {
                    var tempLst = Bucket.Split('/').ToList();
                    request.BucketName = bucketRoot = tempLst[0];
                    tempLst.Remove(tempLst[0]);
                    try { request.Key = String.Join("/", tempLst) + "/" + awsFolder + "/" + fileName; }
                    catch { request.Key = awsFolder + "/" + fileName; }
                }
                else
                {
                    request.BucketName = bucketRoot = Bucket;
                    request.Key = awsFolder + "/" + fileName;
                }
                // Disposing the response closes the network stream once the file has been written.
                using (var response = transferUtility.S3Client.GetObject(request))
                {
                    if (File.Exists(dest))
                        File.Delete(dest);
                    response.WriteResponseStreamToFile(dest);
                }
            }
            catch (AmazonS3Exception e)
            {
                Utils.LogInfo("ExternalAwsService/DownloadFile: *** EXCEPTION! *** failed to download file | Exception details: " + e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Moves each listed object under &lt;prefix&gt;/&lt;source&gt;/ by copying it within the
        /// same bucket and then deleting the original, one object at a time. The first copy or
        /// delete failure returns false at once, leaving earlier objects moved and the rest still
        /// under source. An empty listing returns true with nothing moved.
        /// </summary>
        public bool MoveDirectory(String source, String dest)
        {
            ListObjectsResponse rootFilesResponse;
            ListObjectsRequest request = new ListObjectsRequest();
            string bucketRoot = "";
            if (Bucket.Contains("/"))
            {
                var tempLst = Bucket.Split('/').ToList();
                request.BucketName = bucketRoot = tempLst[0];
                tempLst.Remove(tempLst[0]);
                try { request.Prefix = String.Join("/", tempLst) + "/" + source + "/"; }
                catch { request.Prefix = source + "/"; }
            }
            else
            {
                request.BucketName = bucketRoot = Bucket;
                request.Prefix = source + "/";
            }
            try
            {
                // Only the first page of the listing is moved, since no continuation is requested.
                rootFilesResponse = transferUtility.S3Client.ListObjects(request);
            }
            catch (AmazonS3Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/MoveDirectory: *** EXCEPTION! *** failed to get source directory files list | source=" + source + " | Exception details: " + ex);
                return false;
            }
            foreach (S3Object file in rootFilesResponse.S3Objects)
            {
                // Replace changes every occurrence of source in the key. For example, source "old"
                // and dest "new" turn "clients/a/old/x.png" into "clients/a/new/x.png".
                var copyReq = new CopyObjectRequest
                {
                    SourceBucket = bucketRoot,
                    SourceKey = file.Key,
                    DestinationBucket = bucketRoot,
                    DestinationKey = file.Key.Replace(source, dest)
                };
                try
                {
                    transferUtility.S3Client.CopyObject(copyReq);
                }
                catch (AmazonS3Exception ex)
                {
                    Utils.LogInfo("ExternalAwsService/MoveDirectory: *** EXCEPTION! *** failed to copy file | source=" + source + " | dest=" + dest + " | fileName=" + file.Key + " | Exception details: " + ex);
                    return false;
                }
                // The original is deleted only after its copy succeeds, so a copy failure leaves
                // the source object in place.
                var delReq = new DeleteObjectRequest
                {
                    BucketName = bucketRoot,
                    Key = file.Key
                };
                try
                {
                    transferUtility.S3Client.DeleteObject(delReq);
                }
                catch (AmazonS3Exception ex)
                {
                    Utils.LogInfo("ExternalAwsService/MoveDirectory: *** EXCEPTION! *** failed to delete file | source=" + source + " | dest=" + dest + " | fileName=" + file.Key + " | Exception details: " + ex);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Tests the credentials and bucket by uploading a local settings file to the bucket root
        /// and then deleting it. Bucket is used as given, with no splitting on "/". Returns false
        /// if the local file is missing, the upload fails or the delete fails.
        /// </summary>
        public bool CheckAwsConnection()
        {
            //just to check if we connect fine 
            String sampleFilePath = Globals.local_path + "\\data\\torberio_settings.dia";
            // Key is the bare file name, and the delete below uses the same name as a literal, so
            // both must change together if the sample path changes.
            TransferUtilityUploadRequest fileTransferUtilityRequest = new TransferUtilityUploadRequest
            {
                BucketName = Bucket,
                Key = Path.GetFileName(sampleFilePath),
                FilePath = sampleFilePath
            };
            try
            {
                String toprint = fileTransferUtilityRequest.ToString();
                Utils.LogInfo(("ExternalAwsService/CheckAwsConnection" + toprint));

                // upload the file using this TransferUtility
                if (Globals.IsDeveloper)
                    Utils.LogInfo(("ExternalAwsService/CheckAwsConnection" + JsonConvert.SerializeObject(fileTransferUtilityRequest)));
                // Any exception from the upload, S3-related or not, is caught by one of the two
                // handlers below and returned as false.
                transferUtility.Upload(fileTransferUtilityRequest);
            }
            catch (AmazonS3Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/CheckAwsConnection: *** EXCEPTION! *** failed to upload file  | Exception details: \n|=>" + ex?.ToString());
                return false;
            }
            catch (Exception ex2)
            {
                Utils.LogInfo("ExternalAwsService/CheckAwsConnection: *** EXCEPTION! *** failed to upload file  | Exception details: \n|=>" + ex2?.ToString());
                return false;
            }
            // If this delete fails, the sample file stays in the bucket and the check reports
            // false.
            var delReq = new DeleteObjectRequest
            {
                BucketName = Bucket,
                Key = "torberio_settings.dia"
            };
            try
            {
                transferUtility.S3Client.DeleteObject(delReq);
            }
            catch (AmazonS3Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/CheckAwsConnection: *** EXCEPTION! *** failed to delete file  | Exception details: " + ex?.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks for an object with a metadata request, which returns headers only. fileName is
        /// relative to the bucket prefix, not to any scan folder. A 404 and every other S3 error
        /// both return false, so false alone does not prove the object is absent; non-S3 exceptions
        /// are not caught.
        /// </summary>
        public bool IsFileExists(string fileName)
        {
            var req = new GetObjectMetadataRequest();
            string bucketRoot = "";
            if (Bucket.Contains("/"))
            {
                var tempLst = Bucket.Split('/').ToList();
                req.BucketName = bucketRoot = tempLst[0];
                tempLst.Remove(tempLst[0]);
                try { req.Key = String.Join("/", tempLst) + "/" + fileName; }
                catch { req.Key = fileName; }
            }
            else
            {
                req.BucketName = bucketRoot = Bucket;
                req.Key = fileName;
            }
            try
            {
                transferUtility.S3Client.GetObjectMetadata(req);
            }
            catch (AmazonS3Exception es)
            {
                // The status code only decides which message is logged; both branches return
                // false.
                if (es.StatusCode == HttpStatusCode.NotFound)
                {
                    Utils.LogInfo("ExternalAwsService/IsFileExists: file " + fileName + " not found in AWS");
                    return false;
                }
                else
                {
                    Utils.LogInfo("ExternalAwsService/IsFileExists: *** EXCEPTION! *** file access failed | Exception details: " + es);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Deletes each listed object under &lt;prefix&gt;/&lt;folder&gt;/, one request per object.
        /// Returns false when listing fails, when nothing is found, or at the first failed delete;
        /// in that last case, objects before the failure are already gone.
        /// </summary>
        public bool DeleteFolder(string folder)
        {
            ListObjectsResponse rootFilesResponse;
            ListObjectsRequest request = new ListObjectsRequest();
            string bucketRoot = "";
            if (Bucket.Contains("/"))
            {
                var tempLst = Bucket.Split('/').ToList();
                request.BucketName = bucketRoot = tempLst[0];
                tempLst.Remove(tempLst[0]);
                try { request.Prefix = String.Join("/", tempLst) + "/" + folder + "/"; }
                catch { request.Prefix = folder + "/"; }
            }
            else
            {
                request.BucketName = bucketRoot = Bucket;
                request.Prefix = folder + "/";
            }
            Utils.LogInfo("ExternalAwsService/DeleteFolder", "INFO", "request.BucketName: " + request.BucketName);
            Utils.LogInfo("ExternalAwsService/DeleteFolder", "INFO", "request.Prefix: " + request.Prefix);
            try
            {
                // Listing failures of any kind are caught, while delete failures below are caught
                // only as AmazonS3Exception.
                rootFilesResponse = transferUtility.S3Client.ListObjects(request);
            }
            catch (AmazonS3Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/DeleteFolder: *** AmazonS3Exception-EXCEPTION! *** failed to get directory(" + Bucket+folder + "/) files list | Exception details: " + ex);
                return false;
            }
            catch (Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/DeleteFolder", "Progaram-EXCEPTION", "failed to get directory(" + Bucket + folder + "/) files list | Exception details: " + ex);
                return false;
            }
            // An empty folder counts as failure, so callers that check the result, such as
            // Delete(ScanResult), skip their follow-up work when the folder has no objects.
            if (rootFilesResponse.S3Objects.Count == 0)
            {
                Utils.LogInfo("ExternalAwsService/DeleteFolder: *** AmazonS3Exception-EXCEPTION! *** No files to delete in directory");
                return false;
            }
            foreach (S3Object file in rootFilesResponse.S3Objects)
            {
                var delReq = new DeleteObjectRequest
                {
                    BucketName = bucketRoot,
                    Key = file.Key
                };
                try
                {
                    transferUtility.S3Client.DeleteObject(delReq);
                }
                catch (AmazonS3Exception ex)
                {
                    Utils.LogInfo("ExternalAwsService/DeleteFolder: *** EXCEPTION! *** failed to delete file | fileName=" + file.Key + " | Exception details: " + ex);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Resolves both paths and checks for a prefix match. The added separator keeps a sibling
        /// such as "C:\out2\a.txt" from matching folder "C:\out", and "C:\out\..\x.txt" resolves to
        /// "C:\x.txt", which fails. The comparison ignores case, as Windows file names do.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            string root = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(filePath);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        private string fixPathMissingBucketName(string path, string basePath, string bucket, string name)
        {
            if ((!string.IsNullOrEmpty(bucket)) && (!path.Contains(bucket)))
                return basePath.Replace("http:", "https:") + bucket + "/" + name + "/scanresult.html";
            else
                return path;
        }
        /// <summary>
        /// Publishes one scan. It builds the HTML folder, adds the logo, certificate and optionally
        /// renamed video, uploads the folder, registers the URL with the API server, increments the
        /// scan counter and saves the record. A failure in the upload, registration or counter step
        /// returns false before the record is marked saved. deleteTempFiles controls both the
        /// UploadComplete status and removal of the local HTML folder.
        /// </summary>
        private bool uploadSingleScan(NewScan scanResult, bool deleteTempFiles = true)
        {
            Utils.LogInfo("ExternalAwsService/uploadSingleScan: starting upload scan " + scanResult.Name);
            // The folder name comes from FixedSpecialCharsName, and "http:" in the base path is
            // upgraded to "https:" before the bucket check.
            scanResult.AwsFolder = scanResult.FixedSpecialCharsName;
            scanResult.AWSPath = Globals.settings.ExternalCloudBasePath.Replace("http:", "https:") + scanResult.AwsFolder + "/scanresult.html";
            scanResult.AWSPath = fixPathMissingBucketName(scanResult.AWSPath, Globals.settings.ExternalCloudBasePath, Globals.settings.ExternalCloudBucket, scanResult.AwsFolder);
            Utils.LogInfo("ExternalAwsService/uploadSingleScan: AWSPath=" + scanResult.AWSPath + " | AwsFolder=" + scanResult.AwsFolder);
            // BuildSingleScan returns a file path; its directory is the folder that is uploaded
            // and later deleted.
            string htmlPath = Path.GetDirectoryName(HtmlBuilder.BuildSingleScan(scanResult, HTMLtype.ExternalCloud));
            Utils.LogInfo("ExternalAwsService/uploadSingleScan: htmlPath=" + htmlPath);
            Utils.GetCompanyLogo(htmlPath);
            // The certificate is copied into the upload folder under a web-safe name. The source
            // file is deleted only when it lies under the program's local path and the scan is not
            // also kept locally or on FTP.
            if (!String.IsNullOrEmpty(scanResult.certFile))
            {
                Utils.LogInfo("ExternalAwsService/uploadSingleScan: copying certificate file: " + scanResult.certFile + " from path: ");
                try
                {
                    System.IO.File.SetAttributes(scanResult.certFile, System.IO.FileAttributes.Normal);
                    File.Copy(scanResult.certFile, htmlPath + @"\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)), true);
                    if (scanResult.certFile.Contains(Globals.local_path))
                    {
                        if (!scanResult.savedLocal && !scanResult.savedFTP)
                        {
                            try
                            {
                                File.Delete(scanResult.certFile);
                            }
                            catch (IOException ex)
                            {
                                Utils.LogInfo("ExternalAwsService/uploadSingleScan: *** EXCEPTION! *** failed to delete certificate file | Exception details: " + ex?.ToString());
                            }
                        }
                    }
                    else
                        Utils.LogInfo("ExternalAwsService/uploadSingleScan: certFile not in program local path");
                    // certFile is rewritten to the bare web-safe name, so the scan now points at
                    // the uploaded copy. With no directory part left, a later updateSingleScan
                    // skips the copy step for it.
                    scanResult.certFile = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));
                }
                catch (IOException ex)
                {
                    // A copy or access failure is only logged; certFile keeps its old value and
                    // the upload goes on.
                    Utils.LogInfo("ExternalAwsService/uploadSingleScan: *** EXCEPTION! *** failed to copy or delete certificate file | Exception details: " + ex?.ToString());
                }
                catch (UnauthorizedAccessException ex)
                {
                    Utils.LogInfo("ExternalAwsService/uploadSingleScan: *** EXCEPTION! *** access to certificate file is denied | Exception details: " + ex?.ToString());
                }
            }
            // With the feature on, video.mp4 is renamed to the scan name. File.Copy without
            // overwrite throws if that name already exists; the error is only logged and video.mp4
            // stays in place.
            if (Globals.TorberioAPI.GetFeatures(Features.videoNameAsScanName, false))
            {
                if (File.Exists(htmlPath + "/video.mp4"))
                {
                    Utils.LogInfo("ExternalAwsService/uploadSingleScan: video Name As Scan Name is on , Changing video name");
                    string oldVidPath = htmlPath + "/"+ "video.mp4";
                    string newVidPath = htmlPath + "/" + Utils.FixSpecialChars(scanResult.Name) + ".mp4";
                    Utils.LogInfo("ExternalAwsService/uploadSingleScan: Original Path: " + oldVidPath + " | New Path: "+ newVidPath);
                    try
                    {
                        File.Copy(Path.GetFullPath(oldVidPath), Path.GetFullPath(newVidPath));
                        File.Delete(oldVidPath);
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo(string.Format("ExternalAwsService/uploadSingleScan: *** ERROR! *** failed to Change Video name To {0} | {1}", Utils.FixSpecialChars(scanResult.Name), ex));
                    }
                }
            }
            // A failed upload returns before anything is registered with the API server or saved.
            if (!uploadFolder(scanResult.AwsFolder, htmlPath))
            {
                Utils.LogInfo("ExternalAwsService/uploadSingleScan: *** ERROR! *** failed to upload scan | awsFolder:" + scanResult.AwsFolder + " localPath:" + htmlPath);
                return false;
            }
            Utils.LogInfo("ExternalAwsService/uploadSingleScan: scan upload complete To: " + scanResult.AwsFolder);
            // Registers the page URL and the folder's size. A null reply is treated as an
            // unreachable API server.
            Dictionary<string, string> scanInfo = Globals.TorberioAPI.GenerateAwsPath("scanresult.html", scanResult.AWSPath, Utils.GetDirectorySize(htmlPath), true);
            if (scanInfo == null)
            {
                Utils.LogInfo("ExternalAwsService/uploadSingleScan: *** ERROR! *** connection to API server failed");
                return false;
            }
            // The "id" from the reply becomes the scan's server ID, which the record saved below
            // carries.
            scanResult.TorbeRioServerID = scanInfo["id"];
            Utils.LogInfo("ExternalAwsService/uploadSingleScan: TorbeRioServerID=" + scanResult.TorbeRioServerID);
            // A counter failure returns false even though the files are already uploaded and
            // registered; Upload then marks the scan WaitToUpload.
            if (!Globals.TorberioAPI.IncreaseScanCounter(scanResult.AwsFolder))
            {
                Utils.LogInfo("ExternalAwsService/uploadSingleScan: *** ERROR! *** counters update failed");
                return false;
            }
            scanResult.SavedExternalAws = true;
            // Without temp-file deletion, RecStatus is left as it was.
            if (deleteTempFiles) { scanResult.RecStatus = RecordStatus.UploadComplete; }
            Utils.LogInfo("ExternalAwsService/uploadSingleScan: finishing...");
            // Saved before the temp folder is deleted and before the API update, so the record
            // reflects the upload even if those later steps fail.
            scanResult.AddUpdateScanInDB(false, true, "ExternalAwsService/uploadSingleScan 945");
            //delete html directory and content
            try
            {
                // In show mode the local HTML folder is kept even when deleteTempFiles is true.
                if (deleteTempFiles && !Globals.settings.showMode)
                {
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/uploadSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex?.ToString());
            }
            Utils.LogInfo("ExternalAwsService/uploadSingleScan: sending scan info to API server...");
            // The result is not checked; the method reports success once the record has been
            // saved.
            Globals.TorberioAPI.UpdateScanDetails(scanResult, ServiceType.ExternalAWS);
            return true;
        }
        /// <summary>
        /// Publishes a pair scan much like a single scan, but without the certificate, video or
        /// counter steps. The folder name comes from FixSpecialChars(Name), and the temp folder is
        /// removed whenever deleteTempFiles is true, regardless of show mode.
        /// </summary>
        private bool uploadPair(NewScan scanResult, bool deleteTempFiles = true)
        {
            Utils.LogInfo("ExternalAwsService/uploadPair: starting upload pair " + scanResult.Name);
            string outputPath = HtmlBuilder.BuildPair(scanResult, HTMLtype.ExternalCloud);
            string htmlPath = Path.GetDirectoryName(outputPath);
            Utils.LogInfo("ExternalAwsService/uploadPair: htmlPath=" + htmlPath);
            scanResult.AwsFolder = Utils.FixSpecialChars(scanResult.Name);
            // Upgrades "http:" to "https:" and inserts the bucket if it is missing, as in
            // uploadSingleScan.
            scanResult.AWSPath = fixPathMissingBucketName(Globals.settings.ExternalCloudBasePath.Replace("http:", "https:") + scanResult.AwsFolder + "/scanresult.html", Globals.settings.ExternalCloudBasePath, Globals.settings.ExternalCloudBucket, scanResult.AwsFolder);
            Utils.LogInfo("ExternalAwsService/uploadPair: AWSPath=" + scanResult.AWSPath + " | AwsFolder=" + scanResult.AwsFolder);
            Utils.GetCompanyLogo(htmlPath);
            // Uploads the directory of the built HTML file, which is the same folder as htmlPath.
            if (!uploadFolder(scanResult.AwsFolder, Path.GetDirectoryName(outputPath)))
            {
                Utils.LogInfo("ExternalAwsService/uploadPair: *** ERROR! *** failed to upload pair");
                return false;
            }
            Utils.LogInfo("ExternalAwsService/uploadPair: pair upload complete");
            // Same registration as for single scans; a null reply stops the pair before anything
            // is saved.
            Dictionary<string, string> scanInfo = Globals.TorberioAPI.GenerateAwsPath("scanresult.html", scanResult.AWSPath, Utils.GetDirectorySize(htmlPath), true);
            if (scanInfo == null)
            {
                Utils.LogInfo("ExternalAwsService/uploadPair: *** ERROR! *** connection to API server failed");
                return false;
            }
            scanResult.TorbeRioServerID = scanInfo["id"];
            Utils.LogInfo("ExternalAwsService/uploadPair: TorbeRioServerID=" + scanResult.TorbeRioServerID);
            scanResult.SavedExternalAws = true;
            if (deleteTempFiles)
            {
                scanResult.RecStatus = RecordStatus.UploadComplete;
            }
            Utils.LogInfo("ExternalAwsService/uploadPair: finishing...");
            scanResult.AddUpdateScanInDB(false, true, "ExternalAwsService/uploadPair 1002");
            try
            {
                if (deleteTempFiles)
                {
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/uploadPair: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex?.ToString());
            }
            Utils.LogInfo("ExternalAwsService/uploadPair: sending pair info to API server...");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, ServiceType.ExternalAWS);
            return true;
        }
        /// <summary>
        /// Entry point for a new upload, choosing the single or pair path by PairScan. A failed
        /// upload resets the record to WaitToUpload and saves it. In offline mode it returns false
        /// without touching the record.
        /// </summary>
        public bool Upload(NewScan scanResult, bool deleteFiles = true)
        {
            if (Globals.work_Online)
            {
                if (!scanResult.PairScan)
                {
                    if (!uploadSingleScan(scanResult, deleteFiles))
                    {
                        Utils.LogInfo("ExternalAwsService/Upload: upload single scan work failed");
                        scanResult.RecStatus = RecordStatus.WaitToUpload;
                        scanResult.AddUpdateScanInDB(false, false, null);
                        return false;
                    }
                }
                else if (!uploadPair(scanResult, deleteFiles))
                {
                    Utils.LogInfo("ExternalAwsService/Upload: upload pair work failed");
                    scanResult.RecStatus = RecordStatus.WaitToUpload;
                    scanResult.AddUpdateScanInDB(false, false, null);
                    return false;
                }
            }
            else
            {
                Utils.LogInfo("ExternalAwsService/Upload: offline version, no aws upload possible");
                return false;
            }
            Utils.LogInfo("ExternalAwsService/Upload: upload work successful");
            return true;
        }
        /// <summary>
        /// Republishes a scan that was already uploaded. If the name-derived folder differs from
        /// AwsFolder, the existing objects are first moved to the new folder, and the regenerated
        /// HTML is then uploaded over them. AWSPath is built from the base path as is, without the
        /// https upgrade or bucket check used on first upload.
        /// </summary>
        private bool updateSingleScan(NewScan scanResult)
        {
            Utils.LogInfo("ExternalAwsService/updateSingleScan: starting update scan " + scanResult.Name);
            string folderName = Utils.FixSpecialChars(scanResult.Name);
            // The folder name is derived from the current Name, so renaming the scan changes where
            // it is stored.
            scanResult.AWSPath = Globals.settings.ExternalCloudBasePath + folderName + "/scanresult.html";
            Utils.LogInfo("ExternalAwsService/updateSingleScan: TorbeRioServerID=" + scanResult.TorbeRioServerID + " | AWSPath=" + scanResult.AWSPath);
            string htmlPath = Path.GetDirectoryName(HtmlBuilder.BuildSingleScan(scanResult, HTMLtype.ExternalCloud));
            Utils.LogInfo("ExternalAwsService/updateSingleScan: htmlPath=" + htmlPath);
            Utils.GetCompanyLogo(htmlPath);
            if (!String.IsNullOrEmpty(scanResult.certFile))
            {
                Utils.LogInfo("ExternalAwsService/updateSingleScan: copying certificate file: " + scanResult.certFileName);
                // A certFile with no directory part is already a bare uploaded name, so copying is
                // skipped. Here the source is deleted whenever it lies under the local path,
                // without the savedLocal and savedFTP check used on first upload.
                if (!String.IsNullOrEmpty(Path.GetDirectoryName(scanResult.certFile)))
                {
                    try
                    {
                        System.IO.File.SetAttributes(scanResult.certFile, System.IO.FileAttributes.Normal);
                        File.Copy(scanResult.certFile, htmlPath + @"\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)), true);
                        if (Path.GetDirectoryName(scanResult.certFile).Contains(Globals.local_path))
                        {
                            File.Delete(scanResult.certFile);
                        }
                        scanResult.certFile = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));
                    }
                    catch (IOException ex)
                    {
                        Utils.LogInfo("ExternalAwsService/updateSingleScan: *** EXCEPTION! *** failed to copy certificate file | Exception details: " + ex?.ToString());
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        Utils.LogInfo("ExternalAwsService/updateSingleScan: *** EXCEPTION! *** access to certificate file is denied | Exception details: " + ex?.ToString());
                    }
                }
            }
            // A rename changes folderName. MoveDirectory must succeed before the upload, or the
            // update stops with false.
            if (!scanResult.AwsFolder.Equals(folderName))
            {
                if (!MoveDirectory(scanResult.AwsFolder, folderName))
                {
                    Utils.LogInfo("ExternalAwsService/updateSingleScan: *** ERROR! *** failed to upload scan | move directory failed");
                    return false;
                }
            }
            else
            {
                Utils.LogInfo("ExternalAwsService/updateSingleScan: same scan folder (same name)");
            }
            // Files with the same names overwrite the moved or existing objects under the new
            // folder.
            if (!uploadFolder(folderName, htmlPath))
            {
                Utils.LogInfo("ExternalAwsService/updateSingleScan: *** ERROR! *** failed to upload scan");
                return false;
            }
            Utils.LogInfo("ExternalAwsService/updateSingleScan: scan upload complete");
            scanResult.AwsFolder = folderName;
            scanResult.AWSPath = Globals.settings.ExternalCloudBasePath + folderName + "/scanresult.html";
            scanResult.SavedExternalAws = true;
            Utils.LogInfo("ExternalAwsService/updateSingleScan: finishing...");
            // The first save records the new folder and the external flag; the second save below
            // records the final status after the API update.
            scanResult.AddUpdateScanInDB(false, false, "ExternalAwsService/updateSingleScan 1120");
            //delete html directory and content
            try
            {
                // Cleared before the deletion, so the flag is reset even if deleting the folder
                // throws.
                scanResult.logoUpdate = false;
                Utils.DeleteFilesAndFoldersRecursively(htmlPath);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/updateSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex?.ToString());
            }
            Utils.LogInfo("ExternalAwsService/updateSingleScan: sending scan info to API server...");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, ServiceType.ExternalAWS);
            // UploadComplete is set only when no local or FTP copy also exists; otherwise
            // RecStatus stays as it was.
            if (!scanResult.savedLocal && !scanResult.savedFTP)
                scanResult.RecStatus = RecordStatus.UploadComplete;
            scanResult.AddUpdateScanInDB(false, true, "ExternalAwsService/updateSingleScan 1195");
            return true;
        }
        /// <summary>
        /// Republishes a pair. As in updateSingleScan, a renamed pair has its objects moved to the
        /// new folder before the new HTML is uploaded, and the logo is fetched only when logoUpdate
        /// is set.
        /// </summary>
        private bool updatePair(NewScan scanResult)
        {
            Utils.LogInfo("ExternalAwsService/updatePair: starting update pair " + scanResult.Name);
            string htmlPath = Path.GetDirectoryName(HtmlBuilder.BuildPair(scanResult, HTMLtype.ExternalCloud));
            Utils.LogInfo("ExternalAwsService/updatePair: htmlPath=" + htmlPath);

            string folderName = Utils.FixSpecialChars(scanResult.Name);
            // Unlike updateSingleScan, AWSPath is set here before the move and upload, so it
            // already names the new folder even if they fail.
            scanResult.AWSPath = Globals.settings.ExternalCloudBasePath + folderName + "/scanresult.html";
            Utils.LogInfo("ExternalAwsService/updatePair: TorbeRioServerID=" + scanResult.TorbeRioServerID + " | TorbeRioServerPath=" + scanResult.AWSPath);
            if (scanResult.logoUpdate)
                Utils.GetCompanyLogo(htmlPath);
            if (!scanResult.AwsFolder.Equals(folderName))
            {
                if (!MoveDirectory(scanResult.AwsFolder, folderName))
                {
                    Utils.LogInfo("ExternalAwsService/updateSingleScan: *** ERROR! *** failed to upload scan | move directory failed");
                    return false;
                }
                try
                {
                    // The boolean result of DeleteFolder is ignored, so the update continues
                    // whatever it returns.
                    DeleteFolder(scanResult.AwsFolder);
                }
                catch (UnableToDeleteScanException) { }
            }
            else
            {
                Utils.LogInfo("ExternalAwsService/updatePair: same pair folder (same name)");
            }
            if (!uploadFolder(folderName, htmlPath))
            {
                Utils.LogInfo("ExternalAwsService/updatePair: *** ERROR! *** failed to upload pair");
                return false;
            }
            Utils.LogInfo("ExternalAwsService/updatePair: pair upload complete");
            // AwsFolder switches to the new name only after a successful upload.
            scanResult.AwsFolder = folderName;
            scanResult.SavedExternalAws = true;
            Utils.LogInfo("ExternalAwsService/updatePair: finishing...");
            scanResult.AddUpdateScanInDB(false, false, "ExternalAwsService/updatePair 1187");
            try
            {
                scanResult.logoUpdate = false;
                Utils.DeleteFilesAndFoldersRecursively(htmlPath);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("ExternalAwsService/updatePair: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex?.ToString());
            }
            Utils.LogInfo("ExternalAwsService/updatePair: sending pair info to API server...");
            // The API update is not checked; the record is saved again below with the final
            // status.
            Globals.TorberioAPI.UpdateScanDetails(scanResult, ServiceType.ExternalAWS);
            if (!scanResult.savedLocal && !scanResult.savedFTP)
                scanResult.RecStatus = RecordStatus.UploadComplete;
            scanResult.AddUpdateScanInDB(false, true, "ExternalAwsService/updatePair 1263");
            return true;
        }
        /// <summary>
        /// Entry point for edits, choosing the single or pair path by PairScan. Unlike Upload, a
        /// failure leaves RecStatus and the stored record as the inner method left them.
        /// </summary>
        public bool Update(NewScan scanResult)
        {
            if (Globals.work_Online)
            {
                if (!scanResult.PairScan)
                {
                    if (!updateSingleScan(scanResult))
                    {
                        Utils.LogInfo("ExternalAwsService/Update: update single scan work failed");
                        return false;
                    }
                }
                else if (!updatePair(scanResult))
                {
                    Utils.LogInfo("ExternalAwsService/Update: update pair work failed");
                    return false;
                }
            }
            else
            {
                Utils.LogInfo("ExternalAwsService/Update: offline version, no aws update possible");
                return false;
            }
            Utils.LogInfo("ExternalAwsService/Update: update work successful");
            return true;
        }
        /// <summary>
        /// In overwrite mode nothing is removed and true is returned. Otherwise the result of
        /// DeleteFolder is returned, so a folder with no objects yields false.
        /// </summary>
        public bool Delete(NewScan scanResult, bool isOverwriteMode = false)
        {
            if (isOverwriteMode)
                return true;
            if (DeleteFolder(scanResult.AwsFolder))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Also removes the record on the API server: always in overwrite mode, and otherwise only
        /// after DeleteFolder succeeds. An empty or missing folder therefore leaves the server
        /// record in place.
        /// </summary>
        public bool Delete(ScanResult scanResult, bool isOverwriteMode = false)
        {
            if (isOverwriteMode)
            {
                Globals.TorberioAPI.DeleteScan(scanResult.AWSPath, scanResult);
                return true;
            }
            if (DeleteFolder(scanResult.AwsFolder))
            {
                Globals.TorberioAPI.DeleteScan(scanResult.AWSPath, scanResult);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same value that every progress event of this class sets as its Source.
        /// </summary>
        public ServiceType GetServiceType()
        {
            return ServiceType.ExternalAWS;
        }

        /// <summary>
        /// These ScanResult overloads always throw NotSupportedException; uploads and updates must
        /// go through the NewScan overloads.
        /// </summary>
        public bool Upload(ScanResult scanResult, bool deleteFiles = true)
        {
            throw new NotSupportedException();
        }

        public bool Update(ScanResult scanResult)
        {
            throw new NotSupportedException();
        }
    }
}
