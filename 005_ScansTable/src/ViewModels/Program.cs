/*
 * Starts the scanning application: it allows only one running instance, aligns the
 * working-directory setting between the app and the CyreRel library, and sets up logging and local
 * users. It then handles activation, with either a backup data restore or user registration,
 * before opening the main window. Main decides the driver-dialog flag and the startup switches,
 * and RunScanMenuScreen reads them and runs the Windows Forms message loop until the main form
 * closes. checkforUpdate_DoWork is shaped as a BackgroundWorker DoWork handler, and it can end the
 * process to hand over to an external updater.
 */
using ScansTable.Views.LoadingViews;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Media.Effects;

namespace ScansTable.ViewModels
{
    static class LoadingStartupViewModel
    {
        /// <summary>
        /// Holds "true" or "false" as text; Main sets it on the activation paths and
        /// RunScanMenuScreen compares it with "true".
        /// </summary>
        internal static string drivers;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The mutex is created already owned; createdNew comes back false when another process
            // already holds a mutex of the same name.
            var currentassembly = System.Reflection.Assembly.GetExecutingAssembly();
            string mGUID = currentassembly.GetType().GUID.ToString();
            bool createdNew;
            System.Threading.Mutex m = new System.Threading.Mutex(true, mGUID + "Plus", out createdNew);
            // Either check is enough to refuse start-up: more than one process with this
            // executable's file name, or a mutex name that was already taken.
            if (System.Diagnostics.Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(currentassembly.Location)).Length > 1 || !createdNew)
            {
                Confirm cm = new Confirm(ConfirmMessageType.Message);
                cm.Header = "Instance Running";
                cm.TopMessage = "Another instance is already running.";
                cm.ShowDialog();
                return;
            }

