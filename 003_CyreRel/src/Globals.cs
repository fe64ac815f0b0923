/*
 * Holds the application's shared static state and services: camera handles and setting lists,
 * viewer URLs, config file names, install and data paths, the Arduino serial port, and lazily
 * created singletons such as settings, the local HTTP server and the API client. Every folder path
 * is built from local_path, which defaults to the install directory with backslashes turned into
 * forward slashes. StartArduino looks up the port through WMI, opens it and sends a reset command,
 * while WriteSerial and WriteDone keep a counter of commands sent and finished. SomeFormIsClosing
 * decides whether the app may close: it refuses while scans are being deleted or processed, and
 * otherwise shuts down the camera, serial device, local server and SDK.
 */
namespace CyreRel
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using CyreRel.ViewModels;


    using EOSDigital.API;
    using EOSDigital.SDK;

    using log4net;

    using static System.Net.NetworkInformation.IPGlobalProperties;

    using Image = System.Drawing.Image;
    using Rectangle = System.Drawing.Rectangle;
    using SaveFileDialog = Microsoft.Win32.SaveFileDialog;

    /* PUBLIC VARIABLES */
    public static class Globals
    {
        // Get a log4net log instance that can be used anywhere in this library
        private static readonly ILog
            Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        // Toggle debug mode
        public const bool IsDeepDebug = true;

        // Toggle debug mode
        public const bool IsStopWatchDebug = true;

        public static Thread Mainthread;

        // Images database
        public static NewScansDB ScansDB;

        // app settings
        public static Settings _settings;

        public static bool IsAppClosing { get; set; } = false;

        // ************* //
        //    CANON      //
        // ************* //
        public static CanonAPI APIHandler;
        public static EOSDigital.API.Camera MainCamera;

        public static CameraValue[] AvList;
        public static CameraValue[] AFModeList;
        public static CameraValue[] EvfAFModeList;
        public static CameraValue[] TvList;
        public static CameraValue[] ISOList;
        public static CameraValue[] ColorTemperatureList;
        public static CameraValue[] ExpCompList;
        public static CameraValue[] MovieParamsList;
        public static List<EOSDigital.API.Camera> CamList;

        public static Task LoadFramesTask;

        public static double CroppingBoardHeight;

        /// <summary>
        /// Write-only property that only derives CameraVideoWidth and CameraVideoHeight from the
        /// value's string; nothing is stored for a later read.
        /// </summary>
        public static CameraValue CameraOutputVideoQuality
        {
            set
            {
                var intValue = value.IntValue;
                // Splitting on both 'x' and '_' lets a string such as "1920x1080_30" give ["1920",
                // "1080", "30"], so width 1920 and height 1080. The string needs at least one
                // separator, or indexing [1] throws; a part that does not parse gives 0.
                var splitedStr = value.StringValue.Split('x', '_');

                int.TryParse(splitedStr[0], out var width);
                int.TryParse(splitedStr[1], out var height);

                CameraVideoWidth = width;
                CameraVideoHeight = height;
            }
        }

        public static double CameraVideoHeight { get; set; }
        public static double CameraVideoWidth { get; set; }
        public static double CroppingBoardWidth { get; set; }

        public static string subVersion = "A";

        // Torberio 360 API
        private static GalrodorAPI _api;

        public static Panel TopMainPanel;

        public static Form MainWindow;
        public static string ProssScans;

        // if we need a link to shorter html files
        public static string SYDELOR_URL = "https://partner-app.example/";
        public static string AWS_SHORT_URL = "https://up.scans.example/scan/";

        public static string TORBERIO_360_JS_PLUGIN_LOCATION =
            "https://s3-us-west-2.amazonaws.com/scan-uploads/viewer-min.js";

        public static string TORBERIO_360_SINGLE_SCAN_CSS_LOCATION =
            "https://s3-us-west-2.amazonaws.com/scan-uploads/single1.css";

        public static string TORBERIO_360_PAIR_CSS_LOCATION =
            "https://s3-us-west-2.amazonaws.com/scan-uploads/pair.css";

        public static string TORBERIO_360_FAVICON_LOCATION =
            "https://s3-us-west-2.amazonaws.com/scan-uploads/favicon.ico";

        /* used for /show*/
        public static string SHOW_TORBERIO_360_JS_PLUGIN_LOCATION = "http://show.example/viewer-min.js";
        public static string SHOW_TORBERIO_360_SINGLE_SCAN_CSS_LOCATION = "http://show.example/single1.css";
        public static string SHOW_TORBERIO_360_PAIR_CSS_LOCATION = "http://show.example/pair.css";
        public static string SHOW_TORBERIO_360_FAVICON_LOCATION = "http://show.example/favicon.ico";

        public static int MAX_CAMERA_ZOOM_VALUE = 70;

        public static string CANON_TORBERIO_360_JS_SRC = "https://storage.scans.example/viewer.js";
        public static string CANON_TORBERIO_360_CSS_SRC = "https://storage.scans.example/viewer-2023-style.css";

        public static string CANON_LOCAL_JS_NAME = "galrodor-2023.js";
        public static string CANON_LOCAL_CSS_NAME = "galrodor-2023-style.css";

        public static string CANON_LOCAL_PAIR_CSS_LOCATION = "";

        public static string CANON_LOCAL_FAVICON_LOCATION = @"CanonFavicon.ico";

        public static string COMMINT_START = "<!-- ";
        public static string COMMINT_END = " -->";

        // ********* CONFIG FILES ********************//
        public static string WHITE_STONE_WHITE_BACKGROUND = "white_white.ini";
        public static string WHITE_STONE_BLACK_BACKGROUND = "white_black.ini";
        public static string WHITE_STONE_GRAY_BACKGROUND = "white_gray.ini";

        public static string FANCY_STONE_WHITE_BACKGROUND = "fancy_white.ini";
        public static string FANCY_STONE_GRAY_BACKGROUND = "fancy_gray.ini";
        public static string FANCY_STONE_BLACK_BACKGROUND = "fancy_black.ini";

        /// <summary>
        /// The yellow fancy-stone entries point to the same files as the plain fancy-stone ones, so
        /// they share one configuration for each background.
        /// </summary>
        public static string FANCY_STONE_YELLOW_WHITE_BACKGROUND = "fancy_white.ini";
        public static string FANCY_STONE_YELLOW_BLACK_BACKGROUND = "fancy_black.ini";
        public static string FANCY_STONE_YELLOW_GRAY_BACKGROUND = "fancy_gray.ini";

        public static string FANCY_STONE_PINK_WHITE_BACKGROUND = "pink_white.ini";
        public static string FANCY_STONE_PINK_GRAY_BACKGROUND = "pink_gray.ini";
        public static string FANCY_STONE_PINK_BLACK_BACKGROUND = "pink_black.ini";

        public static string FANCY_STONE_BLUE_WHITE_BACKGROUND = "blue_white.ini";
        public static string FANCY_STONE_BLUE_GRAY_BACKGROUND = "blue_gray.ini";
        public static string FANCY_STONE_BLUE_BLACK_BACKGROUND = "blue_black.ini";

        public static string GEM_STONE_BLUE_WHITE_BACKGROUND = "gemBlue_white.ini";
        public static string GEM_STONE_BLUE_GRAY_BACKGROUND = "gemBlue_gray.ini";

        public static string GEM_STONE_RED_WHITE_BACKGROUND = "gemRed_white.ini";
        public static string GEM_STONE_RED_GRAY_BACKGROUND = "gemRed_gray.ini";

        public static string GEM_STONE_GREEN_WHITE_BACKGROUND = "gemGreen_white.ini";
        public static string GEM_STONE_GREEN_GRAY_BACKGROUND = "gemGreen_gray.ini";

        // *******************************************


        //********** UI Vars /

        public static List<string> changes = new List<string>();

        public static systemChecks sysChecks = new systemChecks();

        /// <summary>
        /// True when the machine name contains the given substring; it is evaluated once, at type
        /// initialization.
        /// </summary>
        public static bool IsDeveloper { get; } =
            Environment.MachineName.Contains("DEV-PC-01");

        public static bool shapen_on = true;

        public static List<int> uploading = new List<int>();

        /*work_Online = true
         * - is aimed to detect whether APPLICATION works online (uploads enabled etc) or does not.
         */
        public static bool work_Online { get; set; }

        /// <summary>
        /// app situation variable
        /// </summary>
        public static WindowSettingsViewModel MainModel = new WindowSettingsViewModel();

        /* Has arduino or not */
        public static bool premium = true;

        /* Quality */
        public static int JpegQualityZoom = 17;

        /* Quality */
        public static int JpegQualityNormal = 17;

        /// <summary>
        /// Default frame size in pixels, 400 by 300.
        /// </summary>
        public static int NormalFrameWidth = 400;
        public static int NormalFrameHeight = 300;

        public static bool ImageProcessorStop { get; set; } = false;
        public static bool SettingsChange = false;
        public static bool TableChange = false;
        public static bool ScanProcessing = false;
        public static bool UpdateSydelorServer = false;

        /// <summary>
        /// Created on first read of LocalServer and reused after that.
        /// </summary>
        private static SimpleHTTPServer _localServer = null;
        public static string CopyFrom = "";
        public static string FileName = "";

        private static List<NewScan> _scanRes = new List<NewScan>();

        public static formUploading _formUploading = null;

        /// <summary>
        /// Settings read/write class
        /// </summary>
        public static Settings settings
        {
            // Lazily creates a Settings instance on first read, so this getter never returns null;
            // assigning null only makes the next read create a fresh instance.
            get
            {
                if (_settings == null)
                    _settings = new Settings();
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }

        public static bool ScanInAction { get; set; } = false;
        public static bool IsInitialized = false;

        /// <summary>
        /// Path to the settings folder
        /// </summary>
        public static string Ini_Path
        {
            get
            {
                // The path is cached on first read, so a later change to local_path does not reach
                // Ini_Path. The appended part uses a backslash even though local_path uses forward
                // slashes; Windows accepts both.
                if (string.IsNullOrEmpty(_ini_path))
                    _ini_path = local_path + @"\settings";
                return _ini_path;
            }
        }


        private static string _local_path;
        private static string _ini_path;

        /// <summary>
        /// Local installation folder
        /// </summary>
        public static string local_path
        {
            get
            {
                // Defaults to the installation directory with every backslash replaced by '/'. A
                // non-empty assigned value is kept as set, without that replacement.
                if (string.IsNullOrEmpty(_local_path))
                    _local_path = Utils.GetDefaultInstallationDir().Replace("\\", "/");
                return _local_path;
            }
            set
            {
                _local_path = value;
            }
        }


        public static string local_DB_path
        {
            get
            {
                // Recomputed on every read, so unlike Ini_Path it follows changes to local_path.
                return local_path + "/data/NewData.db";
            }
        }


        public static string DataFolder_path
        {
            get
            {
                return local_path + @"\data";
            }


        }

        public static string ScansFolder_path
        {
            get
            {
                // Same folder that LocalServer serves, so files written here can be fetched
                // through the local HTTP server.
                return local_path + @"\data\scans";
            }


        }
        /// <summary>
        /// Counts commands sent through WriteSerial minus completions reported through WriteDone.
        /// </summary>
        private static int serial1Commands = 0;

        /// <summary>
        /// Increments the counter before writing; if Write throws, the count still includes this
        /// command.
        /// </summary>
        public static void WriteSerial(string command)
        {
            serial1Commands++;
            serial1.Write(command);
        }

        public static void WriteDone()
        {
            // Called once for each completed command so the counter goes back down.
            serial1Commands--;
        }

        public static bool WriteAllDone()
        {
            return (serial1Commands == -1);
        }


        private static SaveFileDialog _saveFileDialog;
        public static List<Image> rawImages;
       
        /// <summary>
        /// Save file dialog to export lite db
        /// </summary>
        public static SaveFileDialog saveFileDialog
        {
            get
            {
                if (_saveFileDialog == null)
                    _saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                return _saveFileDialog;
            }
        }

        public static Image[] sourceImages;
        public static ScanImageManagerViewModel ImageManager;
        public static List<int> listintNewScans = new List<int>();

        public static System.Windows.Media.ImageSource[] imageSources;
        public static Image[] processedImages;

        /* Recording Rectangle on UsbCamForm */
        public static Rectangle CropArea = new Rectangle();

        /* Recording Rectangle on UsbCamForm2 */
        public static Rectangle HighDefCropArea = new Rectangle();

        /* is my pc a developer pc */
        public static bool IsAdmin { get; set; }

        /* is the computer using proper resolution to exactly display recording area*/
        public static bool BestSize { get; set; }

        public static DataGrid dgScans;


        /* using a non-web based GUI */
        public static CasualCustomer LocalUserList;

        [SuppressMessage("ReSharper", "MemberCanBeInternal")]
        /* INITIALIZE ARDUINO FOR USAGE IN THE PROGRAM */
        public static SerialPort serial1;


        /// <summary>
        /// The caller's handler is attached before Open so that no data arriving right after the
        /// port opens is missed. Any failure is logged and rethrown, so the caller must handle a
        /// missing or busy device.
        /// </summary>
        public static void StartArduino(SerialDataReceivedEventHandler DataReceivedHandler)
        {
            Utils.LogInfo("Globals/StartArduino: starting arduino...");
            try
            {
                var portName = GetDevicePortName();
                Utils.LogInfo(@"Globals/StartArduino: portName=" + portName);
                serial1 = new SerialPort(portName);
                // Line settings are 9600 baud, 8 data bits, no parity, one stop bit and no
                // handshake; the board's sketch must use the same.
                serial1.BaudRate = 9600;
                serial1.Parity = Parity.None;
                serial1.StopBits = StopBits.One;
                serial1.DataBits = 8;
                serial1.Handshake = Handshake.None;
                serial1.DataReceived += DataReceivedHandler;
                serial1.Open();
                // Sent only after Open succeeds, since writing to a closed port throws.
                serial1.Write("I~"); //Limpia las variables del arduino
                Utils.LogInfo(@"Globals/StartArduino: arduino started");

            }
            catch (Exception ex)

            {
                Utils.LogInfo(@"Globals/StartArduino: *** EXCEPTION! *** failed to start arduino | Exception details: " + ex);
                throw ex;

            }
          
        }



        private static string GetDevicePortName()
        {


            // Queries WMI for every serial port the system knows, giving a name and a DeviceID
            // such as a COM port for each.
            var searcher = new System.Management.ManagementObjectSearcher("Select * from Win32_SerialPort");
            var searcherCollection = searcher.Get();
            var portName = "";
            try
            {


                var continueSearching = false;

                Utils.LogInfo(@"Globals/GetDevicePortName: getting available COM ports...");
                foreach (var queryObj in searcherCollection)
                {
                    // Matches ports whose name contains "arduino", ignoring case.
                    // continueSearching is never set to true, so the loop goes through every port
                    // and the last match wins.
                    if (queryObj["Name"].ToString().ToLower().Contains("arduino") && continueSearching == false)
                    {
                        // found the port right now
                        portName = queryObj["DeviceID"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                // WMI errors are logged and shown to the user but not rethrown; the method then
                // returns whatever portName holds, which StartArduino passes to SerialPort.
                Utils.LogInfo(@"Globals/GetDevicePortName: *** EXCEPTION! *** failed to get COM ports | Exception details: " + e);
                Utils.ShowMessage("Error", e.Message);

            }
          
            // If no port matches, portName keeps its initial value.
            return portName;
        }


        private static void checkIfProcessing()
        {
            ProssScans = "";
            ScanProcessing = false;
            // True when at least one scan not flagged deleted still has status Processing;
            // ProssScans is cleared each time.
            ScanProcessing = NewScansDB.GetScans().Where(x => x.RecStatus == RecordStatus.Processing && !x.deleted).ToList().Count > 0;
        }

        private static bool ScanUpdating = false;
        private static void checkIfUpdating()
        {
            ScanUpdating = false;
            // True when any scan not flagged deleted has status Updating.
            ScanUpdating = NewScansDB.GetScans().Where(x => x.RecStatus == RecordStatus.Updating && !x.deleted).ToList().Count > 0;
        }

        private static bool ScanDeleting = false;
        private static void checkIfDeleting()
        {
            ScanDeleting = false;
            // True when any scan has status Deleted while its deleted flag is still false, meaning
            // its deletion has not finished.
            ScanDeleting = NewScansDB.GetScans().Where(x => x.RecStatus == RecordStatus.Deleted && !x.deleted).ToList().Count > 0;
        }

        /* SOME FORM IS CLOSING : EVENT */
        public static void SomeFormIsClosing(FormClosingEventArgs e)
        {
           
           
            Utils.LogInfo(@"CyreRel.Globals/SomeFormIsClosing: SomeFormIsClosing");
            // Set at the start, before the close is accepted or refused.
            IsAppClosing = true;

            // Refreshes ScanDeleting and ScanUpdating from the database; ScanProcessing is read as
            // it currently stands.
            checkIfDeleting();
            checkIfUpdating();

            // The camera is shut down and APIHandler disposed before the cancel checks, but only
            // when the close will not be refused below.
            var canClose = !ScanDeleting && !ScanProcessing && !e.Cancel;
            // Sends an evf autofocus command with 0 before stopping live view; a failure is only
            // logged, so live view still stops.
            if (canClose && (MainCamera?.IsLiveViewOn ?? false))
            {
                try
                {
                    MainCamera.SendCommand(CameraCommand.DoEvfAf, 0);
                }
                catch
                {
                    Utils.LogInfo(@"REMOVE unable to do: CameraCommand.DoEvfAf, 0");
                }

                MainCamera.StopLiveView();
            }

            if (canClose && (MainCamera?.SessionOpen ?? false))
            {
                MainCamera.CloseSession();
            }

            if (canClose)
                APIHandler?.Dispose();

            // Deletion is checked before processing, so when both are true only the deletion
            // message is shown. Setting e.Cancel keeps the form open, and the modal dialog blocks
            // until the user dismisses it.
            if (ScanDeleting && !e.Cancel)
            {
                e.Cancel = true;
                formError_Info info = new formError_Info
                {
                    Header = "Deleting..",
                    Message = "GalroDor is still Deleting some scans. \nThe program can not be closed until the delete is finished.",
                    MessageSize = 12,
                    TopLevel = true
                };
                info.ShowDialog();
                
            }
            else
            {
                // Reached only when nothing is being deleted; cancels the close and explains why.
                if (ScanProcessing && !e.Cancel)
                {
                    e.Cancel = true;
                    formError_Info info = new formError_Info
                    {
                        Header = "Processing..",
                        Message = "GalroDor is still processing some images. \nThe program can not be closed until the process is finished.",
                        MessageSize = 12,
                        TopLevel = true

                    };
                    info.ShowDialog();

                 
                }
                else
                {
                    // Full shutdown path, reached only when nothing is deleting or processing and
                    // no other handler has cancelled the close.
                    if (ScanProcessing == false && !e.Cancel)
                    {
                        MainModel.resetMainPanel();

                        if (Arduino.serial1 != null)
                        {
                            // The write is attempted only on an open port; the reference is
                            // cleared below whether or not it was open.
                            if (Arduino.serial1.IsOpen)
                            {
                                try
                                {
                                  
                                    // Canon setups run the asynchronous disconnect and block on it
                                    // with Wait, so the form only finishes closing after it
                                    // completes. Other setups just turn the LED off and pause 400
                                    // ms.
                                    if (Arduino.IsCanonCamera == true)
                                    {
                                        
                                        Utils.LogInfo(@"Globals/SomeFormIsClosing: ******** Arduino EndOfScan");
                                        Task.WhenAll(Arduino.DisconnectClosingSerial()).Wait();
                                      
                                    }
                                    else
                                    {
                                        Arduino.serial1.Write("ledOff~");
                                        Utils.LogInfo(@"Globals/SomeFormIsClosing: ********Send command: ledOff~");
                                        Thread.Sleep(400);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    // Send errors are logged and otherwise ignored, so closing
                                    // continues when the device is unplugged.
                                    Utils.LogInfo(@"Globals/SomeFormIsClosing: ***EXCEPTION! *** device is not connected | Exception details: " + exc);
                                }
                            }
                            Arduino.serial1 = null;
                        }

                        // The local server is stopped when the app runs offline or stores scans
                        // locally. Reading LocalServer here creates the server if it does not
                        // exist yet.
                        if (!work_Online || settings.local_storage)
                        {
                            LocalServer.Stop();
                        }

                       Utils.emptyCamera1Folder("Globals/SomeFormIsClosing");

                        // Checks the flags again, so these calls only act when the earlier block
                        // left live view or the session open.
                        if (MainCamera?.IsLiveViewOn ?? false)
                        {
                            MainCamera.StopLiveView();
                        }
                        if (MainCamera?.SessionOpen ?? false)
                        {
                            MainCamera.CloseSession();

                        }
                        APIHandler?.Dispose();

                        // Forces a garbage collection as the last step of shutdown.
                        System.GC.Collect();
                    }
                }
            }


        }


        /// <summary>
        /// Holds one flag for each startup check, apart from HasServerAccess, which is a property.
        /// </summary>
        public class systemChecks
        {
            public bool HasAppConfig, HasInternetPing, FolderInstalation, LoadUserSettings, HasFtpAccess;

            public bool HasServerAccess { get; set; }
          
        }


        public static SimpleHTTPServer LocalServer
        {
            get
            {
                if (_localServer == null)
                {
                    // The server is created on port 80 and serves the scans folder under
                    // local_path. Binding that port may need rights that the process does not
                    // have.
                    var port = 80;
                    var allips = GetIPGlobalProperties().GetActiveTcpConnections();
                    _localServer = new SimpleHTTPServer(local_path + @"\data\scans", port);
                }

                return _localServer;
            }
        }

        /// <summary>
        /// Second name for TorberioAPI that returns the same cached instance.
        /// </summary>
        public static GalrodorAPI DiacamAPI => TorberioAPI;

        public static IScanScreen currentformscan;

        /// <summary>
        /// Built once with the token read at first access, so a later change to settings.token does
        /// not reach the cached client.
        /// </summary>
        public static GalrodorAPI TorberioAPI
        {
            get
            {
                if (_api == null)
                {
                    // settings creates its value on demand, so this reads _settings through the
                    // getter rather than the raw field.
                    if (settings == null)
                        _api = new GalrodorAPI(null); // bypass auth
                    else
                        _api = new GalrodorAPI(settings.token);
                }
                return _api;
            }
        }

        public static List<NewScan> scanRes
        {
            get
            {
                // The null branch seeds the list with one NewScan(true), but the field starts as
                // an empty list and the setter never assigns null.
                if (_scanRes == null)
                {
                    _scanRes = new List<NewScan>();
                    _scanRes.Add(new NewScan(true));
                }
                return _scanRes;
            }
            set
            {

                // The assigned value is discarded: any assignment replaces the list with a new
                // empty one, so assigning to scanRes clears it.
                _scanRes = new List<NewScan>();

            }
        }

        public static formUploading FormUploading
        {
            get
            {
                // Created on first read and reused after that, so every caller shares one
                // uploading form.
                if (_formUploading == null)
                {
                    _formUploading = new formUploading();
                }
                return _formUploading;
            }

        }
    }

}
