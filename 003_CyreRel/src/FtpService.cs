/*
 * Publishes scan results to an FTP or FTPS server through WinSCP and keeps the scan database and a
 * remote API in step with what is on the server. Both constructors build one SessionOptions, kept
 * in ftpClient, and each WinSCP-based helper opens a fresh Session with it for a single operation.
 * Upload and Update check the online flag, then take the single-scan or pair path. Each path
 * builds the HTML locally, uploads that folder's content under the configured base folder plus the
 * cleaned scan name, stores a public URL in FTPPath, reports to the API and saves the record.
 * Update and Delete later read the folder back out of FTPPath and CustomFtpPath, so they depend on
 * the values the upload paths stored.
 */
using System;
using System.Management;
using System.IO;
using WinSCP;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO.Compression;

namespace CyreRel
{
    /// <summary>
    /// Holds connection options only, never an open connection, so one instance can serve any
    /// number of calls; every call connects and logs in again.
    /// </summary>
    public class FtpService : IService
    {

        /// <summary>
        /// Options shared by every helper below, each passing them to a new Session.Open; values
        /// set in a constructor apply to all later calls on this instance.
        /// </summary>
        private SessionOptions ftpClient;
        /// <summary>
        /// Both events report a whole percentage in UploadProcessEventArgs.Status. UploadProgress
        /// is raised by the two folder uploads on a 0–99 scale, and DownloadProgress by
        /// DownloadFolder on a 0–80 scale.
        /// </summary>
        public delegate void UploadProgressHandler(UploadProcessEventArgs e);
        public event UploadProgressHandler UploadProgress;
        public event UploadProgressHandler DownloadProgress;

        /// <summary>
        /// Reads host, credentials, port, protocol and fingerprint from Globals.settings once, at
        /// construction; later changes to the settings are not seen by this instance.
        /// </summary>
        public FtpService()
        {
            // Port values used only when the configured port is 0, which stands for "not set".
            const int defaultPort = 21;
            const int implicitFtpsPort = 990;
            // Protocol stays Ftp even for FTPS; TLS is switched on only through FtpSecure further
            // down.
            ftpClient = new SessionOptions
            {
                Protocol = Protocol.Ftp,
                HostName = Globals.settings.ftp_address,
                UserName = Globals.settings.ftp_username,
                Password = Globals.settings.ftp_password,
            };

            // Example: ftp_Port 0 with plain FTP gives 21, and ftp_Port 2121 gives 2121.
            if (Globals.settings.ftp_Port == 0)
            {
                ftpClient.PortNumber = defaultPort;
            }
            else
            {
                ftpClient.PortNumber = Globals.settings.ftp_Port;
            }
            
            // The protocol text is matched by substring. Any value containing "FTPS" turns TLS on;
            // within that, a value containing "Explicit" picks explicit mode and anything else
            // picks implicit. A null protocol leaves plain FTP.
            if ((Globals.settings.ftp_protocol != null) && Globals.settings.ftp_protocol.Contains("FTPS"))
            {
                if (Globals.settings.ftp_protocol.Contains("Explicit"))
                {
                    ftpClient.FtpSecure = FtpSecure.Explicit;
                }
                else
                {
                    ftpClient.FtpSecure = FtpSecure.Implicit;
                }
                // A null or empty fingerprint leaves TlsHostCertificateFingerprint unset.
                if(Globals.settings.sslFingerprint != null)
                {
                    if (Globals.settings.sslFingerprint != "")
                    {
                        // The WinSCP setter rejects a badly formed fingerprint with
                        // ArgumentException; it is logged and construction carries on with no
                        // fingerprint set.
                        try{
                            ftpClient.TlsHostCertificateFingerprint = Globals.settings.sslFingerprint;
                        }
                        catch (ArgumentException ex){
                            Utils.LogInfo("FtpService/FtpService (default settings): *** ERROR *** invalid TLS certificate fingerprint | Exception details: " + ex);
                        }
                    }
                }
                // The FTPS branch runs after the plain port default, so a zero port ends up as 990
                // for Implicit FTPS and 21 for Explicit FTPS. A non-zero configured port is
                // always used as is.
                if (Globals.settings.ftp_Port == 0)
                {
                    ftpClient.PortNumber = (ftpClient.FtpSecure == FtpSecure.Implicit) ? implicitFtpsPort : defaultPort;
                }
                else
                {
                    ftpClient.PortNumber = Globals.settings.ftp_Port;
                }
            }
            // Only the host name is written to the log, not the user name or password.
            Utils.LogInfo("FtpService/FtpService (default settings): ftp service created | HostName=" + ftpClient.HostName);
        }

        /// <summary>
        /// Applies the same port and TLS rules as the settings-based constructor, but to the
        /// arguments. protocol must not be null, because Contains is called on it directly.
        /// </summary>
        public FtpService(string protocol, string sslFingerPrint, string host, string login, string password, int port)
        {
            const int defaultPort = 21;
            const int implicitFtpsPort = 990;
            ftpClient = new SessionOptions
            {
                Protocol = Protocol.Ftp,
                HostName = host,
                UserName = login,
                Password = password,
            };

            if (port == 0)
            {
                ftpClient.PortNumber = defaultPort;
            }
            else
            {
                ftpClient.PortNumber = port;
            }

            if (protocol.Contains("FTPS"))
            {
                if (protocol.Contains("Explicit"))
                {
                    ftpClient.FtpSecure = FtpSecure.Explicit;
                }
                else
                {
                    ftpClient.FtpSecure = FtpSecure.Implicit;
                }
                // Only the empty string skips the fingerprint here; there is no separate null
                // check as in the settings-based constructor.
                if (sslFingerPrint != "")
                {
                    try
                    {
                        ftpClient.TlsHostCertificateFingerprint = sslFingerPrint;
                    }
                    catch (ArgumentException ex)
                    {
                        Utils.LogInfo("FtpService/FtpService (custom settings): *** ERROR *** invalid TLS certificate fingerprint | Exception details: " + ex);
                    }
                }
                // Example: "FTPS Implicit" with port 0 ends at 990, "FTPS Explicit" with port 0
                // ends at 21, and any non-zero port is used unchanged.
                if (port == 0)
                {
                    ftpClient.PortNumber = (ftpClient.FtpSecure == FtpSecure.Implicit) ? implicitFtpsPort : defaultPort;
                }
                else
                {
                    ftpClient.PortNumber = port;
                }
            }
            // The port argument is logged, so 0 shows in the log even when 21 or 990 was chosen.
            Utils.LogInfo("FtpService/FtpService (custom settings): ftp service created | protocol=" + protocol + " | host=" + host + " | port=" + port.ToString());
        }

