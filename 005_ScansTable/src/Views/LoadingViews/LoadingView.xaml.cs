/*
 * Runs the application's startup sequence when the loading window opens, then closes it. It sets
 * the app config flag, reads the online mode, installs folders on first run, loads stored settings
 * and the user, and checks network access when online. It then prepares the data folders, renames
 * one set of data files, and saves and reloads the scan database. Last, it unpacks a pending
 * autoupdater archive and, when online with server access, runs the update check. Every step runs
 * inside the Loaded handler and advances a progress bar, so later steps depend on global state set
 * by earlier ones.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Reflection;
using System.Windows.Threading;
using CyreRel;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using ScansTable.ViewModels;
namespace ScansTable.Views.LoadingViews
{
    /// <summary>
    /// Interaction logic for LoadingView.xaml
    /// </summary>
    public partial class LoadingView : Window
    {
        /// <summary>
        /// Set by the data-file branch below: false when settings.dia was moved, true when the
        /// scansdb.dia branch runs.
        /// </summary>
        private bool coreLoad = false;
        public LoadingView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Progress trace: offline 0, 10, 20, 30, 60, 70; online 0, 10, 20, 30, 40, 50, 60.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // setup progress bar
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value = 0;
            // get app.config file version
            Globals.sysChecks.HasAppConfig = true;
            progressBar.Value += 10;
            // check if offline or online
            Globals.work_Online = Boolean.Parse(CyreRel.Properties.Resources.useServer);
            // check installation
            int appSettingRowID = -1;
            // The assignment inside the condition stores the check result; installation runs only
            // when the check returns false, and its own result then replaces the flag.
            if ((Globals.sysChecks.FolderInstalation = Utils.CheckInstallation()) == false)
            {
                Utils.LogInfo("formLoading/formLoading_Shown: seems like first run, do installation");
                Globals.sysChecks.FolderInstalation = Utils.DoInstallation();
            }
            progressBar.Value += 10;

            // check settings
            appSettingRowID = NewScansDB.CheckSettings();
            // A row ID of -1 means no stored settings row; LoadUserSettings becomes true if either
            // the user settings read or the database lookup succeeded.
            Globals.sysChecks.LoadUserSettings = Utils.ReadUserSettings() || appSettingRowID != -1;
            if (appSettingRowID > -1)
            {
                // Globals.settings is replaced only when a row exists; otherwise whatever it
                // already held remains, and later reads such as ProxyEnable use that value.
                Globals.settings = new Settings(NewScansDB.GetSetttings(appSettingRowID), true);
                Globals.DiacamAPI.GetUser(Globals.settings.token);
            }
            Utils.LogInfo("formLoading/formLoading_Shown: settings loaded: " + Globals.sysChecks.LoadUserSettings.ToString());
            progressBar.Value += 10;

            // check server access
            if (Globals.work_Online)
            {
                Utils.LogInfo("formLoading/formLoading_Shown: app works online");
                progressBar.Value += 10;
                Globals.sysChecks.HasServerAccess = Utils.CheckInternet();
                // The proxy error is raised only when the server is unreachable and a proxy is
                // enabled; startup continues either way.
                if (!Globals.sysChecks.HasServerAccess && Globals.settings.ProxyEnable)
                {
                    formError_Info info;
                    Utils.RaiseError("Invalid Proxy", "Please check your proxy settings before starting", out info);

                }

                // The ping flag copies the server-access result, so both logged values always
                // match.
                Globals.sysChecks.HasInternetPing = Globals.sysChecks.HasServerAccess;
                Utils.LogInfo("formLoading/formLoading_Shown: network status: ping=" + Globals.sysChecks.HasInternetPing.ToString() + ";  amazon=" + Globals.sysChecks.HasServerAccess.ToString());
                progressBar.Value += 10;
            }
            else
            {
                Utils.LogInfo("formLoading/formLoading_Shown: app works offline");
                // The offline branch adds 30 in one step, where the online branch adds 10 twice.
                progressBar.Value += 30;
            }
            Utils.LogInfo("formLoading/formLoading_Shown: trying to update user's profile");

            //last version files and db settings
            this.Dispatcher.Invoke((Action)(() =>
            {
                loadingTextBlock.Text = "Loading Scans...";
            }));
            bool load = false;
            // create thumbnails folder in case it does not exist
            if (!Directory.Exists(Globals.local_path + "/data/thumbnail"))
            {
                Directory.CreateDirectory(Globals.local_path + "/data/thumbnail");
            }
            // delete temp folder with needed files from last session
            if (Directory.Exists(Globals.local_path + "/data/temp"))
            {
                // The recursive flag is required; without it, deleting a non-empty temp folder
                // would throw.
                Directory.Delete(Globals.local_path + "/data/temp", true);
            }
            // settings.dia moves to _settings.dia only when the new name does not exist yet;
            // otherwise scansdb.dia is moved to _scansdb.dia instead.
            if (!File.Exists(Globals.local_path + "/data/_settings.dia") && File.Exists(Globals.local_path + "/data/settings.dia"))
            {

                try
                {
                    // Copy comes before delete, so if the copy throws, for example because the
                    // destination exists, the original is kept; the empty catch lets startup
                    // continue.
                    File.Copy(Globals.local_path + "/data/settings.dia", Globals.local_path + "/data/_settings.dia");
                    coreLoad = false;
                    File.Delete(Globals.local_path + "/data/settings.dia");
                }
                catch
                {
                }
            }
            else
            {
                coreLoad = true;
                try
                {
                    File.Copy(Globals.local_path + "/data/scansdb.dia", Globals.local_path + "/data/_scansdb.dia");
                    File.Delete(Globals.local_path + "/data/scansdb.dia");
                }
                catch
                {
                }
            }
            // The database is saved before it is reloaded, and this order is kept on every start.
            NewScansDB.SaveData();
            NewScansDB.LoadData();
            if (load)
            {
                Utils.LogInfo("Loading New Scans To Fix Internal Scans");
                NewScansDB.LoadData();
            }
            progressBar.Value += 10;

            // check for updates
            this.Dispatcher.Invoke((Action)(() =>
            {
                loadingTextBlock.Text = "Checking for updates...";
            }));

            // Runs whether or not the app is online, since it only needs the local archive.
            updateAutoUpdater();

            if (Globals.work_Online && Globals.sysChecks.HasServerAccess)
            {
                // The update handler is called directly and synchronously, with null sender and
                // arguments.
                LoadingStartupViewModel.checkforUpdate_DoWork(null, null);
            }
            Close();
        }

        /// <summary>
        /// Extracts autoupdater.zip from the executable's folder into that same folder, overwriting
        /// existing files. It then deletes the archive whether or not extraction succeeded, and
        /// logs any exception instead of rethrowing it.
        /// </summary>
        private void updateAutoUpdater()
        {


            Utils.LogInfo("LoadingView/updateAutoUpdater", "Check", string.Format(" the location {0} {1}", Assembly.GetEntryAssembly().Location == System.Windows.Forms.Application.ExecutablePath, Assembly.GetEntryAssembly().Location));
            string zipPath = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "/autoupdater.zip";
            if (File.Exists(zipPath))
            {
                Utils.LogInfo("formLoading/updateAutoUpdater: auto updater update available | updating...");
                string extractPath = System.IO.Path.GetTempPath();
                try
                {
                    string appDir = System.IO.Path.GetFullPath(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
                    // The trailing separator stops a sibling folder such as App2 from passing a
                    // prefix check against App.
                    string appDirPrefix = appDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? appDir : appDir + System.IO.Path.DirectorySeparatorChar;
                    using (ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(zipPath))
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            // GetFullPath resolves relative segments, so an entry named ../x.dll
                            // lands in the parent folder, fails the prefix check and is skipped.
                            string entryPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(appDir, entry.FullName));
                            if (!entryPath.StartsWith(appDirPrefix, StringComparison.OrdinalIgnoreCase))
                            {
                                Utils.LogInfo("formLoading/updateAutoUpdater: skipped entry outside application folder: " + entry.FullName);
                                continue;
                            }
                            // Directory entries have an empty Name and are not extracted; the
                            // folders that files need are created just before each file is
                            // extracted.
                            if (entry.Name != "")
                            {
                                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(entryPath));
                                entry.ExtractToFile(entryPath, true);
                            }
                        }
                    }
                    Utils.LogInfo("formLoading/updateAutoUpdater: auto updater update successful");
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("formLoading/updateAutoUpdater: *** EXCEPTION *** failed to update auto updater | Exception details: " + ex?.ToString());
                }

                // delete the zipped version
                try
                {
                    // Runs after any extraction attempt, so an archive that failed to extract is
                    // not tried again on the next start.
                    File.Delete(zipPath);
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("formLoading/updateAutoUpdater: *** EXCEPTION *** failed to delete update file | Exception details: " + ex?.ToString());
                }

            }
        }
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Starts a process for the link's absolute URI; setting Handled stops the window's own
            // navigation from also acting on the link.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
