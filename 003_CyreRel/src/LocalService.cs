/*
 * Saves scan results as folders under Globals.local_path\data\scans, named by FixSpecialChars of
 * the scan's Name, for both single scans and pairs. Upload and Update check PairScan and call a
 * private save or update routine. Each routine has HtmlBuilder build the page into a temporary
 * folder, copies that folder into the scan folder, and writes the paths back onto the NewScan. It
 * then stores the NewScan with AddUpdateScanInDB and reports it with UpdateScanDetails. The
 * NewScan passed in is the shared state that every step reads and changes. The ScanResult
 * overloads required by IService only throw NotSupportedException.
 */
namespace CyreRel
{
    using System;
    using System.IO;

    /// <summary>
    /// Class to store the data of scanned image on local storage
    /// </summary>
    public class LocalService : IService
    {
        /// <summary>
        /// method to save single scan result on local storage
        /// </summary>
        /// <param name="scanResult">NewScan object</param>
        /// <param name="deleteTempFiles">bool to delete local files</param>
        /// <returns>result of save operation</returns>
        private bool saveSingleScan(NewScan scanResult, bool deleteTempFiles = true)
        {
            // build scan files
            Utils.LogInfo("LocalService/saveSingleScan: saving scan " + scanResult.Name);
            // BuildSingleScan returns a file path, and taking its directory gives the temporary
            // build folder. For example, a returned T\scan\page.html gives htmlPath T\scan. Every
            // later step copies from, measures or deletes this folder.
            string htmlPath = Path.GetDirectoryName(HtmlBuilder.BuildSingleScan(scanResult, HTMLtype.local));
            Utils.LogInfo("LocalService/saveSingleScan: htmlPath=" + htmlPath);
            // The logo is fetched into the temporary folder before that folder is copied, so it
            // ends up in the saved scan folder next to the HTML.
            Utils.GetCompanyLogo(htmlPath);

            // copy cert file (if any)
            if (!string.IsNullOrEmpty(scanResult.certFile))
            {
                Utils.LogInfo("LocalService/saveSingleScan: copying certificate file: " + scanResult.certFile);
                try
                {
                    // Setting the attributes to Normal first clears a read-only flag that would
                    // otherwise make the File.Delete below throw.
                    File.SetAttributes(scanResult.certFile, FileAttributes.Normal);
                    // The certificate goes into a folder named after ScanID, not into the
                    // name-based scanPath used for the HTML. Its file name is passed through
                    // WebSafeFileName, and an existing file of that name is overwritten.
                    File.Copy(scanResult.certFile, Globals.local_path + "\\data\\scans\\" + scanResult.ScanID.ToString() + "\\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)), true);
                    // A certificate is removed after copying only when it sits directly in
                    // Globals.local_path, by exact string comparison, so files chosen from other
                    // folders stay in place.
                    if (Path.GetDirectoryName(scanResult.certFile) == Globals.local_path)
                    {
                        File.Delete(scanResult.certFile);
                    }

                    // certFile is cut down to the bare web-safe name only after a successful copy.
                    // If the copy throws, the full original path is kept and the save goes on,
                    // because both catch blocks only log.
                    scanResult.certFile = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));
                }
                catch (IOException exp)
                {
                    Utils.LogInfo("LocalService/saveSingleScan: *** EXCEPTION! *** failed to copy certificate file | Exception details: " + exp);
                }
                catch (UnauthorizedAccessException exp)
                {
                    Utils.LogInfo("LocalService/saveSingleScan: *** EXCEPTION! *** access to certificate file is denied | Exception details: " + exp);
                }
            }

            // save temp files in scans folder 
            string scanPath = Globals.local_path + "\\data\\scans\\" + Utils.FixSpecialChars(scanResult.Name);
            // For example, with local_path C:\App and a fixed name of Kitchen, scanPath is
            // C:\App\data\scans\Kitchen.
            Utils.LogInfo("LocalService/saveSingleScan: scanPath=" + scanPath);