            // Referencing the mutex here keeps it from being collected, and its name released,
            // before this call.
            GC.KeepAlive(m);
            // OnExplicitShutdown stops the modal dialogs shown below from ending the application
            // when they close; the failure paths call Application.Current.Shutdown themselves.
            if (Application.Current == null) new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };

            CyreRel.Globals.Mainthread = System.Threading.Thread.CurrentThread;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
            // The second argument false ignores user overrides in Control Panel, so formatting and
            // parsing follow plain en-US rules on every machine.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US", false);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US", false);


            #region update settings 
            CyreRel.Utils.LogInfo("Working Directory Path: " + ScansTable.Properties.Settings.Default.WorkingDirectoryPath);
            try
            {
                // Upgrade copies user settings saved by a previous version into the current one;
                // any exception during this step is ignored and start-up continues.
                if (CyreRel.Properties.Settings.Default.UpgradeRequired == true)
                {
                    ScansTable.Properties.Settings.Default.Upgrade();
                    CyreRel.Properties.Settings.Default.UpgradeRequired = false;
                    ScansTable.Properties.Settings.Default.Save();
                    CyreRel.Utils.LogInfo("Upgrade User settings");
                    CyreRel.Utils.LogInfo("Working Dir Path after Upgrade : " + ScansTable.Properties.Settings.Default.WorkingDirectoryPath);
                }
            }
            catch (Exception ex) { }

            //if WorkingDirectoryPath is empty...
            if (string.IsNullOrEmpty(ScansTable.Properties.Settings.Default.WorkingDirectoryPath))
            {
                CyreRel.Utils.LogInfo("Empty Working Directory Path");
                ScansTable.Properties.Settings.Default.WorkingDirectoryPath = CyreRel.Utils.GetDefaultInstallationDir();
                ScansTable.Properties.Settings.Default.Save();
            }
            // The library's path is the one used below; while it is empty it takes this one.
            if (string.IsNullOrEmpty(CyreRel.Properties.Settings.Default.WorkingDirectoryPath))
            {
                // After this block both settings hold the same path; for example, ScansTable
                // "C:\A" and CyreRel "D:\B" both end up "D:\B".
                CyreRel.Properties.Settings.Default.WorkingDirectoryPath = ScansTable.Properties.Settings.Default.WorkingDirectoryPath;
                CyreRel.Properties.Settings.Default.Save();
            }
            else
                if (CyreRel.Properties.Settings.Default.WorkingDirectoryPath != ScansTable.Properties.Settings.Default.WorkingDirectoryPath)
                {
                    ScansTable.Properties.Settings.Default.WorkingDirectoryPath = CyreRel.Properties.Settings.Default.WorkingDirectoryPath;
                    ScansTable.Properties.Settings.Default.Save();
                }

            CyreRel.Utils.LogInfo("After Override Working Directory Path: " + CyreRel.Properties.Settings.Default.WorkingDirectoryPath);
            // "C:\Data\Scans" becomes "C:/Data/Scans"; later paths mix this with backslashes,
            // which Windows file APIs accept.
            CyreRel.Globals.local_path = CyreRel.Properties.Settings.Default.WorkingDirectoryPath.Replace(@"\", "/");
            CyreRel.Utils.LogInfo("local_path : " + CyreRel.Globals.local_path);
            CyreRel.Utils.setLogLocation(CyreRel.Globals.local_path + @"\data\DiacamLog.log");
            CyreRel.Utils.LogInfo("local_path : " + CyreRel.Globals.local_path);
            CyreRel.Utils.LogInfo("After Override Working Directory Path: " + CyreRel.Properties.Settings.Default.WorkingDirectoryPath);

            #endregion


            try
            {
                // When ReadLocalUserList returns false, WriteLocalUsers is called; a failure in
                // either one is only logged.
                if (!CyreRel.Utils.ReadLocalUserList())
                {
                    CyreRel.Utils.WriteLocalUsers();
                }
            }
            catch (Exception ex)
            {
                CyreRel.Utils.LogInfo("local users loading : " + ex.Message);
            }
            try
            {

                // With no arguments, log4net reads its configuration from the application's config
                // file.
                log4net.Config.XmlConfigurator.Configure();

                CyreRel.Utils.LogInfo(" ======================================== App started ========================================");

                CyreRel.Utils.LogInfo("Version: " + CyreRel.Properties.Resources.version + CyreRel.Globals.subVersion);
                CyreRel.Utils.LogInfo("Program/Main: documnets path: " + CyreRel.Globals.local_path);



                // Each switch counts only when it is the single argument, matched
                // case-insensitively, so "-ADMIN" works but "-admin -best" turns on neither.
                bool argAdmin = args.Length == 1 && args[0].ToLower() == "-admin";
                bool argOld = args.Length == 1 && args[0].ToLower() == "-old";
                bool argShow = args.Length == 1 && args[0].ToLower() == "-show";
                if (args.Length == 1 && args[0].ToLower() == "-shapen")
                    CyreRel.Globals.shapen_on = false;
                bool argBest = args.Length == 1 && args[0].ToLower() == "-best";
                bool argSync = args.Length == 1 && args[0].ToLower() == "-sync";

                // An unactivated install goes through the activation dialog; the backup download
                // is attempted only if that dialog succeeded, because the && short-circuits.
                bool ok = CyreRel.Utils.CheckActivation();

                if (!ok)
                {
                    CyreRel.Utils.LogInfo("Program/Main: start new user activation");
                    ActivationCodeView a = new ActivationCodeView();
                    ok = (bool)a.ShowDialog();
                    var awsService = new CyreRel.AwsService();
                    // A found backup replaces registration: it is copied over NewData.db and the
                    // app goes straight on to the loading screen.
                    var backupNewDataFileFound = ok && awsService.DownloadBackupNewDataFile(CyreRel.Globals.settings.CompanyAWSFolder, CyreRel.Globals.local_path + "/data");
                    if (!backupNewDataFileFound)
                    {
                        if (ok)
                        {

                            // Cancelling registration shuts the application down; on success the
                            // data is saved and settings are rebuilt from the user fetched with
                            // the stored token.
                            UserRegistrationView u = new UserRegistrationView();
                            if (!(bool)u.ShowDialog())
                            {
                                Application.Current.Shutdown();
                                return;
                            }

                            CyreRel.NewScansDB.SaveData();
                            CyreRel.Globals.settings = new CyreRel.Settings(CyreRel.Globals.DiacamAPI.GetUser(CyreRel.Globals.settings.token), false);
                        }
                        else
                        {
                            // Reached when the activation dialog did not succeed and no backup was
                            // looked for.
                            Application.Current.Shutdown();
                            return;
                        }
                    }
                    else
                    {
                        //Copy BackupNewData.db file to NewData.db
                        File.Copy(CyreRel.Globals.local_path + "/data/BackupNewData.db", CyreRel.Globals.local_path + "/data/NewData.db", true);
                        // RunScanMenuScreen reads this flag to decide whether to show the driver
                        // download dialog. On the registration path it is never set, so it
                        // stays null and the dialog is not shown.
                        drivers = "true";
                        CyreRel.Globals.settings.driverInstall = false;
                        ok = true;
                    }
                }
                else
                {
                    // An install that is already activated skips the driver download dialog.
                    drivers = "false";
                }

                if (ok)
                {
                    // The loading screen runs modally and finishes before the startup switches are
                    // applied to the settings.
                    LoadingView loadingView = new LoadingView();
                    loadingView.Focus();
                    loadingView.ShowDialog();
                    if (argSync)
                        CyreRel.Globals.settings.syncServer2 = false;
                    // showMode is overwritten on every start, so it is true only when "-show" was
                    // passed this time.
                    CyreRel.Globals.settings.showMode = argShow;

                    // The property is read only for its side effect; this happens when working
                    // offline or when local storage is enabled.
                    if (CyreRel.Globals.work_Online == false || CyreRel.Globals.settings.local_storage)
                    {
                        CyreRel.Utils.LogInfo("Program/Main: starting local web server on port 80");
                        _ = CyreRel.Globals.LocalServer;
                    }

                    RunScanMenuScreen(argAdmin, argBest);
                }
            }
            catch (Exception ex)
            {
                CyreRel.Utils.ErrorHandler("Program/Main: *** ERROR! ***  ", ex);
            }
        }

        /// <summary>
        /// Extracts autoupdater.zip from the entry assembly's folder over the existing files.
        /// Entries with an empty Name are folder entries and are skipped. The zip is then deleted
        /// whether or not extraction succeeded, and failures in either step are only logged.
        /// </summary>
        private static void updateAutoUpdater()
        {
            string basePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            string autoUpdateZip = basePath + "/autoupdater.zip";
            if (System.IO.File.Exists(autoUpdateZip))
            {
                CyreRel.Utils.LogInfo("formLoading/updateAutoUpdater: auto updater update available | updating...");

                string temppath = System.IO.Path.GetTempPath();

                try
                {
                    using (System.IO.Compression.ZipArchive Zip = System.IO.Compression.ZipFile.OpenRead(autoUpdateZip))
                    {
                        foreach (System.IO.Compression.ZipArchiveEntry entry in Zip.Entries)
                        {
                            string destPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), entry.FullName);
                            if (entry.Name != "")
                                entry.ExtractToFile(destPath, true);
                        }
                    }
                    CyreRel.Utils.LogInfo("formLoading/updateAutoUpdater: auto updater update successful");
                }
                catch (Exception ex)
                {
                    CyreRel.Utils.LogInfo("formLoading/updateAutoUpdater: *** EXCEPTION *** failed to update auto updater | Exception details: " + ex);
                }
                try
                {
                    System.IO.File.Delete(autoUpdateZip);
                }
                catch (Exception ex)
                {
                    CyreRel.Utils.LogInfo("formLoading/updateAutoUpdater: *** EXCEPTION *** failed to delete update file | Exception details: " + ex);
                }


            }

        }

        /// <summary>
        /// ExceptionObject is cast to Exception before it is passed to the shared error handler.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            CyreRel.Utils.ErrorHandler("*** UNHANDLED EXCEPTION In " + sender.ToString() + "*** ", (Exception)e.ExceptionObject);
        }

        /// <summary>
        /// Windows Forms raises this for exceptions on its UI thread, such as those from
        /// MainWindow's message loop.
        /// </summary>
        static void Application_ThreadException(Object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            CyreRel.Utils.ErrorHandler("*** THREAD EXCEPTION In " + sender.ToString() + "*** ", e.Exception);
        }

        /// <summary>
        /// The -admin switch only requests admin mode; IsAdmin ends up true only if the password
        /// dialog returns true. The drivers flag decides whether the driver download dialog is
        /// shown before the main window.
        /// </summary>
        private static void RunScanMenuScreen(bool isAdmin, bool bestSize)
        {
            CyreRel.Utils.LogInfo("Program/Main: checking drivers");
            if (isAdmin == true)
            {
                PasswordInput p = new PasswordInput();
                CyreRel.Globals.IsAdmin = isAdmin = (bool)p.ShowDialog();
                CyreRel.Utils.LogInfo("Program/Main: is Admin mode = " + isAdmin.ToString());
            }
            if (bestSize == true)
            {
                CyreRel.Globals.BestSize = true;
                CyreRel.Utils.LogInfo("Program/Main: is BestSize mode = " + CyreRel.Globals.BestSize.ToString());
            }

            if (drivers == "true")
            {
                CyreRel.Utils.LogInfo("Program/Main: install drivers need");
                DriversDownloadView dv = new DriversDownloadView();
                dv.ShowDialog();
            }
            else
            {
                CyreRel.Utils.LogInfo("Program/Main: divers installed");
            }


            CyreRel.Utils.LogInfo("Program/Main: start main screen");
            MainWindow f1 = new MainWindow();
            // Blocks until the main form closes, after which Main returns.
            System.Windows.Forms.Application.Run(f1);
        }

        /// <summary>
        /// Reports an update only when the server's version is newer than the version in the
        /// resources. If the user answers yes and DiaCamAutoUpdate.exe exists next to the entry
        /// assembly, the updater is started and this process exits. If the file is missing, nothing
        /// more happens.
        /// </summary>
        public static void checkforUpdate_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            CyreRel.Utils.LogInfo("Program/checkforUpdate_DoWork: check for software update, current version: " + CyreRel.Properties.Resources.version);

            if (DiaCamAutoUpdate.Checker.CheckForUpdate(CyreRel.Properties.Resources.updateServer, new Version(CyreRel.Properties.Resources.version)))
            {
                CyreRel.Utils.LogInfo("Program/checkforUpdate_DoWork: update available");
                DiaCamAutoupdater.DownloadConfirm c = new DiaCamAutoupdater.DownloadConfirm((List<DiaCamAutoupdater.DownloadFileInfo>)null);
                c.TopMost = true;
                Confirm wp = new Confirm(ConfirmMessageType.YesNoButtons)
                {
                    Header = "Update Availble",
                    TopMessage = "Update availble, updateing now."
                };
                wp.ShowDialog();

                if (wp.Value)
                {
                    try
                    {
                        string autoUpdateAppPath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + "\\DiaCamAutoUpdate.exe";

                        if (System.IO.File.Exists(autoUpdateAppPath))
                        {
                            System.Diagnostics.Process p = new System.Diagnostics.Process();
                            int myPid = System.Diagnostics.Process.GetCurrentProcess().Id;
                            p.StartInfo.FileName = autoUpdateAppPath;
                            // With a process id of 4312, for example, the arguments are "4312
                            // auto".
                            p.StartInfo.Arguments = myPid.ToString() + " auto";      // the app to auto update is loaded with "auto" argument
                            p.StartInfo.UseShellExecute = true;
                            p.StartInfo.CreateNoWindow = true;
                            p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                            CyreRel.Utils.LogInfo("Program/checkforUpdate_DoWork: Start DiaCamAutoUpdate.exe");
                            p.Start();
                            // Ends the process right away, without running further shutdown code
                            // in this method.
                            System.Environment.Exit(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        CyreRel.Utils.ErrorHandler("Program/checkforUpdate_DoWork: *** ERROR! *** ", ex, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Wraps each contact returned by GetContactsAsCasualCustomer in a ManageEmailsViewModel,
    /// keeping the order in which they are returned.
    /// </summary>
    public class Contacts
    {
        private List<ManageEmailsViewModel> _Contacts;
        public Contacts(bool FromDB)
        {
            contacts = new List<ManageEmailsViewModel>();
            // The list is always loaded from the database, whatever value FromDB has.
            CyreRel.NewScansDB.GetContactsAsCasualCustomer().ForEach(x => contacts.Add(new ManageEmailsViewModel(x)));
        }
        public List<ManageEmailsViewModel> contacts { get => _Contacts; set => _Contacts = value; }
    }
}
