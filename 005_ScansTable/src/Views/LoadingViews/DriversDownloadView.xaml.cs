/*
 * Installs the Arduino and uEye drivers shipped with the program, then offers a reboot. When the
 * window loads, DoDriverInstallation runs on a thread-pool task. It unzips each driver package
 * from the Drivers folder next to the executable into a Drivers folder under Globals.local_path,
 * picks the 64- or 32-bit installers, and runs them one after the other while stepping a progress
 * bar through the dispatcher. Its result is stored in Globals.settings and written out, and the
 * startup view model's drivers field is set to "false". A confirmation dialog then asks whether to
 * restart the computer.
 */
using CyreRel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.IO;
using System.Security;
using System.Configuration;
using System.Diagnostics;
using System.Threading.Tasks;

namespace ScansTable.Views.LoadingViews
{
    /// <summary>
    /// Interaction logic for DriversDownloadView.xaml
    /// </summary>
    public partial class DriversDownloadView : Window
    {
        /// <summary>
        /// Package names for the uEye batch installer, chosen by the operating system's bitness.
        /// </summary>
        private const string UEYE_DRIVER_FILE_NAME_32 = "uEye-Batch-472-32-WHQL.zip";
        private const string UEYE_DRIVER_FILE_NAME_64 = "uEye-Batch-472-64-WHQL.zip";

        Exception instalErr;

        public DriversDownloadView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs shutdown through a hidden cmd window: -r reboots, -f forces running programs to
        /// close, and -t 5 waits five seconds, which leaves the caller time to shut the application
        /// down.
        /// </summary>
        private static void Restart()
        {
            ProcessStartInfo startinfo2 = new ProcessStartInfo();
            startinfo2.WindowStyle = ProcessWindowStyle.Hidden;
            startinfo2.FileName = "cmd";
            startinfo2.Arguments = "/C shutdown -f -r -t 5";
            Process.Start(startinfo2);
        }

