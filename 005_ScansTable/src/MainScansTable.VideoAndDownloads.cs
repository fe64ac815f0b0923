/*
 * Creates, downloads and shares scan videos, and handles the scan table's popup, cursor, clipboard
 * and edit-mode events. CreateVideo and ReCreateVideo read the scans from
 * NewScansDB.GetScans(null, true, true), split them by IsVideoCreated, check each scan's FTP path
 * or local folder and pass it to Utils.MakeVideoToScan. DownloadVideo_Click asks for a target file
 * on the UI thread. A pool thread then fetches each video through downloadVideo into
 * Globals.local_path/data/temp/vid, zips them when there are several, copies the result out and
 * deletes the temp folder. RecStatus on each NewScan is the state these steps share with the grid.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CyreRel;
using System.Threading;
using System.ComponentModel;

namespace ScansTable
{
    public partial class MainScansTable : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Re-runs video creation for scans whose IsVideoCreated is already true; CreateVideo takes
        /// the opposite set. Being async void, any exception after the first await is not returned
        /// to a caller but raised on the synchronization context.
        /// </summary>
        private async void ReCreateVideo()
        {
            // Closes the context menu that Rapnet_Click keeps in m; the empty catch lets the
            // method go on if that throws, for example while m is still unset.
            try
            {
                m.IsOpen = false;
                m.Visibility = Visibility.Collapsed;
            }
            catch { }
            List<NewScan> Scans = new List<NewScan>();
            // Only scans that already have a video are queued for re-creation.
            NewScansDB.GetScans(null, true, true).ForEach(x => {
                if (x.IsVideoCreated)
                    Scans.Add(x);
            });
            // A default CancellationToken never signals cancellation, so each MakeVideoToScan call
            // below runs to its end.
            CancellationToken cancellation = new CancellationToken();

            // Scans are handled one at a time: each await finishes before the next scan's status
            // is changed.
            foreach (NewScan label in Scans)
            {
                // Set before any check so the grid shows the scan as busy; each early return below
                // puts it back to UploadComplete.
                label.RecStatus = RecordStatus.CreatingVideo;

                if (label.savedAWS)
                    Utils.LogInfo("MainScansTable/btnCreateVideo_Click: start creating video and uploading to AWS...");
                if (label.savedFTP)
                {
                    Utils.LogInfo("MainScansTable/btnCreateVideo_Click: start creating video and uploading to FTP...");
                    // A scan stored on FTP can only be processed when its CustomFtpPath equals the
                    // FTP path in the current settings; a null path is rejected too.
                    if (label.CustomFtpPath == null || label.CustomFtpPath != Globals.settings.ftp_Path)
                    {

                        // A window must be created on the UI thread, not on this pool thread.
                        Dispatcher.Invoke(() =>
                        {
                            Confirm confirm = new Confirm(ConfirmMessageType.OkButton);
                            confirm.Header = "Error!";
                            confirm.TopMessage = "There was a problem creating video of the scan." + Environment.NewLine + " Please try again and if problem persist please contact your system administrator.";
                            confirm.ShowDialog();
                        });
                        Utils.LogInfo("MainScansTable/btnCreateVideo_Click: *** ERROR! *** scan not from current FTP path, cant create video");
                        label.RecStatus = RecordStatus.UploadComplete;
                        // Returning here ends the whole method, so scans after this one in the
                        // list are not processed in this run.
                        return;
                    }
                }
                if (label.SavedExternalAws)
                    Utils.LogInfo("MainScansTable/btnCreateVideo_Click: start creating video and uploading to external AWS cloud...");
                // The local folder check applies to scans saved locally and, whenever the
                // application works offline, to every scan whatever its other storage flags.
                if (label.savedLocal || !Globals.work_Online)
                {
                    Utils.LogInfo("MainScansTable/btnCreateVideo_Click: start creating local video...");
                    string path = Globals.local_path + "\\data\\scans\\" + FixChars(label.Name);
                    // Both the scan's folder under data\scans (its name passed through FixChars)
                    // and its scanresult.html must exist; if either is missing the user is told,
                    // the status is reset and the method stops.
                    if (!File.Exists(path + "\\scanresult.html") || !Directory.Exists(path))
                    {

                        Dispatcher.Invoke(() =>
                        {
                            Confirm confirm = new Confirm(ConfirmMessageType.OkButton);
                            confirm.Header = "Error!";
                            confirm.TopMessage = "There was a problem creating video of the scan.";
                            confirm.ShowDialog();
                        });
                        Utils.LogInfo("MainScansTable/btnCreateVideo_Click: *** ERROR! *** scan or directory not exists, cant create video");
                        label.RecStatus = RecordStatus.UploadComplete;
                        return;
                    }
                }

                AsyncResult result = new AsyncResult();
                var progress = new Progress<AsyncResult>();

                // Awaiting here frees the UI thread while the video is built and keeps the next
                // scan from starting until this one ends.
                await Utils.MakeVideoToScan(label, cancellation, progress);

            }
        }

        /// <summary>
        /// Creates videos for scans whose IsVideoCreated is false; apart from that filter each step
        /// matches ReCreateVideo, including the early return on the first failed check.
        /// </summary>
        private async void CreateVideo()
        {
            try
            {
                m.IsOpen = false;
                m.Visibility = Visibility.Collapsed;
            }
            catch { }
            List<NewScan> Scans = new List<NewScan>();
            // Only scans without a video yet are queued.
            NewScansDB.GetScans(null, true, true).ForEach(x => {
                if (!x.IsVideoCreated)
                    Scans.Add(x);
            });
            CancellationToken cancellation = new CancellationToken();

            foreach (NewScan label in Scans)
            {
                label.RecStatus = RecordStatus.CreatingVideo;

                if (label.savedAWS)
                    Utils.LogInfo("MainScansTable/btnCreateVideo_Click: start creating video and uploading to AWS...");
                if (label.savedFTP)
                {
                    Utils.LogInfo("MainScansTable/btnCreateVideo_Click: start creating video and uploading to FTP...");
                    // Same FTP path rule as in ReCreateVideo: a mismatch shows the error through
                    // Dispatcher.Invoke, resets this scan's status and stops the loop.
                    if (label.CustomFtpPath == null || label.CustomFtpPath != Globals.settings.ftp_Path)
                    {

                        Dispatcher.Invoke(() =>
                        {
                            Confirm confirm = new Confirm(ConfirmMessageType.OkButton);
                            confirm.Header = "Error!";
                            confirm.TopMessage = "There was a problem creating video of the scan." + Environment.NewLine + " Please try again and if problem persist please contact your system administrator.";
                            confirm.ShowDialog();
                        });
                        Utils.LogInfo("MainScansTable/btnCreateVideo_Click: *** ERROR! *** scan not from current FTP path, cant create video");
                        label.RecStatus = RecordStatus.UploadComplete;
                        return;
                    }
                }
                if (label.SavedExternalAws)
                    Utils.LogInfo("MainScansTable/btnCreateVideo_Click: start creating video and uploading to external AWS cloud...");
                // Working offline forces the local folder check even for scans saved elsewhere.
                if (label.savedLocal || !Globals.work_Online)
                {
                    Utils.LogInfo("MainScansTable/btnCreateVideo_Click: start creating local video...");
                    string path = Globals.local_path + "\\data\\scans\\" + FixChars(label.Name);
                    if (!File.Exists(path + "\\scanresult.html") || !Directory.Exists(path))
                    {

                        Dispatcher.Invoke(() =>
                        {
                            Confirm confirm = new Confirm(ConfirmMessageType.OkButton);
                            confirm.Header = "Error!";
                            confirm.TopMessage = "There was a problem creating video of the scan.";
                            confirm.ShowDialog();
                        });
                        Utils.LogInfo("MainScansTable/btnCreateVideo_Click: *** ERROR! *** scan or directory not exists, cant create video");
                        label.RecStatus = RecordStatus.UploadComplete;
                        return;
                    }
                }

                AsyncResult result = new AsyncResult();
                var progress = new Progress<AsyncResult>();

                // Each scan's video is finished before the next scan is marked CreatingVideo.
                await Utils.MakeVideoToScan(label, cancellation, progress);

            }
        }



        /// <summary>
        /// Downloads the videos of the listed scans to a file the user picks. videoFileName names
        /// the stored object for AWS, external AWS and local storage, and the value video_high.mp4
        /// adds an -hq or HQ_ marker to the suggested name. The dialog runs on the calling thread,
        /// the downloads on a pool thread, and failures come back through a continuation.
        /// </summary>
        private void DownloadVideo_Click(string videoFileName = "video.mp4")
        {
            // Stops at once when Utils.CheckNetwork(false) reports no network, before any status
            // is changed.
            if (!(Utils.CheckNetwork(false))) return;

            // temp/vid is the staging folder for every download; downloadVideo writes into it and
            // the whole temp folder is removed after each run.
            if (!Directory.Exists(Globals.local_path + "/data/temp/vid"))
            {
                Directory.CreateDirectory(Globals.local_path + "/data/temp/vid");
            }

            List<ScanResult> scanResultList = new List<ScanResult>();

            List<NewScan> newScans = new List<NewScan>();

            newScans = NewScansDB.GetScans(null, true, true);

            newScans.ForEach(currentScan =>
            {
                // Statuses stay DowloadingFiles until the user cancels the dialog or the
                // background download ends. Both paths set them back to Uploaded.
                currentScan.RecStatus = RecordStatus.DowloadingFiles;
            });

            // Whatever the unchecked handler changes, newScans is already filled, so the scans
            // downloaded stay the ones read above.
            chkWspSelectAll_Unchecked(null, null);

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // One scan is saved as a bare MP4 named after the scan; more than one is saved as a
            // ZIP. A scan named A with videoFileName video_high.mp4 is offered as A-hq.mp4.
            if (newScans.Count == 1)
            {
                saveFileDialog.Filter = "MP4 file (*.mp4)|*.mp4";
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveFileDialog.FileName = newScans[0].Name + (videoFileName == "video_high.mp4" ? "-hq" : "");
                saveFileDialog.DefaultExt = ".mp4";
            }
            else
            {
                saveFileDialog.Filter = "ZIP file (*.zip)|*.zip";
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                // Slashes and colons in the timestamp become underscores because neither is
                // allowed in a Windows file name; hh is a 12-hour clock, so 14:07:09 becomes
                // 02_07_09.
                saveFileDialog.FileName = "GalroDor_Videos_" + (videoFileName == "video_high.mp4" ? "HQ_" : "") + System.DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss").Replace("/", "_").Replace(":", "_");
                saveFileDialog.DefaultExt = ".zip";
            }

            // SaveFileDialog from Microsoft.Win32 returns false when the user cancels, so Value is
            // read directly.
            bool? result = saveFileDialog.ShowDialog();

            // On cancel nothing has been written yet; only the statuses set above are put back.
            if (!(result.Value))
            {
                newScans.ForEach(x => x.RecStatus = RecordStatus.UploadComplete);

                return;
            }

            // Downloading, zipping and copying run off the UI thread; saveFileDialog and newScans
            // are captured here and only read, since the dialog has already closed.
            Task.Run(() =>
            {
                if (newScans.Count == 1)
                {
                    // The single video is staged as temp/vid/<name>.mp4; success needs both a true
                    // return and the file on disk.
                    bool success = downloadVideo(newScans[0], Globals.local_path + "/data/temp/vid/" + newScans[0].Name + ".mp4", videoFileName);

                    if (!File.Exists(Globals.local_path + "/data/temp/vid/" + newScans[0].Name + ".mp4") || !success)
                    {
                        newScans.ForEach(x => x.RecStatus = RecordStatus.UploadComplete);
                        try
                        {
                            // The whole temp folder is removed, not only vid; the empty catch
                            // covers a folder that is locked or already gone.
                            Directory.Delete(Globals.local_path + "/data/temp", true);
                        }
                        catch { }
                        // A window must be created on the UI thread, not on this pool thread.
                        Dispatcher.Invoke(() =>
                        {
                            Confirm confirm = new Confirm(ConfirmMessageType.OkButton);
                            confirm.Header = "Error";
                            confirm.TopMessage = "Download failed!";
                            confirm.ShowDialog();
                        });
                        return;
                    }
                    else
                    {
                        newScans.ForEach(x => x.RecStatus = RecordStatus.UploadComplete);
                        // File.Copy without an overwrite flag throws when the target exists, so a
                        // file the user chose to replace is deleted first.
                        if (File.Exists(saveFileDialog.FileName))
                        {
                            File.Delete(saveFileDialog.FileName);
                        }

                        DirectoryInfo d = new DirectoryInfo(Globals.local_path + "/data/temp/vid/");
                        FileInfo[] infos = d.GetFiles();
                        // Takes this run's file by name, so a file left in temp/vid by an
                        // earlier run is not saved instead.
                        string f = newScans[0].Name + ".mp4";

                        File.Copy(Globals.local_path + "/data/temp/vid/" + f, saveFileDialog.FileName);

                        Directory.Delete(Globals.local_path + "/data/temp", true);
                        try
                        {
                            Directory.Delete(Globals.local_path + "/data/temp", true);
                        }
                        catch { }
                    }
                }
                else
                {
                    foreach (NewScan newScan in newScans)
                    {
                        // Names already taken in temp/vid get a numeric suffix: three scans all
                        // named A are staged as A.mp4, A_1.mp4 and A_2.mp4.
                        int Copies = 0;

                        while (File.Exists(Globals.local_path + "/data/temp/vid/" + newScan.Name + (Copies == 0 ? "" : "_" + Copies.ToString()) + ".mp4"))
                        {
                            Copies++;
                        }

                        // The return value is not read here, so the zip holds whichever videos
                        // were written to temp/vid.
                        downloadVideo(newScan, Globals.local_path + "/data/temp/vid/" + newScan.Name + (Copies == 0 ? "" : "_" + Copies.ToString()) + ".mp4", videoFileName);
                    }

                    // ZipFile.CreateFromDirectory throws if the target file exists, so an older
                    // vid.zip is removed; the zip sits in temp, outside vid, so it is not packed
                    // into itself.
                    if (File.Exists(Globals.local_path + "/data/temp/vid.zip"))
                    {
                        File.Delete(Globals.local_path + "/data/temp/vid.zip");
                    }

                    ZipFile.CreateFromDirectory(Globals.local_path + "/data/temp/vid", Globals.local_path + "/data/temp/vid.zip");

                    // Statuses are reset before the copy; if the copy throws, the continuation
                    // resets them again.
                    newScans.ForEach(x => x.RecStatus = RecordStatus.UploadComplete);
                    if (File.Exists(saveFileDialog.FileName))
                    {
                        File.Delete(saveFileDialog.FileName);
                    }

                    File.Copy(Globals.local_path + "/data/temp/vid.zip", saveFileDialog.FileName);

                    Directory.Delete(Globals.local_path + "/data/temp", true);
                }
            }).ContinueWith(task =>
            {
                // A download, zip or copy step that threw resets the scans, clears the temp
                // folder and says so.
                if (task.IsFaulted)
                {
                    // TaskScheduler.FromCurrentSynchronizationContext runs this continuation on
                    // the thread that showed the SaveFileDialog, so the error dialog can be opened
                    // here without Dispatcher.Invoke. On success the continuation does nothing.
                    Utils.LogInfo("MainScansTable/DownloadVideo_Click: download failed: " + task.Exception);
                    newScans.ForEach(x => x.RecStatus = RecordStatus.UploadComplete);
                    try
                    {
                        Directory.Delete(Globals.local_path + "/data/temp", true);
                    }
                    catch { }
                    CreateYesNoQuestionDialog(1, "Error", "Download failed!");
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Copies a scan's certificate file to loc and reports success. The first set flag in the
        /// order savedAWS, savedFTP, SavedExternalAws, savedLocal picks the source, and any
        /// exception inside a branch becomes false, so callers only ever see a bool.
        /// </summary>
        private bool downloadCert(NewScan scanResult, string loc)
        {
            // No certificate name means nothing to fetch.
            if (String.IsNullOrEmpty(scanResult.certFileName)) return false;

            string fileName = scanResult.certFileName;

            if (scanResult.savedAWS)
            {
                try
                {
                    string AWSPath = "";
                    bool needToUpdate = false;
                    // A missing AWS folder is asked from DiacamAPI by the scan's server id and
                    // stored on the scan.
                    if (String.IsNullOrEmpty(scanResult.AwsFolder))
                    {
                        scanResult.AwsFolder = Globals.DiacamAPI.GetScanPath(scanResult.DiaCamServerID);
                        needToUpdate = true;
                    }
                    // A folder without a slash is taken as relative to the company folder, so
                    // AwsFolder abc gives CompanyAWSFolder/abc; a value with a slash is used as
                    // the full path.
                    if (!(scanResult.AwsFolder.Contains("/")))
                    {
                        AWSPath = Globals.settings.CompanyAWSFolder + "/" + scanResult.AwsFolder;
                        needToUpdate = true;
                    }
                    else
                    {
                        AWSPath = scanResult.AwsFolder;
                    }
                    // When the folder was fetched or a prefix was needed, the scan is written back
                    // with AddUpdateScanInDB before the download starts.
                    if (needToUpdate)
                    {
                        scanResult.AddUpdateScanInDB(false, false, "downloadCert 1126");
                    }


                    AwsService awsService = new AwsService();

                    var success = awsService.DownloadFile(AWSPath, fileName, loc);

                    if (success) return true;
                    else return false;
                }
                catch
                {
                    return false;
                }

            }
            else if (scanResult.savedFTP)
            {
                try
                {
                    string ftpUrl = "";

                    // For FTP the stored certLink is used as the whole download URL; certFileName
                    // is not used on this path.
                    ftpUrl = scanResult.certLink;
                    FtpService ftpService = new FtpService();

                    var success = ftpService.downloadfile(ftpUrl, loc, "");

                    if (success) return true;
                    else return false;
                }
                catch
                {
                    return false;
                }

            }
            else if (scanResult.SavedExternalAws)
            {
                try
                {
                    // External AWS takes AwsFolder as it is, without the company prefix that the
                    // own-AWS branch adds.
                    ExternalAwsService awsService = new ExternalAwsService();
                    Utils.LogInfo("Getting Cert From: " + scanResult.AwsFolder);
                    var success = awsService.DownloadFile(scanResult.AwsFolder, fileName, loc);

                    if (success) return true;
                    else return false;
                }
                catch
                {
                    return false;
                }

            }
            else if (scanResult.savedLocal)
            {
                try
                {

                    // File.Copy throws when loc already exists or the source is missing; both end
                    // in the logged false below.
                    File.Copy(scanResult.LocalSavedFolder + "/" + fileName, loc);

                    return true;
                }
                catch
                {
                    Utils.LogInfo("NewScan/downloadCert", "ERROR", "cant copy: " + scanResult.LocalSavedFolder + "/" + fileName);
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Fetches one scan's stored video to loc. With default_External_Storage set to All, the
        /// source is picked from the scan's own flags in the order AWS, FTP, external AWS, local.
        /// With any other setting only that one store is tried, and only if the scan was saved
        /// there, so a scan saved only on AWS returns false while the setting is Ftp.
        /// </summary>
        private bool downloadVideo(NewScan scanResult, string loc, string videoFileName = "video.mp4")
        {
            // Scans without a created video are refused before any network or disk access.
            if (!(scanResult.IsVideoCreated)) return false;
            string fileName = $"{scanResult.Name}.mp4";

            if (Globals.settings.default_External_Storage == ScanStorage.All)
            {
                if (scanResult.savedAWS)
                {
                    try
                    {
                        string AWSPath = "";
                        if (String.IsNullOrEmpty(scanResult.AwsFolder))
                        {
                            scanResult.AwsFolder = Globals.DiacamAPI.GetScanPath(scanResult.DiaCamServerID);
                            // The looked-up AWS folder is saved to the database at once, before
                            // the company prefix below is applied to the path.
                            scanResult.AddUpdateScanInDB(false, true, "downloadVideo 975");
                        }
                        if (!(scanResult.AwsFolder.Contains("/")))
                        {
                            AWSPath = Globals.settings.CompanyAWSFolder + "/" + scanResult.AwsFolder;
                        }
                        else
                        {
                            AWSPath = scanResult.AwsFolder;
                        }

                        AwsService awsService = new AwsService();

                        var success = awsService.DownloadFile(AWSPath, videoFileName, loc);

                        if (success) return true;
                        else return false;
                    }
                    catch
                    {
                        return false;
                    }

                }
                else if (scanResult.savedFTP)
                {
                    try
                    {
                        string ftpUrl = "";

                        // The FTP URL is built by SpacialLink from the video key; videoFileName
                        // plays no part in this branch.
                        ftpUrl = scanResult.SpacialLink(ScanStorage.Ftp, "video", false);
                        FtpService ftpService = new FtpService();

                        var success = ftpService.downloadfile(ftpUrl, loc, "");

                        if (success) return true;
                        else return false;
                    }
                    catch
                    {
                        return false;
                    }

                }
                else if (scanResult.SavedExternalAws)
                {
                    try
                    {
                        ExternalAwsService awsService = new ExternalAwsService();
                        Utils.LogInfo("Getting Video From: " + scanResult.AwsFolder);
                        var success = awsService.DownloadFile(scanResult.AwsFolder, videoFileName, loc);

                        if (success) return true;
                        else return false;
                    }
                    catch
                    {
                        return false;
                    }

                }
                else if (scanResult.savedLocal)
                {
                    try
                    {

                        // The stored video is expected at LocalSavedFolder/videoFileName; a
                        // missing source or an existing loc lands in the catch.
                        File.Copy(scanResult.LocalSavedFolder + "/" + videoFileName, loc);

                        return true;
                    }
                    catch
                    {
                        Utils.LogInfo("NewScan/downloadVideo", "ERROR", "cant copy: " + scanResult.LocalSavedFolder + "/" + videoFileName);
                        return false;
                    }
                }
                else
                    return false;

            }
            else if (Globals.settings.default_External_Storage == ScanStorage.Aws && scanResult.savedAWS)

            {

                // Same AWS lookup and prefixing as in the All branch, reached only when AWS is the
                // configured store and the scan was saved there.
                try
                {
                    string AWSPath = "";
                    if (String.IsNullOrEmpty(scanResult.AwsFolder))
                    {
                        scanResult.AwsFolder = Globals.DiacamAPI.GetScanPath(scanResult.DiaCamServerID);
                        scanResult.AddUpdateScanInDB(false, true, "downloadVideo 975");
                    }
                    if (!(scanResult.AwsFolder.Contains("/")))
                    {
                        AWSPath = Globals.settings.CompanyAWSFolder + "/" + scanResult.AwsFolder;
                    }
                    else
                    {
                        AWSPath = scanResult.AwsFolder;
                    }

                    AwsService awsService = new AwsService();

                    var success = awsService.DownloadFile(AWSPath, videoFileName, loc);

                    if (success) return true;
                    else return false;
                }
                catch
                {
                    return false;
                }

            }
            else if (Globals.settings.default_External_Storage == ScanStorage.Ftp && scanResult.savedFTP)
            {


                // Reached only when FTP is the configured store and the scan was saved there; the
                // URL comes from SpacialLink as above.
                try
                {
                    string ftpUrl = "";

                    ftpUrl = scanResult.SpacialLink(ScanStorage.Ftp, "video", false);
                    FtpService ftpService = new FtpService();

                    var success = ftpService.downloadfile(ftpUrl, loc, "");

                    if (success) return true;
                    else return false;
                }
                catch
                {
                    return false;
                }

            }
            else if (Globals.settings.default_External_Storage == ScanStorage.ExternalAws && scanResult.SavedExternalAws)
            {
                try
                {
                    ExternalAwsService awsService = new ExternalAwsService();
                    Utils.LogInfo("Getting Video From: " + scanResult.AwsFolder);
                    var success = awsService.DownloadFile(scanResult.AwsFolder, videoFileName, loc);

                    if (success) return true;
                    else return false;
                }
                catch
                {
                    return false;
                }
            }
            else if (Globals.settings.default_External_Storage == ScanStorage.Local && scanResult.savedLocal)
            {

                try
                {

                    File.Copy(scanResult.LocalSavedFolder + "/" + videoFileName, loc);

                    return true;
                }
                catch
                {
                    Utils.LogInfo("NewScan/downloadVideo", "ERROR", "cant copy: " + scanResult.LocalSavedFolder + "/" + videoFileName);
                    return false;
                }
            }

            else return false;
        }

        /// <summary>
        /// Opens the email window modally and on top of other windows, handing it the scans from
        /// the same GetScans query the other actions use.
        /// </summary>
        private void Mail_Click(object sender, RoutedEventArgs e)
        {
            List<NewScan> scans = NewScansDB.GetScans(null, true, true);

            EmailScans emailScans = new EmailScans();
            emailScans.Topmost = true;
            emailScans.model.NewScanList = scans;

            emailScans.ShowDialog();
        }

        /// <summary>
        /// Builds a new context menu on every click and keeps it in m, which CreateVideo and
        /// ReCreateVideo close before they start.
        /// </summary>
        private void Rapnet_Click(object sender, RoutedEventArgs e)
        {
            List<NewScan> scans = NewScansDB.GetScans(null, true, true);

            m = new ContextMenu();
            // StaysOpen keeps the menu from closing when it loses mouse capture.
            m.StaysOpen = true;
            MenuItem UpdateScans = new MenuItem();

            UpdateScans.Click += (senderObject, eventArgs) => btnUpdateRapnet_Click(senderObject, eventArgs);
            UpdateScans.Header = "Update Scans Links On Rapnet";

            MenuItem deleteScans = new MenuItem();

            deleteScans.Click += (senderObject, eventArgs) => btnDeleteRapnet_Click(senderObject, eventArgs);
            deleteScans.Header = "Delete Scans Links From Rapnet";
            ContextMenu m1 = new ContextMenu();

            // Delete is offered only if some scan is on Rapnet, and Update only if some scan is
            // not; with every scan already on Rapnet, only Delete stays enabled.
            if (scans.Where(x => x.Rapnet == true).ToList().Count == 0)
            {
                deleteScans.IsEnabled = false;
            }

            if (scans.Where(x => x.Rapnet == false).ToList().Count == 0)
            {
                UpdateScans.IsEnabled = false;
            }

            m.Items.Add(UpdateScans);
            m.Items.Add(deleteScans);
            // No PlacementTarget is set, so opening the menu uses the ContextMenu default
            // placement at the mouse pointer.
            m.IsOpen = true;
        }

        private void DgUsers_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
        }





        #region COPY TO CLIPBOARD

        /// <summary>
        /// Puts text on the clipboard with every scanresult.html/ removed, so a/scanresult.html/b
        /// becomes a/b. Clipboard.SetText throws when another process holds the clipboard, and the
        /// empty catch drops that copy.
        /// </summary>
        private void CopyToClipBoard(string text, Boolean copy, int retry, int delay)
        {
            try
            {
                Clipboard.SetText(text.Replace("scanresult.html/", ""));
            }
            catch
            {

            }
        }

        #endregion

        #region IMAGE PREVIEW POPUP
        /// <summary>
        /// Shows a scan's first image in the popup; the sender must be an Image whose DataContext
        /// is a NewScan, and a pair scan without video is skipped.
        /// </summary>
        private void ShowHidePopup(object sender, MouseButtonEventArgs e)
        {
            try
            {
                NewScan first = (NewScan)((Image)sender).DataContext;
                if ((first.PairScan) && (!first.Video)) return;
                myPopupThatOpensWiththeButtonClick.Visibility = Visibility.Visible;
                var image1 = new BitmapImage();
                image1.BeginInit();
                // BuildImgLink(1) gives the URI, set between BeginInit and EndInit as BitmapImage
                // requires; an invalid URI or a failed cast is swallowed by the catch.
                image1.UriSource = new System.Uri(first.BuildImgLink(1));
                image1.EndInit();
                popupImage.Source = image1;
                popupImage.Focusable = true;
                // Focus goes to the image so that its LostFocus, hooked to Button_Click_1, hides
                // the popup once focus moves elsewhere.
                System.Windows.Input.FocusManager.SetFocusedElement(this, popupImage);
                popupImage.LostFocus += Button_Click_1;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Hides the image popup and drops its Source so the control no longer holds the bitmap.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            myPopupThatOpensWiththeButtonClick.Visibility = Visibility.Collapsed;
            popupImage.Source = null;
        }
        #endregion

        #region CERT PREVIEW
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens certLink with the shell's default handler when certFile is not empty; a
                // failed cast or start is logged and ignored.
                NewScan first = (NewScan)((TextBlock)sender).DataContext;
                if (first.certFile != "")
                {
                    Process.Start(first.certLink);
                }
            }
            catch
            {
                Utils.LogInfo("MainScansTable/TextBlock_MouseLeftButtonDown", "ERROR", "Error Opening:cert Link");
                return;
            }
        }
        private void LinkBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The hand cursor marks rows whose IsLink is set; LinkBlock_MouseLeave restores
                // the arrow.
                NewScan first = (NewScan)((TextBlock)sender).DataContext;
                if (first.IsLink)
                    this.Cursor = Cursors.Hand;

            }
            catch
            {

            }
        }

        private void LinkBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;

        }

        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // Shows the hand only when certFile has non-blank text.
                NewScan first = (NewScan)((TextBlock)sender).DataContext;
                if (!string.IsNullOrWhiteSpace(first.certFile))
                    this.Cursor = Cursors.Hand;

            }
            catch
            {

            }
        }

        private void TextBlock_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;

        }

        #endregion


        #region CHECKBOX EVENTS

        /// <summary>
        /// IsChecked is null in the indeterminate state; when Selected equals the grid's item
        /// count, that state is turned into unchecked.
        /// </summary>
        private void ChkWspSelectAll_Click_2(object sender, RoutedEventArgs e)
        {
            if (chkWspSelectAll.IsChecked == null)
            {
                if (Selected == dgUsers.Items.Count)
                {
                    chkWspSelectAll.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Hides the certificate popup and clears its image source.
        /// </summary>
        private void myPopupForCertButton_Click(object sender, RoutedEventArgs e)
        {
            myPopupForCert.Visibility = Visibility.Collapsed;
            PopUpCert.Source = null;
        }
        #endregion

        #region POP-UPS

        /// <summary>
        /// Copies the embed text through CopyToClipBoard, which strips scanresult.html/ from it.
        /// </summary>
        private void EmbedPopUpCopy_Click(object sender, RoutedEventArgs e)
        {
            this.CopyToClipBoard(EmbedPopUpText.Text, true, 5, 200);
        }

        /// <summary>
        /// Closes the embed popup and turns MainGrid back on.
        /// </summary>
        private void EmbedPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            MainGrid.IsEnabled = true;
            EmbedPopUp.IsOpen = false;
        }

        /// <summary>
        /// Yes handler of the cancel-edit prompt in edit_btn_Click. It sets cancelScanedit, which
        /// that method reads after ShowDialog returns, then removes a PDF named after the changed
        /// scan's Cert_Number from local_path if one exists.
        /// </summary>
        private void cancelYes_Click(object sender, EventArgs e)
        {
            cancelScanedit = true;
            NewScan changedScan = NewScansDB.GetChangedScan();
            try
            {
                // The flag is set before this block, so a failed lookup or delete still lets the
                // cancel go ahead.
                string localPath = Globals.local_path + @"\" + changedScan.Cert_Number + ".pdf";
                if (!string.IsNullOrEmpty(changedScan.Cert_Number))
                {
                    if (File.Exists(localPath))
                    {
                        File.Delete(localPath);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Puts the clicked row into edit mode. A scan already being edited must first be cancelled
        /// through a Yes/No prompt; answering No leaves everything as it is and returns.
        /// </summary>
        private void edit_btn_Click(object sender, RoutedEventArgs e)
        {
            if (scans.Where(x => x.Changed).ToList().Count > 0)
            {
                if (scans.Where(x => x.Changed).ToList().Count > 0)
                {
                    Confirm _Cancel = new Confirm(ConfirmMessageType.YesNoButtons);
                    _Cancel.Header = "Attention";
                    _Cancel.TopMessage = "You are about to cancel editing. \r\n Are you sure you would like to cancel?";
                    _Cancel.btnYes.Click += this.cancelYes_Click;
                    _Cancel.ShowDialog();
                    // cancelScanedit is only true if the Yes handler ran while the modal prompt
                    // was open.
                    if (!cancelScanedit) return;
                    // Only the first changed scan is restored from the database; then every scan
                    // leaves edit mode and the flag is cleared so the next prompt starts from
                    // false.
                    NewScansDB.RestoreScan(scans.Where(x => x.Changed).ToList()[0].ScanNumber);
                    scans.ForEach(x => { x.Changed = false; x.dockOpen = false; });
                    cancelScanedit = false;
                }
            }

            {


                //Get Current Position
                int Pos = dgUsers.Items.CurrentPosition;

                NewScan X = (NewScan)((Button)sender).DataContext;

                // Non-admins can edit only scans whose status is UploadComplete, so scans busy
                // with video or download work stay locked for them.
                if (!(Globals.IsAdmin) && X.RecStatus != RecordStatus.UploadComplete)
                    return;

                // TempNewScan holds a copy made before X is marked changed, and the copy is kept
                // with Changed false.
                NewScansDB.TempNewScan = new NewScan(X);
                X.Changed = true;
                Globals.TableChange = true;
                X.dockOpen = true;
                NewScansDB.TempNewScan.Changed = false;
                //Returning the selected item
                dgUsers.Items.MoveCurrentToPosition(Pos);


                try
                {
                    Button btn = (Button)sender;

                    if (btn != null)
                    {
                        // The row is found from the button and kept in TempDgrSelectedRowObj, then
                        // forced to remeasure and redraw so its new details height shows.
                        DataGridRow dgr = DataGridRow.GetRowContainingElement(btn);
                        TempDgrSelectedRowObj = dgr;

                        if (dgr != null)
                        {
                            dgr.InvalidateProperty(DataGridRow.HeightProperty);
                            dgr.InvalidateProperty(DataGridRow.ActualHeightProperty);

                            dgr.InvalidateVisual();
                            dgr.InvalidateMeasure();
                            dgr.InvalidateArrange();
                            dgr.UpdateLayout();

                            // Assigning the same DetailsTemplate again would raise no change, so
                            // it is cleared and set back to make WPF rebuild the row details.
                            var LastTemplates = dgr.DetailsTemplate;
                            dgr.DetailsTemplate = null;
                            dgr.DetailsTemplate = LastTemplates;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any layout error is shown to the user instead of being thrown.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {

            // Return appends a new line at the end of the text, not at the caret, and focus is put
            // back on the box.
            if (e.Key == Key.Return)
            {
                ((TextBox)sender).Text += System.Environment.NewLine;
                ((TextBox)sender).Focus();
            }
        }
        #endregion
    }
}
