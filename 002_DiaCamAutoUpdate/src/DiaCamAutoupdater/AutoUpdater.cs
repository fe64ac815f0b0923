using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using DiaCamAutoUpdate;

namespace DiaCamAutoupdater
{
    /// <summary>
    /// Updates the program folder (the updater's own folder) from the update list named by the
    /// updateServer setting. The main program file and the installed version come from the settings too.
    /// </summary>
    public class AutoUpdater
    {
        private const String AutoUpdaterZip = "autoupdater.zip";

        private readonly String updateServer = ConfigurationManager.AppSettings["updateServer"];
        private readonly String mainExe = ConfigurationManager.AppSettings["mainExe"];
        private readonly String installedVersion = ConfigurationManager.AppSettings["installedVersion"];
        private readonly String appFolder = AppDomain.CurrentDomain.BaseDirectory;
        private readonly String tempFolder = Path.Combine(Path.GetTempPath(), "DiaCamAutoUpdate_" + Path.GetRandomFileName());

        private readonly List<RemoteFile> newFiles = new List<RemoteFile>();
        private Version newVersion;
        private String lastError = String.Empty;

        /// <summary>
        /// Collects the listed files newer than the installed version; an unreachable or bad list means no update.
        /// </summary>
        public bool CheckIfUpdateNeeded()
        {
            Dictionary<String, RemoteFile> remoteFiles = ParseRemoteXml(updateServer);
            if (remoteFiles == null)
                return false;
            try
            {
                Version localV = new Version(installedVersion);
                foreach (RemoteFile rf in remoteFiles.Values)
                {
                    Version remoteV = new Version(rf.LastVer);
                    if (remoteV > localV)
                    {
                        newFiles.Add(rf);
                        if (newVersion == null || remoteV > newVersion)
                            newVersion = remoteV;
                    }
                }
            }
            catch (Exception e)
            {
                Utils.LogInfo("AutoUpdater/CheckIfUpdateNeeded", "ERROR", "Bad version. Exception Detailes = " + e.Message);
                newFiles.Clear();
            }
            Utils.LogInfo("AutoUpdater/CheckIfUpdateNeeded", "INFO", "Installed " + installedVersion + ", newer files: " + newFiles.Count);
            return newFiles.Count > 0;
        }

