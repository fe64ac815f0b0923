/*
 * Provides the static helpers the scanning application shares: logging and memory diagnostics,
 * connectivity and FTP checks, settings and installation-folder handling, dialogs, file and image
 * utilities, ffmpeg video encoding, moving scan folders between local disk and the configured
 * storage targets, building pair scans and exporting scan lists to CSV or Excel. Most methods read
 * or write the shared Globals state, above all Globals.settings and Globals.sysChecks, so settings
 * must be loaded (ReadUserSettings) before the checks, uploads and exports run. Scan data lives
 * under Globals.local_path in data/scans/<ScanID>/cam1. The video path is: download the images,
 * merge them side by side for pairs, encode them with ffmpeg, upload the result to each selected
 * target, then update the scan record in the database.
 */
using Amazon;
using Amazon.Runtime;
using HtmlAgilityPack;
using log4net;
using log4net.Util;
using Microsoft.Win32;
using Newtonsoft.Json;
using Simplexcel;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;
using WinSCP;
using BitmapSource = System.Windows.Media.Imaging.BitmapSource;
using Cursors = System.Windows.Input.Cursors;
using Font = System.Drawing.Font;
using Image = System.Drawing.Image;
using Point = System.Windows.Point;
using Timer = System.Timers.Timer;

namespace CyreRel
{
    public static  class Utils
    {
      
