/*
 * Runs the start-up sequence on the UI thread when the form is first shown, moving a label and
 * progress bar between steps and storing the results on Globals.sysChecks. It checks or performs
 * the installation, loads settings and fetches the user when a settings row exists, and checks the
 * network when working online. It then prepares the data folders, renames one older data file,
 * saves and reloads the scans database, and applies a pending updater archive. Finally it starts a
 * background update check or calls Done directly; Done closes the form.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    /// <summary>
    /// Start-up loading steps: installation, settings, network, scans database, a pending
    /// autoupdater.zip and, when online, the update check. The form closes itself when done.
    /// </summary>
    public partial class formLoading : Form
    {
        public formLoading()
        {
            InitializeComponent();
        }

        private void formLoading_Shown(object sender, EventArgs e)
        {
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value = 0;
            SetStatus("Loading...", 0);

            Globals.sysChecks.HasAppConfig = true;
            SetStatus("Checking installation...", 10);
            // Boolean.Parse throws unless the resource text is "True" or "False", ignoring case
            // and surrounding spaces.
            Globals.work_Online = Boolean.Parse(CyreRel.Properties.Resources.useServer);
            // The check result is stored first; when it is false, the installation's result
            // overwrites it.
            if ((Globals.sysChecks.FolderInstalation = Utils.CheckInstallation()) == false)
            {
                Utils.LogInfo("formLoading/formLoading_Shown: seems like first run, do installation");
                Globals.sysChecks.FolderInstalation = Utils.DoInstallation();
            }
            SetStatus("Loading settings...", 10);

            // ReadUserSettings loads Globals.settings from the settings table when it has a row.
            int appSettingRowID = NewScansDB.CheckSettings();
            // ReadUserSettings always runs because it is on the left of ||; the flag is true when
            // it succeeds or when a settings row exists.
            Globals.sysChecks.LoadUserSettings = Utils.ReadUserSettings() || appSettingRowID != -1;
            // CheckSettings returns -1 when there is no row; GetUser reads the token that
            // ReadUserSettings just loaded, so these two calls must stay in this order.
            if (appSettingRowID > -1)
            {
                Globals.DiacamAPI.GetUser(Globals.settings.token);
            }
            Utils.LogInfo("formLoading/formLoading_Shown: settings loaded: " + Globals.sysChecks.LoadUserSettings.ToString());
            SetStatus("Checking network...", 10);

            if (Globals.work_Online)
            {
                Utils.LogInfo("formLoading/formLoading_Shown: app works online");
                Globals.sysChecks.HasServerAccess = Utils.CheckInternet();
                // A failed check is reported only when a proxy is enabled, and loading carries on
                // either way.
                if (!Globals.sysChecks.HasServerAccess && Globals.settings.ProxyEnable)
                {
                    formError_Info info;
                    Utils.RaiseError("Invalid Proxy", "Please check your proxy settings before starting", out info);
                }
                // No separate ping is made; the ping flag copies the server check.
                Globals.sysChecks.HasInternetPing = Globals.sysChecks.HasServerAccess;
                Utils.LogInfo("formLoading/formLoading_Shown: network status: ping=" + Globals.sysChecks.HasInternetPing.ToString() + ";  amazon=" + Globals.sysChecks.HasServerAccess.ToString());
                SetStatus("Loading Scans...", 20);
            }
            else
            {
                Utils.LogInfo("formLoading/formLoading_Shown: app works offline");
                SetStatus("Loading Scans...", 30);
            }

            if (!Directory.Exists(Globals.local_path + "/data/thumbnail"))
            {
                Directory.CreateDirectory(Globals.local_path + "/data/thumbnail");
            }
            // The temp folder is deleted with its contents on every start.
            if (Directory.Exists(Globals.local_path + "/data/temp"))
            {
                Directory.Delete(Globals.local_path + "/data/temp", true);
            }
            // A rename is done as copy then delete; because of the else, the settings file and the
            // scans file are never both renamed on the same start.
            if (!File.Exists(Globals.local_path + "/data/_settings.dia") && File.Exists(Globals.local_path + "/data/settings.dia"))
            {
                try
                {
                    File.Copy(Globals.local_path + "/data/settings.dia", Globals.local_path + "/data/_settings.dia");
                    File.Delete(Globals.local_path + "/data/settings.dia");
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    // File.Copy does not overwrite, so once _scansdb.dia exists this throws, the
                    // catch swallows it and scansdb.dia is left in place.
                    File.Copy(Globals.local_path + "/data/scansdb.dia", Globals.local_path + "/data/_scansdb.dia");
                    File.Delete(Globals.local_path + "/data/scansdb.dia");
                }
                catch
                {
                }
            }
            NewScansDB.SaveData();
            NewScansDB.LoadData();
            SetStatus("Checking for updates...", 10);

            // Runs synchronously, before the update check starts.
            updateAutoUpdater();

            if (Globals.work_Online && Globals.sysChecks.HasServerAccess)
            {
                // DoWork runs on a pool thread; because the worker is started from the UI thread,
                // RunWorkerCompleted comes back on it, so Done can touch the controls.
                BackgroundWorker checkforUpdate = new BackgroundWorker();
                checkforUpdate.DoWork += new DoWorkEventHandler(Program.checkforUpdate_DoWork);
                checkforUpdate.RunWorkerCompleted += (s, args) =>
                {
                    if (args.Error != null)
                    {
                        // The error is logged and Done still runs, so a failed check never leaves
                        // the form open.
                        Utils.ErrorHandler("formLoading/checkforUpdate: *** ERROR! *** ", args.Error, false, false);
                    }
                    Done();
                };
                checkforUpdate.RunWorkerAsync();
            }
            else
            {
                Done();
            }
        }

        private void Done()
        {
            // Adds whatever remains so the bar ends full. Online the steps sum to 60, so Done adds
            // 40; offline they sum to 70, so Done adds 30.
            SetStatus("Done", progressBar.Maximum - progressBar.Value);
            this.Close();
        }

        private void SetStatus(string text, int step)
        {
            lblStatus.Text = text;
            // Clamped because a ProgressBar throws when Value goes above Maximum.
            progressBar.Value = Math.Min(progressBar.Maximum, progressBar.Value + step);
            // Repaints now, since this handler keeps the message loop busy until it returns.
            this.Update();
        }

        /// <summary>
        /// Applies the updater's own new files, left by DiaCamAutoUpdate in autoupdater.zip.
        /// </summary>
        private void updateAutoUpdater()
        {
            // The archive is looked for beside the entry assembly.
            string appDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string zipPath = appDir + "/autoupdater.zip";
            if (!File.Exists(zipPath))
            {
                return;
            }
            Utils.LogInfo("formLoading/updateAutoUpdater: auto updater update available | updating...");
            try
            {
                // The trailing separator stops a sibling such as "C:\app2" from matching the
                // prefix "C:\app".
                string appDirPrefix = Path.GetFullPath(appDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                using (ZipArchive archive = ZipFile.OpenRead(zipPath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // GetFullPath resolves ".." segments, so an entry that would land outside
                        // the folder fails the check below and is skipped.
                        string entryPath = Path.GetFullPath(Path.Combine(appDir, entry.FullName));
                        if (!entryPath.StartsWith(appDirPrefix, StringComparison.OrdinalIgnoreCase))
                        {
                            Utils.LogInfo("formLoading/updateAutoUpdater: skipped entry outside application folder: " + entry.FullName);
                            continue;
                        }
                        // An empty Name marks a directory entry; folders are created as needed for
                        // the file entries instead.
                        if (entry.Name != "")
                        {
                            // Each entry is applied on its own, so one failed file leaves the
                            // others applied.
                            try
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                                entry.ExtractToFile(entryPath, true);
                            }
                            catch (Exception ex)
                            {
                                Utils.LogInfo("formLoading/updateAutoUpdater: *** EXCEPTION *** failed to update " + entry.FullName + " | Exception details: " + ex);
                            }
                        }
                    }
                }
                // Reached whenever the archive opens and is read through; failures of single files
                // are only logged above.
                Utils.LogInfo("formLoading/updateAutoUpdater: auto updater update successful");
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formLoading/updateAutoUpdater: *** EXCEPTION *** failed to update auto updater | Exception details: " + ex);
            }
            try
            {
                // Deletion is tried whatever happened above; if it fails, the archive is applied
                // again on the next start.
                File.Delete(zipPath);
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formLoading/updateAutoUpdater: *** EXCEPTION *** failed to delete update file | Exception details: " + ex);
            }
        }
    }
}
