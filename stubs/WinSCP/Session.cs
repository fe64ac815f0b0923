// Stand-in for the WinSCP .NET assembly (WinSCPnet.dll, namespace WinSCP): the Session that
// FtpService (003) opens for each job. It does real FTP/FTPS work by handing on to FluentFTP.
// Paths follow WinSCP: a remote path ending in "/" is a folder the source goes into, a local
// folder path ending in a separator stands for the folder's contents; a remote name holding "*" or
// "?" is a file mask over its folder.
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using FluentFTP;

namespace WinSCP
{
    public sealed class Session : IDisposable
    {
        private FtpClient _client;
        private string _homePath;

        public event FileTransferProgressEventHandler FileTransferProgress;

        public void Open(SessionOptions sessionOptions)
        {
            if (_client != null)
            {
                throw new InvalidOperationException("Session is already opened");
            }
            // Every session is opened as FTP, either plain or with implicit or explicit TLS;
            // WinSCP itself also opens SFTP, SCP, WebDAV and S3 sessions.
            FtpClient client = new FtpClient(sessionOptions.HostName, sessionOptions.UserName ?? "anonymous",
                sessionOptions.Password ?? "", sessionOptions.PortNumber);
            if (sessionOptions.FtpSecure == FtpSecure.Implicit)
            {
                client.Config.EncryptionMode = FtpEncryptionMode.Implicit;
            }
            else if (sessionOptions.FtpSecure == FtpSecure.Explicit)
            {
                client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
            }
            byte[] fingerprint = sessionOptions.TlsHostCertificateFingerprint == null ? null
                : SessionOptions.ParseFingerprint(sessionOptions.TlsHostCertificateFingerprint);
            // A given fingerprint must match the server certificate; without one the certificate
            // must be trusted by the system.
            client.ValidateCertificate += (c, e) =>
            {
                if (fingerprint == null)
                {
                    e.Accept = e.PolicyErrors == SslPolicyErrors.None;
                }
                else
                {
                    byte[] raw = e.Certificate.GetRawCertData();
                    byte[] hash = fingerprint.Length == 32 ? SHA256.Create().ComputeHash(raw) : SHA1.Create().ComputeHash(raw);
                    e.Accept = hash.SequenceEqual(fingerprint);
                }
            };
            try
            {
                client.Connect();
                _homePath = client.GetWorkingDirectory().TrimEnd('/') + "/";
            }
            catch (Exception ex)
            {
                client.Dispose();
                throw new SessionException("Connection failed. " + ex.Message, ex);
            }
            _client = client;
        }

        public void Close()
        {
            if (_client != null)
            {
                try
                {
                    _client.Disconnect();
                }
                finally
                {
                    _client.Dispose();
                    _client = null;
                }
            }
        }

        public void Dispose()
        {
            Close();
        }