        private bool DoDriverInstallation()
        {
            // This method runs off the UI thread, so every progress bar change goes through
            // Dispatcher.Invoke; touching the control directly from the worker thread would throw
            // a cross-thread exception.
            Dispatcher.Invoke(() => progressBar.Minimum = 0);
            Dispatcher.Invoke(() => progressBar.Maximum = 25);
            Dispatcher.Invoke(() => progressBar.Value = 0);
            
            // dir is the folder holding the executing assembly; the zips are read from its Drivers
            // subfolder and extracted under Globals.local_path.
            string temp_dir, dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            
            dir += "\\Drivers";
            string local_dir = Globals.local_path + "\\Drivers";
            string d_arduino_path = local_dir + "\\Arduino_32_64\\";
            temp_dir = local_dir + "\\uEye_BatchInstall\\";
            
            Utils.LogInfo("formDrivers/DoDriverInstallation: starting driver installation...");
            Utils.LogInfo("formDrivers/DoDriverInstallation: arduino drivers folder: " + d_arduino_path +" | uEye drivers folder: "+ temp_dir);

            // Each finished stage adds 1, so a complete run moves the bar to 4 on its 0 to 25
            // scale.
            Dispatcher.Invoke(() => progressBar.Value += 1);
            try
            {
                if (Directory.Exists(dir))
                {
                    // An existing target folder is taken as an earlier extraction and reused, so
                    // the zip is only unpacked when that folder is absent.
                    if (!Directory.Exists(d_arduino_path))
                    {
                        System.IO.Compression.ZipFile.ExtractToDirectory(dir + @"\Arduino_32_64.zip", d_arduino_path);
                        Utils.LogInfo("formDrivers/DoDriverInstallation: arduino driver extracted from zip into: " + d_arduino_path);
                    }
                    Dispatcher.Invoke(() => progressBar.Value += 1);

                    // One Process object is reused: its StartInfo is replaced before each Start,
                    // and WaitForExit makes the Arduino installer finish before the uEye installer
                    // starts.
                    Process result = new Process();

                    if (System.Environment.Is64BitOperatingSystem)
                    {
                        Utils.LogInfo("formDrivers/DoDriverInstallation: 64bit windows");
                        if (!Directory.Exists(temp_dir))
                        {
                            System.IO.Compression.ZipFile.ExtractToDirectory(dir + @"\" + UEYE_DRIVER_FILE_NAME_64, temp_dir);
                            Utils.LogInfo("formDrivers/DoDriverInstallation: uEye driver extracted from 64 bit zip into: " + temp_dir);
                        }
                        Dispatcher.Invoke(() => progressBar.Value += 1);

                        Utils.LogInfo("formDrivers/DoDriverInstallation: starting arduino driver installation...");
                        result.StartInfo = new ProcessStartInfo(d_arduino_path + @"\dpinst-amd64.exe");
                        result.Start();
                        result.WaitForExit();
                        Utils.LogInfo("formDrivers/DoDriverInstallation: arduino instalation completed");

                        Utils.LogInfo("formDrivers/DoDriverInstallation: starting ueye driver installation...");
                        result.StartInfo = new ProcessStartInfo(temp_dir + @"\uEyeBatchInstall.exe", "/usb");
                        result.Start();
                        result.WaitForExit();
                        Utils.LogInfo("formDrivers/DoDriverInstallation: ueye instalation completed");
                        Dispatcher.Invoke(() => progressBar.Value += 1);
                    }
                    else
                    {
                        Utils.LogInfo("formDrivers/DoDriverInstallation: 32bit windows");
                        if (!Directory.Exists(string.Format(temp_dir, 32)))
                        {
                            System.IO.Compression.ZipFile.ExtractToDirectory(dir + @"\" + UEYE_DRIVER_FILE_NAME_32, temp_dir);
                            Utils.LogInfo("formDrivers/DoDriverInstallation: uEye driver extracted from 32 bit zip into: " + temp_dir);
                        }
                        Dispatcher.Invoke(() => progressBar.Value += 1);
                        
                        Utils.LogInfo("formDrivers/DoDriverInstallation: starting arduino driver installation...");
                        result.StartInfo = new ProcessStartInfo(d_arduino_path + @"\dpinst-x86.exe");
                        result.Start();
                        result.WaitForExit();
                        Utils.LogInfo("formDrivers/DoDriverInstallation: arduino instalation completed");

                        Utils.LogInfo("formDrivers/DoDriverInstallation: starting ueye driver installation...");
                        result.StartInfo = new ProcessStartInfo(temp_dir + @"\uEyeBatchInstall.exe", "/usb");
                        result.Start();
                        result.WaitForExit();
                        Utils.LogInfo("formDrivers/DoDriverInstallation: ueye instalation completed");
                        Dispatcher.Invoke(() => progressBar.Value += 1);
                    }
                }
                else
                {
                    // A missing Drivers folder is only reported to the user and logged; the method
                    // still returns true because no exception is thrown on this path.
                    System.Windows.Forms.MessageBox.Show("Drivers Not Found at " + dir + "\n\r you should reinstall the software or contact support");
                    Utils.LogInfo("formDrivers/DoDriverInstallation: *** ERROR! *** driver directory " + dir + " not exists");
                }
            }
            catch (Exception ex)
            {
                // Any exception during extraction, or while starting or waiting on an installer,
                // is logged and turns the result into false.
                Utils.LogInfo("formDrivers/DoDriverInstallation: *** EXCEPTION! *** failed to install drivers | Exception details: " + ex?.ToString());
                return false;
            }
            return true;
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The installation runs off the UI thread, so the window stays responsive and the
            // bar repaints. The result is stored in the settings before WriteUserSettings is called.
            Globals.settings.driverInstall = await Task.Run(() => DoDriverInstallation());

            // This line runs after the await, back on the UI thread, so the saved settings already
            // include the driverInstall result.
            Utils.WriteUserSettings();

            ViewModels.LoadingStartupViewModel.drivers = "false";

            ShowRestrtMsg();
        }

        internal void ShowRestrtMsg()
        {
            // The dialog offers only an OK button; ask.Value, read after ShowDialog returns,
            // decides whether the computer is restarted.
            Confirm ask = new Confirm(ConfirmMessageType.OkButton);
            ask.Header = "Attention";
            ask.TopMessage = "You must restart your computer to apply changes";
            ask.Topmost = true;
            ask.Owner = this;
            ask.ShowDialog();
            // Settings are written again after the dialog closes, before any restart begins.
            Utils.WriteUserSettings();
            if (ask.Value)
            {
                // The reboot is scheduled five seconds out, and the application is shut down
                // within that delay; Close still runs afterwards in both cases.
                Restart();
                Application.Current.Shutdown();
            }
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the hyperlink navigating further after the address
            // is opened.
            e.Handled = true;
        }
    }
}