            // delete previous folders (scan was updated or rescanned)
            if (Directory.Exists(scanPath))
            {
                try
                {
                    // The existing folder is cleared completely, so files from an earlier save
                    // that the new build no longer produces do not remain. An IOException aborts
                    // the save before anything is copied, and the temporary folder is left in
                    // place.
                    Utils.DeleteFilesAndFoldersRecursively(scanPath);
                }
                catch (IOException exp)
                {
                    Utils.LogInfo("LocalService/saveSingleScan: *** EXCEPTION! *** failed to delete existsing folder: " + scanPath + " | Exception details: " + exp);
                    return false;
                }
            }

            // The video is renamed inside the temporary folder before the copy, so the saved
            // folder holds FixedName.mp4 instead of video.mp4 when the feature is on. An
            // IOException from either the move or the copy returns false.
            try
            {
                //if the video name feature is on, and there is a video file
                if (Globals.TorberioAPI.GetFeatures(Features.videoNameAsScanName, true) && File.Exists(htmlPath + "/video.mp4"))
                {
                    //change the name of the file in the temporary folder
                    File.Move(htmlPath + "/video.mp4", htmlPath + "/" + Utils.FixSpecialChars(scanResult.Name) + ".mp4");
                }

                // CopyDirectory copies the temporary build into scanPath, which at this point has
                // just been cleared or did not exist.
                Utils.CopyDirectory(htmlPath, scanPath);
            }
            catch (IOException exp)
            {
                Utils.LogInfo("LocalService/saveSingleScan: *** EXCEPTION! *** failed to copy scan files | Exception details: " + exp + Environment.NewLine);
                // After a failed copy the scan is not marked as saved and the temporary folder is
                // kept.
                return false;
            }

            Utils.LogInfo("LocalService/saveSingleScan: saving complete");

            // increase scan counter on API server
            if (Utils.CheckInternet() && Globals.work_Online && !Globals.settings.showMode)
            {
                // The size is measured on the temporary folder, which still exists because it is
                // deleted only further down. This whole block is skipped when there is no
                // connection, when work_Online is off or in showMode, and then LocalScanID keeps
                // its earlier value.
                var awsPath = Globals.TorberioAPI.GenerateAwsPath("scanresult.html", scanPath, Utils.GetDirectorySize(htmlPath), true);
                if (awsPath == null)
                {
                    Utils.LogInfo("LocalService/saveSingleScan: *** ERROR! *** connection to API server failed");
                    // A null reply returns false after the files are already in scanPath, and
                    // savedLocal and the paths are not set.
                    return false;
                }


                // The "id" entry of the reply becomes LocalScanID, which is then sent along in
                // UpdateScanDetails at the end.
                scanResult.LocalScanID = awsPath["id"];
                Utils.LogInfo("LocalService/saveSingleScan: scanResult.LocalScanID=" + scanResult.LocalScanID);

                // increase counters
                if (!Globals.TorberioAPI.IncreaseScanCounter("local"))
                {
                    Utils.LogInfo("LocalService/saveSingleScan: *** ERROR! *** counters update failed");
                    // A failed counter update also returns false, although the files are saved and
                    // LocalScanID is already set.
                    return false;
                }

                Utils.LogInfo("LocalService/saveSingleScan: counters update complete");
            }


            // These fields are set only after the copy and any online registration succeed.
            // localPath joins the backslash folder with a forward slash, giving for example
            // C:\App\data\scans\Kitchen/scanresult.html.
            scanResult.savedLocal = true; // compeletly done
            scanResult.localPath = scanPath + "/scanresult.html";
            scanResult.LocalSavedFolder = scanPath;

            // With deleteTempFiles false, RecStatus keeps its current value. It reaches
            // UploadComplete only when the temporary folder is also going to be removed.
            if (deleteTempFiles)
            {
                scanResult.RecStatus = RecordStatus.UploadComplete;
            }

            Utils.LogInfo("LocalService/saveSingleScan", "Path", " Path = |" + scanPath + "/scanresult.html|");

            Utils.LogInfo("LocalService/saveSingleScan: finishing...");