        public bool FileExists(string path)
        {
            FtpClient client = Client();
            try
            {
                if (path.EndsWith("/"))
                {
                    return path.TrimEnd('/').Length == 0 || client.DirectoryExists(path.TrimEnd('/'));
                }
                return client.FileExists(path) || client.DirectoryExists(path);
            }
            catch (Exception ex)
            {
                throw new SessionException("Error checking existence of " + path + ". " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The options argument is ignored in this stub, so transfer mode, file mask, overwrite and
        /// resume settings have no effect, unlike WinSCP, which applies them. A local path holding
        /// wildcards is not expanded here either; it ends as a "does not exist" failure, where
        /// WinSCP takes it as a file mask.
        /// </summary>
        public TransferOperationResult PutFiles(string localPath, string remotePath, bool remove = false, TransferOptions options = null)
        {
            FtpClient client = Client();
            TransferOperationResult result = new TransferOperationResult();
            bool contents = localPath.EndsWith("/") || localPath.EndsWith("\\");
            string local = contents ? localPath.TrimEnd('/', '\\') : localPath;
            bool remoteIsFolder = remotePath.Length == 0 || remotePath.EndsWith("/");
            string remoteFolder = Absolute(remotePath).TrimEnd('/');
            try
            {
                if (Directory.Exists(local))
                {
                    string target = contents ? remoteFolder : Join(remoteFolder, Path.GetFileName(local));
                    foreach (FtpResult r in client.UploadDirectory(local, target, FtpFolderSyncMode.Update,
                        FtpRemoteExists.Overwrite, FtpVerify.None, null, ReportProgress).Where(r => r.IsFailed))
                    {
                        result.AddFailure("Error transferring " + r.LocalPath, r.Exception ?? new IOException(r.RemotePath));
                    }
                    if (remove && result.IsSuccess)
                    {
                        Directory.Delete(local, true);
                    }
                }
                else if (File.Exists(local))
                {
                    string target = remoteIsFolder ? Join(remoteFolder, Path.GetFileName(local)) : Absolute(remotePath);
                    if (client.UploadFile(local, target, FtpRemoteExists.Overwrite, true, FtpVerify.None, ReportProgress) == FtpStatus.Failed)
                    {
                        result.AddFailure("Error transferring " + local, new IOException(target));
                    }
                    else if (remove)
                    {
                        File.Delete(local);
                    }
                }
                else
                {
                    result.AddFailure("File or folder '" + local + "' does not exist", new FileNotFoundException(local));
                }
            }
            catch (Exception ex)
            {
                result.AddFailure("Error transferring " + local, ex);
            }
            return result;
        }

        /// <summary>
        /// As in PutFiles, options is ignored here, unlike WinSCP.
        /// </summary>
        public TransferOperationResult GetFiles(string remotePath, string localPath, bool remove = false, TransferOptions options = null)
        {
            FtpClient client = Client();
            TransferOperationResult result = new TransferOperationResult();
            bool contents = remotePath.EndsWith("/");
            string remote = Absolute(remotePath).TrimEnd('/');
            bool localIsFolder = localPath.EndsWith("/") || localPath.EndsWith("\\") || Directory.Exists(localPath);
            string localFolder = localPath.TrimEnd('/', '\\');
            string mask = remote.Substring(remote.LastIndexOf('/') + 1);
            try
            {
                if (mask.IndexOfAny(new[] { '*', '?' }) >= 0)
                {
                    Regex match = new Regex("^" + Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
                    // A remote mask here selects only plain files lying directly in that folder,
                    // while WinSCP also transfers matching subfolders with their contents.
                    string[] files = client.GetListing(remote.Substring(0, remote.Length - mask.Length))
                        .Where(i => i.Type == FtpObjectType.File && match.IsMatch(i.Name)).Select(i => i.FullName).ToArray();
                    foreach (FtpResult r in client.DownloadFiles(localFolder, files, FtpLocalExists.Overwrite,
                        FtpVerify.None, FtpError.None, ReportProgress).Where(r => r.IsFailed))
                    {
                        result.AddFailure("Error transferring " + r.RemotePath, r.Exception ?? new IOException(r.LocalPath));
                    }
                    if (remove && result.IsSuccess)
                    {
                        Array.ForEach(files, client.DeleteFile);
                    }
                }
                else if (client.DirectoryExists(remote))
                {
                    string target = contents ? localFolder : Path.Combine(localFolder, Path.GetFileName(remote));
                    foreach (FtpResult r in client.DownloadDirectory(target, remote, FtpFolderSyncMode.Update,
                        FtpLocalExists.Overwrite, FtpVerify.None, null, ReportProgress).Where(r => r.IsFailed))
                    {
                        result.AddFailure("Error transferring " + r.RemotePath, r.Exception ?? new IOException(r.LocalPath));
                    }
                    if (remove && result.IsSuccess)
                    {
                        client.DeleteDirectory(remote);
                    }
                }
                else if (!contents && client.FileExists(remote))
                {
                    string target = localIsFolder ? Path.Combine(localFolder, Path.GetFileName(remote)) : localPath;
                    if (client.DownloadFile(target, remote, FtpLocalExists.Overwrite, FtpVerify.None, ReportProgress) == FtpStatus.Failed)
                    {
                        result.AddFailure("Error transferring " + remote, new IOException(target));
                    }
                    else if (remove)
                    {
                        client.DeleteFile(remote);
                    }
                }
                else
                {
                    result.AddFailure("File or folder '" + remotePath + "' does not exist", new FileNotFoundException(remotePath));
                }
            }
            catch (Exception ex)
            {
                result.AddFailure("Error transferring " + remotePath, ex);
            }
            return result;
        }

        /// <summary>
        /// The path is taken literally, so a wildcard in it gives a "does not exist" failure in
        /// this stub, unlike WinSCP, which removes every match.
        /// </summary>
        public RemovalOperationResult RemoveFiles(string path)
        {
            FtpClient client = Client();
            RemovalOperationResult result = new RemovalOperationResult();
            try
            {
                if (client.DirectoryExists(path))
                {
                    client.DeleteDirectory(path);
                }
                else if (client.FileExists(path))
                {
                    client.DeleteFile(path);
                }
                else
                {
                    result.AddFailure("File or folder '" + path + "' does not exist", new FileNotFoundException(path));
                }
            }
            catch (Exception ex)
            {
                result.AddFailure("Error deleting " + path, ex);
            }
            return result;
        }

        public void MoveFile(string sourcePath, string targetPath)
        {
            FtpClient client = Client();
            string target = targetPath.EndsWith("/") ? targetPath + sourcePath.TrimEnd('/').Split('/').Last() : targetPath;
            bool moved;
            try
            {
                moved = client.DirectoryExists(sourcePath)
                    ? client.MoveDirectory(sourcePath, target, FtpRemoteExists.Overwrite)
                    : client.MoveFile(sourcePath, target, FtpRemoteExists.Overwrite);
            }
            catch (Exception ex)
            {
                throw new SessionException("Error moving file '" + sourcePath + "' to '" + target + "'. " + ex.Message, ex);
            }
            if (!moved)
            {
                throw new SessionException("Error moving file '" + sourcePath + "' to '" + target + "'.");
            }
        }

        private FtpClient Client()
        {
            if (_client == null)
            {
                throw new InvalidOperationException("Session is not opened");
            }
            return _client;
        }

        private static string Join(string folder, string name)
        {
            return folder + "/" + name;
        }

        // Paths not starting with "/" are taken from the login folder, as WinSCP does.
        private string Absolute(string path)
        {
            return path.StartsWith("/") ? path : _homePath + path;
        }

        private void ReportProgress(FtpProgress p)
        {
            if (FileTransferProgress == null || p.Progress < 0)
            {
                return;
            }
            double overall = p.FileCount > 0 ? (p.FileIndex + p.Progress / 100) / p.FileCount : p.Progress / 100;
            // Only OverallProgress is filled in here; WinSCP's event arguments also carry the file
            // name, the file's own progress, the side and the transfer speed.
            FileTransferProgress(this, new FileTransferProgressEventArgs { OverallProgress = Math.Max(0, Math.Min(1, overall)) });
        }
    }
}