        public bool AskTheUser()
        {
            List<DownloadFileInfo> files = newFiles.Select(rf => new DownloadFileInfo { FileName = rf.Path, LastVer = rf.LastVer }).ToList();
            using (DownloadConfirm confirm = new DownloadConfirm(files))
            {
                confirm.TopMost = true;
                return confirm.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// Downloads the newer files into the temporary folder; false (and nothing kept) when any download fails.
        /// </summary>
        public bool StartDownload()
        {
            try
            {
                Directory.CreateDirectory(tempFolder);
                using (WebClient client = new WebClient())
                {
                    foreach (RemoteFile rf in newFiles)
                    {
                        Utils.LogInfo("AutoUpdater/StartDownload", "INFO", "Downloading " + rf.Url);
                        client.DownloadFile(rf.Url, Path.Combine(tempFolder, Path.GetFileName(rf.Path)));
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                lastError = e.Message;
                Utils.LogInfo("AutoUpdater/StartDownload", "ERROR", "Download failed. Exception Detailes = " + e.Message);
                // Main calls CleanUp only after a successful download.
                CleanUp();
                return false;
            }
        }

        /// <summary>
        /// Records the new version as installedVersion in the updater's config file.
        /// </summary>
        public void UpdateConfig()
        {
            try
            {
                ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                config.AppSettings.Settings.Remove("installedVersion");
                config.AppSettings.Settings.Add("installedVersion", newVersion.ToString());
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
                Utils.LogInfo("AutoUpdater/UpdateConfig", "INFO", "installedVersion = " + newVersion);
            }
            catch (Exception e)
            {
                Utils.LogInfo("AutoUpdater/UpdateConfig", "ERROR", "Unable to save the config. Exception Detailes = " + e.Message);
            }
        }

        /// <summary>
        /// Unzips the downloaded packages into the program folder. Files of the running updater cannot be
        /// replaced now, so they go into autoupdater.zip, which the main program applies at its next start.
        /// </summary>
        public void ExtractNewFiles()
        {
            String ownName = typeof(AutoUpdater).Assembly.GetName().Name + ".";
            HashSet<String> loaded = new HashSet<String>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .Select(a => Path.GetFileName(a.Location)), StringComparer.OrdinalIgnoreCase);
            ZipArchive ownZip = null;
            try
            {
                foreach (RemoteFile rf in newFiles)
                {
                    using (ZipArchive package = ZipFile.OpenRead(Path.Combine(tempFolder, Path.GetFileName(rf.Path))))
                    {
                        foreach (ZipArchiveEntry entry in package.Entries)
                        {
                            if (entry.Name == "")
                                continue;
                            if (entry.Name.StartsWith(ownName, StringComparison.OrdinalIgnoreCase) || loaded.Contains(entry.Name))
                            {
                                if (ownZip == null)
                                    ownZip = ZipFile.Open(Path.Combine(appFolder, AutoUpdaterZip), ZipArchiveMode.Update);
                                ownZip.GetEntry(entry.FullName)?.Delete();
                                using (Stream from = entry.Open(), to = ownZip.CreateEntry(entry.FullName).Open())
                                    from.CopyTo(to);
                                continue;
                            }
                            String destPath = Path.Combine(appFolder, entry.FullName);
                            Directory.CreateDirectory(Path.GetDirectoryName(destPath));
                            entry.ExtractToFile(destPath, true);
                        }
                    }
                    Utils.LogInfo("AutoUpdater/ExtractNewFiles", "INFO", "Extracted " + rf.Path);
                }
            }
            catch (Exception e)
            {
                Utils.LogInfo("AutoUpdater/ExtractNewFiles", "ERROR", "Extraction failed. Exception Detailes = " + e.Message);
            }
            finally
            {
                ownZip?.Dispose();
            }
        }

        public void CleanUp()
        {
            try
            {
                if (Directory.Exists(tempFolder))
                    Directory.Delete(tempFolder, true);
            }
            catch (Exception e)
            {
                Utils.LogInfo("AutoUpdater/CleanUp", "ERROR", "Unable to delete " + tempFolder + ". Exception Detailes = " + e.Message);
            }
        }

        public void StartDiacam()
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = Path.Combine(appFolder, mainExe);
                p.StartInfo.WorkingDirectory = appFolder;
                p.StartInfo.UseShellExecute = false;
                p.Start();
            }
            catch (Exception e)
            {
                Utils.LogInfo("AutoUpdater/StartDiacam", "ERROR", "Unable to start " + mainExe + ". Exception Detailes = " + e.Message);
            }
        }

        public void ShowError()
        {
            MessageBox.Show("The update could not be downloaded. " + lastError, "DiaCam Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Reads the update list, e.g. &lt;updates&gt;&lt;file path="DiaCam.zip" lastver="2.1.0" url="..."/&gt;&lt;/updates&gt;.
        /// Without a url the file is looked for beside the list. Returns null on any failure.
        /// </summary>
        public static Dictionary<String, RemoteFile> ParseRemoteXml(String url)
        {
            try
            {
                String xml;
                using (WebClient client = new WebClient())
                    xml = client.DownloadString(url);
                Dictionary<String, RemoteFile> remoteFiles = new Dictionary<String, RemoteFile>();
                foreach (XElement file in XDocument.Parse(xml).Root.Elements("file"))
                {
                    RemoteFile rf = new RemoteFile
                    {
                        Path = (String)file.Attribute("path"),
                        LastVer = (String)file.Attribute("lastver"),
                        Url = (String)file.Attribute("url") ?? new Uri(new Uri(url), (String)file.Attribute("path")).ToString()
                    };
                    remoteFiles[rf.Path] = rf;
                }
                return remoteFiles;
            }
            catch (Exception e)
            {
                Utils.LogInfo("AutoUpdater/ParseRemoteXml", "ERROR", "Unable to read " + url + ". Exception Detailes = " + e.Message);
                return null;
            }
        }
    }
}