            // The database write comes before the temporary folder is deleted and before
            // UpdateScanDetails, so the stored record already holds the new paths and status.
            scanResult.AddUpdateScanInDB(false, true);

            // delete temporary directory when done
            try
            {
                // A cleanup failure is only logged, and the save is still reported as successful.
                if (deleteTempFiles)
                {
                    Utils.LogInfo("LocalSerive/saveSingleScan: Deleteing Files And Folders at: " + htmlPath);
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception exp)
            {
                Utils.LogInfo("LocalService/saveSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + exp);
            }

            Utils.LogInfo("LocalService/saveSingleScan: sending scan info to API server...");
            // This call runs for every successful save, online or not, and its result is not
            // checked.
            Globals.TorberioAPI.UpdateScanDetails(scanResult, GalrodorAPI.ServiceType.Local);
            return true;
        }

        /// <summary>
        /// method to save pair scans result on local storage
        /// </summary>
        /// <param name="scanResult">NewScan object</param>
        /// <param name="deleteTempFiles">bool to delete local files</param>
        /// <returns>result of save operation</returns>
        private bool savePair(NewScan scanResult, bool deleteTempFiles = true)
        {
            // build scan files
            Utils.LogInfo("LocalService/savePair: saving pair " + scanResult.Name);
            // This is the pair counterpart of saveSingleScan: BuildPair writes into a temporary
            // folder, and its directory is taken in the same way. Pairs get the logo but no
            // certificate or video handling.
            string htmlPath = Path.GetDirectoryName(HtmlBuilder.BuildPair(scanResult, HTMLtype.local));
            Utils.LogInfo("LocalService/savePair: htmlPath=" + htmlPath);
            Utils.GetCompanyLogo(htmlPath);

            // save temp files in scans folder 
            string pairPath = Globals.local_path + "\\data\\scans\\" + Utils.FixSpecialChars(scanResult.Name);
            Utils.LogInfo("LocalService/savePair: pairPath=" + pairPath);

            // delete previous folders (scan was updated or rescanned)
            if (Directory.Exists(pairPath))
            {
                try
                {
                    // An existing pair folder is cleared only when deleteTempFiles is true.
                    // Otherwise the new build is copied into the folder next to whatever it
                    // already holds.
                    if (deleteTempFiles)
                    {
                        Utils.DeleteFilesAndFoldersRecursively(pairPath);
                    }
                }
                catch (IOException exp)
                {
                    Utils.LogInfo("LocalService/savePair: *** EXCEPTION! *** failed to delete existsing folder: " + pairPath + " | Exception details: " + exp);
                    return false;
                }
            }

            try
            {
                // A failed copy returns false before any registration or database write, and the
                // temporary folder is kept.
                Utils.CopyDirectory(htmlPath, pairPath);
            }
            catch (IOException exp)
            {
                Utils.LogInfo("LocalService/savePair: *** EXCEPTION! *** failed to copy pair files | Exception details: " + exp);
                return false;
            }

            Utils.LogInfo("LocalService/savePair: saving complete");


            // register the pair on API server
            if (Utils.CheckInternet() && Globals.work_Online)
            {
                // Here the size is taken from pairPath after the copy, and the online check does
                // not look at showMode. No scan counter is increased for pairs.
                var awsPath = Globals.TorberioAPI.GenerateAwsPath("scanresult.html", pairPath, Utils.GetDirectorySize(pairPath), true);
                if (awsPath == null)
                {
                    Utils.LogInfo("LocalService/savePair: *** ERROR! *** connection to API server failed");
                    return false;
                }

                // As in saveSingleScan, the "id" from the reply becomes LocalScanID. A null reply
                // above returns false after the files are already copied.
                scanResult.LocalScanID = awsPath["id"];
                Utils.LogInfo("LocalService/savePair: scanResult.LocalScanID=" + scanResult.LocalScanID);

            }
            // The saved flag and both paths follow the same pattern as single scans, with
            // localPath pointing at scanresult.html inside pairPath.
            scanResult.savedLocal = true; // compeletly done
            scanResult.localPath = pairPath + "/scanresult.html";
            scanResult.LocalSavedFolder = pairPath;
            if (deleteTempFiles)
            {
                scanResult.RecStatus = RecordStatus.UploadComplete;
            }
            Utils.LogInfo("LocalService/savePair: finishing...");

            // Pairs are stored with only the first argument, while saveSingleScan passes a second
            // true.
            scanResult.AddUpdateScanInDB(false);

            // delete temporary directory when done
            try
            {
                if (deleteTempFiles)
                {
                    // The temporary folder is removed only when deleteTempFiles is true, and a
                    // failure here is logged without changing the result.
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception exp)
            {
                Utils.LogInfo("LocalService/savePair: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + exp);
            }

            Utils.LogInfo("LocalService/savePair: sending pair info to API server...");
            // The pair is reported with the Local service type after every successful save.
            Globals.TorberioAPI.UpdateScanDetails(scanResult, GalrodorAPI.ServiceType.Local);
            return true;
        }

        /// <summary>
        /// method to save scan result on local storage
        /// </summary>
        /// <param name="scanResult">NewScan object</param>
        /// <param name="deleteFiles">bool for deleteFiles</param>
        /// <returns>result of operation</returns>
        public bool Upload(NewScan scanResult, bool deleteFiles = true)
        {
            // The deleteFiles flag is passed straight through as deleteTempFiles. On failure
            // RecStatus is left as the routine left it, unlike Update.
            if (!scanResult.PairScan)
            {
                if (!saveSingleScan(scanResult, deleteFiles))
                {
                    Utils.LogInfo("LocalService/Upload: save single scan work failed");
                    return false;
                }
            }
            else
            {
                if (!savePair(scanResult, deleteFiles))
                {
                    Utils.LogInfo("LocalService/Upload: save pair work failed");
                    return false;
                }
            }

            Utils.LogInfo("LocalService/Upload: save work successful");
            return true;
        }

        /// <summary>
        /// method to update a single scan result on local storage
        /// </summary>
        /// <param name="scanResult">NewScan object</param>
        /// <returns>result of update operation</returns>
        private bool updateSingleScan(NewScan scanResult)
        {
            Utils.LogInfo("LocalService/updateSingleScan: starting update scan " + scanResult.Name);

            // build scan files
            string htmlPath = Path.GetDirectoryName(HtmlBuilder.BuildSingleScan(scanResult, HTMLtype.local));
            // An update always rebuilds the HTML into a fresh temporary folder.
            Utils.LogInfo("LocalService/updateSingleScan: htmlPath=" + htmlPath);

            // The logo is fetched again only when logoUpdate is set. Otherwise the logo already in
            // the saved folder is kept by the copy of the old folder below.
            if (scanResult.logoUpdate)
            {
                Utils.GetCompanyLogo(htmlPath);
            }

            // newLocalPath follows the current Name, so a renamed scan moves to a new folder. For
            // example, renaming A to B with LocalSavedFolder ...\scans\A gives newLocalPath
            // ...\scans\B.
            string newLocalPath = Globals.local_path + "\\data\\scans\\" + Utils.FixSpecialChars(scanResult.Name);
            Utils.LogInfo("LocalService/updateSingleScan: newLocalPath=" + newLocalPath);

            string folderToRemove;

            // A non-null LocalSavedFolder means an earlier save exists whose files have to be
            // carried over.
            if (scanResult.LocalSavedFolder != null)
            {
                Utils.LogInfo("LocalService/updateSingleScan: scanResult.LocalSavedFolder=" + scanResult.LocalSavedFolder);

                // copy unchanged files to the new folder
                if (scanResult.LocalSavedFolder != newLocalPath)
                {
                    try
                    {
                        // The old folder is copied first and the new build second. This way files
                        // that are not rebuilt, such as the certificate or the renamed video,
                        // reach the new folder too.
                        Utils.CopyDirectory(scanResult.LocalSavedFolder, newLocalPath);
                    }
                    catch (IOException exp)
                    {
                        Utils.LogInfo("LocalService/updateSingleScan: *** EXCEPTION! *** failed to copy scan files to new folder | Exception* details: " + exp);
                        return false;
                    }
                }
                else
                {
                    // When the name is unchanged, the folder already holds the old files, so only
                    // the copy of the new build runs.
                    Utils.LogInfo("LocalService/updateSingleScan: old and new names are same, move not executed");
                }

                // copy updated files to new folder
                try
                {
                    Utils.CopyDirectory(htmlPath, newLocalPath);
                    // The temporary folder is deleted inside the same try. An IOException from
                    // this delete also makes the update return false, even though the copy
                    // succeeded.
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
                catch (IOException exp)
                {
                    Utils.LogInfo("LocalService/updateSingleScan: *** EXCEPTION! *** failed to copy scan files to new folder | Exception** details: " + exp);
                    return false;
                }
            }
            else
            {
                Utils.LogInfo("LocalService/updateSingleScan: scanResult.LocalSavedFolder=null");
                try
                {
                    // Without an earlier folder, only the new build is copied. htmlPath is then
                    // removed in the finishing block further down.
                    Utils.CopyDirectory(htmlPath, newLocalPath);
                }
                catch (IOException exp)
                {
                    Utils.LogInfo("LocalService/updateSingleScan: *** EXCEPTION! *** failed to copy scan files to new folder | Exception*** details: " + exp);
                    return false;
                }
            }

            Utils.LogInfo("LocalService/updateSingleScan: saving complete");


            // copy cert file (if any)
            if (!string.IsNullOrEmpty(scanResult.certFile))
            {
                Utils.LogInfo("LocalService/updateSingleScan: copying certificate file: " + scanResult.certFile);
                // The certificate is copied only when certFile still holds a directory. After a
                // save it holds just the bare web-safe name, so that case is skipped and the file
                // already in the folder is kept.
                if (!string.IsNullOrEmpty(Path.GetDirectoryName(scanResult.certFile)))
                {
                    try
                    {
                        File.SetAttributes(scanResult.certFile, FileAttributes.Normal);
                        // Here the target is the name-based newLocalPath, whereas saveSingleScan
                        // copies into a folder named after ScanID.
                        File.Copy(scanResult.certFile, Globals.local_path + "\\data\\scans\\" + Utils.FixSpecialChars(scanResult.Name) + "\\" + Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile)), true);
                        if (Path.GetDirectoryName(scanResult.certFile) == Globals.local_path)
                        {
                            File.Delete(scanResult.certFile);
                        }

                        scanResult.certFile = Utils.WebSafeFileName(Path.GetFileName(scanResult.certFile));
                    }
                    catch (IOException exp)
                    {
                        Utils.LogInfo("LocalService/updateSingleScan: *** EXCEPTION! *** failed to copy certificate file | Exception details: " + exp);
                    }
                    catch (UnauthorizedAccessException exp)
                    {
                        Utils.LogInfo("LocalService/updateSingleScan: *** EXCEPTION! *** access to certificate file is denied | Exception details: " + exp);
                    }
                }
            }

            // finishing
            folderToRemove = null;
            // The old folder is captured before LocalSavedFolder is overwritten below, because it
            // is still needed for cleanup after the database write.
            if (scanResult.LocalSavedFolder != null)
            {
                folderToRemove = scanResult.LocalSavedFolder;
            }

            scanResult.localPath = newLocalPath + "/scanresult.html";
            scanResult.LocalSavedFolder = newLocalPath;

            Utils.LogInfo("LocalService/UpdateSingleScan", "Path", " Path = |" + newLocalPath + "/scanresult.html|");

            Utils.LogInfo("LocalService/updateSingleScan: finishing...");

            // The first database write already holds the new paths, before the old folder is
            // removed.
            scanResult.AddUpdateScanInDB(false);

            // delete temporary directory when done
            try
            {
                // logoUpdate is cleared before any deletion, so it is reset even if the delete
                // below throws.
                scanResult.logoUpdate = false;
                if (folderToRemove != null)
                {
                    // The old folder is deleted only when it differs from the new one, which is
                    // after a rename. With the same name it is the result itself and must stay.
                    if (folderToRemove != newLocalPath)
                    {
                        Utils.DeleteFilesAndFoldersRecursively(folderToRemove);
                    }
                }
                else
                {
                    // This branch covers the case with no earlier folder. In the other branch
                    // htmlPath was already deleted right after the copy.
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception exp)
            {
                Utils.LogInfo("LocalService/updateSingleScan: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + exp);
            }

            Utils.LogInfo("LocalService/updateSingleScan: sending scan info to API server...");
            // The scan is reported first, and then stored a second time with the extra true
            // argument.
            Globals.TorberioAPI.UpdateScanDetails(scanResult, GalrodorAPI.ServiceType.Local);

            scanResult.AddUpdateScanInDB(false, true);

            return true;
        }

        /// <summary>
        /// method to update pair scans result on local storage
        /// </summary>
        /// <param name="scanResult">NewScan object</param>
        /// <returns>result of update operation</returns>
        private bool updatePair(NewScan scanResult)
        {
            // build scan files
            Utils.LogInfo("LocalService/updatePair: starting update pair " + scanResult.Name);

            // This follows updateSingleScan step by step, using BuildPair and with no certificate
            // handling.
            String htmlPath = Path.GetDirectoryName(HtmlBuilder.BuildPair(scanResult, HTMLtype.local));
            Utils.LogInfo("LocalService/updatePair: htmlPath=" + htmlPath);

            if (scanResult.logoUpdate)
            {
                Utils.GetCompanyLogo(htmlPath);
            }

            string newLocalPath = Globals.local_path + "\\data\\scans\\" + Utils.FixSpecialChars(scanResult.Name);
            Utils.LogInfo("LocalService/updatePair: newLocalPath=" + newLocalPath);

            string folderToRemove;

            if (scanResult.LocalSavedFolder != null)
            {
                Utils.LogInfo("LocalService/updatePair: scanResult.LocalSavedFolder=" + scanResult.LocalSavedFolder);

                // copy unchanged files to the new folder
                if (scanResult.LocalSavedFolder != newLocalPath)
                {
                    try
                    {
                        // The old pair folder is copied into the renamed folder before the new
                        // build is copied on top of it.
                        Utils.CopyDirectory(scanResult.LocalSavedFolder, newLocalPath);
                    }
                    catch (IOException exp)
                    {
                        Utils.LogInfo("LocalService/updatePair: *** EXCEPTION! *** failed to copy pair files to new folder | Exception details: " + exp);
                        return false;
                    }
                }
                else
                {
                    Utils.LogInfo("LocalService/updatePair: old and new names are same, move not executed");
                }

                // copy updated files to new folder
                try
                {
                    Utils.CopyDirectory(htmlPath, newLocalPath);
                    // As for single scans, an IOException from deleting the temporary folder also
                    // makes the update fail.
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
                catch (IOException exp)
                {
                    Utils.LogInfo("LocalService/updatePair: *** EXCEPTION! *** failed to copy pair files to new folder | Exception details: " + exp);
                    return false;
                }
            }
            else
            {
                Utils.LogInfo("LocalService/updatePair: scanResult.LocalSavedFolder=null");
                try
                {
                    // Without an earlier folder, only the new build is copied, and the finishing
                    // block deletes htmlPath.
                    Utils.CopyDirectory(htmlPath, newLocalPath);
                }
                catch (IOException exp)
                {
                    Utils.LogInfo("LocalService/updatePair: *** EXCEPTION! *** failed to copy pair files to new folder | Exception details: " + exp);
                    return false;
                }
            }

            Utils.LogInfo("LocalService/updatePair: saving complete");

            // finish
            folderToRemove = null;
            if (scanResult.LocalSavedFolder != null)
            {
                // The old folder is captured here so it can be removed after LocalSavedFolder
                // points to newLocalPath.
                folderToRemove = scanResult.LocalSavedFolder;
            }

            scanResult.localPath = newLocalPath + "/scanresult.html";
            Utils.LogInfo("LocalService/UpdatePair", "Path", " Path = |" + newLocalPath + "/scanresult.html|");

            scanResult.LocalSavedFolder = newLocalPath;
            Utils.LogInfo("LocalService/updatePair: finishing...");

            // The record is written with the new paths before the old folder is deleted.
            scanResult.AddUpdateScanInDB(false);

            // delete temporary directory when done
            try
            {
                scanResult.logoUpdate = false;
                if (folderToRemove != null)
                {
                    // With an unchanged name, the old and new folders are the same and nothing is
                    // deleted.
                    if (folderToRemove != newLocalPath)
                    {
                        Utils.DeleteFilesAndFoldersRecursively(folderToRemove);
                    }
                }
                else
                {
                    Utils.DeleteFilesAndFoldersRecursively(htmlPath);
                }
            }
            catch (Exception exp)
            {
                Utils.LogInfo("LocalService/updatePair: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + exp);
            }

            Utils.LogInfo("LocalService/updatePair: sending pair info to API server...");
            Globals.TorberioAPI.UpdateScanDetails(scanResult, GalrodorAPI.ServiceType.Local);

            // As in updateSingleScan, the record is stored again after UpdateScanDetails.
            scanResult.AddUpdateScanInDB(false, true);

            return true;
        }

        /// <summary>
        /// method to update scan result on local storage
        /// </summary>
        /// <param name="scanResult">NewScan object</param>
        /// <returns>result of operation</returns>
        public bool Update(NewScan scanResult)
        {
            // The update routines never set RecStatus themselves. So a failure marks the record
            // WaitToUpload, and a success leaves its status untouched.
            if (!scanResult.PairScan)
            {
                if (!updateSingleScan(scanResult))
                {
                    Utils.LogInfo("LocalService/Update: update single scan work failed");
                    scanResult.RecStatus = RecordStatus.WaitToUpload;
                    return false;
                }
            }
            else
            {
                if (!updatePair(scanResult))
                {
                    Utils.LogInfo("LocalService/Update: update pair work failed");
                    scanResult.RecStatus = RecordStatus.WaitToUpload;
                    return false;
                }
            }

            Utils.LogInfo("LocalService/Update: update work successful");
            return true;
        }

        /// <summary>
        /// deletes the scan result from the local storage
        /// </summary>
        /// <param name="scanResult">NewScan Model</param>
        /// <param name="isOverwriteMode">bool for OverwriteMode</param>
        /// <returns>true if eveything's okay</returns>
        public bool Delete(NewScan scanResult, bool isOverwriteMode = false)
        {
            // In overwrite mode the method reports success without touching the disk.
            if (isOverwriteMode)
            {
                Utils.LogInfo("LocalService/Delete: Nothing to delete in overwrite mode");
                return true;
            }

            // Directory.Exists returns false for a null or missing path, so a scan that was never
            // saved locally reports false.
            if (Directory.Exists(scanResult.LocalSavedFolder))
            {
                try
                {
                    // Any exception during the recursive delete makes the method return false,
                    // after logging it.
                    Utils.DeleteFilesAndFoldersRecursively(scanResult.LocalSavedFolder);
                }
                catch (Exception exp)
                {
                    Utils.LogInfo("LocalService/Delete: *** EXCEPTION *** failed to delete scan directory | Exception details: " + exp);

                    return false;
                }
            }
            else
            {
                return false;
            }

            Utils.LogInfo("LocalService/Delete: deleted from local storage");
            return true;
        }


        /// <summary>
        /// This is the same service type the save and update routines pass to UpdateScanDetails.
        /// </summary>
        public GalrodorAPI.ServiceType GetServiceType()
        {
            return GalrodorAPI.ServiceType.Local;
        }

        public bool Delete(ScanResult scanResult, bool isOverwriteMode = false)
        {
            // Only NewScan is handled, and every ScanResult overload throws NotSupportedException.
            throw new NotSupportedException();
        }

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