        /// <summary>
        /// Joins with one slash and trims nothing: path "scans/" and "a.html" give "scans//a.html".
        /// With an empty fileName, as updateSingleScan passes, the checked path is the folder with
        /// a trailing slash.
        /// </summary>
        public bool IsFileExists(string path, string fileName)
        {
            Utils.LogInfo("FtpService/IsFileExists: path=" + path + " | fileName=" + fileName);
            string filePath = "";
            
            filePath = path + "/" + fileName;
            return IsFileExists(filePath);
        }

        /// <summary>
        /// Opens a session for this one check only. Unlike the other helpers, a SessionException is
        /// not turned into false: it is logged and rethrown as a plain Exception carrying just the
        /// message, so callers get an exception instead of false.
        /// </summary>
        public bool IsFileExists(string fullpath)
        {
            bool exists = false;

            try
            {
                // The using block disposes the session, which closes the connection even when Open
                // or FileExists throws.
                using (Session session = new Session())
                {
                    // Connect
                    session.Open(ftpClient);
                    Utils.LogInfo("FtpService/IsFileExists: generated path: " + fullpath);
                    exists = session.FileExists(fullpath);
                    if (exists)
                    {
                        Utils.LogInfo("FtpService/IsFileExists: file exists");
                    }
                    else
                    {
                        Utils.LogInfo("FtpService/IsFileExists: file not exists");
                    }
                }
            }
            catch (SessionException ex)
            {
                Utils.LogInfo("FtpService/IsFileExists: *** EXCEPTION *** failed to check file | Exception details: " + ex);
                throw new Exception(ex.Message);
            }
            return exists;
        }

