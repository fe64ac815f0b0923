/*
 * Starts the desktop application and holds shared layout constants. Main stops if another instance
 * is detected, registers the UI-thread and AppDomain exception handlers, and fixes the culture. It
 * then makes the two settings stores agree on the working directory and derives Globals.local_path
 * and the log location from it. After that it loads local users, runs activation when
 * Utils.CheckActivation fails, shows the loading form and finally runs the main window, passing
 * command-line switches, the working path and settings to later code through Globals.
 * ReaderWriterLockSlimExtensions wraps lock entry and exit in disposable tokens, and the remaining
 * classes are nested static tables of per-scale X and Y constants.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using CyreRel;
using log4net.Config;
using System.Reflection;
using System.Diagnostics.Eventing.Reader;
using CyreRel.Properties;


namespace cyreria
{
    /// <summary>
    /// Main owns startup; the two exception handlers below forward to Utils.ErrorHandler with a
    /// label naming their source, and RunScanMenuScreen runs the main window's message loop.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded apartment, for example for
        /// clipboard and drag and drop, so the attribute must stay on Main.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The single-instance key comes from a GUID string obtained by reflection rather than
            // from the executable name, so renaming the executable does not change it.
            Assembly ThisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            string guid = ThisAssembly.GetType().GUID.ToString();
            // The last four characters of the GUID string are replaced: a 36-character GUID string
            // keeps its first 32 characters and gains "Plus" at the end.
            guid = guid.Substring(0, guid.Length - 4) + "Plus";
            bool mutexCreated;
            // Asking for initial ownership of a named mutex sets mutexCreated to false when a
            // mutex with that name already exists, which is the second-instance signal tested
            // below. The name passed here has "Plus" appended again, so it ends in "PlusPlus".
            Mutex m = new Mutex(true, guid+ "Plus", out mutexCreated);
            String thisprocessname = System.IO.Path.GetFileNameWithoutExtension(ThisAssembly.Location);
            // Either test alone stops startup: more than one running process with this
            // executable's file name, or a mutex that already existed. For example, a second copy
            // launched under another file name passes the process-name test but fails the mutex
            // test.
            if ((Process.GetProcessesByName(thisprocessname).Length > 1) || !mutexCreated)
            {
                MessageBox.Show("Another instance is already running.");
                return;
            }
            GC.KeepAlive(m);

            // Stores the startup thread in Globals; this same thread later calls Application.Run,
            // so it is the thread that owns the forms.
            Globals.Mainthread = Thread.CurrentThread;
            // Both calls must happen before any window is created;
            // SetCompatibleTextRenderingDefault throws InvalidOperationException once a window
            // exists, so nothing that creates a form may move above them.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Add the event handler for handling UI thread exceptions to the event.
            Application.ThreadException += Application_ThreadException;

            // Set the unhandled exception mode to force all Windows Forms errors to go through
            // our handler.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            // Add the event handler for handling non-UI thread exceptions to the event.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Forces en-US formatting and parsing on this thread, so numbers and dates use the
            // same separators on every machine; the false argument ignores the user's regional
            // overrides. Only the current thread is affected.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US", false);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US", false);

            // Logs the working directory as stored before any settings upgrade, so it can be
            // compared with the value logged after the upgrade.
            Utils.LogInfo("Working Directory Path: " + cyreria.Properties.Settings.Default.WorkingDirectoryPath);
            // Any exception while upgrading or saving settings is swallowed, and startup continues
            // with the settings already loaded.
            try
            {
                // Upgrade copies user-scoped values from the previous version's settings; clearing
                // UpgradeRequired and saving it makes later starts skip this block while the saved
                // flag stays false.
                if (cyreria.Properties.Settings.Default.UpgradeRequired)
                {
                    cyreria.Properties.Settings.Default.Upgrade();
                    cyreria.Properties.Settings.Default.UpgradeRequired = false;
                    cyreria.Properties.Settings.Default.Save();
                    Utils.LogInfo("Upgrade User settings");
                    Utils.LogInfo("Working Dir Path after Upgrade : " + cyreria.Properties.Settings.Default.WorkingDirectoryPath);
                }
            }
            catch (Exception)
            {

            }

            // The two settings stores each hold a working directory, and the CyreRel value wins.
            // If the CyreRel value is empty, both stores get Utils.GetDefaultInstallationDir(). If
            // it differs from the cyreria copy, the copy is overwritten. If the two are equal,
            // nothing is saved. For example, CyreRel "D:\Scans" and cyreria "C:\Old" leaves both
            // as "D:\Scans".
            if (string.IsNullOrEmpty(CyreRel.Properties.Settings.Default.WorkingDirectoryPath))
            {
                Utils.LogInfo("Empty Working Directory Path");
                CyreRel.Properties.Settings.Default.WorkingDirectoryPath = Utils.GetDefaultInstallationDir();
                CyreRel.Properties.Settings.Default.Save();
                cyreria.Properties.Settings.Default.WorkingDirectoryPath = CyreRel.Properties.Settings.Default.WorkingDirectoryPath;
                cyreria.Properties.Settings.Default.Save();
            }
            else if (CyreRel.Properties.Settings.Default.WorkingDirectoryPath != cyreria.Properties.Settings.Default.WorkingDirectoryPath)
            {
                cyreria.Properties.Settings.Default.WorkingDirectoryPath = CyreRel.Properties.Settings.Default.WorkingDirectoryPath;
                cyreria.Properties.Settings.Default.Save();
            }

            Utils.LogInfo("After Override Working Directory Path: " + CyreRel.Properties.Settings.Default.WorkingDirectoryPath);
            // Globals.local_path is the CyreRel path with every backslash turned into a forward
            // slash, e.g. "C:\Data\App" becomes "C:/Data/App"; later paths are built by appending
            // to it, and Windows accepts either separator.
            Globals.local_path = CyreRel.Properties.Settings.Default.WorkingDirectoryPath.Replace("\\", "/");
            Utils.LogInfo("local_path : " + Globals.local_path);
            // The log path mixes separators, e.g. "C:/Data/App\data\DiacamLog.log"; it must be set
            // after local_path, since it is built from it.
            Utils.setLogLocation(Globals.local_path + "\\data\\DiacamLog.log");
            Utils.LogInfo("local_path : " + Globals.local_path);
            Utils.LogInfo("After Override Working Directory Path: " + CyreRel.Properties.Settings.Default.WorkingDirectoryPath);
            try
            {
                // When ReadLocalUserList returns false the local user list is written out; an
                // exception from either call only logs its message, and startup goes on.
                if (!Utils.ReadLocalUserList()) { Utils.WriteLocalUsers(); }
            }
            catch (Exception e) {
                Utils.LogInfo("local users loading : " + e.Message);
            }
            try
            {
                // Logs the entry executable's last write time as the last update time; any failure
                // here is ignored.
                DateTime LastUpdateTime = System.IO.File.GetLastWriteTime(System.Reflection.Assembly.GetEntryAssembly().Location);
                Utils.LogInfo("Last update: " + LastUpdateTime.ToString());
            }
            catch {
            }
            // Runs outside any try block, so an exception thrown here is not caught in Main and
            // reaches the AppDomain UnhandledException handler registered above.
            Utils.FullSystemDiagnostics();
            try
            {
                // Configures log4net from the application configuration file before the banner,
                // version and path lines below are logged.
                XmlConfigurator.Configure();
                Utils.LogInfo("========================================= App started ========================================");
                // The version text is Resources.version followed directly by Globals.subVersion,
                // with no separator.
                Utils.LogInfo("Version: " + Resources.version + Globals.subVersion);
                Utils.LogInfo("Program/Main: documnets path: " + Globals.local_path);

                // Each switch counts only when it is the sole argument, compared
                // case-insensitively: "-ADMIN" turns on admin mode, while "-admin -best" turns on
                // neither, because args.Length is then 2.
                bool isAdmin = (args.Length == 1 && args[0].ToLower() == "-admin");
                bool isEnableOldCompress = (args.Length == 1 && args[0].ToLower() == "-old");
                bool showMode = (args.Length == 1 && args[0].ToLower() == "-show");
                // The "-shapen" switch turns Globals.shapen_on off; without it the flag keeps the
                // value it already has in Globals.
                if (args.Length == 1 && args[0].ToLower() == "-shapen")
                {
                    Globals.shapen_on = false;
                };
                bool bestSize = (args.Length == 1 && args[0].ToLower() == "-best");
                bool isForceSync = (args.Length == 1 && args[0].ToLower() == "-sync");
                
                //if Activation not approved than activaiton new user
                if (!Utils.CheckActivation())
                {
                    Utils.LogInfo("Program/Main: start new user activation");
                    var resultsDialog = DialogResult.OK;
                    // formActivation runs modally, and its DialogResult decides which branch below
                    // runs.
                    var f = new formActivation();
                    // The backup download below is tried only once activation succeeded.
                    resultsDialog = f.ShowDialog();

                    var awsDownload = new AwsService();
                    // There are three outcomes. A non-OK activation result exits. An OK result
                    // with a successful backup download goes to the else branch, which restores
                    // the backup database. An OK result with a failed download falls back to
                    // formoncenew.
                    if (resultsDialog != DialogResult.OK || !awsDownload.DownloadBackupNewDataFile(Globals.settings.CompanyAWSFolder, Globals.local_path + "/data"))
                    {
                        if (resultsDialog == DialogResult.OK)
                        {
                            // The fallback when no backup could be downloaded: the user must
                            // confirm with formoncenew, otherwise startup ends.
                            var oncenew = new formoncenew();
                            if (DialogResult.OK != oncenew.ShowDialog())
                            {
                                Application.Exit();
                                // Main returns here, so neither the loading form nor the main
                                // window is shown.
                                return;
                            }
                            // Saves NewScansDB, then replaces Globals.settings with settings built
                            // from the user that Globals.DiacamAPI returns for the current token;
                            // the token is read from the existing Globals.settings, so that object
                            // must already exist here.
                            NewScansDB.SaveData();
                            Globals.settings = new CyreRel.Settings(Globals.DiacamAPI.GetUser(Globals.settings.token), false);
                        }
                        else
                        {
                            Application.Exit();
                            return;
                        }
                    }
                    else
                    {

                        // Replaces NewData.db with the downloaded BackupNewData.db in the data
                        // folder under local_path; the true argument allows overwriting an
                        // existing NewData.db.
                        File.Copy(Globals.local_path + "/data/BackupNewData.db", Globals.local_path + "/data/NewData.db", true);
                        
                    }
                }
                // The loading form is modal and TopMost; ShowDialog blocks until it closes, so the
                // switches and Globals.work_Online below are applied and read only after that.
                var form = new formLoading {TopMost = true};
                form.Focus();
                form.ShowDialog();

                // With "-sync", syncServer2 is set to false in Globals.settings; without it, the
                // value is left unchanged.
                if (isForceSync)
                {
                    Globals.settings.syncServer2 = false;
                }
                // showMode is assigned on every start, so without "-show" it becomes false.
                Globals.settings.showMode = showMode;
                // The local server is needed when the app is not working online or when settings
                // ask for local storage. The property value is discarded with _, so only the act
                // of reading Globals.LocalServer matters here, and the log line ties that read to
                // starting the server.
                if (!Globals.work_Online || Globals.settings.local_storage)
                {
                    Utils.LogInfo("Program/Main: starting local web server on port 80");
                    _ = Globals.LocalServer;
                }
                // Blocks in the main window's message loop and returns only when that loop ends;
                // Main then returns.
                RunScanMenuScreen(isAdmin, bestSize);
            }
            catch (Exception ex)
            {
                // Catches exceptions from the configuration, switch, activation and loading steps
                // above, and any that escape RunScanMenuScreen, and reports them through
                // Utils.ErrorHandler before Main returns.
                Utils.ErrorHandler("Program/Main: *** ERROR! ***  ", ex, true, false);
            }            
        }

        /// <summary>
        /// Receives exceptions that no code caught on any thread; ExceptionObject is typed as
        /// object, hence the cast to Exception. The label includes sender.ToString().
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Utils.ErrorHandler("*** UNHANDLED EXCEPTION In " + sender.ToString() + "*** ", (Exception)e.ExceptionObject, true, false);
        }

        /// <summary>
        /// Because of UnhandledExceptionMode.CatchException, exceptions thrown in the UI message
        /// loop arrive here instead of ending the process, and the loop keeps running after the
        /// handler returns.
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Utils.ErrorHandler("*** THREAD EXCEPTION In " + sender.ToString() + "*** ", e.Exception, true, false);

        }

        /// <summary>
        /// Applies the admin and best-size flags to Globals, then runs NewMainWindow as the
        /// application's main form until it closes.
        /// </summary>
        static void RunScanMenuScreen(bool isAdmin, bool bestSize)
        {
            // The -admin switch grants admin rights only after the password dialog returns OK:
            // isAdmin is overwritten with that result and stored in Globals.IsAdmin, so a
            // cancelled dialog leaves admin mode off.
            if (isAdmin)
            {
                PasswordForm form = new PasswordForm();
                isAdmin = form.ShowDialog() == DialogResult.OK;
                Globals.IsAdmin = isAdmin;
                Utils.LogInfo("Program/Main: is Admin mode = " + isAdmin.ToString());


            }
            // This only ever turns Globals.BestSize on; when the switch is absent the existing
            // value is kept.
            if (bestSize)
            {
                Globals.BestSize = true;
                Utils.LogInfo("Program/Main: is BestSize mode = " + Globals.BestSize.ToString());
            }
            Utils.LogInfo("Program/Main: start main screen");
            NewMainWindow window = new NewMainWindow();
            // Application.Run shows the window and processes messages until that window closes.
            Application.Run(window);

            // Reached only after Application.Run has returned.
            if (Globals.settings.IsValidSetup() == true)
            {
                window.SendToBack();
            }
        }

        /// <summary>
        /// The signature matches a BackgroundWorker DoWork handler. When DiaCamAutoUpdate.Checker
        /// reports an update on the update server, a TopMost confirmation form is shown; on OK the
        /// updater executable next to this program is started and the process exits.
        /// </summary>
        public static void checkforUpdate_DoWork(object sender, DoWorkEventArgs e)
        {

            Utils.LogInfo("Program/checkforUpdate_DoWork: check for software update, current version: " + Resources.version);
            // new Version needs Resources.version in dotted numeric form such as "2.1.0";
            // otherwise the constructor throws before the check runs.
            if (DiaCamAutoUpdate.Checker.CheckForUpdate(cyreria.Properties.Resources.updateServer, new Version(Resources.version)))
            {
                Utils.LogInfo("Program/checkforUpdate_DoWork: update available");
                Form termsForm = new DiaCamAutoupdater.DownloadConfirm(null);
                termsForm.TopMost = true;
                if (termsForm.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The updater must sit in the same folder as the running executable; if
                        // the file is missing, nothing is started and the method simply returns.
                        string a = Path.GetDirectoryName(Application.ExecutablePath) + "\\DiaCamAutoUpdate.exe";
                        if (File.Exists(a))
                        {
                            Process p = new Process();
                            int id = Process.GetCurrentProcess().Id;
                            p.StartInfo.FileName = a;
                            // The arguments are this process's id and "auto", e.g. "4312 auto" for
                            // process 4312.
                            p.StartInfo.Arguments = id.ToString() + " auto";
                            p.StartInfo.UseShellExecute = true;
                            p.StartInfo.CreateNoWindow = true;
                            p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                            Utils.LogInfo("Program/checkforUpdate_DoWork: Start DiaCamAutoUpdate.exe");
                            p.Start();
                            // Environment.Exit ends the process right after the updater starts,
                            // without closing forms or returning to the caller.
                            Environment.Exit(0);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure to start the updater is logged, and the application keeps
                        // running.
                        Utils.ErrorHandler("Program/checkforUpdate_DoWork: *** ERROR! *** ", ex, false, false);
                    }
                }
            }
        }


        private static void currentformscan_HandleCreated(object sender, EventArgs e)
        {
            // Control.Invoke runs Go on the thread that owns Globals.currentformscan's handle and
            // blocks the caller until Go returns.
            Globals.currentformscan.Invoke((Action)(() => { Globals.currentformscan.Go(); }));
     
        }
    }
    /// <summary>
    /// Lets a lock be held for the span of a using block: each token enters the lock in its
    /// constructor and exits it in Dispose, so using (rwLock.Read()) { ... } releases the read lock
    /// even when the block throws. ReaderWriterLockSlim has thread affinity, so a token must be
    /// disposed on the thread that created it.
    /// </summary>
    public static class ReaderWriterLockSlimExtensions
    {
        public static IDisposable Read(this ReaderWriterLockSlim obj)
        {
            return new ReadLockToken(obj);
        }

        public static IDisposable Write(this ReaderWriterLockSlim obj)
        {
            return new WriteLockToken(obj);
        }

        private sealed class ReadLockToken : IDisposable
        {
            /// <summary>
            /// Cleared on the first Dispose, so a second Dispose does nothing instead of exiting
            /// the lock twice, which would throw SynchronizationLockException.
            /// </summary>
            private ReaderWriterLockSlim _sync;
            public ReadLockToken(ReaderWriterLockSlim sync)
            {
                _sync = sync;
                // If EnterReadLock throws, for example on a recursive read under the default
                // no-recursion policy, the constructor fails, no token exists and no exit is
                // attempted.
                sync.EnterReadLock();
            }
            public void Dispose()
            {
                if (_sync != null)
                {
                    _sync.ExitReadLock();
                    _sync = null;
                }
            }
        }

        private sealed class WriteLockToken : IDisposable
        {
            /// <summary>
            /// Same pattern as the read token: the reference is cleared on the first Dispose, so
            /// the write lock is exited at most once.
            /// </summary>
            private ReaderWriterLockSlim _sync;
            public WriteLockToken(ReaderWriterLockSlim sync)
            {
                _sync = sync;
                // EnterWriteLock blocks until every reader and any other writer has left the lock.
                sync.EnterWriteLock();
            }
            public void Dispose()
            {
                if (_sync != null)
                {
                    _sync.ExitWriteLock();
                    _sync = null;
                }
            }
        }
    }
    /// <summary>
    /// Layout coordinates for one control, grouped by scale class (scale50 to scale150) and then by
    /// layout case, each case holding an X and a Y constant. For example,
    /// FiltersProgress.scale75.Center gives X 621, Y 543. Not every scale has every case: scale50
    /// has four, scale75 three, and the larger scales only Normal and Center, so a missing
    /// combination fails to compile. Being const, the values are copied into any assembly that uses
    /// them at compile time, so changes need those assemblies rebuilt.
    /// </summary>
    public class FiltersProgress
    {
        public static class scale50
        {
            //with no images
            public static class Normal
            {
                public const int X = 477;
                public const int Y = 440;
            }

            //with two side images
            public static class WithTwoSideImages
            {
                public const int X = 552;
                public const int Y = 440;
            }

            public static class WithOneSideImage
            {
                public const int X = 621;
                public const int Y = 440;
            }

            public static class Center
            {
                public const int X = 685;
                public const int Y = 440;
            }
        }
        public static class scale75
        {

            //with no images
            public static class Normal
            {
                public const int X = 486;
                public const int Y = 543;
            }

            //without third image
            public static class WithoutThirdImage
            {
                public const int X = 559;
                public const int Y = 543;
            }

            public static class Center
            {
                public const int X = 621;
                public const int Y = 543;
            }
        }
        public static class scale100
        {
            //with no images
            public static class Normal
            {
                public const int X = 477;
                public const int Y = 649;
            }

            public static class Center
            {
                public const int X = 552;
                public const int Y = 649;
            }
        }
        public static class scale125
        {

            //with no images
            public static class Normal
            {
                public const int X = 498;
                public const int Y = 649;
            }

            public static class Center
            {
                public const int X = 552;
                public const int Y = 649;
            }
        }
        public static class scale150
        {

            //with no images
            public static class Normal
            {
                public const int X = 518;
                public const int Y = 649;
            }

            public static class Center
            {
                public const int X = 552;
                public const int Y = 649;
            }
        }
    }
    /// <summary>
    /// Adds Width and Height per scale alongside the X/Y cases: 125 by 94 at scale50, 263 by 197 at
    /// scale75, and 400 by 300 at scale100, scale125 and scale150. Every Y here is 354, so only X
    /// changes between layout cases.
    /// </summary>
    public class PbModified
    {
        public static class scale50
        {
            public const int Width = 125;
            public const int Height = 94;

            //with no images
            public static class Normal
            {
                public const int X = 477;
                public const int Y = 354;
            }

            //with two side images
            public static class WithTwoSideImages
            {
                public const int X = 552;
                public const int Y = 354;
            }

            public static class WithOneSideImage
            {
                public const int X = 621;
                public const int Y = 354;
            }

            public static class Center
            {
                public const int X = 685;
                public const int Y = 354;
            }
        }

        public static class scale75
        {
            public const int Width = 263;
            public const int Height = 197;

            //with no images
            public static class Normal
            {
                public const int X = 486;
                public const int Y = 354;
            }

            //without third image
            public static class WithoutThirdImage
            {
                public const int X = 559;
                public const int Y = 354;
            }

            public static class Center
            {
                public const int X = 621;
                public const int Y = 354;
            }
        }

        public static class scale100
        {
            public const int Width = 400;
            public const int Height = 300;

            //with no images
            public static class Normal
            {
                public const int X = 477;
                public const int Y = 354;
            }

            public static class Center
            {
                public const int X = 552;
                public const int Y = 354;
            }
        }

        public static class scale125
        {
            public const int Width = 400;
            public const int Height = 300;

            //with no images
            public static class Normal
            {
                public const int X = 498;
                public const int Y = 354;
            }

            public static class Center
            {
                public const int X = 552;
                public const int Y = 354;
            }
        }

        public static class scale150
        {
            public const int Width = 400;
            public const int Height = 300;

            //with no images
            public static class Normal
            {
                public const int X = 518;
                public const int Y = 354;
            }

            public static class Center
            {
                public const int X = 552;
                public const int Y = 354;
            }
        }
    }
    /// <summary>
    /// Uses the same scale and case layout as FiltersProgress; Center is X 0, Y 0 at scale100,
    /// scale125 and scale150, while scale50 and scale75 have nonzero Center values.
    /// </summary>
    public class LblProcessing
    {
        public static class scale50
        {
            //with no images
            public static class Normal
            {
                public const int X = 486;
                public const int Y = 388;
            }

            //with two side images
            public static class WithTwoSideImages
            {
                public const int X = 561;
                public const int Y = 388;
            }

            public static class WithOneSideImage
            {
                public const int X = 630;
                public const int Y = 388;
            }

            public static class Center
            {
                public const int X = 694;
                public const int Y = 388;
            }
        }

        public static class scale75
        {
            //with no images
            public static class Normal
            {
                public const int X = 563;
                public const int Y = 435;
            }

            //without third image
            public static class WithoutThirdImage
            {
                public const int X = 636;
                public const int Y = 435;
            }

            public static class Center
            {
                public const int X = 698;
                public const int Y = 435;
            }
        }

        public static class scale100
        {
            //with no images
            public static class Normal
            {
                public const int X = 614;
                public const int Y = 494;
            }

            public static class Center
            {
                public const int X = 0;
                public const int Y = 0;
            }
        }

        public static class scale125
        {

            //with no images
            public static class Normal
            {
                public const int X = 635;
                public const int Y = 494;
            }

            public static class Center
            {
                public const int X = 0;
                public const int Y = 0;
            }
        }

        public static class scale150
        {

            //with no images
            public static class Normal
            {
                public const int X = 655;
                public const int Y = 494;
            }

            public static class Center
            {
                public const int X = 0;
                public const int Y = 0;
            }
        }
    }
    /// <summary>
    /// Cases thin out as the scale grows: scale50 has Normal, WithTwoSideImages and
    /// WithOneSideImage, scale75 has Normal and WithoutThirdImage, and the larger scales have only
    /// Normal. Every Y is 354.
    /// </summary>
    public class PbFront
    {
        public static class scale50
        {

            //with no images
            public static class Normal
            {
                public const int X = 620;
                public const int Y = 354;
            }

            //with two side images
            public static class WithTwoSideImages
            {
                public const int X = 695;
                public const int Y = 354;
            }

            public static class WithOneSideImage
            {
                public const int X = 764;
                public const int Y = 354;
            }
        }

        public static class scale75
        {

            //with no images
            public static class Normal
            {
                public const int X = 759;
                public const int Y = 354;
            }

            //without third image
            public static class WithoutThirdImage
            {
                public const int X = 832;
                public const int Y = 354;
            }
        }

        public static class scale100
        {
            //with no images
            public static class Normal
            {
                public const int X = 904;
                public const int Y = 354;
            }
        }

        public static class scale125
        {

            //with no images
            public static class Normal
            {
                public const int X = 908;
                public const int Y = 354;
            }
        }

        public static class scale150
        {

            //with no images
            public static class Normal
            {
                public const int X = 924;
                public const int Y = 354;
            }
        }
    }
    /// <summary>
    /// Only scale50 and scale75 have a second case; Y is 354 at scale50, 457 at scale75 and
    /// scale100, 430 at scale125 and 407 at scale150.
    /// </summary>
    public class PbBack
    {
        public static class scale50
        {

            //with no images
            public static class Normal
            {
                public const int X = 764;
                public const int Y = 354;
            }

            //with two side images
            public static class WithTwoSideImages
            {
                public const int X = 839;
                public const int Y = 354;
            }
        }

        public static class scale75
        {

            //with no images
            public static class Normal
            {
                public const int X = 759;
                public const int Y = 457;
            }

            //without third image
            public static class WithoutThirdImage
            {
                public const int X = 832;
                public const int Y = 457;
            }
        }

        public static class scale100
        {
            //with no images
            public static class Normal
            {
                public const int X = 904;
                public const int Y = 457;
            }
        }
        public static class scale125
        {

            //with no images
            public static class Normal
            {
                public const int X = 908;
                public const int Y = 430;
            }
        }
        public static class scale150
        {

            //with no images
            public static class Normal
            {
                public const int X = 924;
                public const int Y = 407;
            }
        }
    }
    /// <summary>
    /// One Normal position per scale; Y is 354 at scale50 and scale75, then 560, 506 and 460 for
    /// scale100, scale125 and scale150.
    /// </summary>
    public class PbCertificate
    {
        public static class scale50
        {

            //with no images
            public static class Normal
            {
                public const int X = 907;
                public const int Y = 354;
            }
        }
        public static class scale75
        {

            //with no images
            public static class Normal
            {
                public const int X = 891;
                public const int Y = 354;
            }
        }
        public static class scale100
        {
            //with no images
            public static class Normal
            {
                public const int X = 904;
                public const int Y = 560;
            }
        }
        public static class scale125
        {

            //with no images
            public static class Normal
            {
                public const int X = 908;
                public const int Y = 506;
            }
        }
        public static class scale150
        {

            //with no images
            public static class Normal
            {
                public const int X = 924;
                public const int Y = 460;
            }
        }
    }
    /// <summary>
    /// Each layout case splits once more into WithMagnifyGlass and WithoutMagnifyGlass, so a full
    /// path is e.g. PbPlayPause.scale50.Center.WithMagnifyGlass (X 702, Y 459). The X offset
    /// between the two varies: at scale50 WithMagnifyGlass is 27 larger (494 vs 467), at scale75 it
    /// is 28 smaller (515 vs 543), and at scale100 Center it is 14 smaller (663 vs 677).
    /// </summary>
    public class PbPlayPause
    {
        public static class scale50
        {

            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 494;
                    public const int Y = 459;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 467;
                    public const int Y = 459;
                }
            }

            //with two side images
            public static class WithTwoSideImages
            {
                public static class WithMagnifyGlass
                {
                    public const int X = 569;
                    public const int Y = 459;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 542;
                    public const int Y = 459;
                }
            }

            public static class WithOneSideImage
            {


                public static class WithMagnifyGlass
                {
                    public const int X = 638;
                    public const int Y = 459;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 611;
                    public const int Y = 459;
                }

            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 702;
                    public const int Y = 459;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 675;
                    public const int Y = 459;
                }
            }
        }

        public static class scale75
        {

            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 515;
                    public const int Y = 560;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 543;
                    public const int Y = 560;
                }
            }

            //without third image
            public static class WithoutThirdImage
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 588;
                    public const int Y = 560;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 616;
                    public const int Y = 560;
                }
            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 650;
                    public const int Y = 560;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 678;
                    public const int Y = 560;
                }
            }
        }

        public static class scale100
        {
            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 588;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 606;
                    public const int Y = 660;
                }

            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 663;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 677;
                    public const int Y = 660;
                }
            }
        }

        public static class scale125
        {
            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 609;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 627;
                    public const int Y = 660;
                }

            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 663;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 677;
                    public const int Y = 660;
                }
            }
        }

        public static class scale150
        {
            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 629;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 647;
                    public const int Y = 660;
                }

            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 663;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 677;
                    public const int Y = 660;
                }
            }
        }
    }
    /// <summary>
    /// One X/Y pair per case; within each scale Y stays fixed (459 at scale50, 560 at scale75, 660
    /// from scale100 to scale150), and only X moves with the layout case.
    /// </summary>
    public class PbMagnify
    {

        public static class scale50
        {

            //with no images
            public static class Normal
            {
                public const int X = 547;
                public const int Y = 459;
            }

            //with two side images
            public static class WithTwoSideImages
            {
                public const int X = 622;
                public const int Y = 459;
            }

            public static class WithOneSideImage
            {
                public const int X = 691;
                public const int Y = 459;
            }

            public static class Center
            {
                public const int X = 755;
                public const int Y = 459;
            }
        }

        public static class scale75
        {

            //with no images
            public static class Normal
            {
                public const int X = 573;
                public const int Y = 560;
            }

            //without third image
            public static class WithoutThirdImage
            {
                public const int X = 646;
                public const int Y = 560;
            }

            public static class Center
            {
                public const int X = 708;
                public const int Y = 560;
            }
        }

        public static class scale100
        {
            //with no images
            public static class Normal
            {
                public const int X = 641;
                public const int Y = 660;
            }

            public static class Center
            {
                public const int X = 716;
                public const int Y = 660;
            }
        }

        public static class scale125
        {

            //with no images
            public static class Normal
            {
                public const int X = 662;
                public const int Y = 660;
            }

            public static class Center
            {
                public const int X = 716;
                public const int Y = 660;
            }
        }

        public static class scale150
        {

            //with no images
            public static class Normal
            {
                public const int X = 675;
                public const int Y = 660;
            }

            public static class Center
            {
                public const int X = 716;
                public const int Y = 660;
            }
        }
    }
    /// <summary>
    /// Split by magnify glass like PbPlayPause; at scale50 the two variants also differ in Y (503
    /// with the glass, 459 without), while at every other scale both share one Y.
    /// </summary>
    public class PbControls
    {
        public static class scale50
        {

            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 493;
                    public const int Y = 503;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 521;
                    public const int Y = 459;
                }
            }

            //with two side images
            public static class WithTwoSideImages
            {
                public static class WithMagnifyGlass
                {
                    public const int X = 568;
                    public const int Y = 503;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 596;
                    public const int Y = 459;
                }
            }

            public static class WithOneSideImage
            {


                public static class WithMagnifyGlass
                {
                    public const int X = 637;
                    public const int Y = 503;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 665;
                    public const int Y = 459;
                }

            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 701;
                    public const int Y = 503;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 729;
                    public const int Y = 459;
                }
            }
        }

        public static class scale75
        {

            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 630;
                    public const int Y = 560;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 598;
                    public const int Y = 560;
                }
            }

            //without third image
            public static class WithoutThirdImage
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 703;
                    public const int Y = 560;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 671;
                    public const int Y = 560;
                }
            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 765;
                    public const int Y = 560;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 733;
                    public const int Y = 560;
                }
            }
        }

        public static class scale100
        {
            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 694;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 659;
                    public const int Y = 660;
                }

            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 769;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 730;
                    public const int Y = 660;
                }
            }
        }

        public static class scale125
        {
            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 715;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 680;
                    public const int Y = 660;
                }

            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 769;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 730;
                    public const int Y = 660;
                }
            }
        }

        public static class scale150
        {
            //with no images
            public static class Normal
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 728;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 700;
                    public const int Y = 660;
                }

            }

            public static class Center
            {

                public static class WithMagnifyGlass
                {
                    public const int X = 769;
                    public const int Y = 660;
                }

                public static class WithoutMagnifyGlass
                {
                    public const int X = 730;
                    public const int Y = 660;
                }
            }
        }
    }
    class Scaling
    {
    }
}