        /// <summary>
        /// Logger named after the declaring type (Utils); every LogInfo call also goes to the
        /// console.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// DES key shared by ReadUserSettings and WriteSettingsFile; a settings file can only be
        /// read back with the same key and iv pair it was written with.
        /// </summary>
        private static byte[] key = { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
        /// <summary>
        /// DES initialization vector used together with key for both encrypting and decrypting the
        /// settings file; it is 8 bytes, the DES block size.
        /// </summary>
        private static byte[] iv = { 1, 2, 3, 4, 5, 6, 7, 8 };
        /// <summary>
        /// Lock object shared by both CheckFtp overloads, so only one upload-and-delete probe of
        /// the FTP server runs at a time.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Divisor of 1,048,576 (2^20) bytes per megabyte, used by InMegabytes.
        /// </summary>
        static double BytesToMegabytes = 1.048576E+06;
        /// <summary>
        /// Converts a byte count to megabytes with six zero-padded integer digits; for example
        /// 5,242,880 bytes gives "000005.00 MB". The long is divided by a double, so the division
        /// is not truncated.
        /// </summary>
        static readonly Func<long, string> InMegabytes = val => $"{((val / BytesToMegabytes)):000000.00} MB";

        /// <summary>
        /// Call counter for LimitedSystemDiagnostics; it cycles from 0 to 30 and back, and is not
        /// guarded by a lock.
        /// </summary>
        static int numOfReports = 0;
        [XmlArrayItem]
        public static userItem UserItem;
        [XmlArray]
        static List<userItem> users;

        public class userItem
        {
            //email,first,last,company,phone,termsofuse
            [XmlElement]
            string Email { get; set; }
            [XmlElement]
            string Firstname { get; set; }
            [XmlElement]
            string Lasttname { get; set; }
            [XmlElement]
            string CompanyName { get; set; }
            [XmlElement]
            string Phone { get; set; }
            [XmlElement]
            bool AgreeTermsOfUse { get; set; }

        }

        /// <summary>
        /// Stores the log file name in log4net's global context and then reloads the XML
        /// configuration, so any appender configured to read the LogFileName property picks up the
        /// new value; the property must be set before Configure for that to happen.
        /// </summary>
        public static void setLogLocation(string filename)
        {
            GlobalContext.Properties["LogFileName"] = filename;
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Builds one line as "day-month-year | time | thread id padded to five digits | text",
        /// e.g. thread 12 becomes "00012", then writes it to the console and to log4net at Info
        /// level.
        /// </summary>
        public static void LogInfo(string msg)
        {
            var message = string.Format("{0:dd-MM-yyyy | HH:mm:ss} | {1} |  {2}", DateTime.Now, Thread.CurrentThread.ManagedThreadId.ToString().PadLeft(5, '0'), msg);
            Console.WriteLine(message);
            Log.Info(message);
            
        }

        /// <summary>
        /// Wraps the message as "source: ***type*** text" and passes it to the single-argument
        /// LogInfo, so it gets the same timestamp and thread prefix.
        /// </summary>
        public static void LogInfo(string source, string msgType, string msg)
        {
            LogInfo(string.Format("{0}: ***{1}*** {2}",source, msgType, msg));
          
        }

      /// <summary>
      /// Returns the current local time as day_month_two-digit-year_hour_minute_second; it has no
      /// colons or slashes, so it can go into a file name.
      /// </summary>
      public static String GetFormatedDate()
        {
            return DateTime.Now.ToString("dd_MM_yy_HH_mm_ss");
        }
 
        public static Boolean IsValidEmail(String email)
        {
            Regex regex = new Regex("^[a-zA-Z0-9][\\w\\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\\w\\.-]*[a-zA-Z0-9]\\.[a-zA-Z][a-zA-Z\\.]*[a-zA-Z]$");
            return email.Length > 0 && regex.IsMatch(email);
        }

        /// <summary>
        /// Tests reachability by opening a stream to a fixed web address, through the given proxy
        /// when enableProxy is set. It records the outcome in Globals.sysChecks.HasServerAccess
        /// and, on failure, also sets Globals.settings.NoInternet, which CheckNetwork later reads.
        /// </summary>
        public static bool CheckInternet(Boolean enableProxy, String proxyIP, int httpPort, int httpsPort, String username, String password, String domain)
        {
            try
            {
                // In show mode no request is sent: the check reports success and marks server
                // access as available.
                if(Globals.settings != null)
                {
                    if (Globals.settings.showMode)
                    {
                        LogInfo("Utils/CheckInternet: show mode - internet connection available");
                        Globals.sysChecks.HasServerAccess = true;
                        return true;
                    }
                }

                using (WebClient client = new WebClient())
                {
                    // Sends a fixed browser-like user agent with the probe request.
                    client.Headers.Add(HttpRequestHeader.UserAgent, "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)");

                    String url = "https://aws.amazon.com/";

                    if (enableProxy)
                    {
                        // The proxy is built from the IP and httpPort; the probe address is
                        // changed to plain http below, so the request goes over the HTTP proxy
                        // port.
                        WebProxy proxy = new WebProxy(proxyIP, httpPort);
                        proxy.BypassProxyOnLocal = false;
                        client.Proxy = proxy;

                        url = "http://aws.amazon.com/";

                        // A null domain gives a two-part credential (user, password); otherwise
                        // the domain is added as a third part.
                        if (domain == null)
                        {
                            client.Proxy.Credentials = new NetworkCredential(username, password);
                        }

                        else
                        {
                            client.Proxy.Credentials = new NetworkCredential(username, password, domain);
                        }

                        // The log line records the proxy user, domain, IP and port, but not the
                        // password.
                        LogInfo("Utils/CheckInternet: Proxy added, username: " + username + " , domain: " + domain + " , proxyIP: " + proxyIP + " , httpPort: " + httpPort.ToString());

                    }
                    if (Globals.settings.showMode)
                    {
                        url = "http://showroom.example";
                    }
                    // A successful OpenRead is the whole test; the response stream is disposed
                    // right away without being read.
                    using (client.OpenRead(url))
                    {

                        if (enableProxy)
                        {
                            LogInfo("Utils/CheckInternet:Proxy: internet connection available with proxy");
                        }

                        else
                        {
                            LogInfo("Utils/CheckInternet: internet connection available");
                        }

                        Globals.sysChecks.HasServerAccess = true;
                        return true;
                    }
                }
            }

            catch (Exception ex)
            {
                // Any failure (DNS, proxy authentication, timeout, HTTP error) lands here and is
                // treated as no internet.
                LogInfo("Utils/CheckInternet: *** EXCEPTION! *** internet connection error. Exception details: " + ex?.ToString());
                Globals.settings.NoInternet = true;
                Globals.sysChecks.HasServerAccess = false;
                return false;
            }
        }

        /// <summary>
        /// Runs AppMemoryUseDiagnostics only when the counter is 0. Trace: call 1 logs and sets 1,
        /// calls 2–30 raise it to 30, call 31 resets it to 0 and call 32 logs again, so memory is
        /// logged on the first call and then once every 31 calls.
        /// </summary>
        public static void LimitedSystemDiagnostics()
        {
            //only print every 30 times diagnostics are attempted
            if (numOfReports == 0)
            {
                AppMemoryUseDiagnostics();
                numOfReports++;
            }
            else if (numOfReports == 30)
            {
                numOfReports = 0;
            }
            else
            {
                numOfReports++;
            }
        }
        /// <summary>
        /// Logs the process working set, the physical memory currently mapped to this process, in
        /// megabytes; any failure is logged and swallowed.
        /// </summary>
        public static void AppMemoryUseDiagnostics()
        {
            try
            {

                long Size = Process.GetCurrentProcess().WorkingSet64;

                LogInfo("Utils/AppMemoryUseDiagnostics", "System Diagnostics", "App Memory Usage:              " + InMegabytes(Size));
            }
            catch (Exception ex)
            {
                LogInfo("Utils/SystemDiagnostics", "Exception", "ops |=>" + ex?.Message);
            }
        }


        /// <summary>
        /// Logs app memory, then total and available physical memory, then private bytes and
        /// managed heap size. Each group sits in its own try block, so one failing counter does not
        /// stop the rest.
        /// </summary>
        public static void FullSystemDiagnostics()
        {

            AppMemoryUseDiagnostics();

            try
            {

                // ComputerInfo from the Visual Basic runtime supplies total and available physical
                // memory; its ulong values are cast to Int64 for InMegabytes.
                Microsoft.VisualBasic.Devices.ComputerInfo myComputer = new Microsoft.VisualBasic.Devices.ComputerInfo();

                Int64 TotalPhysicalMemory = (Int64)myComputer.TotalPhysicalMemory;
                Int64 TotalAvailablePhysicalMemory = (Int64)myComputer.AvailablePhysicalMemory;

                LogInfo("Utils/SystemDiagnostics", "System Diagnostics", "Windows Total Memory:                " + InMegabytes(TotalPhysicalMemory));
                LogInfo("Utils/SystemDiagnostics", "System Diagnostics", "Windows Available Memory:            " + InMegabytes(TotalAvailablePhysicalMemory));
            }
            catch (Exception ex)
            {
                LogInfo("Utils/SystemDiagnostics", "Exception", "ops |=>" + ex?.Message);
            }


            try
            {

                LogInfo("Utils/SystemDiagnostics", "System Diagnostics", "Memory Allocated for the process:    " + InMegabytes(Process.GetCurrentProcess().PrivateMemorySize64));

                // GetTotalMemory(true) forces a garbage collection before measuring, so this
                // figure excludes collectable garbage but makes the call slower.
                LogInfo("Utils/SystemDiagnostics", "System Diagnostics", "Memory Allocated in managed memory:  " + InMegabytes(GC.GetTotalMemory(true)));
            }
            catch (Exception ex)
            {
                LogInfo("Utils/SystemDiagnostics", "Exception", "ops |=>" + ex?.Message);
            }


        }

        /// <summary>
        /// Same probe as CheckInternet without a proxy and with the https address. Unlike the proxy
        /// version, its failure path does not set Globals.settings.NoInternet.
        /// </summary>
        public static bool CheckInternetWithoutProxy()
        {
            try
            {
                if (Globals.settings != null)
                {
                    if (Globals.settings.showMode)
                    {
                        LogInfo("Utils/CheckInternet: show mode - internet connection available");
                        Globals.sysChecks.HasServerAccess = true;
                        return true;
                    }
                }

                using (WebClient client = new WebClient())
                {
                    string url = "https://aws.amazon.com/";
                    using (client.OpenRead(url))
                    {

                        LogInfo("Utils/CheckInternet: internet connection available");
                        Globals.sysChecks.HasServerAccess = true;
                        return true;
                    }
                }
            }

            catch (Exception ex)
            {
                LogInfo("Utils/CheckInternet: *** EXCEPTION! *** internet connection error. Exception details: " + ex?.ToString());
                Globals.sysChecks.HasServerAccess = false;
                return false;
            }
        }

        /// <summary>
        /// Check internet connection 
        /// default will be Proxy or not
        /// </summary>
        /// <returns></returns>
        public static bool CheckInternet()
        {
            try
            {
                // The proxy overload is used only when ProxyEnable is set, so the domain argument
                // is always passed in that branch; otherwise the direct probe is used.
                if (Globals.settings.ProxyEnable == true)
                {
                    return CheckInternet(Globals.settings.ProxyEnable, Globals.settings.ProxyIP, Globals.settings.HTTPProxy, Globals.settings.HTTPSProxy, Globals.settings.UsernameProxy, Globals.settings.PasswordProxy, Globals.settings.ProxyEnable ? Globals.settings.ProxyDomain : null);
                }
                return CheckInternetWithoutProxy();
            }
            catch (Exception e)
            {
                // Any exception while reading the proxy settings, such as Globals.settings being
                // null, falls back to the direct probe.
                Console.WriteLine(e);
                return CheckInternetWithoutProxy();
            }
        }

        /// <summary>
        /// Check internet connection to FTP
        /// with custom parameters
        /// </summary>
        /// <param name="protocol"></param>
        /// <param name="sslFingerPrint"></param>
        /// <param name="host"></param>
        /// <param name="login"></param>
        /// <param name="password"></param>
        /// <param name="path"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public static bool CheckFtp(String protocol, String sslFingerPrint, String host, String login, String password, String path, int port)
        {
            // Uses the settings file under data as the probe payload; this overload joins the path
            // with forward slashes.
            var fileName = Globals.local_path + "/data/diacam_settings.dia";
            bool UploadStatus = false;
            bool DeleteStatus = false;

            // The lock is shared with the default CheckFtp overload, so probes against the same
            // server do not overlap.
            lock (locker)
            {
                String filename = fileName;

                FtpService ftp = new FtpService(protocol, sslFingerPrint, host, login, password, port);

                // Uploads the local file into the remote path; the remote delete is attempted only
                // after a successful upload, so a failed upload never leaves a delete call against
                // a missing file.
                UploadStatus = ftp.UploadFile(path, filename);
                DeleteStatus = false;

                if (UploadStatus)
                {
                    DeleteStatus = ftp.DeleteFile(path, filename);
                }

                // Access counts as available only when both the upload and the delete succeed; the
                // result is stored in Globals.sysChecks and also returned.
                Globals.sysChecks.HasFtpAccess = UploadStatus && DeleteStatus;

                if (Globals.sysChecks.HasFtpAccess)
                {
                    LogInfo("Utils/CheckFtp (with custom settings): ftp connection available");
                }

                else
                {
                    LogInfo("Utils/CheckFtp (with custom settings): *** ERROR! *** ftp connection not available");
                }
            }
            return UploadStatus && DeleteStatus;
        }

        /// <summary>
        /// Check internet connection to FTP
        /// with default parameters
        /// </summary>
        /// <returns></returns>
        public static bool CheckFtp()
        {
            var fileName = Globals.local_path + "\\data\\diacam_settings.dia";
            bool UploadStatus = false;
            bool DeleteStatus = false;

            lock (locker)
            {
                // We just check (write + read + delete) ftp connection by uploading the
                // settings file
                // Therefore the settings file must be the same on all ftp servers
                FtpService ftp = new FtpService();
                // Uses the FtpService built from saved settings and the configured ftp_Path as the
                // remote folder.
                UploadStatus = ftp.UploadFile(Globals.settings.ftp_Path, fileName);
                DeleteStatus = false;

                if (UploadStatus)
                {
                    DeleteStatus = ftp.DeleteFile(Globals.settings.ftp_Path, fileName);
                }

                Globals.sysChecks.HasFtpAccess = UploadStatus && DeleteStatus;

                if (Globals.sysChecks.HasFtpAccess)
                {
                    LogInfo("Utils/CheckFtp (default settings): ftp connection available");
                }

                else
                {
                    LogInfo("Utils/CheckFtp (default settings): *** ERROR! *** ftp connection not available");
                }
            }
            return UploadStatus && DeleteStatus;
        }

        /// <summary>
        /// Returns true at once when Globals.IsAdmin is set; otherwise the user counts as an admin
        /// only when Globals.settings.uuid equals one of seven fixed ids. Globals.settings must be
        /// loaded before the fallback runs.
        /// </summary>
        public static bool CheckAdmin()
        {
            if (Globals.IsAdmin) { return true; }
            int[] adminIDs = { 257, 272, 241, 243, 244, 234, 200 };
            foreach (int admin in adminIDs)
            {
                if (admin == Globals.settings.uuid)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Check internet for all upload's methods
        /// </summary>
        /// <returns></returns>
        public static bool CheckNetwork(bool newUpload = false)
        {
            
            // When the application is not working online no check is made and the method returns
            // true. Otherwise the checks depend on which storage targets are enabled, and the
            // results are also written to Globals.sysChecks.
            if (Globals.work_Online)
            {
                //check only if need to upload not to cloud by admin user
                if (Globals.settings.external_ftp && !Globals.settings.cloud_storage && !Globals.settings.local_storage && !Globals.settings.ExternalCloud)
                {
                    // Only the external FTP target is enabled here: first internet reachability is
                    // checked, then, if ftp_connectionCheck is on and an address and user name are
                    // set, an FTP upload-and-delete probe.
                    Globals.sysChecks.HasServerAccess = CheckInternet();

                    if (!Globals.sysChecks.HasServerAccess)
                    {
                        // With no internet, true is returned only for a new upload after a failed
                        // check has set NoInternet; every other caller gets false.
                        if (Globals.settings.NoInternet && newUpload)
                        {
                            return true;
                        }
                        return false;
                    }

                    //if check not nessesary, but internet is here
                    if (!Globals.settings.ftp_connectionCheck)
                    {
                        return false;
                    }

                    // An empty FTP address or user name counts as not reachable, and no probe is
                    // attempted.
                    if (Globals.settings.ftp_address == "" || Globals.settings.ftp_username == "")
                    {
                        return false;
                    }

                    // The FTP probe uses the default settings; its result replaces HasFtpAccess.
                    Globals.sysChecks.HasFtpAccess = CheckFtp();

                    if (!Globals.sysChecks.HasFtpAccess)
                    {
                        return false;
                    }
                }
                else
                {
                    // For the cloud, external cloud or local targets only internet reachability is
                    // checked, with the same NoInternet rule for new uploads.
                    if (Globals.settings.cloud_storage || Globals.settings.ExternalCloud || (Globals.settings.local_storage && Globals.work_Online))
                    {

                        Globals.sysChecks.HasServerAccess = CheckInternet();

                        if (!Globals.sysChecks.HasServerAccess)
                        {
                            if (Globals.settings.NoInternet && newUpload)
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                }
            }

            // Reached when offline, when no check applied, or when every check passed.
            return true;
        }


        /// <param name="header">Text that shows in header of window</param>
        /// <param name="message">Text that shows in matter of window</param>
        /// <param name="position">window position</param>
        /// <param name="owner">window to close when this window is closed</param>
        /// <param name="textAlign">Text aligment to window</param>
        public static void ShowMessage(string header, string message, FormStartPosition position, Form owner, ContentAlignment textAlign = ContentAlignment.MiddleCenter, int width = 380)
        {
            // Shows a modal message box centred over owner; the width is applied to both the form
            // and its inner area before Location is computed, so Bounds already reflects it.
            formError_Info dialog = new formError_Info();
            dialog.TextAlign(textAlign);
            dialog.Header = header;
            dialog.Message = message;
            dialog.MessageSize = 12;
            dialog.Owner = owner;
            dialog.TopMost = true;
            dialog.Width = width;
            dialog.InnerWidth = width;
            // Centring trace: an owner at (100,50) of size 800×600 and a 380×200 dialog give (100
            // + 400 − 190, 50 + 300 − 100) = (310, 250). owner must not be null.
            dialog.Location = new System.Drawing.Point(owner.Location.X + (owner.Bounds.Width / 2 - dialog.Bounds.Width / 2),
                owner.Location.Y + (owner.Bounds.Height / 2 - dialog.Bounds.Height / 2));
            // ShowDialog blocks until the user closes the box; Update runs only after that.
            dialog.ShowDialog();
            dialog.Update();
        }

        public static void ShowMessage(string header, string message)
        {
            // Ownerless variant: the box is centred on the screen and shown modally with the
            // default alignment and width.
            formError_Info dialog = new formError_Info();
            dialog.Header = header;
            dialog.Message = message;
            dialog.MessageSize = 12;
            dialog.TopMost = true;
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.ShowDialog();
        }

        public static void ShowMessage(string header, string message, Form owner)
        {
            // Passes the owner to the full overload with centred text and the default width of
            // 380.
            ShowMessage(header, message, FormStartPosition.CenterScreen, owner);
        }

        public static formError_Info ShowInfo(string header, string message, Form owner)
        {
            // Shows a non-modal notice with no close button and returns it; the caller is
            // responsible for closing the returned form.
            formError_Info dialog = new formError_Info();
            dialog.MessageSize = 12;
            dialog.btnClose.Visible = false;
            dialog.TextFromRight();
            dialog.Message = message;
            dialog.Header = header;
            dialog.Owner = owner;
            // Show comes before the location is set so the form's real size is known when it is
            // centred over owner; Update forces a repaint because no message loop runs until the
            // caller yields.
            dialog.Show();
            dialog.Location = new System.Drawing.Point(owner.Location.X + (owner.Bounds.Width / 2 - dialog.Bounds.Width / 2),
                       owner.Location.Y + (owner.Bounds.Height / 2 - dialog.Bounds.Height / 2));
            dialog.Update();

            return dialog;
        }
        /// <summary>
        /// Greys a button out while it is disabled and gives it back the blue style when it is
        /// enabled again.
        /// </summary>
        public static void btn_EnabledChanged(object sender, EventArgs e)
        {
            // sender must be a Button, or the cast throws. The colours are recomputed from Enabled
            // on each change event.
            Button button = (Button)sender;
            button.BackColor = button.Enabled ? System.Drawing.Color.FromArgb(0, 86, 125) : System.Drawing.Color.FromArgb(200, 200, 200);
            button.ForeColor = button.Enabled ? System.Drawing.Color.White : System.Drawing.Color.Gray;
        }

        public static string FromDictionaryToJson(Object dictionary)
        {
            // Serializes any object with Json.NET, not just dictionaries; FromJsonToDictionary
            // reads back flat string-to-string objects.
            return JsonConvert.SerializeObject(dictionary);
        }

        public static Dictionary<string,string> FromJsonToDictionary(string json)
        {
           // Expects a flat JSON object, e.g. {"a":"1"} becomes one entry a → "1"; null or empty
           // input gives null from Json.NET.
           return JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        }

        /// <summary>
        /// Makes sure the company logo named in settings is present in htmlPath by copying it from
        /// the local data folder. Only the file name of company_logo is used, and an existing copy
        /// in htmlPath is left as it is.
        /// </summary>
        public static void GetCompanyLogo(string htmlPath)
        {
            if (!String.IsNullOrEmpty(Globals.settings.company_logo))
            {
                var src_logo_path = htmlPath + "\\" + Path.GetFileName(Globals.settings.company_logo);
                if (!File.Exists(src_logo_path))
                {
                    // dest_logo_path is the copy source in the data folder and src_logo_path is
                    // the target in htmlPath; File.Copy below reads from the first and writes the
                    // second.
                    var dest_logo_path = Globals.local_path + "\\data\\" + Path.GetFileName(Globals.settings.company_logo);
                    LogInfo("Utils/GetCompanyLogo: logoFile =" + dest_logo_path + "; logoPath=" + src_logo_path);
                    try
                    {
                        // Creating htmlPath first lets the copy succeed when the folder is new; a
                        // missing source logo or any other I/O error is swallowed silently.
                        Directory.CreateDirectory(htmlPath);
                        File.Copy(dest_logo_path, src_logo_path, true);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Tests whether the file can be opened exclusively, for read-write or at least for read. A
        /// file that is missing, locked by another process or otherwise unopenable returns false.
        /// </summary>
        public static bool IsFileAccessible(string filePath)
        {
            FileStream stream = null;
            try
            {
                // FileShare.None makes the open fail with an IOException while any other handle is
                // open, which the general catch turns into false.
                stream = File.Open(filePath,
                                   FileMode.Open,
                                   FileAccess.ReadWrite,
                                   FileShare.None);
            }
            catch (UnauthorizedAccessException)
            {
                // The file is an UnauthorizedAccessException; so checks read access

                try
                {
                    // Only an access-rights failure gets a second, read-only try; if that
                    // exclusive read open works, the file still counts as accessible.
                    stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
                }
                catch (Exception)
                {
                    // the file cannot be accessed for writing and nor for reading.
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // The finally closes whichever stream was opened, including the one from the
                // read-only retry, before the method returns.
                if (stream != null)
                {
                    stream.Close();
                }
            }

            //file is accessible
            return true;
        }
        /// <summary>
        /// Check if drive with data folder  and  streamer folders are present
        /// </summary>
        /// <returns></returns>
        public static bool CheckInstallation()
        {
                // Returns true only when data, data\scans and data\camera1 all exist under
                // Globals.local_path; DoInstallation creates the same three folders.
                LogInfo("Utils/CheckInstallation: documnets path: " + Globals.local_path);

                if (!Directory.Exists(Globals.local_path + "\\data"))
                {
                    return false;
                }
                if (!Directory.Exists(Globals.local_path + "\\data\\scans"))
                {
                    return false;
                }
                if (!Directory.Exists(Globals.local_path + "\\data\\camera1"))
                {
                    return false;
                }
            
            return true;
        }

        /// <summary>
        /// Computes boot time as now minus the "System Up Time" performance counter.
        /// </summary>
        public static DateTime SystemUpTime
        {
            get
            {
                TimeSpan upTime;
                DateTime bootTime;
                using (PerformanceCounter upTimeCounter = new PerformanceCounter("System", "System Up Time"))
                {
                    // The first NextValue call primes the counter; the second gives the real
                    // uptime in seconds.
                    upTimeCounter.NextValue();
                    upTime = TimeSpan.FromSeconds(upTimeCounter.NextValue());
                    bootTime = DateTime.Now;
                    // Example: an uptime of 3,600 seconds gives a boot time one hour before
                    // DateTime.Now.
                    bootTime = bootTime.Subtract(upTime);
                }
                return bootTime;
            }
        }

        /// <summary>
        /// Cancelled by CloseApp when a RaiseError dialog with CloseApplication is dismissed; while
        /// it is null, that cancel throws and the exception is swallowed.
        /// </summary>
        public static CancellationTokenSource cancellationTokenSource { get; set; }

        /// <summary>
        /// Create data folder and some files if dont exist
        /// </summary>
        /// <returns></returns>
        public static bool DoInstallation()
        {
            try
            {

                if (Directory.Exists(Globals.local_path + "\\data"))
                {
                }
                else
                {
                    Directory.CreateDirectory(Globals.local_path + "\\data");
                }

                if (Directory.Exists(Globals.local_path + "\\data\\scans"))
                {
                }
                else
                {
                    Directory.CreateDirectory(Globals.local_path + "\\data\\scans");
                }

                if (Directory.Exists(Globals.local_path + "\\data\\camera1"))
                {
                }
                else
                {
                    Directory.CreateDirectory(Globals.local_path + "\\data\\camera1");
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                LogInfo("Utils/DoInstallation: *** EXCEPTION! *** failed to create data folder | Exception details: " + ex?.ToString());
                return false;
            }
            catch (Exception ex)
            {
                LogInfo("Utils/DoInstallation: *** EXCEPTION! *** failed to create data folder | Exception details: " + ex?.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read local XML file contains users (data/users.xml)
        /// </summary>
        /// <returns></returns>
        public static bool ReadLocalUserList()
        {
            var fileName = Globals.local_path + "\\data\\users.xml";
            var fileNameTemp = Globals.local_path + "\\data\\users_temp.xml";
            try
            {
                LogInfo("Utils/ReadLocalUserList: reading local users file");
                
                // When users.xml is absent, the casual-customer list is filled from the contacts
                // in the scans database.
                if (!File.Exists(fileName))
                {
                    CasualCustomersList.CasualCustomers = NewScansDB.GetContactsAsCasualCustomer();
                }
                LogInfo("Utils/ReadLocalUserList: Users loaded successful");
            }


            catch (Exception ex)
            {
                LogInfo("Utils/ReadLocalUserList: *** EXCEPTION! *** failed to deserialize Local users file | Exception details: " + ex?.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Write all users from internal list to file (data/users.xml)
        /// </summary>
        /// <returns></returns>
        public static bool WriteLocalUsers()
        {
            var fileName = Globals.local_path + "\\data\\users.xml";
            LogInfo("Utils/WriteLocalUsers: saving Local users file");

            try
            {
                var myList = NewScansDB.GetContactsAsCasualCustomer();
            }

            catch (Exception ex)
            {
                LogInfo("Utils/WriteLocalUsers: Unable to save local users file :" + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Read user settings from file (data/settings.dia)
        /// </summary>
        /// <returns></returns>
        public static bool ReadUserSettings()
        {
            // Loads Globals.settings, preferring the settings database and otherwise the
            // DES-encrypted BinaryFormatter file data\settings.dia. Only the branch that already
            // finds settings in the database reaches GetFeatures at the end; each file-based
            // branch returns first.
            var fileName = Globals.local_path + "\\data\\settings.dia";
            // CheckSettings returns an id: a value above -1 selects database settings, -1 selects
            // the file, and any lower value tries the database first and falls back to the file.
            int settingsID = NewScansDB.CheckSettings();
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            LogInfo("Utils/ReadUserSettings: reading settings file");
            bool OldSetttings = false;
            if (settingsID > -1)
            {
                 
                    Dictionary<string, string> dbsetting = NewScansDB.GetSetttings(settingsID);
                     // The database row is loaded through the Settings constructor, and
                     // OldSetttings skips the whole file-reading block below.
                     Globals.settings = new Settings(dbsetting, true);
                     OldSetttings = true;
                     LogInfo("Utils/WriteUserSettings: Loading settings");
                     
            }
            if (!OldSetttings)
            {
                try
                {
                    if (settingsID == -1)
                    {
                        if (File.Exists(fileName))
                        {
                            // Decrypts the file with the shared key and iv and deserializes a
                            // Settings object straight from the CryptoStream.
                            using (FileStream fs = new FileStream(fileName, FileMode.Open,
                                FileAccess.Read))
                            {
                                using (CryptoStream cs = new CryptoStream(fs,
                                    des.CreateDecryptor(key, iv),
                                    CryptoStreamMode.Read))
                                {
                                    fs.Position = 0;
                                    BinaryFormatter bf = new BinaryFormatter();
                                    Globals.settings = (Settings)bf.Deserialize(cs);

                                    var settingsDictinary = Globals.settings.ToDictionary();
                                    // After a file load, the settings are written to the database
                                    // only when they differ from its latest row; this is how
                                    // file-only settings get migrated.
                                    if (new Settings(NewScansDB.GetLastSettings(), true) != new Settings(settingsDictinary, true))
                                    {
                                        NewScansDB.SetSettings(settingsDictinary, true, false);
                                    }
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            // With no database row and no file, defaults are installed,
                            // LoadUserSettings is marked false and false is returned so the caller
                            // knows nothing was loaded.
                            Globals.settings = new Settings();
                            Globals.sysChecks.LoadUserSettings = false;
                            return false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Settings id below -1: try the database row first, and on any
                            // exception decrypt the file, sync it to the database and return true.
                            var settingsDictinary = NewScansDB.GetSetttings(settingsID);
                            Globals.settings = new Settings(settingsDictinary, true);
                            return true;
                        }
                        catch
                        {
                            using (FileStream fs = new FileStream(fileName, FileMode.Open,
                                FileAccess.Read))
                            {
                                using (CryptoStream cs = new CryptoStream(fs,
                                    des.CreateDecryptor(key, iv),
                                    CryptoStreamMode.Read))
                                {
                                    fs.Position = 0;
                                    BinaryFormatter bf = new BinaryFormatter();
                                    Globals.settings = (Settings)bf.Deserialize(cs);

                                    var settingsDictinary = Globals.settings.ToDictionary();
                                    if (new Settings(NewScansDB.GetLastSettings(), true) != new Settings(settingsDictinary, true))
                                    {
                                        NewScansDB.SetSettings(settingsDictinary, true, true);
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (CryptographicException ex)
                {
                    LogInfo("Utils/ReadUserSettings: *** EXCEPTION! *** failed to deserialize settings file | Exception details: " + ex?.ToString());
                    File.Move(fileName, Globals.local_path + "\\data\\settings_" + DateTime.Now.Ticks.ToString() + ".dia");
                    return false;
                }
            }
            // Refreshes the feature flags from the service only on the database path above.
            Globals.DiacamAPI.GetFeatures();
            LogInfo("Utils/ReadUserSettings: settings loaded successful");
            return true;
        }

        /// <summary>
        /// Write user settings to the settings database
        /// </summary>
        /// <returns></returns>
        public static bool WriteUserSettings()
        {
            // Saves the current Globals.settings as a settings row in the database; it does not
            // touch the encrypted file, and it always returns true.
            NewScansDB.SetSettings(Globals.settings.ToDictionary(), false, false);
            return true;
        }

        /// <summary>
        /// Read settings from the settings database to window forms
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static Settings ReadSettingsFile(string fileName)
        {
            // Ignores fileName and builds the settings from the latest database row.
            Settings mSettings = new Settings(NewScansDB.GetLastSettings(), true);
            LogInfo("Utils/ReadSettingsFile: reading settings file");

            return mSettings;

        }

        /// <summary>
        /// Write settings from form to file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static bool WriteSettingsFile(string fileName, Settings settings)
        {
            LogInfo("Utils/WriteSettingsFile: saving settings file");

            // Writes settings in the format ReadUserSettings expects: a BinaryFormatter graph
            // inside a DES CryptoStream using the shared key and iv.
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            // FileMode.Create replaces any existing file. Exceptions propagate to the caller, so
            // true is returned only after a complete write.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (CryptoStream cs = new CryptoStream(fs, des.CreateEncryptor(key, iv),
                    CryptoStreamMode.Write))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(cs, settings);
                }
            }

            LogInfo("Utils/WriteSettingsFile: settings saved successful");
            return true;
        }

        /// <summary>
        /// Create file (data/diacam_settings.dia)
        /// check file exist
        /// </summary>
        /// <returns></returns>
        public static bool CreateActivationFile()
        {
            var fileName = Globals.local_path + "\\data\\diacam_settings.dia";
            try
            {
                // An existing file has its attributes reset to Normal, clearing flags such as
                // read-only; a missing one is created empty. Only IOException is caught and gives
                // false.
                if (File.Exists(fileName))
                    File.SetAttributes(fileName, FileAttributes.Normal);
                else
                    File.Create(fileName);
            }
            catch (IOException ex)
            {
                LogInfo("Utils/CreateActivationFile: *** EXCEPTION! *** activation file update failed | Exception details: " + ex?.ToString());
                return false;
            }

            LogInfo("Utils/CreateActivationFile: activation file updated successfully");
            return true;
        }

        /// <summary>
        /// Check file (data/diacam_settings.dia) exist
        /// </summary>
        /// <returns></returns>
        public static bool CheckActivation()
        {
            var fileName = Globals.local_path + "\\data\\diacam_settings.dia";

            if (File.Exists(fileName))
            {
                LogInfo("Utils/CheckActivation: activation file readed successfully");
                return true;
            }

            LogInfo("Utils/CheckActivation: *** ERROR! *** activation file not exists");
            return false;
        }

        /// <summary>
        /// Recreates the directory tree of sourcePath under destinationPath and copies every file,
        /// overwriting files of the same name. Target paths come from replacing the sourcePath text
        /// inside each full path.
        /// </summary>
        public static void CopyDirectory(String sourcePath, String destinationPath)
        {
            foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
                if (!Directory.Exists(dirPath.Replace(sourcePath, destinationPath)))
                    Directory.CreateDirectory(dirPath.Replace(sourcePath, destinationPath));

            //Copy all the files & Replaces any files with the same name
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            // The destination root is created before the file loop so files at the top level have
            // somewhere to go even when sourcePath has no subfolders.
            foreach (string newPath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
            {
                File.Copy(newPath, newPath.Replace(sourcePath, destinationPath), true);
            }
        }

        /// <summary>
        /// Wraps the bitmap's locked pixel buffer in a WPF BitmapSource. The format is always given
        /// as Bgr24, so the bitmap must hold 24-bit BGR pixels for the image to read correctly; the
        /// source is built while the bits are still locked.
        /// </summary>
        public static BitmapSource loadBitmap(Bitmap bitmap)
        {
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(
            new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
            System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);

            System.Windows.Media.Imaging.BitmapSource source =
                System.Windows.Media.Imaging.BitmapSource.Create(
                data.Width, data.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution,
                System.Windows.Media.PixelFormats.Bgr24, null, data.Scan0, data.Stride * data.Height, data.Stride);

            bitmap.UnlockBits(data);

            return source;
        }

        public static System.Drawing.Image ResizeBitmap(Bitmap originalImage, System.Drawing.Size size)
        {
            Bitmap resized = null;
            try
            {
                // Scales the image to the requested size with the Bitmap(Image, Size) constructor;
                // on any exception the error is logged and null is returned.
                resized = new Bitmap(originalImage, size);
                if (resized == null)
                    throw new Exception("resized is null");
            }
            catch (Exception ex)
            {
                LogInfo("ImageProcessor/ResizeBitmap", "Exception", String.Format("resize error \n|=> {0}", ex));
            }
            return resized;
        }
        /// <summary>
        /// Deletes the folder and everything in it. A DirectoryNotFoundException is logged only if
        /// the folder exists again when it is caught, so a folder that is already gone is skipped
        /// quietly.
        /// </summary>
        public static void DeleteFilesAndFoldersRecursively(string folder)
        {
            try
            {
                Directory.Delete(folder, true);
                LogInfo("Utils/DeleteFilesAndFoldersRecursively: DELETED folder= " + folder);
            }
            catch (DirectoryNotFoundException ex)
            {
                if (Directory.Exists(folder))
                {
                    LogInfo("Utils/DeleteFilesAndFoldersRecursively", "Exception", " NOT DELETED folder= " + folder + "\n| Exception details: " + ex?.ToString());
                }
            }
            catch (Exception ex)
            {
                LogInfo("Utils/DeleteFilesAndFoldersRecursively", "Exception", " Failed to delete scan directory " + folder + "\nException details: " + ex?.ToString());
            }
        }

        /// <summary>
        /// Lists every public property of the exception's runtime type as "Name = value", one per
        /// line; null values print as empty. ErrorHandler uses it to record details that ToString
        /// leaves out.
        /// </summary>
        private static string GetExceptionDetails(this Exception exception)
        {
            var properties = exception.GetType()
                                    .GetProperties();
            var fields = properties
                            .Select(property => new
                            {
                                Name = property.Name,
                                Value = property.GetValue(exception, null)
                            })
                            .Select(x => String.Format(
                                "{0} = {1}",
                                x.Name,
                                x.Value != null ? x.Value.ToString() : String.Empty
                            ));
            return String.Join("\n", fields);
        }

        /// <summary>
        /// Logs the message and exception between separator lines, shuts down the capture hardware
        /// if the device is on, and, when showErrorMsg is true, backs up the log file through
        /// AwsService. emailError only adds log lines.
        /// </summary>
        public static void ErrorHandler(string msg, Exception ex, bool showErrorMsg = true, bool emailError = false)
        {
            LogInfo("#################################################################################################################");
            if (!String.IsNullOrEmpty(msg))
            {
                LogInfo("Utils/ErrorHandler: *** FATAL EXCEPTION! ***  message Sent back is:" + msg);
            }
            if (ex != null)
            {
                var innerException = "";
                if (ex.InnerException != null)
                {
                    innerException = ex.InnerException.Message;
                }

                // Includes only the first InnerException's message; deeper inner exceptions still
                // appear in ex.ToString().
                LogInfo("Utils/ErrorHandler: *** FATAL EXCEPTION! ***  innerException=" + innerException + " | Exception details: " + ex?.ToString());
                LogInfo("Utils/ErrorHandler: Details=> " + GetExceptionDetails(ex));
                if (emailError)
                {
                    LogInfo("Utils/ErrorHandler", "FATAL", "There was a problem to send the email");
                    LogInfo("Utils/ErrorHandler", "FATAL", ex.Message);
                }
                LogInfo("#################################################################################################################");
            }

            AwsService amazon = new AwsService();

            // The hardware is released in order: reset the scan state, stop live view, close the
            // camera session, dispose the API handler, then disconnect and drop the serial port so
            // a later start opens it afresh.
            if (Arduino.isDeviceOn)
            {
                Globals.MainModel.scanCanonModel.scanState = ScanState.Init;

                if(Globals.MainCamera?.IsLiveViewOn == true)
                    Globals.MainCamera.StopLiveView();
                if(Globals.MainCamera?.SessionOpen == true)
                    Globals.MainCamera.CloseSession();

                Globals.APIHandler?.Dispose();

                Arduino.DisconnectClosingSerial();

                Arduino.isDeviceOn = false;
                Arduino.serial1?.Close();
                Arduino.serial1 = null;
            }

            //Upload the log file to s3 so we could view it by visiting the link
            if (showErrorMsg)
            {
                // The log is uploaded as part of error reporting, so it happens only when
                // showErrorMsg is true.
                amazon.Backup(Globals.local_path + "\\data\\DiacamLog.log");
            }
        }

        /// <summary>
        /// Shows a modal error box and hands the form back through frmError; the close action
        /// decides whether OK only closes the dialog or also cancels the application-wide token
        /// source.
        /// </summary>
        public static void RaiseError(string header, string message, out formError_Info frmError, CloseActionEnum action = CloseActionEnum.CloseDialog)
        {
            frmError = new formError_Info();
            frmError.Message = message;
            frmError.Header = header;
            frmError.StartPosition = FormStartPosition.CenterParent;
            frmError.MessageSize = 12;
            frmError.TopMost = true;
            frmError.TextFromRight();
            frmError.Update();
            frmError.btnClose.Text = "OK";

            if (action == CloseActionEnum.CloseApplication)
            {
                // CloseApp is attached in addition to the button's own handling; it cancels
                // cancellationTokenSource rather than exiting directly.
                frmError.btnClose.Click += CloseApp;
            }

            if (action == CloseActionEnum.CloseDialog)
            {
                frmError.CloseOnClick = true;
            }

            // ShowDialog blocks until the user dismisses the box, so frmError is already closed
            // when the method returns.
            frmError.ShowDialog();

        }

        static void CloseApp(object sender, EventArgs e)
        {
            try
            {
                // Any exception, including a null token source, is swallowed so the close button
                // never throws.
                cancellationTokenSource.Cancel();
            }
            catch { }
        }
        /// <summary>
        /// Adds an allow rule granting the Everyone group (WorldSid) full control of the folder.
        /// Exceptions from reading or writing the ACL propagate; otherwise the method returns true.
        /// </summary>
        public static bool GrantAccess(string fullPath)
        {
            DirectoryInfo dInfo = new DirectoryInfo(fullPath);
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            // ContainerInherit with ObjectInherit passes the rule to subfolders and files;
            // NoPropagateInherit limits that to the folder's direct children.
            dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
            dInfo.SetAccessControl(dSecurity);
            return true;
        }

        /// <summary>
        /// Sums file lengths in p and, by recursion, in each subfolder. A folder that cannot be
        /// listed makes the whole call throw.
        /// </summary>
        public static long GetDirectorySize(string p)
        {
            
            string[] files = Directory.GetFiles(p, "*.*");

            string[] dirs = Directory.GetDirectories(p, "*.*");

            long size = 0;

            foreach (string name in files)
            {
                FileInfo info = new FileInfo(name);
                size += info.Length;
            }

            foreach (string dir in dirs)
            {
                size += GetDirectorySize(dir);
            }
            return size;
        }

        /// <summary>
        /// Trims the text, then keeps ASCII letters, digits and hyphens and turns every other
        /// character into an underscore. Example: " Ring #12 A " becomes "Ring__12_A". Used to
        /// build FTP folder names from scan names.
        /// </summary>
        public static string FixSpecialChars(string p)
        {
            p = p.Trim();
            StringBuilder sb = new StringBuilder();
            foreach (char c in p)
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'&& c != ' ') || (c == '-'))
                    sb.Append(c);
                else
                    sb.Append('_');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Cleans only the part before the last dot and keeps the extension: "my file.v2.jpg"
        /// becomes "my_file_v2.jpg". A name with no dot makes Substring throw.
        /// </summary>
        public static String WebSafeFileName(String fileName)
        {
            String onlyName = fileName.Substring(0, fileName.LastIndexOf('.'));
            String ext = fileName.Substring(fileName.LastIndexOf('.'));

            return FixSpecialChars(onlyName) + ext;
        }

        /// <summary>
        /// HTML-encodes the text first, so the tags added afterwards are not escaped.
        /// </summary>
        public static String TextToHtml(String text)
        {
            text = HttpUtility.HtmlEncode(text);

            // \r\n and lone \n are first normalized to \r, so each line break of any style becomes
            // exactly one <br>.
            text = text.Replace("\r\n", "\r");

            text = text.Replace("\n", "\r");

            text = text.Replace("\r", "<br>");

            // Each pair of spaces becomes a space plus &nbsp;, so runs of spaces survive HTML
            // whitespace collapsing: four spaces become two of those pairs.
            text = text.Replace("  ", " &nbsp;");

            return text;
        }

        /// <summary>
        /// Count active upload methods
        /// </summary>
        /// <returns></returns>
        public static int countCloudStorage()
        {
            // Counts the enabled storage targets, from 0 to 4; the exporters write "No link" when
            // it is 0.
            int active = 0;
            if (Globals.settings.cloud_storage)
            {
                ++active;
            }
            if (Globals.settings.ExternalCloud)
            {
                ++active;
            }
            if (Globals.settings.external_ftp)
            {
                ++active;
            }
            if (Globals.settings.local_storage)
            {
                ++active;
            }
            return active;
        }

        /// <summary>
        /// Loads the page and looks at its meta tags; the first og:image content is preferred, the
        /// first twitter:image is the fallback, and an empty string is returned when neither exists
        /// or loading fails.
        /// </summary>
        public static string GetImageMetaDataFromUrl(string url)
        {
            string ImageUrl = null;
            string ImageUrl2 = "";
            try
            {
                var web = new HtmlWeb();
                var doc = web.Load(url);
                if (doc != null)
                {
                    var metaTags = doc.DocumentNode.SelectNodes("//meta");

                    if (metaTags != null)
                    {
                        int count = 0;
                        foreach (var tag in metaTags)
                        {
                            var tagName = tag.Attributes["name"];
                            var tagContent = tag.Attributes["content"];
                            var tagProp = tag.Attributes["property"];

                            // A tag with both name and content is only checked for twitter:image;
                            // its property attribute is looked at only when name is missing.
                            if (tagName != null && tagContent != null)
                            {
                                if (tagName.Value.ToLower() == "twitter:image")
                                {
                                    ImageUrl = string.IsNullOrEmpty(ImageUrl) ? tagContent.Value : ImageUrl;
                                    count++;
                                }
                            }
                            else if (tagProp != null && tagContent != null)
                            {
                                if (tagProp.Value.ToLower() == "og:image")
                                {
                                    ImageUrl2 = string.IsNullOrEmpty(ImageUrl2) ? tagContent.Value : ImageUrl2;
                                    count++;
                                }
                            }
                        }
                    }

                    // Example: a page with only twitter:image returns that value; a page with both
                    // returns the og:image value from the final return.
                    if (string.IsNullOrEmpty(ImageUrl2) && ImageUrl != null)
                    {
                        return (ImageUrl);
                    }
                }
            }
            catch (Exception ex)
            {
                LogInfo("Utils/GetImageMetaDataFromUrl: URL is not valid");
                Console.WriteLine(ex);
            }

            return ImageUrl2;
        }
        /// <summary>
        /// Uploads the scan's video.mp4 to the first selected target only, in the order AWS,
        /// external AWS, FTP, and deletes the local scan folder after a successful upload.
        /// Local-only or unselected scans return true without changes.
        /// </summary>
        public static bool UploadVideoFile(NewScan NS)
        {
            var LocalScanFolder = System.IO.Path.GetFullPath(Globals.local_path + "/data/scans/" + NS.ScanID.ToString());

            //AmazonUpload first if selected
            if (NS.savedAWS)
            {
                AwsService amazon = new AwsService();
                bool isUploadToAWS = amazon.uploadFile(NS.AwsFolder, LocalScanFolder + "/video.mp4");
                if (!isUploadToAWS)
                {
                    LogInfo("Utils/UploadScanFolder: *** ERROR! *** failed to upload video to AWS");
                    return false;
                }
                else
                {
                    DeleteFilesAndFoldersRecursively(LocalScanFolder);


                    LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                }
            }
            else if (NS.SavedExternalAws)
            {
                ExternalAwsService amazon = new ExternalAwsService();
                bool isUploadToAWS = amazon.uploadFile(NS.AwsFolder, LocalScanFolder + "/video.mp4");
                if (!isUploadToAWS)
                {
                    LogInfo("Utils/UploadScanFolder: *** ERROR! *** failed to upload video to AWS");
                    return false;
                }
                else
                {
                    DeleteFilesAndFoldersRecursively(LocalScanFolder);
                    LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                }
            }
            //on ftp if selected
            else if (NS.savedFTP)
            {
                FtpService ftp = new FtpService();
                // The remote FTP folder is ftp_Path without its leading slash, then "/", then the
                // scan name cleaned by FixSpecialChars.
                if (!ftp.UploadFile(Globals.settings.ftp_Path.TrimStart('/') + "/" + FixSpecialChars(NS.Name), LocalScanFolder + "/video.mp4"))
                {
                    LogInfo("CreateVideoForm/createVideoFtp: *** ERROR! *** failed to upload video to FTP");
                    return false;
                }
                else
                {
                    DeleteFilesAndFoldersRecursively(LocalScanFolder);
                    LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                }
            }
            //leave on local folders if selected
            else if (NS.savedLocal)
            {
                return true;
            }
            return true;
        }
        /// <summary>
        /// Unlike the synchronous version, this sends the video to every selected target in turn
        /// and stops at the first failure. The local scan folder is removed only by the last
        /// selected target, so earlier uploads still find the file.
        /// </summary>
        public static async Task<bool> UploadVideoFileAsync(NewScan NS)
        {
            return await Task.Run(() =>
            {
                var LocalScanFolder = Globals.local_path + "/data/scans/" + NS.ScanID.ToString();
                
                //AmazonUpload first if selected
                if (NS.savedAWS)
                {
                    AwsService amazon = new AwsService();
                    bool isUploadToAWS = amazon.uploadFile(NS.AwsFolder, LocalScanFolder + "/video.mp4");
                    if (!isUploadToAWS)
                    {
                        LogInfo("Utils/UploadScanFolder: *** ERROR! *** failed to upload video to AWS");
                        return false;
                    }
                    else
                    {

                    // After the AWS upload, the folder is deleted only when no external AWS, FTP
                    // or local step follows.
                    if (!NS.SavedExternalAws && !NS.savedFTP && !NS.savedLocal)
                    {
                        DeleteFilesAndFoldersRecursively(LocalScanFolder);
                        LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                    }
                    }
                }
            if (NS.SavedExternalAws)
            {
                ExternalAwsService ExternalAmazon = new ExternalAwsService();
                bool isUploadToAWS = ExternalAmazon.uploadFile(NS.AwsFolder, LocalScanFolder + "/video.mp4");
                if (!isUploadToAWS)
                {
                    LogInfo("Utils/UploadScanFolder: *** ERROR! *** failed to upload video to AWS");
                    return false;
                }
                else
                {

                    // External AWS deletes the folder only when neither FTP nor local saving
                    // follows.
                    if (!NS.savedFTP && !NS.savedLocal)
                    {
                        DeleteFilesAndFoldersRecursively(LocalScanFolder);
                        LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                    }
                }
            }
            //on ftp if selected
            if (NS.savedFTP)
                {
                    FtpService ftp = new FtpService();
                    if (!ftp.UploadFile(Globals.settings.ftp_Path.TrimStart('/') + "/" + FixSpecialChars(NS.Name), LocalScanFolder + "/video.mp4"))
                    {
                        LogInfo("CreateVideoForm/createVideoFtp: *** ERROR! *** failed to upload video to FTP");
                        return false;
                    }
                    else
                    {
                        // FTP is the last remote step; the folder is kept when the local copy
                        // below still needs it.
                        if (!NS.savedLocal)
                        {
                            DeleteFilesAndFoldersRecursively(LocalScanFolder);
                            LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                        }
                    }
                }
                //leave on local folders if selected
                if (NS.savedLocal)
                {
                    try
                    {
                        // File.Copy is called without overwrite, so an existing video.mp4 in
                        // LocalSavedFolder makes it throw and the method returns false, keeping
                        // the scan folder.
                        System.IO.File.Copy(LocalScanFolder + "/video.mp4", NS.LocalSavedFolder + "/video.mp4");
                        DeleteFilesAndFoldersRecursively(LocalScanFolder);
                        LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");

                    }
                    catch
                    {
                        return false;
                    }
                }
                return true;
            });

        }

        /// <summary>
        /// Folder-upload twin of UploadVideoFile: the whole scan folder goes to the first selected
        /// target, in the same AWS, external AWS, FTP order, and is deleted afterwards.
        /// </summary>
        public static bool UploadScanFolder(NewScan NS)
        {
            var LocalScanFolder = Globals.local_path + "/data/scans/" + NS.ScanID.ToString();

            //AmazonUpload first if selected
            if (NS.savedAWS)
            {
                AwsService amazon = new AwsService();
                bool isUploadToAWS = amazon.uploadFolder(NS.AwsFolder, LocalScanFolder);
                if (!isUploadToAWS)
                {
                    LogInfo("Utils/UploadScanFolder: *** ERROR! *** failed to upload video to AWS");
                    return false;
                }
                else
                {
                    DeleteFilesAndFoldersRecursively(LocalScanFolder);


                    LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                }
            }
            else if (NS.SavedExternalAws)
            {
                ExternalAwsService amazon = new ExternalAwsService();
                bool isUploadToAWS = amazon.uploadFolder(NS.AwsFolder, LocalScanFolder);
                if (!isUploadToAWS)
                {
                    LogInfo("Utils/UploadScanFolder: *** ERROR! *** failed to upload video to AWS");
                    return false;
                }
                else
                {
                    DeleteFilesAndFoldersRecursively(LocalScanFolder);
                    LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                }
            }
            //on ftp if selected
            else if (NS.savedFTP)
            {
                FtpService ftp = new FtpService();
                // Remote FTP path is CustomFtpPath without its leading slash followed directly by
                // the cleaned scan name; no separator is added, so CustomFtpPath should end with a
                // slash.
                if (!ftp.UploadFolderContent(LocalScanFolder, NS.CustomFtpPath.TrimStart('/') + FixSpecialChars(NS.Name)))
                {
                    LogInfo("CreateVideoForm/createVideoFtp: *** ERROR! *** failed to upload video to FTP");
                    return false;
                }
                else
                {

                    DeleteFilesAndFoldersRecursively(LocalScanFolder);
                    LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                }
            }
            //leave on local folders if selected
            else if (NS.savedLocal)
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Sends the whole scan folder to every selected target in order, passing the cancellation
        /// token to the AWS uploads. Each step keeps the folder while a later step still needs it,
        /// and the first failed step returns false.
        /// </summary>
        public static async Task<bool> UploadScanFolderAsync(NewScan NS , CancellationToken cancellation)
        {
            var LocalScanFolder = System.IO.Path.GetFullPath(Globals.local_path + "/data/scans/" + NS.ScanID.ToString());
            
            //AmazonUpload first if selected
            if (NS.savedAWS)
            {
                AwsService amazon = new AwsService();
                bool isUploadToAWS = await amazon.uploadFolderAsync(NS.AwsFolder, LocalScanFolder,cancellation);
                if (!isUploadToAWS)
                {
                    LogInfo("Utils/UploadScanFolder: *** ERROR! *** failed to upload video to AWS");
                    return false;
                }
                else
                {
                    if (!NS.SavedExternalAws && !NS.savedFTP && !NS.savedLocal)
                    {
                        DeleteFilesAndFoldersRecursively(LocalScanFolder);
                        LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                    }
                }
            }

            if (NS.SavedExternalAws)
            {
                ExternalAwsService ExternalAmazon = new ExternalAwsService();
                bool isUploadToAWS = await ExternalAmazon.uploadFolderAsync(NS.AwsFolder, LocalScanFolder, cancellation);
                if (!isUploadToAWS)
                {
                    LogInfo("Utils/UploadScanFolder: *** ERROR! *** failed to upload video to AWS");
                    return false;
                }
                else
                {
                    if (!NS.savedFTP && !NS.savedLocal)
                    {
                        DeleteFilesAndFoldersRecursively(LocalScanFolder);
                        LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                    }
                }
            }

            //on ftp if selected
            if (NS.savedFTP)
            {
                FtpService ftp = new FtpService();
                if (!ftp.UploadFolderContent(LocalScanFolder, NS.CustomFtpPath.TrimStart('/') + FixSpecialChars(NS.Name)))
                {
                    LogInfo("CreateVideoForm/createVideoFtp: *** ERROR! *** failed to upload video to FTP");
                    return false;
                }
                else
                {
                    if (!NS.savedLocal)
                    {
                        DeleteFilesAndFoldersRecursively(LocalScanFolder);
                        LogInfo("Utils/UploadScanFolder: video converted and uploaded successfully");
                    }
                }
            }
            //leave on local folders if selected
            if (NS.savedLocal)
            {
                try
                {
                    // CopyFolderContent copies and then deletes the source itself, so the delete
                    // that follows finds no folder; DeleteFilesAndFoldersRecursively then logs
                    // nothing.
                    if (!CopyFolderContent(LocalScanFolder, NS.LocalSavedFolder))
                        return false;
                    DeleteFilesAndFoldersRecursively(LocalScanFolder);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Prepares an empty local scan folder and, for local scans with a certificate, copies the
        /// certificate file from LocalSavedFolder into NS.LocalScanFolder. Every path that
        /// completes returns true; a failed copy throws out of the task.
        /// </summary>
        public static async Task<bool> DownloadScanCertToScanFolderAsync(NewScan NS, CancellationToken cancellation, IProgress<AsyncResult> progress)
        {
            return await Task.Run(() =>
            {
                Utils.LogInfo("Utils/MakeVideoToScan", "Info", "Starting Downloading Cert for " + NS.Name);
                AsyncResult result = new AsyncResult();
                result.taskComplited = false;
                // A scan with an empty id gets a new Guid here, so the local folder path is
                // unique; the change is written on NS itself.
                if (NS.ScanID == Guid.Empty)
                    NS.ScanID = Guid.NewGuid();
                var LocalScanFolder = Globals.local_path + "/data/scans/" + NS.ScanID.ToString();
                // Any earlier local folder for this scan is deleted and recreated, so downloads
                // always start from an empty folder.
                if (System.IO.Directory.Exists(LocalScanFolder))
                    System.IO.Directory.Delete(LocalScanFolder, true);
                Directory.CreateDirectory(LocalScanFolder);
                if (NS.savedLocal && NS.ShowCert == true)
                {
                    File.Copy(NS.LocalSavedFolder + @"/" + NS.certFile, NS.LocalScanFolder + "/" + NS.certFile, true);
                    return true;
                }
                return true;
            });
        }
        /// <summary>
        /// Clears the local scan folder and fills its cam1 folder from the scan's saved source,
        /// chosen in the order local, AWS, external AWS, FTP. It returns true on success; progress
        /// is reported only when a download or the FTP existence check fails.
        /// </summary>
        public static async Task<bool> DownloadScanImagesToScanFolderAsync(NewScan NS, CancellationToken cancellation, IProgress<AsyncResult> progress)
        {
            return await Task.Run(() =>
            {
                Utils.LogInfo("Utils/MakeVideoToScan", "Info", "Starting Downloading Images for " + NS.Name);
                AsyncResult result = new AsyncResult();
                result.taskComplited = false;
                if (NS.ScanID == Guid.Empty)
                    NS.ScanID = Guid.NewGuid();
                var LocalScanFolder = Globals.local_path + "/data/scans/" + NS.ScanID.ToString();
                if (System.IO.Directory.Exists(LocalScanFolder))
                    System.IO.Directory.Delete(LocalScanFolder, true);
                Directory.CreateDirectory(LocalScanFolder);
                if (NS.savedLocal)
                {
                    // For local scans the cam1 folder is copied from LocalSavedFolder without
                    // touching the network.
                    Copy(NS.LocalSavedFolder + @"/cam1", NS.LocalScanCam1Folder);
                    return true;
                }
                else
                if (NS.savedAWS)
                {
                    AwsService amazon = new AwsService();
                    // An empty handler is attached to DownloadProgress; no progress is passed on
                    // for AWS downloads.
                    amazon.DownloadProgress += (UploadProcessEventArgs eventArgs) =>
                    {
                    };
                    if (!amazon.DownloadFolder(NS.AwsFolder + @"/cam1", NS.LocalScanCam1Folder))
                    {
                        Utils.LogInfo("CreateVideoForm/createVideoAws: *** ERROR! *** failed to download images from AWS");
                        result.taskComplited = false;
                        result.Result = "failed to download images from AWS";
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                if (NS.SavedExternalAws)
                {
                    ExternalAwsService ExternalAmazon = new ExternalAwsService();
                    ExternalAmazon.DownloadProgress += (UploadProcessEventArgs eventArgs) =>
                    {
                    };
                    if (!ExternalAmazon.DownloadFolder(NS.AwsFolder + @"/cam1", NS.LocalScanCam1Folder))
                    {
                        Utils.LogInfo("CreateVideoForm/createVideoAws: *** ERROR! *** failed to download images from AWS");
                        result.taskComplited = false;
                        result.Result = "failed to download images from AWS";
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                if (NS.savedFTP)
                {
                    FtpService ftp = new FtpService();
                    // The FTP handler marks result complete at status 100, but result is only
                    // reported on the failure path below.
                    ftp.DownloadProgress += (UploadProcessEventArgs eventArgs) =>
                    {
                        if (eventArgs.Status == 100)
                        {
                            result.taskComplited = true;
                        }
                    };
                    // The scan counts as present on FTP only when scanresult.html exists in its
                    // remote folder; otherwise nothing is downloaded.
                    if (!ftp.IsFileExists(NS.CustomFtpPath.TrimStart('/') + FixSpecialChars(NS.Name), "scanresult.html"))
                    {
                        Utils.LogInfo("CreateVideoForm/createVideoFtp: *** ERROR! *** scan not exists on FTP server");
                        result.taskComplited = false;
                        result.Result = "scan not exists on FTP server";
                    }
                    else if (!ftp.DownloadFolder(NS.CustomFtpPath.TrimStart('/') + FixSpecialChars(NS.Name) + "/cam1/cam1_*_*", NS.LocalScanCam1Folder + "/"))
                    {
                        Utils.LogInfo("CreateVideoForm/createVideoFtp: *** ERROR! *** failed to download images from FTP");
                        result.taskComplited = false;
                        result.Result = "failed to download images from FTP";
                    }
                    else
                    {
                        result.taskComplited = true;
                        return true;
                    }
                }
                else
                {
                    // A scan with no saved target returns false without calling progress.Report.
                    result.taskComplited = false;
                    result.Result = "failed to download images from FTP";
                    return false;
                }
                // Reached only after a failed AWS, external AWS or FTP download, so the caller
                // receives the failure text before false is returned.
                progress.Report(result);
                return false;
            });
        }

        /// <summary>
        /// Copies sourceDirectory into targetDirectory recursively through CopyAll, overwriting
        /// existing files.
        /// </summary>
        public static void Copy(string sourceDirectory, string targetDirectory)
        {
            DirectoryInfo diSource = new DirectoryInfo(sourceDirectory);
            DirectoryInfo diTarget = new DirectoryInfo(targetDirectory);

            CopyAll(diSource, diTarget);
        }

        public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            // CreateDirectory does nothing when the folder already exists, so repeated copies into
            // the same target are allowed.
            Directory.CreateDirectory(target.FullName);

            // Copy each file into the new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
                fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                // Each source subfolder is created under the target and then filled by recursion,
                // so the full tree is mirrored.
                DirectoryInfo nextTargetSubDir =
                    target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }

        /// <summary>
        /// Returns at once; deletion runs on a background task and errors are not reported to the
        /// caller. Each scan's deleted flag is set from DeleteScan and the scan is then updated in
        /// the database.
        /// </summary>
        public static void DeleteScansAsync(List<NewScan> scans, bool IsOverwriteMode = false, bool removeFromScans =false)
        {
            Task.Run(() =>
            {
                scans.ForEach(x => 
                {
                    // Pair scans are always deleted with overwrite mode off, whatever
                    // IsOverwriteMode says.
                    if (!x.PairScan)
                    { x.deleted = x.DeleteScan(IsOverwriteMode, removeFromScans); }
                    else
                    { x.deleted = x.DeleteScan(false, removeFromScans); }
                    // The database update is started as a separate task and not awaited, so the
                    // loop moves on before it finishes.
                    Task.Run(() => { return x.AddUpdateScanInDBAsync(true, null); });
                });
            });
        }
        /// <summary>
        /// Synchronous download of a scan's cam1 images into a freshly emptied local folder. It
        /// only covers AWS, external AWS and FTP, so a local-only scan returns false.
        /// </summary>
        public static bool DownloadScanImagesToScanFolder(NewScan NS)
        {
            AsyncResult result = new AsyncResult();
            if (NS.ScanID == Guid.Empty)
                NS.ScanID = Guid.NewGuid();
            var LocalScanFolder = Globals.local_path + "/data/scans/" + NS.ScanID.ToString();
            if (System.IO.Directory.Exists(LocalScanFolder))
                System.IO.Directory.Delete(LocalScanFolder, true);
            Directory.CreateDirectory(LocalScanFolder);

            if (NS.savedAWS)
            {
                AwsService amazon = new AwsService();
                amazon.DownloadProgress += (UploadProcessEventArgs eventArgs) =>
                {
                };
                if (!amazon.DownloadFolder(NS.AwsFolder + @"/cam1", NS.LocalScanCam1Folder))
                {
                    LogInfo("CreateVideoForm/createVideoAws: *** ERROR! *** failed to download images from AWS");
                    return false;
                }
            }
            else if (NS.SavedExternalAws)
            {
                ExternalAwsService ExternalAmazon = new ExternalAwsService();
                ExternalAmazon.DownloadProgress += (UploadProcessEventArgs eventArgs) =>
                {
                };
                // The external AWS prefix ends in "/cam1/" with a trailing slash, while the AWS
                // branch above uses "/cam1".
                if (!ExternalAmazon.DownloadFolder(NS.AwsFolder + @"/cam1/", NS.LocalScanCam1Folder))
                {
                    LogInfo("CreateVideoForm/createVideoAws: *** ERROR! *** failed to download images from AWS");
                    return false;
                }
            }
            else if (NS.savedFTP)
            {
                FtpService ftp = new FtpService();
                ftp.DownloadProgress += (UploadProcessEventArgs eventArgs) =>
                {
                };
                if (!ftp.IsFileExists(NS.CustomFtpPath.TrimStart('/') + FixSpecialChars(NS.Name), "scanresult.html"))
                {
                    LogInfo("CreateVideoForm/createVideoFtp: *** ERROR! *** scan not exists on FTP server");
                    return false;
                }
                else if (!ftp.DownloadFolder(NS.CustomFtpPath.TrimStart('/') + FixSpecialChars(NS.Name) + "/cam1/cam1_*_*", NS.LocalScanCam1Folder + "/"))
                {
                    LogInfo("CreateVideoForm/createVideoFtp: *** ERROR! *** failed to download images from FTP");
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs only when the ConvertToVideo feature is enabled. It downloads the images (both
        /// child scans for a pair), merges pair frames side by side, encodes video.mp4 with ffmpeg,
        /// uploads the result and saves the scan's new status. result is built but never reported
        /// through progress.
        /// </summary>
        public static async Task MakeVideoToScan(NewScan NS, CancellationToken cancellation, IProgress<AsyncResult> progress)
        {
            AsyncResult result = new AsyncResult();
            List<Task<bool>> Downloads = new List<Task<bool>>();
            var LocalScanFolder = Globals.local_path + "/data/scans/" + NS.ScanID.ToString();
            LogInfo("Utils/MakeVideoToScan", "Info", "Starting Work");

            string LocalScan1Folder = "";
            string LocalScan2Folder = "";
            NewScan scan1 = null;
            NewScan scan2 = null;
            if (Globals.DiacamAPI.GetFeatures(Features.ConvertToVideo, true))
            {
                bool DownloadsDone = true;
                if (NS.PairScan)
                {
                    LogInfo("Utils/MakeVideoToScan", "Info", "Video For Pair Scan");
                    // The lookup that finds the two child scans depends on where the pair is
                    // stored: server id for AWS or external AWS, FTP id, local id, and server id
                    // again as the fallback.
                    if (NS.savedAWS || NS.SavedExternalAws)
                    {
                        scan1 = await NewScansDB.GetScanByTorbeRioServerIDAsync(NS.pair_scan1No.ToString());
                        scan2 = await NewScansDB.GetScanByTorbeRioServerIDAsync(NS.pair_scan2No.ToString());
                    }
                    else if (NS.savedFTP)
                    {
                        scan1 = await NewScansDB.GetScanByFTPScanIDAsync(NS.pair_scan1No.ToString());
                        scan2 = await NewScansDB.GetScanByFTPScanIDAsync(NS.pair_scan2No.ToString());
                    }
                    else if (NS.savedLocal)
                    {
                        scan1 = await NewScansDB.GetScanByLocalScanIDAsync(NS.pair_scan1No.ToString());
                        scan2 = await NewScansDB.GetScanByLocalScanIDAsync(NS.pair_scan2No.ToString());
                    }
                    else
                    {
                        scan1 = await NewScansDB.GetScanByTorbeRioServerIDAsync(NS.pair_scan1No.ToString());
                        scan2 = await NewScansDB.GetScanByTorbeRioServerIDAsync(NS.pair_scan2No.ToString());
                    }
                    // Child lookups that return null would throw here; each child gets its own
                    // local folder named after its ScanID.
                    LocalScan1Folder = Globals.local_path + "/data/scans/" + scan1.ScanID.ToString();
                    LocalScan2Folder = Globals.local_path + "/data/scans/" + scan2.ScanID.ToString();
                    List<Task> task_results1 = new List<Task>();

                    Downloads = new List<Task<bool>>();
                    // These Progress objects have no handler, so whatever the downloads report is
                    // dropped.
                    IProgress<AsyncResult> DownloadProgress = new Progress<AsyncResult>();
                    IProgress<AsyncResult> DownloadProgress2 = new Progress<AsyncResult>();
                    Downloads.Add(DownloadScanImagesToScanFolderAsync(scan1, cancellation, DownloadProgress));
                    Downloads.Add(DownloadScanImagesToScanFolderAsync(scan2, cancellation, DownloadProgress2));
                }
                else
                {
                    LogInfo("Utils/MakeVideoToScan", "Info", "Video For Single Scan");
                    LogInfo("Utils/MakeVideoToScan", "Info", "Starting Downloading Images");

                    Downloads = new List<Task<bool>>();
                    IProgress<AsyncResult> DownloadProgress = new Progress<AsyncResult>();
                    Downloads.Add(DownloadScanImagesToScanFolderAsync(NS, cancellation, DownloadProgress));
                    LogInfo("Utils/MakeVideoToScan", "Info", "Finish Downloading Images");

                }
                // Both downloads run at the same time; DownloadsDone stays true only if every task
                // returned true.
                await Task.WhenAll(Downloads);
                foreach (var task in Downloads)
                {
                    DownloadsDone &= task.Result;
                }
                if (DownloadsDone)
                {

                    bool videoCreated = false;
                    bool isUploadScanFolder = false;
                    try
                    {
                        if (NS.PairScan)
                        {
                            // Merges up to frame 150 from the two children into the pair's cam1
                            // folder, then deletes the children's temporary folders, ignoring any
                            // errors.
                            await Task.WhenAll(MakePairImagesFromScansAsync(LocalScan1Folder + "/cam1", LocalScan2Folder + "/cam1", LocalScanFolder + "/cam1", 150, "Black"));
                            try
                            {
                                System.IO.Directory.Delete(scan1.LocalScanFolder, true);
                            }
                            catch { }
                            try
                            {
                                System.IO.Directory.Delete(scan2.LocalScanFolder, true);
                            }
                            catch { }
                        }
                        LogInfo("Utils/MakeVideoToScan", "Info", "Starting Convert Images To Video");
                        // The frame rate passed to ffmpeg is the scan's spinIterval.
                        videoCreated = await ConvertImagesToH264Async(LocalScanFolder + "/cam1\\", NS.spinIterval, LocalScanFolder + "\\video.mp4");
                        LogInfo("Utils/MakeVideoToScan", "Info", "Finish Convert Images To Video");
                    }
                    catch
                    {
                        // An exception during merging or encoding leaves videoCreated false; the
                        // upload below still runs and the failure is recorded afterwards.
                        LogInfo("Utils/MakeVideoToScan", " *** ERROR! ***", "failed to convert images to video");
                        result.taskComplited = false;
                        NS.RecStatus = RecordStatus.UploadComplete;
                    }

                    // Pairs upload the whole scan folder because it holds the merged frames;
                    // single scans upload only video.mp4.
                    if (NS.PairScan)
                    {
                        isUploadScanFolder = await UploadScanFolderAsync(NS, cancellation);
                    }
                    else
                    {
                        isUploadScanFolder = await UploadVideoFileAsync(NS);
                    }
                    // If either step failed the scan is saved with Video false; in both outcomes
                    // RecStatus becomes UploadComplete.
                    if (!videoCreated || !isUploadScanFolder)
                    {
                        if (!videoCreated)
                        {
                            LogInfo("Utils/MakeVideoToScan", " *** ERROR! ***", " failed to Video Creation Folder");
                        }
                        if (!isUploadScanFolder)
                        {
                            LogInfo("Utils/MakeVideoToScan", " *** ERROR! ***", " failed to Upload Folder");
                        }
                        result.taskComplited = false;
                        NS.Video = false;
                        NS.RecStatus = RecordStatus.UploadComplete;
                        NS.AddUpdateScanInDB(false, false, "Utils/MakeVideoToScan 1922");
                    }
                    else
                    {
                        LogInfo("Utils/MakeVideoToScan", "Info", "Finish Upload Folder");
                        NS.RecStatus = RecordStatus.UploadComplete;
                        result.taskComplited = true;
                        NS.IsVideoCreated = true;
                        NS.Video = true;
                        if (NS.PairScan)
                        {
                            // For pairs the preview image is cleared and regenerated from the new
                            // frames before the scan is saved.
                            NS.Image = "";
                            await Task.Run(() =>
                            {
                                NS.renewImage();
                            });
                        }
                        NS.AddUpdateScanInDB(false, false, "Utils/MakeVideoToScan 1936");
                    }
                }
                else
                {
                    // A failed download only changes the in-memory status; nothing is saved to the
                    // database on this path.
                    LogInfo("Utils/MakeVideoToScan", "Info", "can't Download Images");
                    NS.RecStatus = RecordStatus.UploadComplete;
                    result.taskComplited = false;
                }
            }
        }

        /// <summary>
        /// Reads the file and keeps the first field of each line, cut at the first ';' and then at
        /// the first ',', dropping duplicates while keeping the order. An empty file makes
        /// ToReturn[0] throw.
        /// </summary>
        public static List<string> csvToList(string path)
        {
            List<string> myList = File.ReadAllLines(path).Skip(0).ToList();
            List<string> ToReturn = new List<string>();
            myList.ForEach(x => { string tempString = ""; try { tempString = x.Split(';')[0]; tempString = tempString.Split(',')[0]; } catch { } if (!ToReturn.Contains(tempString)) { ToReturn.Add(tempString); } });

            // The first entry is treated as a header and removed unless it matches an existing
            // scan name, ignoring case. Example: lines "Name;x", "A1,5", "A1;7" give
            // ["Name","A1"], then ["A1"] when no scan is called Name.
            if (NewScansDB.GetScans(null, false, true).Where(dbScan => dbScan.Name.ToUpper() == ToReturn[0].ToUpper()).ToList().Count == 0) { ToReturn.Remove(ToReturn[0]); }

            return ToReturn;
        }

        /// <summary>
        /// Rebuilds PairFolder from scratch and writes one merged image for the normal frame and
        /// for each zoom frame from 001 to frames; frames = 150 gives 151 merges. Only an exception
        /// makes it return false.
        /// </summary>
        public static async Task<bool> MakePairImagesFromScansAsync(string Scan1_Images, string Scan2_Images, string PairFolder,int frames = 150,string BackColor = "Black")
        {
            try
            {
                if (System.IO.Directory.Exists(PairFolder))
                    System.IO.Directory.Delete(PairFolder, true);
                System.IO.Directory.CreateDirectory(PairFolder);
                // Merged files are named after the second image, so the pair folder ends up with
                // the same cam1_normal_001.jpg and cam1_zoom_NNN.jpg names the encoder expects.
                await MergeImagesAsync(Scan1_Images + "/cam1_normal_001.jpg", Scan2_Images + "/cam1_normal_001.jpg", PairFolder);
                for (int i = 1;i <= frames; i++)
                {
                    await MergeImagesAsync(Scan1_Images + "/cam1_zoom_" + i.ToString().PadLeft(3,'0') + ".jpg", Scan2_Images + "/cam1_zoom_" + i.ToString().PadLeft(3, '0') + ".jpg", PairFolder);
                }
                return true;
            }
            catch(Exception e)
            {
                Utils.LogInfo("Utils/MakePairImagesFromScansAsync", "Exception", "Couldnt merge imags |=>" + e);
                return false;
            }
        }
        /// <summary>
        /// Lays the two images side by side at a common height by narrowing the taller one in
        /// proportion; the rectangles are changed in place and the canvas size is returned. Trace:
        /// 800×600 and 1000×900 → second width 600/900 × 1000 = 666, canvas 1466×600, second image
        /// starting at x = 800.
        /// </summary>
        private static Point CalcualtePairImgDimensions(ref Rectangle firstSrcImg, ref Rectangle secSrcImg)
        {
            Point AfterMergeRes = new Point();

            // Both images start at the top and the first starts at the left edge; only the second
            // image is moved along x.
            firstSrcImg.X = firstSrcImg.Y = secSrcImg.Y = 0;
            //Shift on X
            // Normal Image --> first
            // Zoom image   --> second

            //Align Image Heights
            if (firstSrcImg.Height < secSrcImg.Height)
            {
                secSrcImg.Width = (int)(((double)firstSrcImg.Height / secSrcImg.Height) * secSrcImg.Width);
                AfterMergeRes.Y = firstSrcImg.Height;
            }
            else
            {
                firstSrcImg.Width = (int)(((double)secSrcImg.Height / firstSrcImg.Height) * firstSrcImg.Width);
                AfterMergeRes.Y = secSrcImg.Height;
            }

            //Set X Resulotion
            secSrcImg.X = firstSrcImg.Width;
            // Canvas width is the sum of both (possibly narrowed) widths; the int cast at 1953
            // truncates, so the edges line up exactly.
            AfterMergeRes.X = firstSrcImg.Width + secSrcImg.Width;
            secSrcImg.Height = firstSrcImg.Height = (int)AfterMergeRes.Y;

            Utils.LogInfo(
                $"Utils/CalcualtePairImgDimensions: " +
                $"In({AfterMergeRes.X},{AfterMergeRes.Y}) " +
                $"First Image({firstSrcImg.X},{firstSrcImg.Y})({firstSrcImg.Width},{firstSrcImg.Height}) " +
                $"Second Image({secSrcImg.X},{secSrcImg.Y})({secSrcImg.Width},{secSrcImg.Height})"
                );
            return AfterMergeRes;
        }

        /// <summary>
        /// Draws the two images into one bitmap laid out by CalcualtePairImgDimensions and saves it
        /// as JPEG in saveLoc. The work runs synchronously and the result comes back as an already
        /// completed Task; failures are logged and give false.
        /// </summary>
        public static Task<bool> MergeImagesAsync(string LocImage1, string LocImage2, string saveLoc)
        {
            try
            {
                using (Image image1 = Image.FromFile(LocImage1))
                using (Image image2 = Image.FromFile(LocImage2))
                {
                    //Calculate the dimensions of the source images.
                    Rectangle firstSrcImg = new Rectangle(0, 0, image1.Width, image1.Height);
                    Rectangle secSrcImg = new Rectangle(0, 0, image2.Width, image2.Height);

                    Point AfterMergeRes = CalcualtePairImgDimensions(ref firstSrcImg, ref secSrcImg);

                    using (Bitmap bitmap = new Bitmap((int)AfterMergeRes.X, (int)AfterMergeRes.Y))
                    {
                        using (Graphics gr = Graphics.FromImage(bitmap))
                        {
                            // Bicubic interpolation is used because DrawImage scales each source
                            // into its resized rectangle.
                            gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            gr.DrawImage(image1, firstSrcImg);
                            gr.DrawImage(image2, secSrcImg);
                            gr.Save();
                        }
                        try
                        {
                            // Saves under the second image's base name with a .jpg extension,
                            // replacing a file of the same name.
                            bitmap.Save($"{saveLoc}/{Path.GetFileNameWithoutExtension(LocImage2)}.jpg", ImageFormat.Jpeg);
                        }
                        catch(Exception e)
                        {
                            Utils.LogInfo("Utils/margeImagesAsync", "Exception", "Save was not success |=>" + e);
                            return Task.FromResult<bool>(false);
                        }
                    }
                }
                return Task.FromResult<bool>(true);
            }
            catch (Exception e)
            {
                Utils.LogInfo("Utils/margeImagesAsync", "Exception", "something went wrong |" + e);
                return Task.FromResult<bool>(false);
            }
        }
        /// <summary>
        /// Builds an ffmpeg scale filter, e.g. (1280, 720) gives "scale=1280:720".
        /// </summary>
        public static Func<int, int, string> ResizeQuery = (width, hight) => $"scale={width}:{hight}";

        /// <summary>
        /// Builds an ffmpeg unsharp filter that only sets the luma amount, e.g. 1.5 gives
        /// "unsharp=la=1.5".
        /// </summary>
        public static Func<double, string> SharpeningQuery = (luma_amount) =>$"unsharp=la={luma_amount}";


        /// <summary>
        /// Encodes the numbered cam1_zoom_ frames in imagesPath into two files: resultPath, scaled
        /// to 720 pixels high, and a full-size copy named with _high. It returns true only when
        /// both files exist afterwards.
        /// </summary>
        public static bool ConvertImagesToH264(string imagesPath, int fps, string resultPath)
        {
            // Paths are switched to forward slashes and imagesPath gets a trailing slash, so the
            // input pattern can be appended directly.
            imagesPath = imagesPath.Replace("\\", "/");
            imagesPath += imagesPath.EndsWith("/") ? "" : "/";
            resultPath = resultPath.Replace("\\", "/");
            if (!Directory.Exists(imagesPath))
            {
                LogInfo("CreateVideoForm/ConvertImagesToH264: *** ERROR! *** images source directory not found!");
                return false;
            }

            if (!Directory.Exists(Path.GetDirectoryName(resultPath)))
            {
                LogInfo("CreateVideoForm/ConvertImagesToH264: *** ERROR! *** target directory not found!");
                return false;
            }

            // check for existing file and delete
            if (File.Exists(resultPath))
            {
                LogInfo("CreateVideoForm/ConvertImagesToH264: result file exists | deleting...");
                try
                {
                    // Clearing the attributes lets a read-only result file be deleted; ffmpeg
                    // would otherwise stop at its overwrite prompt.
                    File.SetAttributes(resultPath, FileAttributes.Normal);
                    File.Delete(resultPath);
                }
                catch (Exception ex)
                {
                    LogInfo("CreateVideoForm/ConvertImagesToH264: *** EXCEPTION! *** result file deletion failed | Exception details: " + ex?.ToString());
                    return false;
                }
            }

            // build argument string
            string highResultPath = resultPath.Replace(".mp4", "_high.mp4") ?? "";
            // ffmpeg reads a three-digit numbered sequence: cam1_zoom_001.jpg, cam1_zoom_002.jpg
            // and so on.
            string inputJpgPath = imagesPath + "cam1_zoom_%03d.jpg";
            // Rounds width and height up to even numbers, which the H.264 encoder needs for
            // yuv420p; a 1279×721 frame becomes 1280×722.
            string padQuary = "pad=ceil(iw/2)*2:ceil(ih/2)*2";
            // Height 720, with -1 letting ffmpeg choose the width that keeps the aspect ratio.
            string scaleQuary = "scale=-1:720";

            // Full-size encode: padding only, forced to the yuv420p pixel format for wide player
            // support.
            string huge = string.Format("-framerate {0} -i \"{1}\" -vf {3} -pix_fmt yuv420p \"{2}\"", fps, inputJpgPath, highResultPath, padQuary);
            // Small encode: scale to 720 high, then pad, with CRF 22 quality; scaling comes first
            // so the padding applies to the scaled size.
            string small = string.Format("-framerate {0} -i \"{1}\" -vf \"{3},{4}\" -crf 22 \"{2}\"", fps, inputJpgPath, resultPath, scaleQuary, padQuary);

            if (Globals.IsDeveloper)
            {
                LogInfo("Utils/ConvertImagesToH264: small ffmpeg: " + small);
                LogInfo("Utils/ConvertImagesToH264: high ffmpeg: " + huge);
            }

            // RunVideoProcess waits for ffmpeg to exit before returning a finished task, so the
            // two encodes run one after the other and the Wait calls return at once.
            Task t1 = RunVideoProcess(huge);
            Task t2 = RunVideoProcess(small);

            t1.Wait();
            t2.Wait();

            // check if file created
            if (!System.IO.File.Exists(resultPath))
            {
                LogInfo("CreateVideoForm/ConvertImagesToH264: *** ERROR! *** result video file not created!");
                return false;
            }
            // The _high file is also required, so a failed full-size encode fails the whole
            // conversion even when the small video exists.
            if (!System.IO.File.Exists(highResultPath))
            {
                LogInfo("CreateVideoForm/ConvertImagesToH264: *** ERROR! *** result " + highResultPath + " file not created!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the blocking conversion on the thread pool so async callers are not held up during
        /// the two ffmpeg runs.
        /// </summary>
        public static async Task<bool> ConvertImagesToH264Async(string imagesPath, int fps, string resultPath)
        {
            return await Task.Run(() => ConvertImagesToH264(imagesPath, fps, resultPath));
        }

        /// <summary>
        /// Starts ffmpeg.exe from the working directory or PATH with no window, waits for it to
        /// exit and returns a completed task. A start failure is only logged, so callers find out
        /// by checking the output files.
        /// </summary>
        static Task RunVideoProcess(string parameters)
        {
            LogInfo("CreateVideoForm/RunProcess: starting ffmpeg.exe...");

            ProcessStartInfo processStartInfo = new ProcessStartInfo("ffmpeg.exe", parameters)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };

            try
            {
                Process process = System.Diagnostics.Process.Start(processStartInfo);
                process.WaitForExit();
                process.Close();
                process.Dispose();
            }
            catch (Exception ex)
            {
                LogInfo("CreateVideoForm/RunProcess: *** EXCEPTION! *** failed to start ffmpeg.exe | Exception details: " + ex?.ToString());
            }

            return Task.FromResult(1);
        }

        /// <summary>
        /// deletes leftover scan folders in the camera1 folder
        /// </summary>
        public static void emptyCamera1Folder(string fromWhereForLog = null)
        {
            // For each leftover folder in data\camera1, deletes it when no known scan uses it as
            // its temporary folder; otherwise any of those scans stuck in Processing is reset to
            // WaitToProcess so it gets processed again.
            string folder = "";
            try
            {
                if (fromWhereForLog == null)
                {
                    fromWhereForLog = "Utils/emptyCamera1Folder";
                }

                folder = Path.Combine(Globals.local_path, "data\\camera1\\");
                string[] oldScanDirs = System.IO.Directory.GetDirectories(folder);
                for (int i = 0; i < oldScanDirs.Length; i++)
                {
                    var folderToDelete = oldScanDirs[i];

                    // The folder's full path must match LocalTempScanFolder exactly, including
                    // case, for the folder to count as in use.
                    var TempScans = NewScansDB.OldScans.Where(x => string.Compare(x.LocalTempScanFolder, Path.GetFullPath(folderToDelete)) == 0).ToList();
                    if (TempScans.Count() == 0)
                    {
                        // One exception stops the loop, so the folders after it are left for a
                        // later call.
                        System.IO.Directory.Delete(folderToDelete, true);
                        LogInfo(fromWhereForLog + ": DELETED folder= " + folderToDelete);
                    }
                    else
                    {
                        TempScans.ForEach(scan =>
                        {
                            if (scan.RecStatus == RecordStatus.Processing)
                            {
                                scan.RecStatus = RecordStatus.WaitToProcess;
                            }
                        });
                    }
                }
            }

            catch (Exception exp)
            {
                LogInfo(fromWhereForLog + ": NOT Emptied folder= " + folder + " , Delete: *** EXCEPTION *** failed to delete scan directory | Exception details: " + exp?.ToString());
            }

        }

        /// <summary>
        /// Appends a fixed application folder name to the given base path and logs the result.
        /// </summary>
        public static string GenerateDiaCamPath(string path)
        {
            var diaCamPath = Path.Combine(path, "GalroDor");
            LogInfo("Utils/GenerateDiaCamPath", "Info", diaCamPath);

            return diaCamPath;
        }

        public static string GetDefaultInstallationDir()
        {
            try
            {
                // Uses the root of the system drive when the write check passes, otherwise My
                // Documents, and returns the path with forward slashes.
                var diaCamPath = GenerateDiaCamPath(CheckWritePermission(System.IO.Path.GetPathRoot(System.Environment.SystemDirectory))
               ? System.IO.Path.GetPathRoot(System.Environment.SystemDirectory) : System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments));
                LogInfo("Utils/GetDefaultInstallationDir", "Info", diaCamPath);

                return diaCamPath.Replace("\\", "/");
            }
            catch (Exception)
            {
                LogInfo("Utils/GetDefaultInstallationDir", "***ERROR***", "Unable to get write permission for system drive , Setting default location to MyDocuments");
                return GenerateDiaCamPath(
               Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)).Replace("\\", "/");
            }
        }
        private static bool CheckWritePermission(string path)
        {
            try
            {
                PermissionSet permissionSet = new PermissionSet(PermissionState.None);
                FileIOPermission writePermission = new FileIOPermission(FileIOPermissionAccess.Write, path);
                permissionSet.AddPermission(writePermission);
                // The check compares against the app domain's code-access permission set, not the
                // folder's file-system ACL; any exception counts as no permission.
                return permissionSet.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet);
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        #region Pair Functions

        /// <summary>
        /// Builds a pair scan from two existing scans: finds them by the id type of the pair's
        /// storage, copies combined attributes onto pair, downloads and merges their frames,
        /// optionally encodes a video, links both children to the pair and leaves the pair in
        /// WaitToUpload. With no storage flag set it returns false at once.
        /// </summary>
        public static async Task<bool> CreatePair(NewScan pair, CancellationToken cancellation)
        {
            List<NewScan> Scans = new List<NewScan>();
            //Get The 2 Scans
            if (pair.savedAWS || pair.SavedExternalAws)
            {
                // pair_scan1No and pair_scan2No are looked up as server ids for AWS or external
                // AWS, as FTP ids or as local ids; the int.Parse calls below turn the children's
                // ids back into numbers and throw if an id is not numeric.
                Scans.Add(NewScansDB.GetScanByTorbeRioServerID(pair.pair_scan1No.ToString()));
                Scans.Add(NewScansDB.GetScanByTorbeRioServerID(pair.pair_scan2No.ToString()));
            }
            else if (pair.savedFTP)
            {

                Scans.Add(NewScansDB.GetScanByFTPScanID(pair.pair_scan1No.ToString()));
                Scans.Add(NewScansDB.GetScanByFTPScanID(pair.pair_scan2No.ToString()));

            }
            else if (pair.savedLocal)
            {
                Scans.Add(NewScansDB.GetScanByLocalScanIDD(pair.pair_scan1No.ToString()));
                Scans.Add(NewScansDB.GetScanByLocalScanIDD(pair.pair_scan2No.ToString()));
            }
            else { return false; }

            //Setup Variable
            bool makePairImages = true;
            AsyncResult result = new AsyncResult();

            //Create Pair Values
            pair.GTG = Scans[0].GTG || Scans[1].GTG;
            // The frame count is kept only when both scans agree, e.g. 150 and 150 gives 150,
            // while 150 and 120 gives 0.
            pair.NumOfFrames = Scans[0].NumOfFrames == Scans[1].NumOfFrames ? Scans[0].NumOfFrames : 0; // Check if The 2 scans have the same amount otherwise set to default 0
            if (pair.savedAWS || pair.SavedExternalAws)
            {
                pair.pair_scan1No = int.Parse(Scans[0].DiaCamServerID);
                pair.pair_scan2No = int.Parse(Scans[1].DiaCamServerID);
            }
            else if (pair.savedFTP)
            {
                pair.pair_scan1No = int.Parse(Scans[0].FTPScanID);
                pair.pair_scan2No = int.Parse(Scans[1].FTPScanID);
            }
            else if (pair.savedLocal)
            {
                pair.pair_scan1No = int.Parse(Scans[0].LocalScanID);
                pair.pair_scan2No = int.Parse(Scans[1].LocalScanID);
            }
            else { return false; }
            pair.PairScan = true;
            pair.CompanyDetalesAndLogo = Scans[0].CompanyDetalesAndLogo && Scans[1].CompanyDetalesAndLogo;
            pair.CompanyName = Globals.settings.company_name;
            pair.ContactName = Globals.settings.first_name + " " + Globals.settings.last_name;
            pair.Phone = Globals.settings.phone_number;
            pair.Email = Globals.settings.email;
            pair.ShowCert = Scans[0].ShowCert && Scans[1].ShowCert;
            pair.WebSite = Globals.settings.website;
            pair.Zoom = Scans[0].Zoom || Scans[1].Zoom;
            // When the sizes differ, the one further along its own SizeList wins: indexes 2 and 5
            // pick the second scan's value.
            pair.SizeValue = Scans[0].SizeValue != Scans[1].SizeValue ? (Scans[0].SizeList.IndexOf(Scans[0].SizeValue) < Scans[1].SizeList.IndexOf(Scans[1].SizeValue) ? Scans[1].SizeValue : Scans[0].SizeValue) : Scans[0].SizeValue;
            pair.FrontPic = Scans[0].FrontPic && Scans[1].FrontPic;
            pair.BackPic = Scans[0].BackPic && Scans[1].BackPic;
            pair.RightPic = Scans[0].RightPic && Scans[1].RightPic;
            pair.LeftPic = Scans[0].LeftPic && Scans[1].LeftPic;
            //Set the 2 scans as saved if the pair is  saved we  are using the same saved type as scan 1 while creating Main Scan.
            pair.savedAWS = Scans[0].savedAWS;
            // Storage flags are taken from the first scan only, so the pair uploads to the same
            // targets as that scan.
            pair.SavedExternalAws = Scans[0].SavedExternalAws;
            pair.savedLocal = Scans[0].savedLocal;
            pair.savedFTP = Scans[0].savedFTP;
            pair.RapnetVideoID = "0";
            //Check For Rapnet
            pair.RapnetPair1VideoID = Scans[0].RapnetVideoID;
            pair.RapnetPair2VideoID = Scans[1].RapnetVideoID;
            pair.shouldUpdateOnRapnet = Globals.settings.RapnetChecked && Globals.DiacamAPI.GetFeatures(Features.Rapnet, true);
            pair.Item = Scans[0].Item;
            pair.Stype = Scans[0].Stype;
            pair.SBackground = !string.IsNullOrEmpty(Scans[0].SBackground) ? Scans[0].SBackground :"Black";
            pair.RecStatus = RecordStatus.Processing;
            //Set Pairs While Creating 
            pair.Pairs = new List<int>(); // bug when you pair scan multiple times you end with cabure tails 
            // The pair is saved in Processing state before the long download and merge steps
            // begin.
            await pair.AddUpdateScanInDBAsync(false, "CreatePair 2065");
            //Create Pair Scan Folder

            List<Task<bool>> pairDownload = new List<Task<bool>>();
            List<Task> pairTasks = new List<Task>();
            IProgress<AsyncResult> DownloadProgress = new Progress<AsyncResult>();
            IProgress<AsyncResult> DownloadProgress2 = new Progress<AsyncResult>();
            // Both children download at the same time; makePairImages stays true only if both
            // succeed.
            pairDownload.Add(DownloadScanImagesToScanFolderAsync(Scans[0], cancellation, DownloadProgress));
            pairDownload.Add(DownloadScanImagesToScanFolderAsync(Scans[1], cancellation, DownloadProgress2));
            await Task.WhenAll(pairDownload);

            foreach (var task in pairDownload)
            {
                makePairImages &= task.Result;
            }
            
            // Merging uses the first scan's frame count, so its cam1 folder must hold zoom frames
            // 001 up to that number.
            if (makePairImages && await MakePairImagesFromScansAsync(Scans[0].LocalScanCam1Folder, Scans[1].LocalScanCam1Folder, pair.LocalScanCam1Folder, Scans[0].NumOfFrames,pair.SBackground)){
                //Delete Temp Scans
                try
                {
                    System.IO.Directory.Delete(Scans[0].LocalScanFolder, true);
                }
                catch { }
                try
                {
                    System.IO.Directory.Delete(Scans[1].LocalScanFolder, true);
                }
                catch { }
                // The video is encoded from the pair's merged cam1 frames at the spinInterval from
                // settings and saved as video.mp4 in the pair folder.
                if (Globals.DiacamAPI.GetFeatures(Features.ConvertToVideo, false)){
                    Utils.LogInfo("NewScan/PairBtn_Click", "Info", "Starting To Create Pair Video");
                    string inputImagesPath = Globals.local_path + "/data/scans/" + pair.ScanID.ToString() + "/cam1" + '\\';
                    int spinInterval2 = Globals.settings.spinInterval;
                    string resultPath = Globals.local_path + "/data/scans/" + pair.ScanID.ToString() + '\\' + @"video.mp4";
                    pair.IsVideoCreated = await ConvertImagesToH264Async(inputImagesPath, spinInterval2, resultPath);
                    Utils.LogInfo("NewScan/PairBtn_Click", "Info", "Finish Creating Pair Video");
                }
                else
                {
                    Utils.LogInfo("NewScan/PairBtn_Click", "Info", "Feature ConvertToVideo is off");
                }
            }
            if (Globals.DiacamAPI.GetFeatures(Features.B2CDuplicate, false))
            {
                pair.B2C = true;
            }

            // The pair's local folder is created here when missing, e.g. after a failed download
            // left nothing behind.
            if (!System.IO.Directory.Exists(Globals.local_path + @"\data"))
                System.IO.Directory.CreateDirectory(Globals.local_path + @"\data");
            if (!System.IO.Directory.Exists(Globals.local_path + @"\data" + @"\scans"))
                System.IO.Directory.CreateDirectory(Globals.local_path + @"\data" + @"\scans");
            if (!System.IO.Directory.Exists(Globals.local_path + @"\data" + @"\scans" + @"\" + pair.ScanID.ToString()))
                System.IO.Directory.CreateDirectory(Globals.local_path + @"\data" + @"\scans" + @"\" + pair.ScanID.ToString());
            //Link the scans with pair number
            try
            {
                // Each child's Pairs list gets this pair's ScanNumber once; a missing list is
                // created, and a number already present is not added again.
                if (Scans[0].Pairs == null)
                {
                    List<int> myint = new List<int>();
                    myint = new List<int>();
                    myint.Add(pair.ScanNumber);

                    Scans[0].Pairs = myint;
                }
                else if (!Scans[0].Pairs.Contains(pair.ScanNumber))
                {
                    var myint = Scans[0].Pairs;
                    myint.Add(pair.ScanNumber);
                    Scans[0].Pairs = myint;
                }
                if (Scans[1].Pairs == null)
                {
                    List<int> myint = new List<int>();
                    myint.Add(pair.ScanNumber);
                    Scans[1].Pairs = myint;
                }
                else if (!(Scans[1].Pairs.Contains(pair.ScanNumber)))
                {
                    var myint = Scans[1].Pairs;
                    myint.Add(pair.ScanNumber);
                    Scans[1].Pairs = myint;
                }
            }
            catch { }
            // Children are saved to the database and reloaded from it before the owner is unified.
            Scans[0].AddUpdateScanInDB(false, false, "CreatePair 2207");
            Utils.LogInfo("NewScan/PairBtn_Click", "Info", "update " + Scans[0].Name + " in DB");
            Scans[1].AddUpdateScanInDB(false, false, "CreatePair 2209");
            Utils.LogInfo("NewScan/PairBtn_Click", "Info", "update " + Scans[1].Name + " in DB");
            NewScansDB.updatescanfromDB(Scans[0]);
            NewScansDB.updatescanfromDB(Scans[1]);


            //unify owners of child scans.
            string owner = null;
            // The owner of the first child wins, then that of the second; the database copy and
            // the remote scan owner are both updated.
            if (!string.IsNullOrEmpty(Scans[0].Owner))
            {
                owner = Scans[0].Owner;
            }
            else if (!string.IsNullOrEmpty(Scans[1].Owner))
            {
                owner = Scans[1].Owner;
            }

            if (!string.IsNullOrEmpty(owner))
            {
                NewScansDB.GetScan(pair.ScanNumber).Owner = owner;
                Globals.DiacamAPI.UpdateScanOwner(pair.DiaCamServerID, owner);
                Utils.LogInfo("NewScan/PairBtn_Click", "Info", "Pair owner:" + owner.ToString());
            }

            Utils.LogInfo("NewScan/PairBtn_Click", "Info", "change Pair status to WaitToUpload");
            // The status change is only kept by the save that follows.
            pair.RecStatus = RecordStatus.WaitToUpload;
            Utils.LogInfo("NewScan/PairBtn_Click", "Info", "update Pair in DB");
            await pair.AddUpdateScanInDBAsync(false, "CreatePair 2237");
            return true;
        }
        #endregion

        #region CSV function

        /// <summary>
        /// Writes a comma-separated file with one row per scan. Header columns follow the storage
        /// settings and the presence of any B2C scan, while row cells follow each scan's own saved
        /// flags, so rows line up with the header only when the two agree. Write errors are
        /// swallowed.
        /// </summary>
        public static void CreateCSVFile(string filePath, List<NewScan> _selectedScans)
        {
            // When any selected scan is B2C, every storage block gets the extra B2C link and B2C
            // embed columns, with empty cells for non-B2C scans.
            Boolean containsB2CB2C = (_selectedScans.Where(x => x.B2C == true).Count() > 0);

            StringBuilder str = new StringBuilder();
            // Each of the nine fixed fields is wrapped in double quotes; quotes inside values are
            // not escaped.
            String formatStr = @"""{0}"",""{1}"",""{2}"",""{3}"",""{4}"",""{5}"",""{6}"",""{7}"",""{8}""";


            //Add header row
            var Header = "";
            Header = string.Format(formatStr, "Scan Name", "Scan Date", "Shape", "Size", "Color", "Clarity", "Lab", "Certificate Number", "Additional Info");
            if (Globals.settings.cloud_storage)
            {
                Header += ",\"Cloud Link\"";
                if (containsB2CB2C)
                {
                    Header += ",\"Cloud B2C Link\"";
                }
                Header += ",\"Cloud Video Link\"";
                Header += ",\"Cloud Embed Code\"";
                if (containsB2CB2C)
                {
                    Header += ",\"Cloud B2C Embed Code\"";
                }
                Header += ",\"Cloud Front Image\"";
                Header += ",\"Cloud Back Image\"";
                Header += ",\"Cloud Side Image\"";
            }
            if (Globals.settings.ExternalCloud)
            {
                Header += ",\"AWS Link\"";
                if (containsB2CB2C)
                {
                    Header += ",\"AWS B2C Link\"";
                }
                Header += ",\"AWS Video Link\"";
                Header += ",\"AWS Embed Code\"";
                if (containsB2CB2C)
                {
                    Header += ",\"AWS B2C Embed Code\"";
                }
                Header += ",\"AWS Front Image\"";
                Header += ",\"AWS Back Image\"";
                Header += ",\"AWS Side Image\"";
            }
            if (Globals.settings.external_ftp)
            {
                Header += ",\"FTP Link\"";
                if (containsB2CB2C)
                {
                    Header += ",\"FTP B2C Link\"";
                }
                Header += ",\"FTP Video Link\"";
                Header += ",\"FTP Embed Code\"";
                if (containsB2CB2C)
                {
                    Header += ",\"FTP B2C Embed Code\"";
                }
                Header += ",\"FTP Front Image\"";
                Header += ",\"FTP Back Image\"";
                Header += ",\"FTP Side Image\"";
            }
            if (Globals.settings.local_storage)
            {
                Header += ",\"Local Link\"";
                if (containsB2CB2C)
                {
                    Header += ",\"Local B2C Link\"";
                }
                Header += ",\"Local Video Link\"";
                Header += ",\"Local Embed Code\"";
                Header += ",\"Local Front Image\"";
                Header += ",\"Local Back Image\"";
                Header += ",\"Local Side Image\"";
            }
            str.AppendLine(Header);

            foreach (var obj in _selectedScans)
            {
                // Back and side image numbers are half and a quarter of the frame count plus one:
                // 150 frames gives 76 and 38, written as 076 and 038.
                String numFrames = (((obj.NumOfFrames / 2) + 1)).ToString();
                String numFrames2 = (((obj.NumOfFrames / 4) + 1)).ToString();
                {
                    var row = "";
                    row = string.Format(formatStr, obj.Name, obj.ScanDate.ToString("dd-MMM-yyyy hh:mm:ss tt"), obj.Shape, (obj.Weight != "" ? obj.Weight + " ct" : ""), obj.Color, obj.Clarity, obj.Lab, obj.Cert_Number, obj.Comments);
                    //check uploaded scans
                    string link = "";
                    string embedCode = "";
                    if (countCloudStorage() == 0)
                    {
                        link = "No link";
                        embedCode = "No Embed";
                    }
                    // Each saved target appends its own block of cells in the order AWS, external
                    // AWS, FTP, local, matching the header order.
                    if (obj.savedAWS)
                    {
                        var embedCodeb2c = "";
                        var link2 = "";
                        var videoLink = "";
                        link = obj.SpacialLink(ScanStorage.Aws);
                        var shortLink = obj.SpacialLink(ScanStorage.Aws, "embed");
                        row += ",\"" + link + "\"";
                        link2 = obj.SpacialLink(ScanStorage.Aws, "b2c");
                        embedCodeb2c = obj.SpacialLink(ScanStorage.Aws, "embedb2c");
                        if (obj.B2C)
                        {
                            row += ",\"" + link2 + "\"";
                        }
                        else
                        if (containsB2CB2C)
                        {
                            row += ",\"\"";
                        }
                        videoLink = obj.SpacialLink(ScanStorage.Aws, "video");
                        embedCode = obj.SpacialLink(ScanStorage.Aws, "embedcode");
                        embedCodeb2c = obj.SpacialLink(ScanStorage.Aws, "embedb2ccode");

                        if (obj.Video)
                        {
                            row += ",\"" + videoLink + "\"";
                        }
                        else
                        {
                            row += ",\"\"";
                        }

                        row += ",\"" + embedCode + "\"";
                        if (obj.B2C)
                        {
                            row += ",\"" + embedCodeb2c + "\"";
                        }
                        else
                        if (containsB2CB2C)
                        {
                            row += ",\"\"";
                        }
                        // AWS image links are built by appending /hdimg/ to the scan link and
                        // removing the embed/ segment from the path.
                        String images_fordmat = link;
                        images_fordmat += @"/hdimg/";
                        images_fordmat = images_fordmat.Replace("scan/embed/", "scan/");
                        // The two numbers match only when NumOfFrames is 0 or 1, which leaves the
                        // three image cells blank.
                        if (int.Parse(numFrames) == int.Parse(numFrames2))
                        {
                            row += ",\" \""; row += ",\" \""; row += ",\" \"";

                        }
                        else
                        {
                            row += ",\"" + images_fordmat + "001.jpg\""; // Cloud Front Image
                            row += ",\"" + images_fordmat + numFrames.PadLeft(3,'0') + ".jpg\""; // Cloud Back Image
                            row += ",\"" + images_fordmat + numFrames2.PadLeft(3,'0') + ".jpg\""; // Cloud Side Image


                        }
                    }
                    if (obj.SavedExternalAws)
                    {
                        var embedCodeb2c = "";
                        var link2 = "";
                        var videoLink = "";
                        link = obj.SpacialLink(ScanStorage.ExternalAws);
                        var shortLink = obj.SpacialLink(ScanStorage.ExternalAws, "embed");
                        row += ",\"" + link + "\"";
                        link2 = obj.SpacialLink(ScanStorage.ExternalAws, "b2c");
                        embedCodeb2c = obj.SpacialLink(ScanStorage.ExternalAws, "embedb2c");
                        if (obj.B2C)
                        {
                            row += ",\"" + link2 + "\"";
                        }
                        else
                        if (containsB2CB2C)
                        {
                            row += ",\"\"";
                        }
                        videoLink = obj.SpacialLink(ScanStorage.ExternalAws, "video");
                        embedCode = obj.SpacialLink(ScanStorage.ExternalAws, "embedcode");
                        embedCodeb2c = obj.SpacialLink(ScanStorage.ExternalAws, "embedb2ccode");

                        if (obj.Video)
                        {
                            row += ",\"" + videoLink + "\"";
                        }
                        else
                        {
                            row += ",\"\"";
                        }

                        row += ",\"" + embedCode + "\"";
                        if (obj.B2C)
                        {
                            row += ",\"" + embedCodeb2c + "\"";
                        }
                        else
                        if (containsB2CB2C)
                        {
                            row += ",\"\"";
                        }
                        String images_Link = link;
                        // For the other targets, the page name (embed.html or scanresult.html) is
                        // swapped for the cam1/cam1_zoom_ prefix, so ".../x/scanresult.html"
                        // becomes ".../x/cam1/cam1_zoom_001.jpg" for the front image.
                        images_Link = images_Link.Replace("embed.html", "cam1/cam1_zoom_").Replace("scanresult.html", "cam1/cam1_zoom_");
                        if (int.Parse(numFrames) == int.Parse(numFrames2))
                        {
                            row += ",\" \""; row += ",\" \""; row += ",\" \"";

                        }
                        else
                        {
                            row += ",\"" + images_Link + "001.jpg\""; // Cloud Front Image
                            row += ",\"" + images_Link + numFrames.PadLeft(3, '0') + ".jpg\""; // Cloud Back Image
                            row += ",\"" + images_Link + numFrames2.PadLeft(3, '0') + ".jpg\""; // Cloud Side Image
                        }
                    }
                    if (obj.savedFTP)
                    {
                        // FTP rows use the scan's FTPPath as the link rather than a SpacialLink.
                        link = obj.FTPPath;
                        row += ",\"" + link + "\"";
                        var embedCodeb2c = "";
                        embedCode = obj.SpacialLink(ScanStorage.Ftp, "embedcode");
                        embedCodeb2c = obj.SpacialLink(ScanStorage.Ftp, "embedb2ccode");
                        if (obj.B2C)
                        {
                            row += ",\"" + obj.SpacialLink(ScanStorage.Ftp, "b2c") + "\"";
                        }
                        else
                        if (containsB2CB2C)
                        {
                            row += ",\"\"";
                        }
                        if (obj.Video)
                        {
                            row += ",\"" + obj.SpacialLink(ScanStorage.Ftp, "video") + "\"";
                        }
                        else
                        {
                            row += ",\" \"";
                        }
                        row += ",\"" + embedCode + "\"";
                        if (obj.B2C)
                        {
                            row += ",\"" + embedCodeb2c + "\"";
                        }
                        else
                        if (containsB2CB2C)
                        {
                            row += ",\"\"";
                        }
                        String images_Link = link;
                        images_Link = images_Link.Replace("embed.html", "cam1/cam1_zoom_").Replace("scanresult.html", "cam1/cam1_zoom_");
                        if (int.Parse(numFrames) == int.Parse(numFrames2))
                        {
                            row += ",\" \""; row += ",\" \""; row += ",\" \"";

                        }
                        else
                        {
                            row += ",\"" + images_Link + "001.jpg\""; // Cloud Front Image
                            row += ",\"" + images_Link + numFrames.PadLeft(3, '0') + ".jpg\""; // Cloud Back Image
                            row += ",\"" + images_Link + numFrames2.PadLeft(3, '0') + ".jpg\""; // Cloud Side Image
                        }
                    }
                    if (obj.savedLocal)
                    {
                        link = obj.localPath;
                        row += ",\"" + link + "\"";
                        if (containsB2CB2C)
                        {
                            row += ",\"" + obj.SpacialLink(ScanStorage.Local, "embedb2c") + "\"";
                            row += ",\" \"";
                        }
                        row += ",\"" + obj.SpacialLink(ScanStorage.Local, "video") + "\"";
                        row += ",\"" + embedCode + "\"";
                        String images_Link = link;
                        images_Link = images_Link.Replace("embed.html", "cam1/cam1_zoom_").Replace("scanresult.html", "cam1/cam1_zoom_");
                        if (int.Parse(numFrames) == int.Parse(numFrames2))
                        {
                            row += ",\" \""; row += ",\" \""; row += ",\" \"";

                        }
                        else
                        {
                            row += ",\"" + images_Link + "001.jpg\""; // Cloud Front Image
                            row += ",\"" + images_Link + numFrames.PadLeft(3, '0') + ".jpg\""; // Cloud Back Image
                            row += ",\"" + images_Link + numFrames2.PadLeft(3, '0') + ".jpg\""; // Cloud Side Image
                        }
                    }
                    str.AppendLine(row);
                }
            }

            try
            {
                // Any write failure, such as the file being open in another program, is ignored
                // silently.
                File.WriteAllText(filePath, str.ToString());
            }
            catch
            {
            }

        }
        /// <summary>
        /// Excel version of CreateCSVFile built with Simplexcel: same header logic, with link cells
        /// shown as blue underlined hyperlinks and column widths grown to fit the content. Save
        /// errors are swallowed.
        /// </summary>
        public static void CreateExcle2007File(string filePath, List<NewScan> _selectedScans)
        {
            // Create the worksheet
            Worksheet sheet = new Worksheet("Galrodor Scans");

            // reference a specific cell ( assuming the worksheet is empty )
            Boolean containsB2CB2C = (_selectedScans.Where(x => x.B2C == true).Count() > 0);
            // Columns 0 to 8 hold the fixed scan fields; storage columns start at index 9.
            sheet.Cells[0, 0] = "Scan Name";
            sheet.Cells[0, 1] = "Scan Date";
            sheet.Cells[0, 2] = "Shape";
            sheet.Cells[0, 3] = "Size";
            sheet.Cells[0, 4] = "Color";
            sheet.Cells[0, 5] = "Clarity";
            sheet.Cells[0, 6] = "Lab";
            sheet.Cells[0, 7] = "Certificate Number";
            sheet.Cells[0, 8] = "Additional Info";
            // Despite its name, rowNum is the next header column index; each storage block
            // advances it so blocks sit next to each other.
            int rowNum = 9;
            if (Globals.settings.cloud_storage)
            {
                sheet.Cells[0, rowNum] = "Cloud Link";
                if (containsB2CB2C)
                {
                    ++rowNum;
                    sheet.Cells[0, rowNum] = "Cloud B2C Link";
                }
                ++rowNum;
                sheet.Cells[0, rowNum] = "Cloud Video Link";
                ++rowNum;
                sheet.Cells[0, rowNum] = "Cloud Embed Code";
                if (containsB2CB2C)
                {
                    ++rowNum;
                    sheet.Cells[0, rowNum] = "Cloud B2C Embed Code";
                }
                ++rowNum;
                sheet.Cells[0, rowNum++] = "Cloud Front image";
                sheet.Cells[0, rowNum++] = "Cloud Back image";
                sheet.Cells[0, rowNum++] = "Cloud Side image";
            }
            if (Globals.settings.ExternalCloud)
            {
                sheet.Cells[0, rowNum] = "AWS Link";
                if (containsB2CB2C)
                {
                    ++rowNum;
                    sheet.Cells[0, rowNum] = "AWS B2C Link";
                }
                ++rowNum;
                sheet.Cells[0, rowNum] = "AWS Video Link";
                ++rowNum;
                sheet.Cells[0, rowNum] = "AWS Embed Code";
                if (containsB2CB2C)
                {
                    ++rowNum;
                    sheet.Cells[0, rowNum] = "AWS B2C Embed Code";
                }
                ++rowNum;
                sheet.Cells[0, rowNum++] = "AWS Front image";
                sheet.Cells[0, rowNum++] = "AWS Back image";
                sheet.Cells[0, rowNum++] = "AWS Side image";
            }
            if (Globals.settings.external_ftp)
            {
                sheet.Cells[0, rowNum] = "FTP Link";
                if (containsB2CB2C)
                {
                    ++rowNum;
                    sheet.Cells[0, rowNum] = "FTP B2C Link";
                }
                ++rowNum;
                sheet.Cells[0, rowNum] = "FTP Video Link";
                ++rowNum;
                sheet.Cells[0, rowNum] = "FTP Embed Code";
                if (containsB2CB2C)
                {
                    ++rowNum;
                    sheet.Cells[0, rowNum] = "FTP B2C Embed Code";
                }
                ++rowNum;
                sheet.Cells[0, rowNum++] = "FTP Front image";
                sheet.Cells[0, rowNum++] = "FTP Back image";
                sheet.Cells[0, rowNum++] = "FTP Side image";
            }
            if (Globals.settings.local_storage)
            {
                sheet.Cells[0, rowNum] = "Local Link";
                if (containsB2CB2C)
                {
                    ++rowNum;
                    sheet.Cells[0, rowNum] = "Local B2C Link";
                }
                ++rowNum;
                sheet.Cells[0, rowNum] = "Local Video Link";
                ++rowNum;
                sheet.Cells[0, rowNum] = "Local Embed Code";
                if (containsB2CB2C)
                {
                    ++rowNum;
                    sheet.Cells[0, rowNum] = "Local B2C Embed Code";
                }
                ++rowNum;
                sheet.Cells[0, rowNum++] = "Local Front image";
                sheet.Cells[0, rowNum++] = "Local Back image";
                sheet.Cells[0, rowNum++] = "Local Side image";
            }
            // Formats header cells from column 0 up to and including rowNum, the column just past
            // the last header.
            for (int i = 0; i <= rowNum; ++i)
            {
                sheet.Cells[0, i].Bold = true;
                sheet.Cells[0, i].Border = CellBorder.All;
            }
            int rowNumIndex = 1;
            // Starting widths come from the header text; width1, width7 and width8 then grow to
            // the longest name, lab and certificate number.
            int width1 = sheet.Cells[0, 0].Value.ToString().Length + 2;
            int width7 = sheet.Cells[0, 6].Value.ToString().Length + 2;
            int width8 = sheet.Cells[0, 7].Value.ToString().Length + 2;
            int width10 = sheet.Cells[0, 9].Value.ToString().Length;
            // maxCol starts at 12 and grows to the last column any row used; it sets the range of
            // wide columns at the end.
            int maxCol = 12;
            foreach (var obj in _selectedScans)
            {
                String numFrames = (((obj.NumOfFrames / 2) + 1)).ToString();
                String numFrames2 = (((obj.NumOfFrames / 4) + 1)).ToString();
                sheet.Cells[rowNumIndex, 0] = obj.Name;
                if (obj.Name.Length > width1)
                    width1 = obj.Name.Length;
                sheet.Cells[rowNumIndex, 1] = obj.ScanDate.ToString("dd-MMM-yyyy hh:mm:ss tt");
                // Pair scans leave the shape, size, colour, clarity, lab, certificate and comment
                // columns empty.
                if (!obj.PairScan)
                { 
                    sheet.Cells[rowNumIndex, 2] = obj.Shape;
                    sheet.Cells[rowNumIndex, 3] = (obj.Weight != "" ? obj.Weight + " ct" : "");
                    sheet.Cells[rowNumIndex, 4] = obj.Color;
                    sheet.Cells[rowNumIndex, 5] = obj.Clarity;
                    sheet.Cells[rowNumIndex, 6] = obj.Lab;
                    if ((obj.Lab != null) && (obj.Lab.Length > width7))
                        width7 = obj.Lab.Length;
                    sheet.Cells[rowNumIndex, 7] = obj.Cert_Number;
                    if ((obj.Cert_Number != null) && (obj.Cert_Number.Length > width8))
                        width8 = obj.Cert_Number.Length;
                    sheet.Cells[rowNumIndex, 8] = obj.Comments;
                }
                //check uploaded scans
                string link = "";
                string embedCode = "";
                String embedCodeb2c = "";
                int count = Utils.countCloudStorage();
                // Each row's storage cells start at column 9 and colNum moves along with every
                // cell written.
                int colNum = 9;
                if (count == 0)
                {
                    link = "No link";
                    embedCode = "No Embed";
                }
                if (obj.savedAWS)
                {
                    link = obj.SpacialLink(ScanStorage.Aws);
                    String link2 = "";
                    var shortLink = obj.SpacialLink(ScanStorage.Aws, "embed");
                    var shortLink2 = obj.SpacialLink(ScanStorage.Aws, "embedb2c");
                    SetCellDataAndStyle(sheet, rowNumIndex, colNum, link);
                    colNum++;
                    if (containsB2CB2C)
                    {
                        if (obj.B2C)
                        {
                            link2 = obj.SpacialLink(ScanStorage.Aws, "b2c");
                            SetCellDataAndStyle(sheet, rowNumIndex, colNum, link2);
                            colNum++;
                        }
                        else
                        {
                            link2 = "";
                            SetCellDataAndStyle(sheet, rowNumIndex, colNum, link2);
                            colNum++;
                        }
                    }
                    string videoLink = "";
                    videoLink = obj.SpacialLink(ScanStorage.Aws, "video");
                    SetCellDataAndStyle(sheet, rowNumIndex, colNum, videoLink);
                    colNum++;
                    embedCode = obj.SpacialLink(ScanStorage.Aws, "embedcode");
                    embedCodeb2c = obj.SpacialLink(ScanStorage.Aws, "embedb2ccode");
                    // Embed code is stored as plain text rather than a hyperlink, and its column
                    // is widened to the code's length.
                    sheet.Cells[rowNumIndex, colNum] = embedCode;
                    //embed_path
                    if (sheet.ColumnWidths[colNum] < embedCode.Length)
                    {
                        sheet.ColumnWidths[colNum] = embedCode.Length;
                    }
                    colNum++;
                    if (containsB2CB2C)
                    {
                        if (obj.B2C)
                        {
                            sheet.Cells[rowNumIndex, colNum] = embedCodeb2c;
                            //embed_path
                            if (sheet.ColumnWidths[colNum] < embedCodeb2c.Length)
                            {
                                sheet.ColumnWidths[colNum] = embedCodeb2c.Length;
                            }
                            colNum++;
                        }
                        else
                        {
                            sheet.Cells[rowNumIndex, colNum] = "";
                            colNum++;
                        }
                    }

                    String images_fordmat = link;
                    images_fordmat += @"/hdimg/";
                    images_fordmat = images_fordmat.Replace("scan/embed/", "scan/");
                    if (int.Parse(numFrames) == int.Parse(numFrames2))
                    {
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum, "");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum+1, "");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum+2, "");
                    }
                    else
                    {
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum, images_fordmat + "001.jpg");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 1, images_fordmat + numFrames.PadLeft(3,'0') + ".jpg");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 2, images_fordmat + numFrames2.PadLeft(3,'0') + ".jpg");

                    }
                    // The three image cells are written at colNum to colNum+2 and then skipped
                    // together.
                    colNum += 3;
                }
                if (obj.SavedExternalAws)
                {
                    link = obj.SpacialLink(ScanStorage.ExternalAws);
                    String link2 = "";
                    var shortLink = obj.SpacialLink(ScanStorage.ExternalAws, "embed");
                    var shortLink2 = obj.SpacialLink(ScanStorage.ExternalAws, "embedb2c");
                    SetCellDataAndStyle(sheet, rowNumIndex, colNum, link);
                    colNum++;
                    if (containsB2CB2C)
                    {
                        if (obj.B2C)
                        {
                            link2 = obj.SpacialLink(ScanStorage.ExternalAws, "b2c");
                            SetCellDataAndStyle(sheet, rowNumIndex, colNum, link2);
                            colNum++;
                        }
                        else
                        {
                            link2 = "";
                            SetCellDataAndStyle(sheet, rowNumIndex, colNum, link2);
                            colNum++;
                        }
                    }
                    string videoLink = "";
                    videoLink = obj.SpacialLink(ScanStorage.ExternalAws, "video");
                    SetCellDataAndStyle(sheet, rowNumIndex, colNum, videoLink);
                    colNum++;
                    embedCode = obj.SpacialLink(ScanStorage.ExternalAws, "embedcode");
                    embedCodeb2c = obj.SpacialLink(ScanStorage.ExternalAws, "embedb2ccode");
                    sheet.Cells[rowNumIndex, colNum] = embedCode;
                    //embed_path
                    if (sheet.ColumnWidths[colNum] < embedCode.Length)
                    {
                        sheet.ColumnWidths[colNum] = embedCode.Length;
                    }
                    colNum++;
                    if (containsB2CB2C)
                    {
                        if (obj.B2C)
                        {
                            sheet.Cells[rowNumIndex, colNum] = embedCodeb2c;
                            //embed_path
                            if (sheet.ColumnWidths[colNum] < embedCodeb2c.Length)
                            {
                                sheet.ColumnWidths[colNum] = embedCodeb2c.Length;
                            }
                            colNum++;
                        }
                        else
                        {
                            sheet.Cells[rowNumIndex, colNum] = "";
                            colNum++;
                        }
                    }

                    //Amazon
                    String images_Link = link;
                    images_Link = images_Link.Replace("embed.html", "cam1/cam1_zoom_").Replace("scanresult.html", "cam1/cam1_zoom_");
                    if (int.Parse(numFrames) == int.Parse(numFrames2))
                    {
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum, "");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 1, "");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 2, "");
                    }
                    else
                    {
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum, images_Link + "001.jpg");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 1, images_Link + numFrames.PadLeft(3, '0') + ".jpg");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 2, images_Link + numFrames2.PadLeft(3, '0') + ".jpg");
                    }
                    colNum += 3;
                }
                if (obj.savedFTP)
                {
                    link = obj.SpacialLink(ScanStorage.Ftp);
                    SetCellDataAndStyle(sheet, rowNumIndex, colNum, link);
                    colNum++;
                    embedCode = obj.SpacialLink(ScanStorage.Ftp, "embedcode");
                    embedCodeb2c = obj.SpacialLink(ScanStorage.Ftp, "embedb2ccode");
                    if (containsB2CB2C)
                    {
                        if (obj.B2C)
                        {
                            var link2 = obj.SpacialLink(ScanStorage.Ftp, "b2c");
                            SetCellDataAndStyle(sheet, rowNumIndex, colNum, link2);
                            colNum++;
                        }
                        else
                        {
                            string link2 = "";
                            SetCellDataAndStyle(sheet, rowNumIndex, colNum, link2);
                            colNum++;
                        }
                    }
                    string videoLink = "";
                    if (obj.Video)
                    {
                        videoLink = obj.SpacialLink(ScanStorage.Ftp, "video");
                    }
                    else
                    {
                        videoLink = "";
                    }
                    SetCellDataAndStyle(sheet, rowNumIndex, colNum, videoLink);
                    colNum++;
                    sheet.Cells[rowNumIndex, colNum] = obj.SpacialLink(ScanStorage.Ftp, "embedcode");
                    //embed_path
                    if (sheet.ColumnWidths[colNum] < embedCode.Length)
                    {
                        sheet.ColumnWidths[colNum] = embedCode.Length;
                    }
                    colNum++;
                    if (containsB2CB2C)
                    {
                        if (obj.B2C)
                        {
                            sheet.Cells[rowNumIndex, colNum] = obj.SpacialLink(ScanStorage.Ftp, "embedb2ccode");
                            //embed_path
                            if (sheet.ColumnWidths[colNum] < embedCodeb2c.Length)
                            {
                                sheet.ColumnWidths[colNum] = embedCodeb2c.Length;
                            }
                        }
                        else
                        {
                            sheet.Cells[rowNumIndex, colNum] = "";
                        }
                        colNum++;
                    }
                    String images_Link = link;
                    images_Link = images_Link.Replace("embed.html", "cam1/cam1_zoom_").Replace("scanresult.html", "cam1/cam1_zoom_");
                    if (int.Parse(numFrames) == int.Parse(numFrames2))
                    {
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum, "");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 1, "");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 2, "");
                    }
                    else
                    {
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum, images_Link + "001.jpg");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 1, images_Link + numFrames.PadLeft(3, '0') + ".jpg");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 2, images_Link + numFrames2.PadLeft(3, '0') + ".jpg");
                    }
                    colNum += 3;
                }
                if (obj.savedLocal)
                {
                    //Link
                    link = obj.localPath;
                    SetCellDataAndStyle(sheet, rowNumIndex, colNum, link);
                    colNum++;
                    
                    //B2C Embed
                    if (containsB2CB2C)
                    {
                        var embedCodeB2c = obj.B2C ? obj.SpacialLink(ScanStorage.Local,"b2c") : "";
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum, embedCodeB2c);
                        colNum++;
                    }
                    String videoLink = "";
                    videoLink = obj.SpacialLink(ScanStorage.Local, "video");
                    SetCellDataAndStyle(sheet, rowNumIndex, colNum, videoLink);
                    colNum++;
                    sheet.Cells[rowNumIndex, colNum] = obj.SpacialLink(ScanStorage.Local, "embedcode");
                    colNum++;
                    if (containsB2CB2C)
                    {
                        sheet.Cells[rowNumIndex, colNum] = obj.B2C ? obj.SpacialLink(ScanStorage.Local, "embedb2ccode") : "";
                        colNum++;
                    }

                    String images_Link = link;
                    images_Link = images_Link.Replace("embed.html", "cam1/cam1_zoom_").Replace("scanresult.html", "cam1/cam1_zoom_");
                    if (int.Parse(numFrames) == int.Parse(numFrames2))
                    {
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum, "");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 1, "");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 2, "");
                    }
                    else
                    {
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum, images_Link + "001.jpg");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 1, images_Link + numFrames.PadLeft(3, '0') + ".jpg");
                        SetCellDataAndStyle(sheet, rowNumIndex, colNum + 2, images_Link + numFrames2.PadLeft(3, '0') + ".jpg");
                    }
                }

                // maxCol records the furthest column used by any row.
                if (colNum > maxCol)
                    maxCol = colNum;
                rowNumIndex++;
            }

            // Fixed widths are set for the date (24) and comments (50), and the measured widths
            // for name, lab and certificate.
            sheet.ColumnWidths[0] = width1;
            sheet.ColumnWidths[1] = 24;
            sheet.ColumnWidths[6] = width7;
            sheet.ColumnWidths[7] = width8;
            sheet.ColumnWidths[8] = 50;
            sheet.ColumnWidths[9] = 50;
            // Columns 9 through maxCol are all set to 50, replacing widths grown from cell lengths
            // in that range.
            for (int i = 9; i <= maxCol; ++i)
            {
                sheet.ColumnWidths[i] = 50;
            }
            Workbook book = new Workbook();
            book.Title = "Galrodor Scans";
            book.Author = "Galrodor";
            book.Add(sheet);
            try
            {
                // Failures to save, such as a locked file, are ignored silently.
                book.Save(filePath);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes data as a clickable hyperlink cell in blue underline and widens the column when
        /// the text is longer than its current width.
        /// </summary>
        private static void SetCellDataAndStyle(Worksheet sheet, int rowNum, int count, String data)
        {
            sheet.Cells[rowNum, count] = data;
            sheet.Cells[rowNum, count].Hyperlink = data;
            sheet.Cells[rowNum, count].TextColor = System.Drawing.Color.Blue;
            sheet.Cells[rowNum, count].Underline = true;
            sheet.Cells[rowNum, count].Underline = true;
            if (sheet.ColumnWidths[count] < data.Length)
                sheet.ColumnWidths[count] = data.Length;
        }

        #endregion

        /// <summary>
        /// Moves a folder: recreates the tree, copies every file with overwrite, then deletes the
        /// source. Any failure gives false and can leave a partial copy with the source still in
        /// place.
        /// </summary>
        public static bool CopyFolderContent(string sourcePath, string targetPath)
        {
            try
            {
                Directory.CreateDirectory(targetPath);

                foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
                {
                    // Target folders come from replacing the sourcePath text inside each full
                    // path, so sourcePath must be written exactly as Directory returns it.
                    Directory.CreateDirectory(dirPath.Replace(sourcePath, targetPath));
                }

                foreach (string filePath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
                {
                    File.Copy(filePath, filePath.Replace(sourcePath, targetPath), true);
                }

                Directory.Delete(sourcePath, true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// GDI DeleteObject, used to free the HBITMAP created by GetHbitmap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public static BitmapSource ConvertBitmapToBitmapSource(Bitmap source)
        {
            // GetHbitmap creates a new GDI bitmap handle that the caller owns and must release.
            IntPtr hBitmap = source.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // The finally frees the handle even if the WPF conversion throws; the returned
                // BitmapSource holds its own copy of the pixels.
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// Converts a GDI+ image to a WPF BitmapImage by saving it as PNG into memory. Null gives
        /// null, an ArgumentException is logged and gives null, and any other exception leads to
        /// one retry that disposes the stream.
        /// </summary>
        public static ImageSource ConvertImage(Image image)
        {
            if (image == null)
            {
                return null;
            }
            try
            {
                BitmapImage bitmapImage = new BitmapImage();
                MemoryStream memoryStream = new MemoryStream();
                // The stream is left open because the BitmapImage uses it as its StreamSource.
                image.Save(memoryStream, ImageFormat.Png);
                memoryStream.Seek(0, SeekOrigin.Begin);
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memoryStream;
                bitmapImage.EndInit();
                return bitmapImage;
            }
            catch (ArgumentException ex)
            {
                LogInfo("Utils/ConvertImage", "Exception", string.Format("ArgumentException: image?.Size is empty |{0}| \n|=>{1}", image?.Size.IsEmpty, ex.Message));
            }
            catch (Exception ex)
            {
                LogInfo("Utils/ConvertImage", "Exception", string.Format(" Failed with Exception \n|=>{0}", ex));
                try
                {
                    LogInfo("Utils/ConvertImage: Adding the using ()");
                    BitmapImage bitmapImage = new BitmapImage();
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        image.Save(memoryStream, ImageFormat.Png);
                        memoryStream.Seek(0, SeekOrigin.Begin);
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = memoryStream;
                        bitmapImage.EndInit();
                    }
                    LogInfo("Utils/ConvertImage", "****ConvertImage Is Renewed****", "Remove Old Code");
                    return bitmapImage;
                }
                catch (Exception retryEx)
                {
                    LogInfo("Utils/ConvertImage", "Exception", string.Format(" Failed with Exception \n|=>{0}", retryEx));
                }
            }
            return null;
        }

        #region Video Creation
        /// <summary>
        /// Works out the frame rate that extracts exactly TotalFrames frames from the video; if the
        /// duration is not positive, 6.8 is returned.
        /// </summary>
        private static async Task<double> GetFPSByVideoNameAndPath(string folderPath, string videoName)
        {

            double fps = 6.8;

            var Videoname = $"\"{folderPath}/{videoName}\"";
            // The path is wrapped in quotes because it is passed into an ffmpeg command line.
            Task<double> videoDurationTask = FfmpegWork.VideoDurationSeconds(Videoname);

            await videoDurationTask;
            double totalFrames = Globals.MainModel.scanCanonModel.TotalFrames;
            if (videoDurationTask.Result > 0)
            {
                double duration = videoDurationTask.Result;


                // Trace: 150 frames over 22 s gives 6.81818; 6.81818 × 22 = 149.99996 is short, so
                // one step of 0.01 gives 6.82818 and 150.22 frames.
                fps = Math.Round(totalFrames / duration, 5);
                // The first loop raises fps until it reaches at least TotalFrames frames; the
                // second lowers it while the total is above TotalFrames + 0.5, e.g. 150.22 passes
                // and is kept.
                while (fps * duration < totalFrames)
                {
                    fps += 0.01;
                }
                //Check again if ffmpeg located fps Right
                while (fps * duration > (totalFrames + 0.5))
                {
                    fps -= 0.01;
                }
                Utils.LogInfo("ProcessingHandlerduration is: " + duration.ToString() + " Fps: " + fps.ToString() + " Total output frames: " + (fps * duration).ToString());
            }
            return fps;
        }

        /// <summary>
        /// Finds the frame rate for the video, stores it in the scan model, then extracts sharpened
        /// and cropped frames at that rate.
        /// </summary>
        public static async Task<string> ProcessingHandler(Action<double> SetNewProgress ,string XIn, string YIn, string widthIn, string heightIn, string folderPath, string videoName, double sharpenLevel)
        {
            double fps = await GetFPSByVideoNameAndPath(folderPath, videoName);// fps will be set according to  video length in seconds

            Globals.MainModel.scanCanonModel.currentFps = fps; // Setting fps

            return await GetSharpenAndCropFramesFromVideo(SetNewProgress, fps.ToString(), XIn, YIn, widthIn, heightIn, folderPath, videoName, sharpenLevel);
        }
        /// <summary>
        /// Builds and runs one ffmpeg command that sharpens, optionally crops and resamples the
        /// video, then writes full-quality BMP frames into folderPath. The folder path is returned;
        /// an ffmpeg failure is only logged.
        /// </summary>
        public static async Task<string> GetSharpenAndCropFramesFromVideo(Action<double> SetNewProgress, string fps, string XIn, string YIn, string widthIn, string heightIn, string folderPath, string videoName,double sharpenLevel)
        {
            string X = XIn;
            string Y = YIn;
            string Width = widthIn;
            string Height = heightIn;
            String darkenString = "crop=" + Width + ":" + Height + ":" + X + ":" + Y;
            String FPSString = fps;
            String arguments;
            // Sharpen levels below -20 are replaced by 2; any other value is passed through
            // unchanged.
            double SHARPEN_LEVEL = sharpenLevel < -20 ? 2 : sharpenLevel;
            String saveVideoPath = Path.GetFullPath(folderPath);
            var inputFolderPath = $"\"{folderPath}/{videoName}\"";
            // The %01d pattern numbers frames 1.bmp, 2.bmp and so on, written next to the source
            // video.
            var outputFolderPath = $"\"{saveVideoPath}/%01d.bmp\"";

            Directory.CreateDirectory(saveVideoPath);
            // All four crop values at 0 means no crop and only sharpen and fps are applied. The
            // strings must parse as numbers, or double.Parse throws.
            if (double.Parse(Width) == 0 && double.Parse(Height) == 0 && double.Parse(X) == 0 && double.Parse(Y) == 0)
            {
                arguments = $"-i {inputFolderPath} -vf \"{SharpeningQuery.Invoke(SHARPEN_LEVEL)},fps=" + FPSString + $"\" -q:v 1 {outputFolderPath}";
            }
            else
            {
                // Filter order is sharpen, then crop, then fps. Example: 1000, 800, 10, 20 gives
                // "crop=1000:800:10:20".
                arguments = $"-i {inputFolderPath} -vf \"{SharpeningQuery.Invoke(SHARPEN_LEVEL)}," + darkenString + ",fps=" + FPSString + $"\" -q:v 1 {outputFolderPath}";
            }

            try
            {
                // runProcessAsync reports progress through SetNewProgress while ffmpeg runs.
                await FfmpegWork.runProcessAsync(SetNewProgress,arguments, "Crop and export frames");
            }
            catch (Exception ex)
            {
                Utils.LogInfo("GetSharpenAndCropFramesFromVideo: There was an error. " + ex.ToString());
            }
            return saveVideoPath;
        }

        #endregion
    }
}