        /// <summary>
        /// Removes path/fileName on the server. Path.GetFileName drops any directory part of
        /// fileName, and TrimStart('/') makes the path relative to the login folder. Example: path
        /// "/scans/" and "Room_7" give "scans/Room_7", and path "scans" gives the same. Delete
        /// passes a folder name here, which RemoveFiles removes with its content. Any exception,
        /// including one from Check, returns false.
        /// </summary>
        public bool DeleteFile(string path, string fileName)
        {
            bool success = false;

            try
            {
                using (Session session = new Session())
                {
                    Utils.LogInfo("FtpService/DeleteFile: deleting file| path=" + path + " | fileName=" + fileName);
                    // Connect
                    session.Open(ftpClient);
                    TransferOptions transferOptions = new TransferOptions();
                    transferOptions.TransferMode = TransferMode.Binary;
                    // Remove files
                    RemovalOperationResult transferResult;
                    if (path.EndsWith("/"))
                    {
                        transferResult = session.RemoveFiles(path.TrimStart('/') + Path.GetFileName(fileName));
                    }
                    else
                    {
                        transferResult = session.RemoveFiles(path.TrimStart('/') + "/" + Path.GetFileName(fileName));
                    }

                    // Check throws when any removal in the result failed, and the catch below
                    // turns that into false, so IsSuccess is read only after a passing check.
                    transferResult.Check();
                    success = transferResult.IsSuccess;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/DeleteFile: *** EXCEPTION *** failed to delete file | Exception details: " + ex);
                return false;
            }
            return success;

        }
        
        /// <summary>
        /// Uploads one local file, resolved against the current working directory by
        /// Path.GetFullPath, into the remote folder path. The trailing slash on the remote side
        /// marks it as a folder, so the file keeps its own name; the false argument keeps the local
        /// file after the upload.
        /// </summary>
        public bool UploadFile(string path, string fileName)
        {
            bool success = false;

            try
            {
                using (Session session = new Session())
                {
                    Utils.LogInfo("FtpService/UploadFile: uploading file | path=" + path + " | fileName=" + fileName);
                    // Connect
                    session.Open(ftpClient);
                    TransferOptions transferOptions = new TransferOptions();
                    transferOptions.TransferMode = TransferMode.Binary;
                    // Upload files
                    TransferOperationResult transferResult;
                    // Leading slashes are trimmed so the remote path is relative; for example
                    // "/scans" becomes "scans/".
                    if (path.EndsWith("/"))
                    {
                        transferResult = session.PutFiles(Path.GetFullPath(fileName),
                            path.TrimStart('/'), false, transferOptions);
                    }
                    else
                    {
                        transferResult = session.PutFiles(Path.GetFullPath(fileName),
                            path.TrimStart('/') + @"/", false, transferOptions);
                    }

                    transferResult.Check();
                    success = transferResult.IsSuccess;
                    session.Close();
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/UploadFile: *** EXCEPTION *** failed to upload file | Exception details: " + ex);
                return false;
            }
            return success;
        }

        /// <summary>
        /// Moves or renames a remote file or folder in a single call. Paths are passed on
        /// unchanged, so callers supply them already trimmed. Returns true only when neither Open
        /// nor MoveFile threw.
        /// </summary>
        public bool MoveFile(string source, string target)
        {
            try
            {
                using (Session session = new Session())
                {
                    session.Open(ftpClient);
                    Utils.LogInfo("FtpService/MoveFile: moving file | source=" + source + " | target=" + target);
                    session.MoveFile(source, target);
                }
                Utils.LogInfo("FtpService/MoveFile: moving file successfull");
                return true;
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/MoveFile: *** EXCEPTION *** failed to move file/folder | Exception details: " + ex);
                return false;
            }
        }
        
        /// <summary>
        /// Uploads the local folder into target. Only target gets a trailing slash added, and
        /// unlike UploadFile it is not trimmed of leading slashes; source is made absolute against
        /// the working directory.
        /// </summary>
        public bool UploadFolder(string source, string target)
        {
            bool success = false;
            try
            {
                using (Session session = new Session())
                {
                    Utils.LogInfo("FtpService/UploadFolder: uploading folder | source=" + source + " | target=" + target);
                    // The handler is attached before Open so it sees every transfer in this
                    // session. OverallProgress is a fraction from 0 to 1, and multiplying by 99
                    // keeps the report below 100: 0.25 gives 24.75, which Convert.ToInt32 rounds
                    // to 25, and 1.0 gives 99.
                    session.FileTransferProgress +=
                        delegate(object sender, FileTransferProgressEventArgs e)
                        {
                            UploadProcessEventArgs Args = new UploadProcessEventArgs();
                            Args.Source = GalrodorAPI.ServiceType.FTP;
                            Args.Status = Convert.ToInt32(e.OverallProgress*99);
                            // Raised only when someone has subscribed; with no subscriber the
                            // progress is dropped.
                            if (UploadProgress != null)
                            {
                                UploadProgress(Args);
                            }
                            
                        };
                    // Connect
                    session.Open(ftpClient);
                    TransferOptions transferOptions = new TransferOptions();
                    transferOptions.TransferMode = TransferMode.Binary;
                    // Upload files
                    TransferOperationResult transferResult;
                    if (target.EndsWith("/"))
                    {
                        transferResult = session.PutFiles(Path.GetFullPath(source),
                            target, false, transferOptions);
                    }
                    else
                    {
                        transferResult = session.PutFiles(Path.GetFullPath(source),
                            target + "/", false, transferOptions);
                    }

                    transferResult.Check();
                    success = transferResult.IsSuccess;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/UploadFolder: *** EXCEPTION *** failed to upload folder | Exception details: " + ex);
                return false;
            }
            return success;
        }

        /// <summary>
        /// Uploads from the local folder with a trailing slash added when it is missing, while
        /// target is passed exactly as given. Callers pass the remote scan folder as target; for
        /// example, ftp_Path "/scans/" and folder "Room" give "scans/Room".
        /// </summary>
        public bool UploadFolderContent(string source, string target)
        {
            bool success = false;
            try
            {
                using (Session session = new Session())
                {
                    Utils.LogInfo("FtpService/UploadFolder: uploading folder | source=" + source + " | target=" + target);
                    session.FileTransferProgress +=
                        delegate(object sender, FileTransferProgressEventArgs e)
                        {
                            UploadProcessEventArgs Args = new UploadProcessEventArgs();
                            Args.Source = GalrodorAPI.ServiceType.FTP;
                            Args.Status = Convert.ToInt32((e.OverallProgress*99));
                            if (UploadProgress != null)
                            {
                                UploadProgress(Args);
                            }

                        };
                    // Connect
                    session.Open(ftpClient);
                    TransferOptions transferOptions = new TransferOptions();
                    transferOptions.TransferMode = TransferMode.Binary;
                    // Upload files
                    TransferOperationResult transferResult;
                    // Only the local side is normalised here; a target with or without a trailing
                    // slash goes to PutFiles unchanged.
                    if (source.EndsWith("/"))
                    {
                        transferResult = session.PutFiles(Path.GetFullPath(source),
                            target, false, transferOptions);
                    }
                    else
                    {
                        transferResult = session.PutFiles(Path.GetFullPath(source) + "/",
                            target, false, transferOptions);
                    }

                    transferResult.Check();
                    success = transferResult.IsSuccess;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/UploadFolder: *** EXCEPTION *** failed to upload folder | Exception details: " + ex);
                return false;
            }
            return success;
        }

        /// <summary>
        /// Downloads the remote source into a local folder and reports progress through
        /// DownloadProgress. source is used as given, without the slash handling that the uploads
        /// apply.
        /// </summary>
        public bool DownloadFolder(string source, string target)
        {
            bool success = false;
            try
            {
                // CreateDirectory also creates any missing parent folders, so a nested target
                // works on first use.
                if (!Directory.Exists(target))
                {
                    Directory.CreateDirectory(target);
                }
                using (Session session = new Session())
                {
                    Utils.LogInfo("FtpService/DownloadFolder: downloading folder | source=" + source + " | target=" + target);
                    session.FileTransferProgress +=
                        delegate (object sender, FileTransferProgressEventArgs e)
                        {
                            UploadProcessEventArgs Args = new UploadProcessEventArgs();
                            Args.Source = GalrodorAPI.ServiceType.FTP;
                            // Full progress (1.0) is reported as 80 here, so listeners never see
                            // more than 80 from this step.
                            Args.Status = Convert.ToInt32((e.OverallProgress*80));  // progress will go to server, so - 80 percent
                            if (DownloadProgress != null)
                            {
                                DownloadProgress(Args);
                            }
                            
                        };
                    // Connect
                    session.Open(ftpClient);
                    TransferOptions transferOptions = new TransferOptions();
                    transferOptions.TransferMode = TransferMode.Binary;
                    // Download files
                    TransferOperationResult transferResult;
                        transferResult = session.GetFiles(source, Path.GetFullPath(target), false, transferOptions);
                    transferResult.Check();
                    success = transferResult.IsSuccess;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/DownloadFolder: *** EXCEPTION *** failed to download folder | Exception details: " + ex);
                return false;
            }
            return success;
        }

        private string getPublicUrl()
        {
            string settingsPublicUrl = string.IsNullOrWhiteSpace(Globals.settings.ftp_PublicURL) ? Globals.settings.ftp_address : Globals.settings.ftp_PublicURL;
            if ((!settingsPublicUrl.StartsWith("http://")) && (!settingsPublicUrl.StartsWith(@"https://")))
            {
                settingsPublicUrl = @"http://" + settingsPublicUrl;
            }
            // removes '/' from the end if it ends with '/'
            if (settingsPublicUrl.EndsWith(@"/"))
                settingsPublicUrl = settingsPublicUrl.TrimEnd('/');

            return settingsPublicUrl;
        }


        /// <summary>
        /// Downloads over HTTP or HTTPS with WebClient, not through the FTP session. target and
        /// filename are joined directly, so target must end with a path separator. A source that is
        /// not an absolute URI makes the Uri constructor throw, and that, like any download error,
        /// returns false.
        /// </summary>
        public bool downloadfile(string source, string target, string filename)
        {
            try
            {
                WebClient client = new WebClient();
                Uri uri = new Uri(source, UriKind.Absolute);
                client.DownloadFile(uri, target + filename);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same folder rule as Delete: the cleaned name alone when NoCounter is set,
        /// otherwise name + "_" + ScanID, so "Room" with ScanID 7 gives "Room_7". The upload paths
        /// set NoCounter, so scans uploaded here use the bare name.
        /// </summary>
        public string GetFtpFolder(NewScan scanResult)
        {
            string path = "";
            if (scanResult.NoCounter)
            {
                path = 
                    Utils.FixSpecialChars(scanResult.Name);
            }
            else
            {
                path = 
                    Utils.FixSpecialChars(scanResult.Name) +
                    "_" + scanResult.ScanID.ToString();
                }
            return path;
            }

        /// <summary>
        /// Runs the single-scan upload in order: build the HTML, work out the public URL, put the
        /// logo, certificate and video into the HTML folder, upload that folder's content, register
        /// the URL with the API, raise the counter, save the record, clear the temporary folder,
        /// and send the details. Staging has to finish before the upload, because only htmlPath's
        /// content is sent. A failure after the upload returns false but leaves the files on the
        /// server.
        /// </summary>
        private bool uploadSingleScan(NewScan scanResult, bool deleteTempFiles = true)
        {
            bool success = false;
            Utils.LogInfo("FtpService/uploadSingleScan: starting upload scan " + scanResult.Name);
            string fileName = HtmlBuilder.BuildSingleScan(scanResult, HTMLtype.FTP);
            // htmlPath is the local folder that holds the built page; everything uploaded comes
            // from it.
            string htmlPath = Path.GetDirectoryName(fileName);

            Utils.LogInfo("FtpService/uploadSingleScan: htmlPath=" + htmlPath);

            // A blank public URL falls back to the FTP host, used as is, with no scheme added and
            // no slash trimmed.
            string settingsPublicUrl = string.IsNullOrWhiteSpace(Globals.settings.ftp_PublicURL) ? Globals.settings.ftp_address : Globals.settings.ftp_PublicURL;

            Utils.LogInfo("FtpService/uploadSingleScan: settingsPublicUrl=" + settingsPublicUrl);

            string publicUrl = "";
            // FTPPath holds the remote folder name (the cleaned, trimmed scan name) until the
            // upload succeeds, and after that the full public URL.
            scanResult.FTPPath = Utils.FixSpecialChars(scanResult.Name).Trim();

            Utils.LogInfo("FtpService/uploadSingleScan: scanResult.FTPPath=" + scanResult.FTPPath);

            publicUrl = string.Format("{0}/{1}/{2}", settingsPublicUrl, scanResult.FTPPath, Path.GetFileName(fileName));
            // The base folder is recorded on the scan so later Update and Delete calls use the
            // folder the scan was uploaded to, not whatever ftp_Path is at that time.
            scanResult.CustomFtpPath = Globals.settings.ftp_Path;
            // NoCounter = true marks the remote folder as the bare name without "_ScanID", which
            // Delete and GetFtpFolder rely on to find it again.
            scanResult.NoCounter = true;

            Utils.LogInfo("FtpService/uploadSingleScan: publicUrl=" + publicUrl + " | scanResult.CustomFtpPath=" + scanResult.CustomFtpPath);

            // Called with the HTML folder before the upload, so whatever it places there goes up
            // with the page.
            Utils.GetCompanyLogo(htmlPath);

            // The certificate is copied into the HTML folder under a web-safe name so it uploads
            // with the page. The original is deleted only when its path contains the program's
            // local path and the scan is not saved locally. Copy errors are logged, and the upload
            // goes ahead without the certificate.
            if (!string.IsNullOrEmpty(scanResult.certFile))
            {
                Utils.LogInfo("FtpService/uploadSingleScan: copying certificate file: " + scanResult.certFile);
                try
                {
                    // Sets the attributes to Normal, clearing read-only, so the copy overwrite and
                    // the later delete are not refused because of it.
                    File.SetAttributes(scanResult.certFile, FileAttributes.Normal);
                    File.Copy(scanResult.certFile,
                        htmlPath + "\\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)), true);
                    if (scanResult.certFile.Contains(Globals.local_path))
                    {
                        if (!scanResult.savedLocal)
                        {
                            try
                            {
                                File.Delete(scanResult.certFile);
                            }
                            catch (IOException ex)
                            {
                                Utils.LogInfo("ExternalAwsService/uploadSingleScan: *** EXCEPTION! *** failed to delete certificate file | Exception details: " + ex);
                            }
                        }
                    }
                    else
                    {
                        Utils.LogInfo("FtpService/uploadSingleScan: certFile not in program local path");
                    }
                    // From here on certFile holds only the web-safe file name, the form in which
                    // it sits next to the uploaded page.
                    scanResult.certFile = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));
                }
                catch (IOException ex)
                {
                    Utils.LogInfo("FtpService/uploadSingleScan: *** EXCEPTION! *** failed to copy certificate file | Exception details: " + ex);

                }
                catch (UnauthorizedAccessException ex)
                {
                    Utils.LogInfo("FtpService/uploadSingleScan: *** EXCEPTION! *** access to certificate file is denied | Exception details: " + ex);
                }
            }

            scanResult.prosses = 0;
            string fullpathfile = Path.Combine(htmlPath, "video.mp4");
            string newvideopath = Path.Combine(htmlPath, Utils.FixSpecialChars(scanResult.Name) + ".mp4");
            // When the feature is on and video.mp4 exists, the video is renamed to the cleaned
            // scan name plus ".mp4" by copying and then deleting. File.Copy is called without
            // overwrite, so an existing file with the new name makes it throw, and that exception
            // leaves this method.
            if (Globals.TorberioAPI.GetFeatures(Features.videoNameAsScanName, true) && File.Exists(htmlPath + "/video.mp4"))
            {
                File.Copy(Path.GetFullPath(fullpathfile), Path.GetFullPath(newvideopath));
                File.Delete(fullpathfile);
            }
            

            // The remote folder is ftp_Path with leading slashes removed plus the folder name,
            // joined with no separator, so ftp_Path needs a trailing slash: "/scans/" and "Room"
            // give "scans/Room".
            if (!UploadFolderContent(htmlPath, Globals.settings.ftp_Path.TrimStart('/') + scanResult.FTPPath))
            {
                Utils.LogInfo("FtpService/uploadSingleScan: *** ERROR! *** failed to upload scan");
                return false;
            }
            Utils.LogInfo("FtpService/uploadSingleScan: scan upload complete");
            // From this point FTPPath holds the public URL, and the update paths later parse the
            // folder name back out of it.
            scanResult.FTPPath = publicUrl;

            bool showThumbnail = Globals.settings.showMode;
            // Sends the public URL, the size of the built HTML folder and showMode as the
            // thumbnail flag. A null reply means the API call failed, and the upload counts as
            // failed even though the files are already on the server.
            Dictionary<string, string> responseFromServer =
                Globals.TorberioAPI.GenerateAwsPath("scanresult.html", publicUrl, Utils.GetDirectorySize(Path.GetDirectoryName(fileName)), showThumbnail);
            if (responseFromServer == null)
            {
                Utils.LogInfo("FtpService/uploadSingleScan: *** ERROR! *** connection to API server failed");
                return false;
            }
            // The reply must hold an "id" key, otherwise the dictionary indexer throws
            // KeyNotFoundException.
            scanResult.FTPScanID = responseFromServer["id"];
            Utils.LogInfo("FtpService/uploadSingleScan: scanResult.FTPScanID=" + scanResult.FTPScanID);

            // The counter call uses the public URL now held in FTPPath.
            if (!Globals.TorberioAPI.IncreaseScanCounter(scanResult.FTPPath))
            {
                Utils.LogInfo("FtpService/uploadSingleScan: *** ERROR! *** counters update failed");
                return false;
            }
            Utils.LogInfo("FtpService/uploadSingleScan: counters update complete");

            // savedFTP is always set here, but RecStatus becomes UploadComplete only when
            // deleteTempFiles is true, so a caller passing false keeps the earlier status.
            scanResult.savedFTP = true;
            if (deleteTempFiles)
            { 
                scanResult.RecStatus = RecordStatus.UploadComplete;
            }
            Utils.LogInfo("FtpService/uploadSingleScan: finishing...");
            // The record is saved before the temporary folder is removed and before the API
            // receives the details.
            scanResult.AddUpdateScanInDB(false, true, null);
            try
            {
                // The local HTML folder is kept in show mode, when the scan is saved locally, or
                // when deleteTempFiles is false. A failed delete is logged and does not fail the
                // upload.
                if ((deleteTempFiles) && (!(Globals.settings.showMode) && (!scanResult.savedLocal)))
                {
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/uploadSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }
            Utils.LogInfo("FtpService/uploadSingleScan: sending scan info to API server...");
            // The result of this call is not checked; the method reports success even if this last
            // API call fails.
            Globals.TorberioAPI.UpdateScanDetails(scanResult, GalrodorAPI.ServiceType.FTP);
            
            success = true;
            return success;
        }

        /// <summary>
        /// Same flow as uploadSingleScan, but for a pair page. There is no certificate or video
        /// staging and no counter increase, and the temporary folder is deleted whenever
        /// deleteTempFiles is true, whatever showMode or savedLocal say. FTPPath is switched to the
        /// public URL only after the API reply.
        /// </summary>
        private bool uploadPair(NewScan scanResult, bool deleteTempFiles = true)
        {
            Utils.LogInfo("FtpService/uploadPair: starting upload pair " + scanResult.Name);
            string fileName = HtmlBuilder.BuildPair(scanResult, HTMLtype.FTP);
            string htmlPath = Path.GetDirectoryName(fileName);

            Utils.LogInfo("FtpService/uploadPair: htmlPath=" + htmlPath);

            string settingsPublicUrl = string.IsNullOrWhiteSpace(Globals.settings.ftp_PublicURL) ? Globals.settings.ftp_address : Globals.settings.ftp_PublicURL;

            Utils.LogInfo("FtpService/uploadPair: settingsPublicUrl=" + settingsPublicUrl);

            string publicUrl = "";
            scanResult.FTPPath = Utils.FixSpecialChars(scanResult.Name).Trim();

            Utils.LogInfo("FtpService/uploadPair: scanResult=" + scanResult.FTPPath);

            publicUrl = string.Format("{0}/{1}/{2}", settingsPublicUrl, scanResult.FTPPath, Path.GetFileName(fileName));
            scanResult.CustomFtpPath = Globals.settings.ftp_Path;
            scanResult.NoCounter = true;

            Utils.LogInfo("FtpService/uploadPair: publicUrl=" + publicUrl + " | scanResult.CustomFtpPath=" + scanResult.CustomFtpPath);

            Utils.GetCompanyLogo(htmlPath);

            // Same remote folder rule as single scans: ftp_Path with leading slashes removed plus
            // the cleaned name, with no separator added.
            if (!UploadFolderContent(htmlPath, Globals.settings.ftp_Path.TrimStart('/') + scanResult.FTPPath))
            {
                Utils.LogInfo("FtpService/uploadPair: *** ERROR! *** failed to upload pair");
                return false;
            }
            Utils.LogInfo("FtpService/uploadPair: pair upload complete");

            bool showThumbnail = Globals.settings.showMode;
            Dictionary<string, string> responseFromServer =
                Globals.TorberioAPI.GenerateAwsPath("scanresult.html", publicUrl, Utils.GetDirectorySize(Path.GetDirectoryName(fileName)), showThumbnail);
            if (responseFromServer == null)
            {
                Utils.LogInfo("FtpService/uploadPair: *** ERROR! *** connection to API server failed");
                return false;
            }
            // Requires an "id" key in the reply, as in the single-scan path.
            scanResult.FTPScanID = responseFromServer["id"];
            Utils.LogInfo("FtpService/uploadPair: scanResult.FTPScanID=" + scanResult.FTPScanID);

            scanResult.savedFTP = true;
            scanResult.FTPPath = publicUrl;
            if (deleteTempFiles)
            { 
            scanResult.RecStatus = RecordStatus.UploadComplete;
            }
            Utils.LogInfo("FtpService/uploadPair: finishing...");
            scanResult.AddUpdateScanInDB(false, true, null); 
            try
            {
                if (deleteTempFiles)
                {
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/uploadPair: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }
            Utils.LogInfo("FtpService/uploadPair: sending pair info to API server...");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, GalrodorAPI.ServiceType.FTP);

            return true;
        }

        /// <summary>
        /// Entry point for new scans. In offline mode it returns false without touching the record.
        /// When the single or pair upload fails, the record is set back to WaitToUpload and saved
        /// so it can be tried again; the helpers may already have changed FTPPath, CustomFtpPath
        /// and NoCounter before failing, and those values are saved too.
        /// </summary>
        public bool Upload(NewScan scanResult, bool deleteTempFiles = true)
        {
            
            if (Globals.work_Online)
            {
                if (!scanResult.PairScan)
                {
                    if (!uploadSingleScan(scanResult, deleteTempFiles))
                    {
                        Utils.LogInfo("FtpService/Upload: upload single scan work failed");
                        scanResult.RecStatus = RecordStatus.WaitToUpload;
                        scanResult.AddUpdateScanInDB(false, false, null);
                        return false;
                    }
                }
                else if (!uploadPair(scanResult, deleteTempFiles))
                {
                    Utils.LogInfo("FtpService/Upload: upload pair work failed");
                    scanResult.RecStatus = RecordStatus.WaitToUpload;
                    scanResult.AddUpdateScanInDB(false, false, null);
                    return false;
                }
            }
            else
            {
                Utils.LogInfo("FtpService/Upload: offline version, no ftp upload possible");
                return false;
            }

            Utils.LogInfo("FtpService/Upload: upload work successful");
           
            return true;
        }

        /// <summary>
        /// Publishes an already uploaded scan again, possibly under a new name. It confirms that
        /// scanresult.html exists in the old remote folder, rebuilds the page, renames the remote
        /// folder if the cleaned name changed, uploads the new content into it, and stores the new
        /// public URL. Returns false straight away when the scan is not on external storage.
        /// </summary>
        private bool updateSingleScan(NewScan scanResult)
        {
            if (!scanResult.OnExternal)
            {
                return false;
            }

            // A record without CustomFtpPath gets the current ftp_Path, so the old folder is
            // looked for under today's base folder.
            if (scanResult.CustomFtpPath == null)
            {
                Utils.LogInfo("FtpService/updateSingleScan: scan from old version, setting scanResult.CustomFtpPath=" + Globals.settings.ftp_Path);
                scanResult.CustomFtpPath = Globals.settings.ftp_Path;
            }

            // check if files exists on the server
            
            List<string> oldScanAwsFolderParts=((scanResult.FTPPath.Split('/')).ToList());
            
            string oldScanAwsFolderPrefix;
            if (oldScanAwsFolderParts.Count > 2){
                  oldScanAwsFolderPrefix = oldScanAwsFolderParts[oldScanAwsFolderParts.Count-2];
            }
            else {
                oldScanAwsFolderPrefix = oldScanAwsFolderParts[0];
            }
            // The base folder plus the cleaned old folder: "/scans/" and "Room" give
            // "/scans/Room", trimmed to "scans/Room" before the check.
            string fullS3Key = scanResult.CustomFtpPath + Utils.FixSpecialChars(oldScanAwsFolderPrefix).Trim();
            // IsFileExists can throw on a session error instead of returning false, and that
            // exception leaves Update.
            if (!IsFileExists(fullS3Key.TrimStart('/'), "scanresult.html"))
            {
                Utils.LogInfo("FtpService/updateSingleScan: *** ERROR! *** the old files not found on the FTP server. path= " + fullS3Key + " , file= scanresult.html");
                return false;
            }

            Utils.LogInfo("FtpService/updateSingleScan: starting update scan " + scanResult.Name);
            string fileName = HtmlBuilder.BuildSingleScan(scanResult, HTMLtype.FTP);
            string htmlPath = Path.GetDirectoryName(fileName);

            Utils.LogInfo("FtpService/updateSingleScan: htmlPath=" + htmlPath);

            string settingsPublicUrl = string.IsNullOrWhiteSpace(Globals.settings.ftp_PublicURL) ? Globals.settings.ftp_address : Globals.settings.ftp_PublicURL;

            Utils.LogInfo("FtpService/updateSingleScan: settingsPublicUrl=" + settingsPublicUrl);

            string publicUrl = "";
            

            Utils.LogInfo("FtpService/updateSingleScan: old FTPPath=" + scanResult.FTPPath);
            string oldScanAwsFolder = "";
            if (scanResult.FTPPath.IndexOf("/") == -1)
            {
                oldScanAwsFolder = scanResult.FTPPath;
                Utils.LogInfo("FtpService/updateSingleScan: BUG detected | no need to parse old ftp path");
            }
            else
            {
                oldScanAwsFolder = scanResult.FTPPath.Substring(0, scanResult.FTPPath.LastIndexOf('/'));
                oldScanAwsFolder = oldScanAwsFolder.Substring(oldScanAwsFolder.LastIndexOf('/') + 1);
            }
            
            Utils.LogInfo("FtpService/updateSingleScan: oldScanFtpFolder=" + oldScanAwsFolder);
            string newScanAwsFolder = "";

            Utils.LogInfo("FtpService/updateSingleScan: old public url: " + scanResult.FTPPath);

            // The new folder is the cleaned, trimmed current name; comparing it with the old
            // folder decides whether a rename is needed.
            scanResult.FTPPath = Utils.FixSpecialChars(scanResult.Name).Trim();

            Utils.LogInfo("FtpService/updateSingleScan: scanResult.FTPPath=" + scanResult.FTPPath);

            publicUrl = string.Format("{0}/{1}/{2}", settingsPublicUrl, scanResult.FTPPath, Path.GetFileName(fileName));
            scanResult.NoCounter = true;

            Utils.LogInfo("FtpService/updateSingleScan: publicUrl=" + publicUrl + " | scanResult.CustomFtpPath=" + scanResult.CustomFtpPath 
                + " | scanResult.NoCounter=" + scanResult.NoCounter);

            Utils.GetCompanyLogo(htmlPath);

            // The certificate is staged only when its path has a folder part; a bare file name, as
            // left by an earlier upload, is skipped. The delete here shares the copy's try, so a
            // failed delete lands in the IOException catch after the copy is done, and certFile
            // keeps its full path.
            if (!string.IsNullOrEmpty(scanResult.certFile))
            {
                string fileroot = "";
                fileroot = Path.GetDirectoryName(scanResult.certFile);
                Utils.LogInfo("FtpService/updateSingleScan: copying certificate file: from " + scanResult.certFile + " to " 
                    + scanResult.LocalScanFolder + "\\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)));
                if (!string.IsNullOrEmpty(fileroot)) 
                { 
                    try
                    {
                        File.SetAttributes(scanResult.certFile, FileAttributes.Normal);
                        File.Copy(scanResult.certFile,
                            htmlPath + "\\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)), true);
                        if (!scanResult.savedLocal && scanResult.certFile.Contains(Globals.local_path))
                        {
                            File.Delete(scanResult.certFile);
                        }
                        scanResult.certFile = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));
                    }
                    catch (IOException ex)
                    {
                        Utils.LogInfo("FtpService/updateSingleScan: *** EXCEPTION! *** failed to copy certificate file | Exception details: " + ex);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        Utils.LogInfo("FtpService/updateSingleScan: *** EXCEPTION! *** access to certificate file is denied | Exception details: " + ex);
                    }
                }
            }

            // The new remote folder, for example "scans/NewRoom". Old and new folders share the
            // same base, so a rename changes only the last part.
            newScanAwsFolder = scanResult.CustomFtpPath.TrimStart('/') + scanResult.FTPPath;
            Utils.LogInfo("FtpService/updateSingleScan: newScanFtpFolder=" + newScanAwsFolder);
            // Renames only when the cleaned name changed. If a folder with the new name already
            // exists it is removed first; with an empty name, both the check and the delete work
            // on "scans/NewRoom/".
            if (oldScanAwsFolder != scanResult.FTPPath)
            {
                if (IsFileExists(newScanAwsFolder, ""))
                {
                    Utils.LogInfo("FtpService/updateSingleScan: deleting scan folder (rename and overwrite): " + newScanAwsFolder);
                    DeleteFile(newScanAwsFolder, "");
                }

                Utils.LogInfo("FtpService/updateSingleScan: start moving scan from: " + 
                    scanResult.CustomFtpPath.TrimStart('/') +  oldScanAwsFolder + " to " + newScanAwsFolder);

                // On a failed move the method returns false. FTPPath has already been changed in
                // memory but is not saved by this method.
                if (!MoveFile(scanResult.CustomFtpPath.TrimStart('/') +  oldScanAwsFolder, newScanAwsFolder))
                {
                    Utils.LogInfo("FtpService/updateSingleScan: *** ERROR! *** moving failed!");
                    return false;
                }
                Utils.LogInfo("FtpService/updateSingleScan: moving complete");
            }
            else
            {
                Utils.LogInfo("FtpService/updateSingleScan: old and new names are same, move not executed");
            }

            // Uploads the rebuilt content into the renamed folder. Files of the same name are
            // replaced, and files that were not rebuilt stay on the server.
            if (!UploadFolderContent(htmlPath, newScanAwsFolder))
            {
                Utils.LogInfo("FtpService/updateSingleScan: *** ERROR! *** failed to upload scan");
                return false;
            }
            Utils.LogInfo("FtpService/updateSingleScan: scan upload complete");

            scanResult.FTPPath = publicUrl;

            Utils.LogInfo("FtpService/updateSingleScan: finishing...");
            // Saved first with the new URL; the second save at the end, with UploadComplete,
            // happens only when the scan is not saved locally.
            scanResult.AddUpdateScanInDB(false, false, null);

            try
            {
                // The temporary folder is kept in show mode or when the scan is saved locally, and
                // logoUpdate is cleared only when the folder is deleted.
                if (!Globals.settings.showMode && !scanResult.savedLocal)
                {
                    scanResult.logoUpdate = false;
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/updateSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }

            Utils.LogInfo("FtpService/updateSingleScan: sending scan info to API server...");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, GalrodorAPI.ServiceType.FTP);

            // RecStatus is always set in memory but is saved only in the branch below.
            scanResult.RecStatus = RecordStatus.UploadComplete;
            if (!scanResult.savedLocal)
            {
                scanResult.AddUpdateScanInDB(false, true, null);
            }
            return true;
        }

        /// <summary>
        /// Pair version of updateSingleScan. There is no check on the server first, no certificate
        /// staging, and no removal of an existing folder with the new name, and the logo is fetched
        /// only when logoUpdate is set. The old folder is read by its last two slashes, so FTPPath
        /// must contain a slash; with none, LastIndexOf gives -1 and Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private bool updatePair(NewScan scanResult)
        {
            if (!scanResult.OnExternal)
            {
                return false;
            }
            Utils.LogInfo("FtpService/updatePair: starting update pair " + scanResult.Name);
            
            string fileName = HtmlBuilder.BuildPair(scanResult, HTMLtype.FTP);
            string htmlPath = Path.GetDirectoryName(fileName);

            Utils.LogInfo("FtpService/updatePair: htmlPath=" + htmlPath);

            string settingsPublicUrl = string.IsNullOrWhiteSpace(Globals.settings.ftp_PublicURL) ? Globals.settings.ftp_address : Globals.settings.ftp_PublicURL;

            Utils.LogInfo("FtpService/updatePair: settingsPublicUrl=" + settingsPublicUrl);

            string publicUrl = "";

            string oldPairAwsFolder = scanResult.FTPPath.Substring(0, scanResult.FTPPath.LastIndexOf('/'));
            oldPairAwsFolder = oldPairAwsFolder.Substring(oldPairAwsFolder.LastIndexOf('/') + 1);
            Utils.LogInfo("FtpService/updatePair: oldPairFtpFolder=" + oldPairAwsFolder);
            string newPairAwsFolder = "";

            Utils.LogInfo("FtpService/updatePair: old public url: " + scanResult.FTPPath);

            scanResult.FTPPath = Utils.FixSpecialChars(scanResult.Name).Trim();
            Utils.LogInfo("FtpService/updatePair: scanResult.FTPPath=" + scanResult.FTPPath);
            if (scanResult.CustomFtpPath == null)
            {
                Utils.LogInfo("FtpService/updatePair: scan from old version, setting scanResult.CustomFtpPath=" + Globals.settings.ftp_Path);
                scanResult.CustomFtpPath = Globals.settings.ftp_Path;
            }
            publicUrl = string.Format("{0}/{1}/{2}", settingsPublicUrl, scanResult.FTPPath, Path.GetFileName(fileName));
            scanResult.NoCounter = true;

            Utils.LogInfo("FtpService/updatePair: publicUrl=" + publicUrl + " | scanResult.CustomFtpPath=" + scanResult.CustomFtpPath
                + " | scanResult.NoCounter=" + scanResult.NoCounter);

            if (scanResult.logoUpdate)
                Utils.GetCompanyLogo(htmlPath);

            newPairAwsFolder = scanResult.CustomFtpPath.TrimStart('/') + scanResult.FTPPath;
            Utils.LogInfo("FtpService/updatePair: newPairFtpFolder=" + newPairAwsFolder);
            // As for single scans, the move changes only the last folder part under CustomFtpPath;
            // when the names match, the upload goes into the existing folder.
            if (oldPairAwsFolder != scanResult.FTPPath)
            {
                Utils.LogInfo("FtpService/updatePair: start moving scan from: " +
                    scanResult.CustomFtpPath.TrimStart('/') + oldPairAwsFolder + " to " + newPairAwsFolder);
                if (!MoveFile(scanResult.CustomFtpPath.TrimStart('/') + oldPairAwsFolder, newPairAwsFolder))
                {
                    Utils.LogInfo("FtpService/updatePair: *** ERROR! *** moving failed!");
                    return false;
                }
                Utils.LogInfo("FtpService/updatePair: moving complete");
            }
            else
            {
                Utils.LogInfo("FtpService/updatePair: old and new names are same, move not executed");
            }

            if (!UploadFolderContent(htmlPath, newPairAwsFolder))
            {
                Utils.LogInfo("FtpService/updatePair: *** ERROR! *** failed to upload scan");
                return false;
            }
            Utils.LogInfo("FtpService/updatePair: scan upload complete");

            scanResult.FTPPath = publicUrl;

            Utils.LogInfo("FtpService/updatePair: finishing...");
            scanResult.AddUpdateScanInDB(false, false, null);

            try
            {
                // The temporary folder is deleted whenever the scan is not saved locally; showMode
                // is not checked in this path.
                if (!scanResult.savedLocal)
                {
                    scanResult.logoUpdate = false;
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("FtpService/updatePair: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
            }

            Utils.LogInfo("FtpService/updatePair: sending scan info to API server...");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, GalrodorAPI.ServiceType.FTP);

            scanResult.RecStatus = RecordStatus.UploadComplete;
            if (!scanResult.savedLocal)
            {
                scanResult.AddUpdateScanInDB(false, true, null);
            } 
            return true;
        }

        /// <summary>
        /// Entry point for scans that were already uploaded. Unlike Upload, a failed update does
        /// not reset RecStatus or save the record, so changes a helper made in memory before
        /// failing remain unsaved.
        /// </summary>
        public bool Update(NewScan scanResult)
        {
            if (Globals.work_Online)
            {
                if (!scanResult.PairScan)
                {
                    if (!updateSingleScan(scanResult))
                    {
                        Utils.LogInfo("FtpService/Update: update single scan work failed");
                        return false;
                    }
                }
                else if (!updatePair(scanResult))
                {
                    Utils.LogInfo("FtpService/Update: update pair work failed");
                    return false;
                }
            }
            else
            {
                Utils.LogInfo("FtpService/Update: offline version, no ftp update possible");
                return false;
            }

            Utils.LogInfo("FtpService/Update: update work successful");
            return true;
        }

        /// <summary>
        /// Builds the remote folder key, name_ScanID unless NoCounter is set, under CustomFtpPath
        /// and removes it. Always returns true: overwrite mode skips the server, and a failed
        /// server delete is only logged. This overload makes no API call.
        /// </summary>
        public bool Delete(NewScan scanResult, Boolean isOverwriteMode=false)
        {
            string folderKey = "";
            // generate folder key on FTP server
            if (!scanResult.NoCounter)
            {
                // Example: name "Room" with ScanID 7 gives "Room_7".
                folderKey =
                    Utils.FixSpecialChars(scanResult.Name) +
                    "_" + scanResult.ScanID.ToString();
            }
            else
            {
                // this option used only with single scan
                folderKey = 
                    Utils.FixSpecialChars(scanResult.Name);
            }


            // The key is built before this check, but overwrite mode returns before anything uses
            // it.
            if (isOverwriteMode)
            {
                Utils.LogInfo("FtpService/Delete: IsOverWriteScan mode - delete record from DB without deleting files from FTP server");
                return true;
            }

            // CustomFtpPath must not be null here, because TrimStart is called on it.
            if (!DeleteFile(scanResult.CustomFtpPath.TrimStart('/'), folderKey))
                // delete files from FTP
            {
                Utils.LogInfo("FtpService/Delete: " + scanResult.Name + " deleted from scans DB only!");
            }
            else
            {
                Utils.LogInfo("FtpService/Delete: " + scanResult.Name + " deleted from " + scanResult.CustomFtpPath.TrimStart('/') + folderKey);
            }

            Utils.LogInfo("FtpService/Delete: updating deleted counter and finishing");

            return true;
        }

        /// <summary>
        /// Applies the same folder rule, using scan1.scanName. Overwrite mode still asks the API to
        /// delete by FTPPath but leaves the server files. Otherwise a failed server delete throws
        /// UnableToDeleteScanException, and DeleteScan is not called.
        /// </summary>
        public bool Delete(ScanResult scanResult, Boolean isOverwriteMode = false)
        {
            string folderKey = "";
            // generate folder key on FTP server
            if (!scanResult.NoCounter)
            {
                folderKey =
                    Utils.FixSpecialChars(scanResult.scan1.scanName) +
                    "_" + scanResult.ScanID.ToString();
            }
            else
            {
                // this option used only with single scan
                folderKey =
                    Utils.FixSpecialChars(scanResult.scan1.scanName);
            }


            if (isOverwriteMode)
            {
                Utils.LogInfo("FtpService/Delete: IsOverWriteScan mode - delete record from DB without deleting files from FTP server");
                // Only the API entry is removed in this mode; the remote folder is left in place.
                Globals.TorberioAPI.DeleteScan(scanResult.FTPPath, scanResult);
                return true;
            }

            if (!DeleteFile(scanResult.CustomFtpPath.TrimStart('/'), folderKey))
            // delete files from FTP
            {
                Utils.LogInfo("FtpService/Delete: " + scanResult.scan1.scanName + " deleted from scans DB only!");
                throw new UnableToDeleteScanException("Unable to find file");
            }

            Utils.LogInfo("FtpService/Delete: " + scanResult.scan1.scanName + " deleted from " + 
                scanResult.CustomFtpPath.TrimStart('/') + folderKey);
            Utils.LogInfo("FtpService/Delete: updating deleted counter and finishing");
            // The API is told only after the server delete succeeded.
            Globals.TorberioAPI.DeleteScan(scanResult.FTPPath, scanResult);

            return true;
        }

        /// <summary>
        /// Returns the same service type that is stamped on progress events and sent with
        /// UpdateScanDetails.
        /// </summary>
        public GalrodorAPI.ServiceType GetServiceType()
        {
            return GalrodorAPI.ServiceType.FTP;
        }

        /// <summary>
        /// Only NewScan is uploaded and updated by this service; the ScanResult overloads exist
        /// for IService and always throw.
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
