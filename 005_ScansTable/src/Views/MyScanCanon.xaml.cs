/*
 * Drives one scan screen from start to finish: it shows the item and background choices, opens the
 * camera session and the serial link to the motor and light board, and shows live view with a
 * movable crop rectangle. It then records a turntable video and turns that video into cropped
 * frames. Camera events, serial lines and UI clicks all meet in shared fields (scanModel,
 * takeSnapshot, the cancellation flags) and in Globals, which other screens also read. The normal
 * order is: load, then ShowScreen, then btnOpenCamera_Click, then btnRecordVideo_Click, then the
 * "360 spin done" serial line or the watchdog calling VideoStop. After that,
 * MainCamera_DownloadReady downloads the video and Finalization processes it. Finalization tears
 * down the camera, API and serial link before it extracts frames, so the screen cannot scan again
 * until it is rebuilt.
 */
using CyreRel;
using CyreRel.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for MyScanCanon.xaml
    /// </summary>
    public partial class MyScanCanon : UserControl
    {

        // Members goes here.
        #region "Members"
        #region "user and member variable"
        public MyScanCanon()
        {
            InitializeComponent();
            // get the app memoery snapshot at the begining of the screen
            Utils.AppMemoryUseDiagnostics();
            // Initailize the canon ViewModel through the Globals 
            scanModel = Globals.MainModel.scanCanonModel;

            //initialize the camera 
            Globals.APIHandler = new EOSDigital.API.CanonAPI();
            Globals.APIHandler.CameraAdded += APIHandler_CameraAdded;
            EOSDigital.API.ErrorHandler.SevereErrorHappened += ErrorHandler_SevereErrorHappened;
            EOSDigital.API.ErrorHandler.NonSevereErrorHappened += ErrorHandler_NonSevereErrorHappened;


            // Default folder for host-side saves. BrowseButton_Click opens the folder picker here
            // when the folder exists.
            string markUpImagesDefaultPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "RemotePhoto/newupload");
            SavePathTextBox.Text = markUpImagesDefaultPath;

            SaveFolderBrowser.Description = "Save Images To...";
            // Initialize the SetImageAction 

            SetImageAction = new Action<BitmapImage>((img) =>
            {
                if (!isCanvasDimensionsSet)
                {
                    Globals.CroppingBoardHeight = LiveViewCanvas.Height;
                    Globals.CroppingBoardWidth = img.Width / img.Height * LiveViewCanvas.Height;
                    LiveViewCanvas.Width = img.Width / img.Height * LiveViewCanvas.Height;
                    SelectionRectangle.Width = img.Width / img.Height * LiveViewCanvas.Height;
                    LiveViewCanvas.VerticalAlignment = VerticalAlignment.Center;
                    isCanvasDimensionsSet = true;
                    ShowInstructions();
                    // Sizing happens once per control instance, so the crop rectangle is placed
                    // for the first time only after the canvas has real dimensions.
                    CropSellectionPagePre_loaded();
                }


                // takeSnapshot is set by ScanningProgressPagePre_loadedAsync once recording has
                // started, so the frame cropped here shows the item as it is being scanned.
                if (takeSnapshot && !scanModel.ledCross)
                {// Take a snapshot only if the TakeSnapShot is true and the cross light is off
                    CropSnapshot(img);// Cropp the Live view is we have a snapshot of it.

                    takeSnapshot = false;// TakeSnapShot is now false know that we cropped it.
                }
                // The frame is already frozen and the action already runs on the UI thread, so
                // this call only swaps the live background brush bound through the model.
                Dispatcher.Invoke(() => {

                    scanModel.bgbrush.ImageSource = img;
                });
                // shouldFocusCenter is raised by OpenCameraAndArduino_Video, and
                // setCamFocusToCenter clears it once live view reports on.
                if (shouldFocusCenter)
                {
                    setCamFocusToCenter();// for preformance I will use the shouldFocusCenter bool to preformes this function once
                }
            });

            // Fills Globals.CamList before Loaded runs ShowScreen, which reads
            // IsCanonCameraPresint. It also copies camera presence into Arduino.IsCanonCameraOn.
            RefreshCameraList();

            // IsInit gates the bulb, save-to and shutdown handlers, so selection events raised
            // while the XAML loads do not reach the camera.
            IsInit = true;

            // snaps is the step count that CalculateClicks divides a full turn into.
            // StartRecordingVideo and the serial handler compare scanNo against it to detect the
            // last step.
            Arduino.snaps = MAX_PROGRESS;
            RestartScannerProgress(Arduino.snaps);

            // Clears the frame lists in Globals that a previous scan may have left filled.
            Globals.rawImages = new List<System.Drawing.Image>();
            Globals.sourceImages = null;


            focusModeCameraOpened = false;

            // Developer builds show the timing, scan-settings and camera-control panels and return
            // early. Other builds collapse the same three panels. Both paths turn the short-video
            // mode off.
            if (Globals.IsDeveloper)
            {
                scanModel.IsShortVideo = false;
                scanTimeStackPanel.Visibility = Visibility.Visible;
                ScanSettingsSP.Visibility = Visibility.Visible;
                CanonCameraControleGrid.Visibility = Visibility.Visible;
                return;
            }
            scanModel.IsShortVideo = false;
            scanTimeStackPanel.Visibility = Visibility.Collapsed;
            ScanSettingsSP.Visibility = Visibility.Collapsed;
            CanonCameraControleGrid.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Shared view model from Globals.MainModel. It is the DataContext and carries the crop
        /// frame, LED states, scan state and camera values used by almost every method here.
        /// </summary>
        private MyScanCannonViewModel scanModel;
        public static string Item;
        public static string type;
        /// <summary>
        /// The new modifier hides the inherited Background property, so an unqualified Background
        /// inside this class means this static string, not the control's brush.
        /// </summary>
        public static new string Background;
        public static string selectedLightSettings;
        /// <summary>
        /// isCancellationNeeded, isCanecllationScan and isCanecllationInProgress form the cancel
        /// state machine that btnRecordVideo_Click starts and VideoDataReceivedHandler advances,
        /// one serial line per step.
        /// </summary>
        private bool isCancellationNeeded;
        private bool isCanecllationScan;
        private bool isCanecllationInProgress;
        private int DisplayedImage;
        private bool SingleShot;
        /// <summary>
        /// Which part of the crop rectangle the pointer is over. MouseDown sets it and MouseMove
        /// uses it while the left button is held.
        /// </summary>
        private HitType MouseHitType;
        private Point pointOrig;
        private Point mouseLocation;
        /// <summary>
        /// mouseLocationInBorder is the current pointer position and onClickMouseLocationInBorder
        /// is the previous one. Each drag handler resizes by their difference, and MouseMove moves
        /// the previous point forward after every step so deltas do not add up.
        /// </summary>
        private Point mouseLocationInBorder;
        private Point onClickMouseLocationInBorder;
        private bool IsInit;
        /// <summary>
        /// One-shot flag: the next live frame with the cross light off is cropped into
        /// videoSnapshot, and the flag is then cleared.
        /// </summary>
        private bool takeSnapshot;
        /// <summary>
        /// Cropped, sharpened still of the item. ProcessingPage_loaded shows it in place of live
        /// view while the video is downloaded and processed.
        /// </summary>
        private ImageBrush videoSnapshot;
        private Action<BitmapImage> SetImageAction;
        /// <summary>
        /// Last camera download progress. getImagesFromVideoAsync adds the frame-extraction
        /// progress on top of it, so the bar keeps rising rather than restarting.
        /// </summary>
        private double downloadProgressValue;
        private int ErrCount;
        private bool isCanvasDimensionsSet;
        /// <summary>
        /// Progress maximum for the recording phase. StartRecordingVideo also uses it as a 100 ms
        /// delay between its two autofocus commands.
        /// </summary>
        private const int MAX_PROGRESS = 100;
        private int ProgressCounter;
        /// <summary>
        /// isCropping lets onModelUpdate react to crop-ratio changes only while the crop page is
        /// active. shouldFocusCenter asks SetImageAction to centre the focus once.
        /// </summary>
        private bool isCropping, shouldFocusCenter;
        /// <summary>
        /// Download being processed. Finalization deletes the file from the camera, releases its
        /// reference and then nulls this field.
        /// </summary>
        private EOSDigital.API.DownloadInfo currDownloadInfo;
        /// <summary>
        /// Settings saved for the current item, type, scan type and background combination. They
        /// are loaded when the camera opens and may be null when none exist, in which case camera
        /// and light defaults are used instead.
        /// </summary>
        private ScanSettingsModel scanSettings;
        private bool videoShooting;
        /// <summary>
        /// Bulb exposure time in seconds, kept in step with BulbBox and BulbSlider.
        /// </summary>
        private int BulbTime = 30;
        private System.Windows.Forms.FolderBrowserDialog SaveFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
        /// <summary>
        /// ErrLock guards ErrCount, which ReportError raises and lowers around a UI lockdown.
        /// </summary>
        private object ErrLock = new object();
        private object _lock = new object();
        private Brush firstMsgColor = new SolidColorBrush(Color.FromArgb(255, 221, 208, 8));
        private Brush secondMsgColor = new SolidColorBrush(Color.FromArgb(255, 0, 208, 20));
        private Brush msgTextColor = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        /// <summary>
        /// Custom cursor built from an embedded resource. It is shown while the left Ctrl key is
        /// held in focus mode.
        /// </summary>
        public static Cursor FocusCursor = new Cursor(new MemoryStream(CyreRel.Properties.Resources.FocusCursor));
        /// <summary>
        /// True between opening the camera for video and returning to scan settings. SetHitType
        /// reports Focus only while it is set.
        /// </summary>
        private bool focusModeCameraOpened { get; set; }

        /// <summary>
        /// Both flags gate extra log lines that trace camera commands and processing steps.
        /// </summary>
        private bool IsDeepDebugNeeded = true, IsCameraDeepDebugNeeded = true;

        /// <summary>
        /// timerToStopscan is the 25-second recording watchdog, and progressTimer advances the bar
        /// during recording. Both are created in StartRecordingVideo.
        /// </summary>
        System.Timers.Timer timerToStopscan, progressTimer;
        TimeSpan deviceStart;
        /// <summary>
        /// Set when a scan is cancelled, so a later CropSellectionPage_loaded keeps the user's
        /// rectangle and does not attach onModelUpdate a second time.
        /// </summary>
        bool ReturnScan;
        /// <summary>
        /// Filled by CalculateClicks with motor steps per scan step. The entries always add up to
        /// 4096.
        /// </summary>
        List<int> Click { get; set; } = new List<int>();
        /// <summary>
        /// Maps to Globals.MainCamera, so setting this to null also clears the camera other screens
        /// see.
        /// </summary>
        private EOSDigital.API.Camera camera
        {
            get
            {
                return Globals.MainCamera;
            }

            set
            {
                Globals.MainCamera = value;
            }
        }
        #region "colors - font"

        /// <summary>
        /// Static colors are initialised before any instance exists, so these instance brushes can
        /// use colors declared further down.
        /// </summary>
        private SolidColorBrush FontEnableBrush = new SolidColorBrush(FontEnableColor);
        private SolidColorBrush FontDisableBrush = new SolidColorBrush(FontDisableColor);

        /// <summary>
        /// Set by CalculateClicks, which writes it after building the step list.
        /// </summary>
        public  static double angleModifier = 1;
        private static Color FontEnableColor = Color.FromRgb(0, 86, 125);
        private static Color FontDisableColor = Color.FromRgb(150, 185, 201);

        #endregion

        /// <summary>
        /// Plate that every rotation command targets. onPlate_Selected, onHolder_Selected and saved
        /// scan settings change it, and SaveNewScanSetting stores it.
        /// </summary>
        private ArduinoPlateType plateTypeToRotate = ArduinoPlateType.Plate;
        #endregion

        #region "Enums"
        /// <summary>
        /// The four corners, four edges and body of the crop rectangle. Focus means a click should
        /// set the focus point rather than move the rectangle.
        /// </summary>
        private enum HitType
        {
            None, Body,
            TL, TR, BR, BL,
            L, R, B, T,
            Focus
        }
        #endregion
        #endregion
        // Methods goes here.
        #region "Methods"

        #region "Public methods"

        #region "On load and Unload  methods"
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Order matters. ShowScreen opens the serial link and checks the camera before
            // PreSelectLastScan rebuilds the choice buttons from the last saved scan, and the
            // state is set to selectScn before the DataContext is attached.
            Utils.LogInfo("MyScanCannon/UserControl_Loaded: Loading");
            NewScansDB.GetLastScan();
            // panel3 holds the live-view controls and SelectingPanel the item and background
            // choices. Only the choices are shown on load.
            panel3.Visibility = Visibility.Hidden;
            SelectingPanel.Visibility = Visibility.Visible;
            ShowScreen();// Shows the initial Screen
            PreSelectLastScan();
            scanModel.transPoint = new TranslateTransform(0, 0);
            Globals.MainModel.extScan1Enabled = false;
            Globals.MainModel.extScan2Enabled = false;
            tbSpin.Foreground = FontEnableBrush;
            scanModel.scanState = ScanState.selectScn;
            // Set after selectScn, so the LED boxes taking the model's values send nothing.
            DataContext = scanModel;
        }
        private bool InitArduino()
        {

            // Opens the serial port only when it is not already open. VideoDataReceivedHandler is
            // registered as the line handler, so every message from the board passes through it.
            if (!Arduino.IsInitialized || Arduino.serial1 == null)
            {// not initilized yet
                Utils.LogInfo("MyScanCanon/InitArduino: arduino not started, starting...");

                if (!Arduino.OpenSerial(VideoDataReceivedHandler, true))
                {
                    Utils.LogInfo("MyScanCanon/InitArduino: Unable to start arduino");
                    return false;
                }

            }
            // Checked again after opening, because OpenSerial can report success without leaving
            // serial1 set. A null port counts as failure.
            if (Arduino.serial1 == null)
            {
                Utils.LogInfo("MyScanCanon/InitArduino: Unable to start arduino ");
                return false;
            }
            Utils.LogInfo("MyScanCanon/InitArduino: arduino already started | IsInitialized=" + Arduino.IsInitialized);

            Utils.LogInfo("MyScanCanon/InitArduino: COM port initialized");
            // The model's motor positions are reset to 1 each time this runs successfully, whether
            // the port was just opened or was already open.
            scanModel.CameraTilt = 1;
            scanModel.CameraZoom = 1;// Initialize the camera to a 0 zoom Value.
            scanModel.CameraAngle = 1;// Init the Camera vertical movment to the 'Zero' value that is 1;
            return true;
        }
        private bool InitArduinoCommands()
        {
            // Called from VideoDataReceivedHandler whenever the board sends its greeting line.
            // Wait() blocks the serial handler until the reset to defaults has finished.
            Utils.LogInfo("MyScanCanon/InitArduinoCommands: Initing arduino");
            if (Arduino.serial1 == null)
            {
                return false;
            }
            Arduino.PreformCameraAction(true);
            Arduino.BackToDefault_DiacamPlus().Wait();
            return true;
        }

        private bool InitCamera()
        {

            // Returns false, rather than throwing, when the session cannot be opened, so
            // PreInitCamera can show a message instead.
            try
            {
                return CameraOpenSession();
            }
            catch (Exception ex)
            {

                Utils.LogInfo($"MyScanCannon/initCamera: CanonOpenSession threw an Exceprion! Info: {ex?.ToString()}");
                Utils.LogInfo($"MyScanCannon/initCamera: ArduinoCamera Status is : {Arduino.IsCanonCameraOn}, " +
                    $"the camera list is not empty {IsCanonCameraPresint}! Info: " +
                    $"{ex?.ToString()}");


                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera?.CloseSession();");
                }
                // The failed session is closed and the camera reference dropped, so the next
                // attempt starts from a fresh camera list.
                camera?.CloseSession();
                camera = null;// Init the Object
                RefreshCameraList();// Refreshes the camera list.

                //close the camera from the DiaCam Plus side!
                if (!IsCanonCameraPresint)
                    Arduino.PreformCameraAction(true);
                // When no camera is left in the list, PreformCameraAction(true) is sent to the
                // board before returning false.
                return false;


            }
        }

        private bool CameraOpenSession()
        {
            // Always takes the first camera in Globals.CamList. The camera's log lines go to the
            // log under a "Camera Logger" tag.
            if (IsCanonCameraPresint)
            {// Check if we even have a camera !
                camera = Globals.CamList[0];

                Action<string> camCulture = (str) =>
                {
                    Utils.LogInfo("CanonSession", "Camera Logger", $"{str}");
                };
                camera.OpenSession(camCulture);


                if (IsCameraDeepDebugNeeded)
                {

                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.LiveViewUpdated += MainCamera_LiveViewUpdated");
                }
                //initialize the camera events 
                camera.LiveViewUpdated += MainCamera_LiveViewUpdated;
                // The handlers are attached after OpenSession, so no camera event arrives before
                // the session exists. UnloadCamera closes the session but does not detach them.
                camera.ProgressChanged += MainCamera_ProgressChanged;
                camera.StateChanged += MainCamera_StateChanged;
                camera.DownloadReady += MainCamera_DownloadReady;
                camera.CameraHasShutdown += MainCamera_HasShutdown;
                camera.ObjectChanged += MainCamera_ObjectChanged;
                // Copies every property change the camera reports into its cameraModel, so the
                // stored values follow changes made on the camera body.
                camera.PropertyChanged += (Sender, eventID, propID, parameter) =>
                {

                    camera?.cameraModel.SetPropertyInt32(propID, (uint)parameter);
                }; 
                return true;
            }
            return false;
        }


        private static System.Drawing.Image CropImage(System.Drawing.Bitmap img, System.Drawing.Rectangle cropRect)
        {
            // Copies cropRect from the source into a new bitmap the size of the rectangle, drawn
            // at its origin. A rectangle of (100, 50, 200, 150) gives a 200×150 bitmap holding
            // that part of the source.
            System.Drawing.Bitmap originalImg = img;
            System.Drawing.Bitmap target = new System.Drawing.Bitmap(cropRect.Width, cropRect.Height);

            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(target))
            {
                g.DrawImage(originalImg, new System.Drawing.Rectangle(0, 0, target.Width, target.Height),
                                 cropRect,
                                 System.Drawing.GraphicsUnit.Pixel);
            }
            return target;
        }
        private System.Drawing.Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            // Encodes the WPF image as BMP in memory and loads it into a GDI+ Bitmap. The copy
            // made on return does not depend on the stream, which is disposed when the using block
            // ends.
            using (System.IO.MemoryStream outStream = new System.IO.MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(outStream);

                return new System.Drawing.Bitmap(bitmap);
            }
        }


        private void CropSnapshot(BitmapImage img)
        {
            try
            {
                //Take the Croping Board varibles and use them to calculi sharpenen the image  
                if (IsDeepDebugNeeded)
                {
                    Utils.LogInfo($"MyScanCanon/CropSnapshot: started ");
                }
                // The cropping board is the canvas size fixed by SetImageAction. The frame
                // rectangle is given in board units and is scaled to pixels of this frame.
                int croppingWidth = (int)Globals.CroppingBoardWidth,
                  CroppingHight = (int)Globals.CroppingBoardHeight;
                CalculateCroppedImageDimensions(out double XOut, out double YOut, out double widthOut, out double heightOut, (int)img.Width, (int)img.Height, croppingWidth, CroppingHight);

                // Initlaize the BitmapImage from the source BitmapImage
                System.Drawing.Image croped = CropImage(BitmapImage2Bitmap(img),
                    new System.Drawing.Rectangle(
                        (int)XOut,
                        (int)YOut,
                        (int)widthOut,
                        (int)heightOut));
                // Fixed sharpening for the preview still only. The processed frames take their
                // level from sharpenLevelTextBox in getImagesFromVideoAsync.
                double sharpenLevel = 0.2;
                if (IsDeepDebugNeeded)
                {
                    Utils.LogInfo($"SnapShot sharp level is set to {sharpenLevel}");
                }
                // On any failure the catch only logs, so videoSnapshot keeps its earlier value or
                // stays null. setLiveViewSnapShot handles the null case.
                videoSnapshot = new ImageBrush
                {
                    ImageSource = Utils.ConvertImage(ImageProcessor.Sharpen(new System.Drawing.Bitmap(croped), sharpenLevel))
                };
            }
            catch (Exception err)
            {
                Utils.LogInfo($"MyScanCanon/CropSnapshot:", "Exception", "Unable to crop image" + Environment.NewLine + $"Exception: {err?.ToString()}");
            }
        }

        /// <summary>
        /// Take the ImageBrush videoSnapshot and  Sets the brush to the LiveViewCanavas. 
        /// the reason for this will is to have a qulity image that does not consome as much memory.
        /// AKA Sharpening and croping.
        /// 
        /// </summary>
        private void setLiveViewSnapShot()
        {
            // With no snapshot, the model's background brush is replaced by an empty brush and the
            // canvas is left unchanged.
            if (!(videoSnapshot is ImageBrush))// Make sure we have a viedeosnapshot : if not init it.
            {
                Dispatcher.Invoke(() =>
                {
                    scanModel.bgbrush = new ImageBrush();
                });
                return;
            }
            LiveViewCanvas.Dispatcher.Invoke(() =>
            {
                // Keeps the snapshot's aspect ratio against the preview size, then scales to 45%.
                // For a tall canvas with preview height 640 and a 400×300 snapshot, width = 400 /
                // 300 × 640 ≈ 853.3, which becomes about 384×288 after scaling.
                if (LiveViewCanvas.Height > LiveViewCanvas.Width)
                {
                    LiveViewCanvas.Height = scanModel.PreviewOriginalViewDimentions.Height;
                    LiveViewCanvas.Width = videoSnapshot.ImageSource.Width / videoSnapshot.ImageSource.Height * scanModel.PreviewOriginalViewDimentions.Height;
                }
                else
                {
                    LiveViewCanvas.Width = scanModel.PreviewOriginalViewDimentions.Width;
                    LiveViewCanvas.Height = videoSnapshot.ImageSource.Height / videoSnapshot.ImageSource.Width * scanModel.PreviewOriginalViewDimentions.Width;
                }
                LiveViewCanvas.Width *= 0.45;
                LiveViewCanvas.Height *= 0.45;
                LiveViewCanvas.VerticalAlignment = VerticalAlignment.Top;
                Utils.LogInfo($"MyScanCanon/setLiveViewSnapShot: Dimensions of snapshot will be set to:{LiveViewCanvas.Width}X{LiveViewCanvas.Height}");
            });

            setLiveViewCanvasImageBrush(videoSnapshot);
        }

        /// <summary>
        /// Set the LiveViewCanvas dimintions to what they should be.
        /// </summary>
        private void setCanvasDimintion()
        {
            // Fits the snapshot's aspect ratio inside the current canvas. On a 675×450 canvas with
            // a 400×300 snapshot, HeightRatio = 300 / 400 × 675 = 506.25 exceeds 450, so width
            // becomes 400 / 300 × 450 = 600, giving 600×450.
            if (!(videoSnapshot is null))
                Dispatcher.Invoke(() =>
                {// set the Dimentions of we have a res.
                 // Initlaize the variables we will use to figure out the Dimentions 
                 // using the original image.
                    var HeightRatio = ((double)videoSnapshot.ImageSource.Height / (double)videoSnapshot.ImageSource.Width) * LiveViewCanvas.Width;
                    var WidthRatio = ((double)videoSnapshot.ImageSource.Width / (double)videoSnapshot.ImageSource.Height) * LiveViewCanvas.Height;
                    if (HeightRatio <= LiveViewCanvas.Height)// if our witdh is too small fillw it.
                        LiveViewCanvas.Height = HeightRatio;
                    else
                        LiveViewCanvas.Width = WidthRatio;
                    LiveViewCanvas.HorizontalAlignment = HorizontalAlignment.Center;
                    LiveViewCanvas.VerticalAlignment = VerticalAlignment.Center;
                });
        }


        private void ProcessingPage_loaded()
        {

            // The progress maximum below adds TotalFrames, so a zero count stops here. The
            // exception reaches the caller, MainCamera_DownloadReady, whose catch logs it and
            // whose finally still runs Finalization.
            if (scanModel.TotalFrames == 0)
                throw new Exception($"TotalFrames is set to zero!");

            // The bar's maximum covers the download's 0–100 plus one unit per frame, matching how
            // getImagesFromVideoAsync adds its progress to downloadProgressValue.
            RestartScannerProgress(MAX_PROGRESS + scanModel.TotalFrames);// Restart the spinners
            setCanvasDimintion();// Sets the Dimintions of the LiveViewCavans
            setLiveViewSnapShot();
            Dispatcher.Invoke(() =>
            { //setting up the Processing Controles
                CanonCameraControleGrid.Visibility = Visibility.Hidden;

                RecordingProgressControlsGrid.Visibility = Visibility.Hidden;
                SelectionRectangle.Visibility = Visibility.Collapsed;
                processingTextBlock.Text = $"Processing...";
                processingTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
                processingTextBlock.VerticalAlignment = VerticalAlignment.Bottom;
                processingTextBlock.FontSize = 16;
                processingTextBlock.Margin = new Thickness(5, 5, 15, 5);
                processingTextBlock.Visibility = Visibility.Visible;
            });
            // Stops onModelUpdate from resizing the rectangle while the download and processing
            // run.
            isCropping = false;
            // The settings dialog is modal and must be on the UI thread. Task.Run lets this method
            // return first, and the bool from SaveNewScanSetting is discarded.
            Task.Run(() =>
            {
                Dispatcher.Invoke(() =>
                {

                    return SaveNewScanSetting();// Save the scan settings
                }
                );
            });
        }

        private void Rectangle_dragedFromTop()
        {
            // Dragging the top edge by dy moves the top and keeps the bottom in place. Example:
            // height 200 and dy 10 give height 190, frameY + 10, and with a 4:3 ratio a width of
            // 253.3. isSizeUnderStep holds when both sizes reach their minimums, and
            // isLocationOutOfBounds holds when the new rectangle lies inside the canvas. The
            // change is applied only when both hold.
            if (onClickMouseLocationInBorder.Y != mouseLocationInBorder.Y)
            {
                double dy = mouseLocationInBorder.Y - onClickMouseLocationInBorder.Y;
                double newHeight = SelectionRectangle.Height - dy;
                double newWidth = SelectionRectangle.Width;
                if (scanModel.getCropRatio() > 0)
                    newWidth = newHeight * scanModel.getCropRatio();
                double newX = scanModel.frameX, newY = scanModel.frameY + dy;
                bool isSizeUnderStep = (newWidth >= SelectionRectangle.MinWidth && newHeight >= SelectionRectangle.MinHeight);
                bool isLocationOutOfBounds = (newX >= 0 && newY >= 0 && newX + newWidth <= LiveViewCanvas.ActualWidth && newY + newHeight <= LiveViewCanvas.ActualHeight);
                if (isSizeUnderStep && isLocationOutOfBounds)
                {
                    SelectionRectangle.Width = newWidth;
                    SelectionRectangle.Height = newHeight;
                    scanModel.frameY += dy;
                }
            }
        }
        private void Rectangle_dragedFromBottom()
        {
            // The bottom edge changes only the height, and the width when a ratio is set. No
            // bounds check is made here, because MouseMove calls FixCropLocation right after and
            // clamps the result to the canvas.
            if (onClickMouseLocationInBorder.Y != mouseLocationInBorder.Y)
            {
                double dy = mouseLocationInBorder.Y - onClickMouseLocationInBorder.Y;
                double newHeight = SelectionRectangle.Height + dy;
                double newWidth = SelectionRectangle.Width;
                if (scanModel.getCropRatio() > 0)
                    newWidth = newHeight * scanModel.getCropRatio();
                if (newWidth >= SelectionRectangle.MinWidth && newHeight >= SelectionRectangle.MinHeight)
                {
                    SelectionRectangle.Width = newWidth;
                    SelectionRectangle.Height = newHeight;
                }
            }
        }
        private void Rectangle_dragedFromRight()
        {
            // The right edge grows the width by dx. With a ratio set the height follows: width 400
            // and dx 20 with a 4:3 ratio give 420×315. MouseMove's FixCropLocation keeps the
            // result inside the canvas.
            if (onClickMouseLocationInBorder.X != mouseLocationInBorder.X)
            {
                double dx = mouseLocationInBorder.X - onClickMouseLocationInBorder.X;
                double newWidth = SelectionRectangle.Width + dx;
                double newHeight = SelectionRectangle.Height;
                if (scanModel.getCropRatio() > 0)
                    newHeight = newWidth / scanModel.getCropRatio();
                if (newWidth >= SelectionRectangle.MinWidth && newHeight >= SelectionRectangle.MinHeight)
                {
                    SelectionRectangle.Width = newWidth;
                    SelectionRectangle.Height = newHeight;
                }
            }
        }
        private void Rectangle_dragedFromLeft()
        {
            // Same as the top edge on the other axis: dx moves frameX and shrinks the width, so
            // the right edge stays fixed. The change is skipped unless the new size meets the
            // minimums and the new rectangle fits the canvas.
            if (onClickMouseLocationInBorder.X != mouseLocationInBorder.X)
            {
                double dx = mouseLocationInBorder.X - onClickMouseLocationInBorder.X;
                double newWidth = SelectionRectangle.Width - dx;
                double newHeight = SelectionRectangle.Height;
                if (scanModel.getCropRatio() > 0)
                    newHeight = newWidth / scanModel.getCropRatio();
                double newX = scanModel.frameX + dx, newY = scanModel.frameY;
                bool isSizeUnderStep = (newWidth >= SelectionRectangle.MinWidth && newHeight >= SelectionRectangle.MinHeight);
                bool isLocationOutOfBounds = (newX >= 0 && newY >= 0 && newX + newWidth <= LiveViewCanvas.ActualWidth && newY + newHeight <= LiveViewCanvas.ActualHeight);
                if (isSizeUnderStep && isLocationOutOfBounds)
                {
                    SelectionRectangle.Width = newWidth;
                    SelectionRectangle.Height = newHeight;
                    scanModel.frameX = newX;
                }
            }
        }
        private void Rectangle_dragAll()
        {
            // Moves the whole rectangle and clamps its origin to [0, canvas size − rectangle
            // size]. On a 675-wide canvas with a 200-wide rectangle at x = 460, dx = 30 gives 490,
            // which is clamped to 475.
            if (onClickMouseLocationInBorder.X != mouseLocationInBorder.X)
            {
                double dx = mouseLocationInBorder.X - onClickMouseLocationInBorder.X;
                scanModel.frameX = Math.Min(LiveViewCanvas.ActualWidth - SelectionRectangle.Width, Math.Max(0, scanModel.frameX + dx));
            }
            if (onClickMouseLocationInBorder.Y != mouseLocationInBorder.Y)
            {
                double dy = mouseLocationInBorder.Y - onClickMouseLocationInBorder.Y;
                scanModel.frameY = Math.Min(LiveViewCanvas.ActualHeight - SelectionRectangle.Height, Math.Max(0, scanModel.frameY + dy));
            }
        }
        private void SetFocusPoint(MouseButtonEventArgs e)
        {
            // Converts the click from canvas units to live-view coordinates. It subtracts half of
            // a focus box one fifth the live-view size, so the click lands in the box's centre,
            // and then clamps to the live-view area.
            int canvasWidth = (int)LiveViewCanvas.Width, canvasHeight = (int)LiveViewCanvas.Height, liveViewWidth = camera.liveViewCoordSize.Width, liveViewHeight = camera.liveViewCoordSize.Height;
            if (liveViewWidth == 0 || liveViewHeight == 0)
            {
                liveViewWidth = 4924;
                liveViewHeight = 3271; // For the R camera
            }
            // With the fallback size, the box is 4924 / 5 = 984 by 3271 / 5 = 654 (integer
            // division). A click at the centre of a 675×450 canvas maps to (2462, 1635), which
            // becomes (1970, 1308) after subtracting half the box.
            int liveViewFocusBoxWidth = liveViewWidth / 5, liveViewFocusBoxHeight = liveViewHeight / 5;
            EOSDigital.SDK.Point point = new EOSDigital.SDK.Point();
            point.X = (int)((double)liveViewWidth / (double)canvasWidth * (double)e.GetPosition(LiveViewCanvas).X);
            point.Y = (int)((double)liveViewHeight / (double)canvasHeight * (double)e.GetPosition(LiveViewCanvas).Y);
            point.X -= liveViewFocusBoxWidth / 2;
            point.Y -= liveViewFocusBoxHeight / 2;
            if (point.X > liveViewWidth - 1)
                point.X = liveViewWidth - 1;
            else if (point.X < 0)
                point.X = 0;
            if (point.Y > liveViewHeight - 1)
                point.Y = liveViewHeight - 1;
            else if (point.Y < 0)
                point.Y = 0;
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo($"MyScanCannon", $"Camera Commands Order", $"MainCamera.SetZoomPositionSetting(PropertyID.Evf_ZoomPosition, p);" + point.ToString() + "");
            }
            camera.SetZoomPositionSetting(EOSDigital.SDK.PropertyID.Evf_ZoomPosition, point);
        }
        private void SelectionRectangle_MouseMove(object sender, MouseEventArgs e)
        {
            // While focus mode holds Ctrl, moving only shows the focus cursor. Clicks are handled
            // in MouseDown.
            if (MouseHitType == HitType.Focus && Globals.MainModel.IsContolePressed)
            {
                LiveViewCanvas.Cursor = FocusCursor;
                return;
            }
            // The rectangle cannot be edited during recording or on the selection screen.
            if (scanModel.scanState == ScanState.start || scanModel.scanState == ScanState.selectScn)
                return;
            mouseLocation = e.GetPosition(LiveViewCanvas);
            mouseLocationInBorder = e.GetPosition(LiveViewCanvas);
            scanModel.mouseX = mouseLocation.X;
            scanModel.mouseY = mouseLocation.Y;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // With a ratio set, corner drags resize through the horizontal edge only. The
                // ratio then fixes the width, and resizing the vertical edge as well would pull
                // the size twice.
                bool ratioIsSet = scanModel.getCropRatio() > 0;
                try
                {
                    switch (MouseHitType)
                    {
                        case HitType.Body: Rectangle_dragAll(); break;
                        case HitType.L: Rectangle_dragedFromLeft(); break;
                        case HitType.R: Rectangle_dragedFromRight(); break;
                        case HitType.T: Rectangle_dragedFromTop(); break;
                        case HitType.B: Rectangle_dragedFromBottom(); break;
                        case HitType.BR: { Rectangle_dragedFromBottom(); if (!ratioIsSet) Rectangle_dragedFromRight(); } break;
                        case HitType.BL: { Rectangle_dragedFromBottom(); if (!ratioIsSet) Rectangle_dragedFromLeft(); } break;
                        case HitType.TR: { Rectangle_dragedFromTop(); if (!ratioIsSet) Rectangle_dragedFromRight(); } break;
                        case HitType.TL: { Rectangle_dragedFromTop(); if (!ratioIsSet) Rectangle_dragedFromLeft(); } break;
                    }
                    // The rectangle's new size is copied back to the model. FixCropLocation clamps
                    // it, and buildCropRectangle recomputes both global crop areas from the
                    // result.
                    scanModel.frameHeight = SelectionRectangle.Height;
                    scanModel.frameWidth = SelectionRectangle.Width;
                    FixCropLocation();
                    buildCropRectangle(scanModel.frameX, scanModel.frameY, scanModel.frameWidth, scanModel.frameHeight);
                    // Moving the reference point to the current position makes the next MouseMove
                    // use only the movement since this one.
                    onClickMouseLocationInBorder = mouseLocationInBorder;
                }
                catch
                {

                }
            }
            else
            {
                // With no button held, the pointer only updates the hit type and cursor, which
                // prepares the next MouseDown.
                MouseHitType = SetHitType(SelectionRectangle, Mouse.GetPosition(LiveViewCanvas));
                scanModel.hitType = MouseHitType.ToString();
                SetMouseCursor();
            }
        }
        private void SelectionRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The hit type is worked out again at the press, so a click without a prior move still
            // grabs the right handle.
            MouseHitType = SetHitType(SelectionRectangle, Mouse.GetPosition(LiveViewCanvas));
            SetMouseCursor();
            if (MouseHitType == HitType.Focus)
            {
                SetFocusPoint(e);
                return;
            }
            // Records where the drag starts. cropEnabled is turned off until the next crop page
            // setup turns it on again.
            Point mouseDownPoint = e.GetPosition(SelectionRectangle);
            onClickMouseLocationInBorder = e.GetPosition(LiveViewCanvas);
            pointOrig = new Point(mouseDownPoint.X, mouseDownPoint.Y);
            scanModel.transPoint = new TranslateTransform(pointOrig.X, pointOrig.Y);
            scanModel.cropEnabled = false;
        }
        private void SelectionRectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        public void buildCropRectangle(double x, double y, double width, double height)
        {
            // Maps the board rectangle into a 960×640 preview and a 5472×3648 full-size image, and
            // stores both in Globals. Example: (66, 45, 330, 225) gives a preview area of (96, 64,
            // 480, 320) and a full-size area of (547, 365, 2736, 1824).
            double cropBoxWidth = 660, cropBoxHeight = 450;
            double previewWidth = 960, previewHeight = 640;
            double originalWidth = 5472, originalHeight = 3648;
            double previewCropXPos = Math.Round(x * (previewWidth / cropBoxWidth));
            double previewCropYPos = Math.Round(y * (previewHeight / cropBoxHeight));
            double fullHDCropXPos = Math.Round(x * (originalWidth / cropBoxWidth));
            double fullHDCropYPos = Math.Round(y * (originalHeight / cropBoxHeight));
            Globals.CropArea = new System.Drawing.Rectangle((int)previewCropXPos, (int)previewCropYPos,
                (int)Math.Round(width * (previewWidth / cropBoxWidth)), (int)Math.Round(height * (previewHeight / cropBoxHeight)));
            Globals.HighDefCropArea = new System.Drawing.Rectangle((int)fullHDCropXPos, (int)fullHDCropYPos,
                (int)Math.Round(width * (originalWidth / cropBoxWidth)), (int)Math.Round(height * (originalHeight / cropBoxHeight)));
            // The model frame, the translate transform and the rectangle's size are all set from
            // the same four values, so the drawn rectangle matches what the crop uses.
            scanModel.frameX = scanModel.transPoint.X = x;
            scanModel.frameY = scanModel.transPoint.Y = y;
            SelectionRectangle.Width = scanModel.frameWidth = width;
            SelectionRectangle.Height = scanModel.frameHeight = height;
            SelectionRectangle.RenderTransform = scanModel.transPoint;
        }
        private void FixCropLocation()
        {
            // With a ratio set, the minimum width follows from the minimum height. The origin is
            // then clamped so that a rectangle of minimum size still fits, and the size is clamped
            // to the canvas.
            double minWidth = SelectionRectangle.MinWidth;
            double minHeight = SelectionRectangle.MinHeight;
            if (scanModel.getCropRatio() > 0)
                minWidth = minHeight * scanModel.getCropRatio();
            scanModel.frameX = Math.Min(LiveViewCanvas.ActualWidth - minWidth, Math.Max(0, scanModel.frameX));
            scanModel.frameY = Math.Min(LiveViewCanvas.ActualHeight - minHeight, Math.Max(0, scanModel.frameY));
            scanModel.frameWidth = Math.Min(LiveViewCanvas.ActualWidth, Math.Max(minWidth, scanModel.frameWidth));
            scanModel.frameHeight = Math.Min(LiveViewCanvas.ActualHeight, Math.Max(minHeight, scanModel.frameHeight));
            // If the rectangle still runs past the right or bottom edge, that side is cut to the
            // edge and the other side is rescaled by the ratio. Example: canvas 675 wide, frameX
            // 600 and width 100 give a width of 75.
            if (scanModel.frameWidth + scanModel.frameX > LiveViewCanvas.ActualWidth)
            {
                scanModel.frameWidth = LiveViewCanvas.ActualWidth - scanModel.frameX;
                if (scanModel.getCropRatio() > 0)
                    scanModel.frameHeight = scanModel.frameWidth / scanModel.getCropRatio();
            }
            if (scanModel.frameHeight + scanModel.frameY > LiveViewCanvas.ActualHeight)
            {
                scanModel.frameHeight = LiveViewCanvas.ActualHeight - scanModel.frameY;
                if (scanModel.getCropRatio() > 0)
                    scanModel.frameWidth = scanModel.frameHeight * scanModel.getCropRatio();
            }
            // Applies the ratio once more from the height, or from the width when the height-based
            // width would not fit the canvas.
            if (scanModel.getCropRatio() > 0)
            {
                if (scanModel.frameHeight * scanModel.getCropRatio() <= LiveViewCanvas.ActualWidth)
                    scanModel.frameWidth = scanModel.frameHeight * scanModel.getCropRatio();
                else if (scanModel.frameWidth / scanModel.getCropRatio() <= LiveViewCanvas.ActualHeight)
                    scanModel.frameHeight = scanModel.frameWidth / scanModel.getCropRatio();
            }
            scanModel.transPoint.X = scanModel.frameX;
            scanModel.transPoint.Y = scanModel.frameY;
            SelectionRectangle.RenderTransform = scanModel.transPoint;
        }

        private HitType SetHitType(Rectangle rect, Point point)
        {
            // While the camera is open for focusing and Ctrl is held, every position counts as a
            // focus click, whatever the rectangle's position.
            if (focusModeCameraOpened && Globals.MainModel.IsContolePressed)
                return HitType.Focus;
            double left = scanModel.frameX, top = scanModel.frameY;
            double right = scanModel.frameBottomRight_x;
            double bottom = scanModel.frameBottomRight_y;
            // The hit area is the rectangle grown by 10 units on each side, so edges can be
            // grabbed from slightly outside.
            if (point.X < left - 10)
                return HitType.None;
            if (point.X > right + 10)
                return HitType.None;
            if (point.Y < top - 10)
                return HitType.None;
            if (point.Y > bottom + 10)
                return HitType.None;
            // The gaps from the pointer to the left and right edges are stored in the model
            // whenever the pointer is inside the hit area.
            scanModel.leftGAP = point.X - left;
            scanModel.rightGAP = right - point.X;
            // Corners are checked before edges. Example: with left 100 and top 50, a point at
            // (105, 55) is within 10 of both and gives TL, and (105, 120) gives L.
            if (point.X > left - 10 && point.X < left + 10)
            {
                if (point.Y < top + 10 && point.Y > top - 10)
                    return HitType.TL;
                else if (point.Y > bottom - 10 && point.Y < bottom + 10)
                    return HitType.BL;
                return HitType.L;
            }
            else if (point.X > right - 10 && point.X < right + 10)
            {
                if (point.Y < top + 10 && point.Y > top - 10)
                    return HitType.TR;
                else if (point.Y > bottom - 10 && point.Y < bottom + 10)
                    return HitType.BR;
                return HitType.R;
            }
            else if (point.Y < top + 10 && point.Y > top - 10)
                return HitType.T;
            else if (point.Y >= bottom - 10 && point.Y <= bottom + 10)
                return HitType.B;
            return HitType.Body;
        }

        /// <summary>
        /// Sets the mouse cursor according to the current hit type.
        /// </summary>
        private void SetMouseCursor()
        {
            // See what cursor we should display.
            Cursor desired_cursor = Cursors.Arrow;
            // Diagonal cursors for the corners, vertical and horizontal arrows for the edges, a
            // four-way cursor for the body and the focus cursor for Focus.
            switch (MouseHitType)
            {
                case HitType.None: desired_cursor = Cursors.Arrow; break;
                case HitType.Focus: desired_cursor = FocusCursor; break;
                case HitType.Body: desired_cursor = Cursors.SizeAll; break;
                case HitType.TL: case HitType.BR: desired_cursor = Cursors.SizeNWSE; break;
                case HitType.TR: case HitType.BL: desired_cursor = Cursors.SizeNESW; break;
                case HitType.B: case HitType.T: desired_cursor = Cursors.SizeNS; break;
                case HitType.L: case HitType.R: desired_cursor = Cursors.SizeWE; break;
            }
            LiveViewCanvas.Cursor = desired_cursor;
        }

        private bool PreInitCamera()
        {
            // Shows a checking message, then replaces it with a failure message or hides it,
            // depending on InitCamera.
            Utils.LogInfo($"MyScanCannon/PreInitCamera");
            Dispatcher.Invoke(() =>
            {
                scanModel.CameraMessage = "Checking Camera Drivers...";
                DriversMessage.Text = "Checking Camera Drivers...";
                DriversMessage.Visibility = Visibility.Visible;
            });

            if (!InitCamera())
            {//if the init camera is unsuccefull
                Utils.LogInfo($"MyScanCannon/PreInitCamera: Camera Not Connected");
                Dispatcher.Invoke(() =>
                {
                    DriversMessage.Text = "Cannot connect to camera";
                });
                return false;
            }

            Dispatcher.Invoke(() =>
            {
                DriversMessage.Visibility = Visibility.Collapsed;
            });
            return true;
        }

        /// <summary>
        /// Initializes the messages in the scan type stack to let the 
        /// user know if the arduino and the camera were plugged up the state is OK if not we show the user the right messages
        /// accordigly.
        /// </summary>
        public void ShowScreen()
        {

            // Here is an edge case that I needed to handle ! 
            // if the camera and the arduino are not plugged up the screen will just be blocked
            // I don't want that !
            if (InitArduino() & IsCanonCameraPresint &
                UiVideoMode_Loaded())
            {//the arduino & the camera are plugged up
                Utils.LogInfo($"MyScanCannon/ShowScreen: Camera present and Arduino initialized");
                Dispatcher.Invoke(() =>
                {
                    DriversMessage.Visibility = Visibility.Collapsed;
                    btnOpenCamera.IsEnabled = true;
                });
                return;
            }

            //determine which part is broken the camera or the Arduino .
            //tell the user that by showing them a messgae.
            if (!IsCanonCameraPresint)
            {
                DriversMessage.Text = "Camera not found";
                Utils.LogInfo($"MyScanCannon/ShowScreen: Camera not found");
                return;

            }
            // With no serial link, any live view is stopped and the session closed, so the camera
            // cannot be used without the lights and motors.
            if (Arduino.serial1 == null)
            {
                DriversMessage.Text = "Arduino Not Connected";
                Utils.LogInfo($"MyScanCannon/ShowScreen: Arduino Not Connected");
                if (camera?.IsLiveViewOn ?? false)
                {
                    if (IsCameraDeepDebugNeeded)
                    {
                        Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.StopLiveView();");
                    }
                    camera.StopLiveView();
                }
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera?.CloseSession();");
                }
                camera?.CloseSession();
                Dispatcher.Invoke(() =>
                {
                    DriversMessage.Visibility = Visibility.Visible;
                    btnOpenCamera.IsEnabled = false;
                });
                return;
            }
            else
            {
                Utils.LogInfo($"MyScanCannon/ShowScreen: Arduino Connected");
                DriversMessage.Visibility = Visibility.Collapsed;
                btnOpenCamera.IsEnabled = true;
            }
        }
        #endregion
        #region "Cropping And Light Button Methods"
        public void btCropSizeUp()
        {
            // Grows the height by 1 and sets the width to 4:3 of it. frameY moves up by 1, and
            // frameX moves left by half the width change. For 300×225: height 226, width 301.33,
            // and frameX moves left by 0.67.
            if (scanModel.frameX > 0)
            {
                scanModel.cropEnabled = false;
                double firstDifrence = 0;
                SelectionRectangle.Height += 1;
                firstDifrence = SelectionRectangle.Width - SelectionRectangle.Height * 1.33333;
                if (firstDifrence < 0)
                    firstDifrence *= -1;
                SelectionRectangle.Width = SelectionRectangle.Height * 1.33333;
                scanModel.frameY -= 1;
                scanModel.frameX -= firstDifrence / 2;
                scanModel.frameHeight = SelectionRectangle.Height;
                scanModel.frameWidth = SelectionRectangle.Width;
                FixCropLocation();
                buildCropRectangle(scanModel.frameX, scanModel.frameY, scanModel.frameWidth, scanModel.frameHeight);
            }
        }
        public void btCropSizeDown()
        {
            // Works like btCropSizeUp in reverse, and only while the rectangle is larger than
            // 200×150.
            if (SelectionRectangle.Height > 150 && SelectionRectangle.Width > 200)
            {
                scanModel.cropEnabled = false;
                double firstDifrence = 0;
                SelectionRectangle.Height -= 1;
                firstDifrence = SelectionRectangle.Width - SelectionRectangle.Height * 1.33333;
                if (firstDifrence < 0)
                    firstDifrence *= -1;
                SelectionRectangle.Width = SelectionRectangle.Height * 1.33333;
                scanModel.frameY += 1;
                scanModel.frameX += firstDifrence / 2;
                scanModel.frameHeight = SelectionRectangle.Height;
                scanModel.frameWidth = SelectionRectangle.Width;
                FixCropLocation();
                buildCropRectangle(scanModel.frameX, scanModel.frameY, scanModel.frameWidth, scanModel.frameHeight);
            }
        }
        public void btCropMoveUp()
        {
            // Moves the rectangle one unit up, but not from the top edge.
            if (scanModel.frameY > 0)
            {
                scanModel.cropEnabled = false;
                scanModel.frameY -= 1;
                FixCropLocation();
                buildCropRectangle(scanModel.frameX, scanModel.frameY, scanModel.frameWidth, scanModel.frameHeight);
            }
        }
        public void btCropMoveDown()
        {
            // 450 is the crop box height used by buildCropRectangle, so the rectangle stops one
            // step short of moving past the bottom.
            if (scanModel.frameBottomLeft_y < 450)
            {
                scanModel.cropEnabled = false;
                scanModel.frameY += 1;
                FixCropLocation();
                buildCropRectangle(scanModel.frameX, scanModel.frameY, scanModel.frameWidth, scanModel.frameHeight);
            }
        }
        #endregion
        #region "Camera Code Region"

        #region "Camera Event Handlers"
        private void APIHandler_CameraAdded(EOSDigital.API.CanonAPI sender)
        {
            try
            {
                // The SDK raises CameraAdded on its own thread. The list refresh and ShowScreen
                // touch controls, so they run through the Dispatcher.
                Dispatcher.Invoke((System.Action)(() =>
                {
                    RefreshCameraList();
                    ShowScreen();
                }));
            }
            catch (Exception err)
            {
                ReportError(err.Message, false);
                Utils.LogInfo($"APIHandler_CameraAdded", "Exception", err.InnerException?.ToString());
            }
        }
        private void MainCamera_StateChanged(EOSDigital.API.Camera sender, EOSDigital.SDK.StateEventID eventID, int parameter)
        {
            try
            {
                Utils.LogInfo($"MyScanCanon/StateChanged", $"Camera Message", $"{eventID}");
                // Answers the camera's shutdown warning with a command that extends its timer, so
                // the camera stays on during long sessions.
                if (eventID == EOSDigital.SDK.StateEventID.WillSoonShutDown)
                {
                    Utils.LogInfo("MyScanCanon/StateChanged: Sending command to Extend ShutDown Timer");
                    if (IsCameraDeepDebugNeeded)
                    {
                        Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SendCommand(CameraCommand.ExtendShutDownTimer);");
                    }
                    camera.SendCommand(EOSDigital.SDK.CameraCommand.ExtendShutDownTimer, 0, true);
                }
                // A real shutdown after construction marks the camera off and returns to the
                // settings screen.
                if (eventID == EOSDigital.SDK.StateEventID.Shutdown && IsInit)
                {
                    Arduino.IsCanonCameraOn = false;
                    BtnBackToScanSettings_Click(null, null);
                }
            }
            catch (Exception e)
            {
                ReportError(e.Message, false);
            }
        }
        /// <summary>
        /// Raises each time the camera results a new frame 
        /// mainly used for the live veiew (light box) streaming 
        /// from the camera.
        /// </summary>
        /// <param name="sender"> EOSDigital.API </param>
        /// <param name="img">The camera Live View Stream </param>

        private void MainCamera_LiveViewUpdated(EOSDigital.API.Camera sender, Stream img)
        {
            try
            {


                // The frame is decoded with CacheOption.OnLoad, so it no longer needs the SDK
                // stream once the using block disposes the wrapper. Freeze lets the UI thread use
                // an image created on the SDK thread.
                using (var wrap = new WrapStream(img))
                {
                    img.Position = 0;
                    var EvfImage = new BitmapImage();
                    EvfImage.BeginInit();
                    EvfImage.StreamSource = wrap;
                    EvfImage.CacheOption = BitmapCacheOption.OnLoad;
                    EvfImage.EndInit();
                    EvfImage.Freeze();
                    // BeginInvoke queues the frame without blocking the SDK thread, and
                    // SetImageAction handles it on the UI thread.
                    Dispatcher.BeginInvoke(SetImageAction, EvfImage);
                }

            }
            catch (Exception ex)
            {
                ReportError(ex.Message, false);
            }

        }
        bool isVideoDownloaded { get; set; }
        private void MainCamera_DownloadReady(EOSDigital.API.Camera sender, EOSDigital.API.DownloadInfo Info)
        {
            try
            {
                // isVideoDownloaded is false during the download and true once Finalization is
                // about to run.
                isVideoDownloaded = false;
                Utils.LogInfo("MyScanCanon/DownloadReady", "Camera Download Ready", $"{Info}");
                // Swaps live view for the processing view, shows the snapshot and asks about
                // saving settings, before the download starts.
                ProcessingPage_loaded();// Let the Device know we want to start 
                                        // This folder is where we will save the downloaded file
                string FolderPath = GetImagePath(Globals.scanRes.Last().ScanID);
                // Save the downloadInfo class globally so we consitantly what to download.
                currDownloadInfo = Info;
                // The reference is retained so the file stays valid through DownloadFile.
                // Finalization releases it.
                sender.RetainReference(Info.Reference);// Retain the reference
                sender.DownloadFile(Info, FolderPath);// Downloads the file and runns the event 
                //Write down the video name and that it came from the canon camera
                Globals.scanRes.Last().videoName = Info.FileName;
                Globals.scanRes.Last().isCanonCamera = true;
            }
            catch (Exception error)
            {
                Utils.LogInfo("MyScanCanon/DownloadReady", "Exception", $"Video download done " + $"\n|=>{error?.ToString()}");
            }
            finally
            {
                // Finalization runs even when the download threw, so the screen always moves on to
                // processing or to the preview.
                isVideoDownloaded = true;
                Utils.LogInfo("MyScanCanon/DownloadReady: Video download done");
                Finalization();
            }
        }
        /// <summary>
        /// this functions throws an erorr if the camrea is removed! 
        /// We need to take the camera event and put it somewhere safe so when we have the 
        /// a live folder we can pull it bask up.
        /// </summary>
        /// <param name="sender">the camera</param>
        private void MainCamera_HasShutdown(object sender)
        {
            Utils.LogInfo("MyScanCanon/HasShutdown", "Camera Message", "Camera Shutdown");
            // Drops the session and camera, disables opening, and marks the camera off for the
            // board logic.
            UnloadCamera();
            Dispatcher.Invoke(() => { btnOpenCamera.IsEnabled = false; });
            Arduino.IsCanonCameraOn = false;
        }
        private void MainCamera_ObjectChanged(object sender, EOSDigital.SDK.ObjectEventID obEvId, IntPtr intptr)
        {
            try
            {
                // Every object event except these two frequent ones is logged. Exceptions are
                // ignored.
                if (!new EOSDigital.SDK.ObjectEventID[] { EOSDigital.SDK.ObjectEventID.VolumeInfoChanged,
                                                          EOSDigital.SDK.ObjectEventID.DirItemCreated }
                                                          .Contains(obEvId))    //these events are raised too often to be logged
                {
                    Utils.LogInfo("MyScanCanon/ObjectChanged", "Camera Object Changed", "ObjectEventID: " + obEvId);
                }

            }
            catch
            {
            }
        }
        private void MainCamera_ProgressChanged(object sender, int progress)
        {
            // The download percentage is stored so that frame-extraction progress can be added to
            // it.
            SetScannerProgress(downloadProgressValue = progress);
        }
        /// <summary>
        /// Should be called at the end of each scan 
        /// it cleaning up the lists for the next scan.
        /// </summary>
        private async void Finalization()
        {
            if (IsDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon/Finalization: Finalizing Started");
            }
            // Deleting the file from the camera and releasing its reference are tried separately,
            // so a failure in one does not skip the other. The download info is always cleared.
            if (currDownloadInfo != null)
            {
                if (IsDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon/Finalization: -- Deleting downloaded video from camera");
                }
                try
                {
                    camera.DeleteDownloadedFile(currDownloadInfo);
                }
                catch (Exception e)
                {
                    Utils.LogInfo("Utils/DeleteFilesAndFoldersRecursively", "Exception", " Delete Downloaded File |=> " + e.Message);

                }
                finally
                {
                    try
                    {

                        camera.ReleaseReference(currDownloadInfo.Reference);


                    }
                    catch (Exception e)
                    {
                        Utils.LogInfo("Utils/DeleteFilesAndFoldersRecursively", "Exception", " Release Reference Downloaded File |=> " + e.Message);

                    }

                    currDownloadInfo = null;
                }

            }
            // Closes the camera, disposes the API and disconnects the serial link before the long
            // frame processing.
            UserControl_Unloaded();
            Globals.MainModel.ExpandersCanonScanExtended(false);
            Arduino.PreformCameraAction(false);
            // Crop the image befor moving to the script.
            CalculateAndSetCroppedImageDimensions(out double XIn, out double YIn, out double widthIn, out double heightIn, out int Height, out int Width);
            //Start Processing the Video 
            int numOfFrames = await Task.Run(() =>
            {
                return getImagesFromVideoAsync(XIn, YIn, widthIn, heightIn );
            });

            Globals.scanRes.Last().NumOfFrames = numOfFrames;
            string bmpPath = GetImagePath(Globals.scanRes.Last().ScanID);
            RestartScannerProgress(numOfFrames);
            Globals.ImageManager = new ScanImageManagerViewModel(numOfFrames, bmpPath);
            // Frames are processed with their own progress range, and the preview view is shown
            // only after they finish.
            await Globals.ImageManager.ProcessFrames((progress) =>
            {
                SetScannerProgress(progress);
            });

            if (IsDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon/Finalization: setting ScanPreviewView ");
            }
            // SingleShot and videoShooting tell the preview view what kind of capture produced the
            // frames.
            Dispatcher.Invoke(() => { Globals.MainModel.CenterApp = new ScanPreviewView(SingleShot, videoShooting); });


            if (IsDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon/Finalization: Finsihed ");
            }
        }
        /// <summary>
        /// Calculates the cropped image dimensions. and updates the UI Label with the result of this function
        /// </summary>
        /// <param name="XOut">outputs th X location of the crop</param>
        /// <param name="YOut">outputs th Y location of the crop</param>
        /// <param name="widthOut">outputs the width of the image.</param>
        /// <param name="heightOut">outputs the height of the image.</param>
        public void CalculateCroppedImageDimensions(out double XOut, out double YOut, 
            out double widthOut, out double heightOut, int OriginalWidth, int OriginalHeight, int croppingWidth, int CroppingHight)
        {
            // Converts a board value into a fraction of the board size, then into the same
            // fraction of the video size (the × 100 and ÷ 100 cancel out). frameX 100 on a
            // 675-wide board with 1920-pixel video gives about 284.4.
            Func<double, int, int, double> calcLocation = (num, outOf, VideoValue) =>
            {
                return ((num / outOf) * 100) * VideoValue / 100;
            };
            Utils.LogInfo("MyScanCanon/CalculateCroppedImageDimensions: Crop Dimensions:" +
                  $" ({scanModel.frameX},{scanModel.frameY}) Width={scanModel.frameWidth}, Height={scanModel.frameHeight}");
            XOut = calcLocation(scanModel.frameX, croppingWidth, OriginalWidth);
            YOut = calcLocation(scanModel.frameY, CroppingHight, OriginalHeight);
            widthOut = calcLocation(scanModel.frameWidth, croppingWidth, OriginalWidth);
            heightOut = calcLocation(scanModel.frameHeight, CroppingHight, OriginalHeight);

            // Width and height are capped at the camera video size. The origin is not capped here.
            widthOut = widthOut < Globals.CameraVideoWidth ? widthOut : (int)Globals.CameraVideoWidth;
            heightOut = heightOut < Globals.CameraVideoHeight ? heightOut : (int)Globals.CameraVideoHeight;

            Utils.LogInfo("Crop Dimensions:" + $"{widthOut}X{heightOut}");

        }
        /// <summary>
        /// This function is called during the Finilization function
        /// and its propose is to set the sizze of the new processed images 
        /// views.
        /// </summary>
        /// <param name="XOut">outputs th X location of the crop</param>
        /// <param name="YOut">outputs th Y location of the crop</param>
        /// <param name="widthOut">outputs the width of the image.</param>
        /// <param name="heightOut">outputs the height of the image.</param>
        public void CalculateAndSetCroppedImageDimensions(out double XOut, out double YOut,
            out double widthOut, out double heightOut, out int ImageBrustHeightOut, out int ImageBrustWidthOut)
        {
            // Reads the video size and the board size from Globals. SetImageAction fixes the board
            // size from the first live frame.
            int CameraWidth = (int)Globals.CameraVideoWidth,// Get CameraWidth
               // Getting CameraHeight
               CameraHeight = (int)Globals.CameraVideoHeight,
                // Getting the cropping Board width
                CroppingBoardWidth = (int)Globals.CroppingBoardWidth,
                // Finally getting the cropping board height
                CroppingBoardHeight = (int)Globals.CroppingBoardHeight;
            CalculateCroppedImageDimensions(out XOut, out YOut, out widthOut, out heightOut, CameraWidth, CameraHeight, CroppingBoardWidth, CroppingBoardHeight);
            // The same size object is stored in the model and in the last scan result.
            scanModel.CroppedImageDimentions =
            Globals.scanRes.Last().CropedDimensions =
            new System.Drawing.Size()
            {
                Width = (int)widthOut,
                Height = (int)heightOut
            };
            const int MAX_heightOut = 300; //Shortest
            const int Max_WidthOut = 400; //Longest
            //setting the scan preview dimentions 
            double height = Globals.MainModel.scanCanonModel.CroppedImageDimentions.Height,
                width = Globals.MainModel.scanCanonModel.CroppedImageDimentions.Width;
            // height × 400 < 300 × width holds when width / height > 4:3. Example: an 800×300 crop
            // takes this branch and gets 300 / 800 × 400 = 150 for height, giving 400×150.
            if (height * Max_WidthOut < MAX_heightOut * width)
            {
                ImageBrustHeightOut = (int)(height / width * Max_WidthOut);
                ImageBrustWidthOut = Max_WidthOut;
            }
            else
            {
                // Example: a 300×400 crop gives 300 / 400 × 300 = 225 for width and 300 for
                // height, giving 225×300.
                ImageBrustWidthOut = (int)(width / height * MAX_heightOut);
                ImageBrustHeightOut = MAX_heightOut;
            }
            // Values outside 0 to 300 (height) or 0 to 400 (width) are set back to the maximum, so
            // the preview never exceeds a 400×300 box.
            if (ImageBrustHeightOut > MAX_heightOut || ImageBrustHeightOut < 0)
                ImageBrustHeightOut = MAX_heightOut;
            if (ImageBrustWidthOut > Max_WidthOut || ImageBrustWidthOut < 0)
                ImageBrustWidthOut = Max_WidthOut;
            if (IsDeepDebugNeeded)
            {
                Utils.LogInfo($"MyCanonScan/SetCalculatedDimensions: Going out with the values (w,h):({ImageBrustWidthOut },{ImageBrustHeightOut})");

            }
            scanModel.PreviewViewDimentions = new System.Drawing.Size() { Width = ImageBrustWidthOut, Height = ImageBrustHeightOut };
        }
        /// <summary>
        /// Makes the conversion from the Video to bmp frames this calls the CropListImageVBAscriptAsync()                              
        /// which needs to be sync to work properle.
        /// </summary>
        /// <param name="XInNumber"> Start X of the crop (actual)</param>
        /// <param name="YInNumber"> Start Y of the crop  (actual)</param>
        /// <param name="widthInNumber">Width of the crop photo(actual)</param>
        /// <param name="heightInNumber">Height of the crop photo(actual)</param>
        /// <returns></returns>
        public async Task<int> getImagesFromVideoAsync(double XInNumber,
            double YInNumber, double widthInNumber, double heightInNumber)
        {
            // Coordinates are passed to the processing step as text with two decimals: 284.444
            // becomes "284.44".
            Func<double, string> decimalToString;
            decimalToString = num => string.Format("{0:0.00}", num);
            string XIn = decimalToString(XInNumber);
            string YIn = decimalToString(YInNumber);
            string width = decimalToString(widthInNumber);
            string height = decimalToString(heightInNumber);
            string bmpPath = GetImagePath(Globals.scanRes.Last().ScanID);
            string videoPath = Globals.scanRes.Last().videoName;
            double sharpenLevel = 0;
            // The text box is read on the UI thread, because this method runs on the thread pool.
            // Text that is not a number makes double.Parse throw, and the exception reaches
            // Finalization.
            Dispatcher.Invoke(() =>
            {
                sharpenLevel = double.Parse(sharpenLevelTextBox.Text);
            });
            // Values below -20 are raised to -20: -35 becomes -20, and 5 stays 5.
            sharpenLevel = sharpenLevel > -20 ? sharpenLevel : -20;
            string mapPath = "";
            mapPath = await Utils.ProcessingHandler((SecondCurrent) =>
            {
                // The processing progress is added to the stored download progress.
                SetScannerProgress(downloadProgressValue + SecondCurrent);

            }, XIn, YIn, width, height, bmpPath, videoPath, sharpenLevel);

            Console.WriteLine(mapPath);


            // The frame count is the number of files ending in ".bmp" in the folder the processing
            // step returns.
            return Directory.GetFiles(mapPath).ToList().FindAll(e => e.EndsWith(".bmp")).Count;
        }
        #endregion
        private bool UnloadCamera()
        {
            if (IsDeepDebugNeeded) { Utils.LogInfo($"MyScanCannon/UnloadCamera: Started "); }
            // The session is closed only when the camera is not already disposed. The reference is
            // dropped even if closing fails, so the next open starts fresh. The method always
            // returns true.
            if (camera != null)
            {
                try
                {//Close the session so on the next time we need the session it is not blocked 

                    if (!camera.IsDisposed)
                    {
                        camera.CloseSession();
                    }
                    Utils.LogInfo($"MyScanCannon/UnloadCamera: Closed session");
                }
                catch (Exception err)
                {
                    Utils.LogInfo($"MyScanCannon/UnloadCamera", "Exception", err.ToString());
                }

                camera = null;
            }
            return true;
        }
        private bool UnloadCameraAPI()
        {
            if (IsDeepDebugNeeded) { Utils.LogInfo($"MyScanCannon/UnloadCameraAPI: api Disposal Started "); }

            // Detaches the handlers the constructor attached before disposing, so a later API
            // instance does not call back into this control.
            if (Globals.APIHandler != null)
            {
                try
                {//Close the session so on the next time we need the session it is not blocked 

                    Globals.APIHandler.CameraAdded -= APIHandler_CameraAdded;
                    EOSDigital.API.ErrorHandler.SevereErrorHappened -= ErrorHandler_SevereErrorHappened;
                    EOSDigital.API.ErrorHandler.NonSevereErrorHappened -= ErrorHandler_NonSevereErrorHappened;
                    Globals.APIHandler?.Dispose();
                    Utils.LogInfo($"MyScanCannon/UnloadCameraAPI: api Disposed");
                }
                catch (Exception err)
                {
                    Utils.LogInfo($"MyScanCannon/UnloadCameraAPI", "Exception", err.InnerException?.ToString());
                }

                Globals.APIHandler = null;
            }
            return true;
        }
        private void UserControl_Unloaded()
        {
            if (IsDeepDebugNeeded)
            {
                Utils.LogInfo($"MyScanCannon/UserControl_Unloaded: Started ");
            }
            // Detaches the crop-ratio listener attached in CropSellectionPage_loaded. It runs both
            // from the Unloaded event and from Finalization.
            scanModel.PropertyChanged -= onModelUpdate;// Remove the Model's prop upate
            timerToStopscan?.Dispose();
            UnloadCamera();
            UnloadCameraAPI();
            if (IsDeepDebugNeeded)
            {
                Utils.LogInfo($"MyScanCannon/UserControl_Unloaded: Camera disposed ");
            }

            //close the serial.
            Arduino.isDeviceOn = false;
            Globals.MainModel.ExpandersCanonScanExtended(false);
            Arduino.DisconnectClosingSerial();
            if (IsDeepDebugNeeded)
            {
                Utils.LogInfo($"MyScanCanon/UserControl_Unloaded: Done");
            }
            // Forces a collection after releasing the camera and image resources.
            GC.Collect();
        }
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UserControl_Unloaded();
        }
        private void ErrorHandler_NonSevereErrorHappened(object sender, EOSDigital.SDK.ErrorCode ex)
        {
            // The SDK code is logged both by name and in hexadecimal.
            ReportError(String.Format("ErrorHandlerNonSevereErrorHappened SDK Error code: {0} ({1})", ex, ((int)ex).ToString("X")), false);
        }
        private void ErrorHandler_SevereErrorHappened(object sender, Exception ex)
        {
            // Only severe SDK errors lock the settings group through ReportError.
            ReportError("ErrorHandler_SevereErrorHappened " + ex.Message, true);
        }
        #region "Light /s method region "
        /// <summary>
        /// This region works throught hte scan model this scan model by extinction refers back to the Live view page
        /// this page is repsonible for the scan of the item using instructions from the server.
        /// </summary>
        /// <returns></returns>
        private bool CrossOn()

        {
            // The command is sent only when the model says the cross light is off. The model is
            // updated only when the board accepts the command, so a failed send leaves ledCross as
            // it was.
            if (!scanModel.ledCross && Arduino.PreformLedAction(ArduinoLedActions.Cross, true))
            {
                scanModel.ledCross = true;
                return true;
            }
            return false;

        }
        private bool CrossOff()
        {
            Utils.LogInfo("Cross off now...");
            // Mirrors CrossOn. It returns false when the light is already off or the command
            // fails.
            if (scanModel.ledCross && Arduino.PreformLedAction(ArduinoLedActions.Cross, false))
            {
                scanModel.ledCross = false;
                return true;
            }
            return false;
        }
        #endregion

        #region"On Combo Box Selection Methods"
        private void AFModeCoBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maps the chosen text back to the camera's numeric value through AFModeValues.
            camera.SetSetting(EOSDigital.SDK.PropertyID.AFMode, EOSDigital.API.AFModeValues.GetValue((string)AFModeCoBox.SelectedItem).IntValue);
        }
        private void EvfAFModeCoBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only acts when the list has items. Clearing the box raises this event with nothing
            // to map.
            if ((sender as ComboBox).Items.Count > 0)
                camera.SetSetting(EOSDigital.SDK.PropertyID.Evf_AFMode, EOSDigital.API.EVFAFModeValues.GetValue((string)EvfAFModeCoBox.SelectedItem).IntValue);
        }
        private void AvCoBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared box reports index -1, which is ignored so no empty value reaches the
                // camera.
                if (AvCoBox.SelectedIndex < 0)
                {
                    return;
                }
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetSetting(PropertyID.Av, AvValues.GetValue((string)AvCoBox.SelectedItem).IntValue);");
                }
                camera.SetSetting(EOSDigital.SDK.PropertyID.Av, EOSDigital.API.AvValues.GetValue((string)AvCoBox.SelectedItem).IntValue);
            }
            catch (Exception ex)
            {
                ReportError(ex.Message, false);
            }
        }
        /// <summary>
        /// Change the camera color temperature properite to whatever the value of int Temp is.
        /// </summary>
        /// <param name="Temp">The color temperature to set</param>
        /// <returns></returns>
        public int ColorTempChange(int Temp)
        {
            // Returns the value that was set, or -1 if setting it threw.
            try
            {
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetSetting(PropertyID.ColorTemperature, Temp);");
                }
                camera.SetSetting(EOSDigital.SDK.PropertyID.ColorTemperature, Temp);
                return Temp;
            }
            catch { }
            return -1;
        }
        /// <summary>
        /// Go one step forward with the current TV propoerty and return it so we could put it in a list.
        /// </summary>
        /// <returns></returns>
        public string BrightessUp()
        {
            // Moves one step along the Tv list, stopping at the last entry. The selection change
            // raises TvCoBox_SelectionChanged, which sends the value to the camera.
            if (TvCoBox.SelectedIndex < TvCoBox.Items.Count - 1)
                TvCoBox.SelectedIndex++;
            return TvCoBox.SelectedValue.ToString();
        }
        /// <summary>
        /// Go one step backward with the current TV Properity and return it so we could otput it in the result list
        /// </summary>
        /// <returns>string ,TV Value</returns>
        public string BrightessDown()
        {
            // Moves one step down the Tv list but never below index 1.
            if (TvCoBox.SelectedIndex > 1)
                TvCoBox.SelectedIndex--;
            return TvCoBox.SelectedValue.ToString();
        }
        /// <summary>
        /// Go one step Up with the current ISO propoerty and return it so we could put it in a list.
        /// </summary>
        /// <returns>Iso Value</returns>
        public string Brightess2Up()
        {
            // Same as BrightessUp, for the ISO list.
            if (ISOCoBox.SelectedIndex < ISOCoBox.Items.Count - 1)
                ISOCoBox.SelectedIndex += 1;
            return ISOCoBox.SelectedValue.ToString();
        }
        /// <summary>
        /// Go one step backward with the current ISO Properity and return it so we could otput it in the result list.
        /// </summary>
        /// <returns>Iso Value</returns>
        public string Brightess2Down()
        {
            // Never goes below index 1, matching BrightessDown.
            if (ISOCoBox.SelectedIndex > 1)
                ISOCoBox.SelectedIndex--;
            return ISOCoBox.SelectedValue.ToString();
        }
        private void TvCoBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (TvCoBox.SelectedIndex < 0)
                    return;
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetSetting(PropertyID.Tv, TvValues.GetValue((string)TvCoBox.SelectedItem).IntValue);");
                }
                camera.SetSetting(EOSDigital.SDK.PropertyID.Tv, EOSDigital.API.TvValues.GetValue((string)TvCoBox.SelectedItem).IntValue);
                // The bulb time controls are enabled only while the shutter setting is "Bulb".
                if ((string)TvCoBox.SelectedItem == "Bulb")
                {
                    BulbBox.IsEnabled = true;
                    BulbSlider.IsEnabled = true;
                }
                else
                {
                    BulbBox.IsEnabled = false;
                    BulbSlider.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ReportError(ex.Message, false);
            }
        }
        private void ISOCoBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared box reports index -1, which is skipped.
                if (ISOCoBox.SelectedIndex < 0)
                    return;
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetSetting(PropertyID.ISO, ISOValues.GetValue((string)ISOCoBox.SelectedItem).IntValue);");
                }
                camera.SetSetting(EOSDigital.SDK.PropertyID.ISO, EOSDigital.API.ISOValues.GetValue((string)ISOCoBox.SelectedItem).IntValue);
            }
            catch (Exception ex)
            {
                ReportError(ex.Message, false);
            }
        }
        #endregion
        #region "UNUSED UI Button click methods"
        private void TakePhotoButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.TakePhotoBulbAsync(BulbTime);");
                }
                // Bulb mode takes an exposure of BulbTime seconds. Otherwise a normal shot is
                // taken.
                if ((string)TvCoBox.SelectedItem == "Bulb")
                    camera.TakePhotoBulbAsync(BulbTime);
                else
                    camera.TakePhotoAsync();
            }
            catch (Exception ex)
            {
                ReportError(ex.Message, false);
            }
        }
        private void VideoButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void BulbSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Copies the slider value into the text box, and BulbBox_TextChanged then parses
                // it.
                if (IsInit)
                    BulbBox.Text = BulbSlider.Value.ToString();
            }
            catch (Exception ex)
            {
                ReportError(ex.Message, false);
            }
        }
        private void BulbBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (IsInit)
                {
                    int value;
                    // A valid new number updates BulbTime and the slider. Any other text,
                    // including the current value, puts the text back to BulbTime.
                    if (int.TryParse(BulbBox.Text, out value) && value != BulbTime)
                    {
                        BulbTime = value;
                        BulbSlider.Value = BulbTime;
                    }
                    else
                        BulbBox.Text = BulbTime.ToString();
                }
            }
            catch (Exception ex)
            {
                ReportError(ex.Message, false);
            }
        }

        private void SaveToRdButton_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsInit)
                {
                    // Saving to the camera disables the path controls. Host or both turns them on
                    // and sets the host capacity through SetCapacity.
                    if (STCameraRdButton.IsChecked.Value)
                    {
                        if (IsCameraDeepDebugNeeded)
                        {
                            Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetSetting(PropertyID.SaveTo, (int)SaveTo.Camera);");
                        }
                        camera.SetSetting(EOSDigital.SDK.PropertyID.SaveTo, (int)EOSDigital.SDK.SaveTo.Camera);
                        BrowseButton.IsEnabled = false;
                        SavePathTextBox.IsEnabled = false;

                    }
                    else
                    {
                        if (STComputerRdButton.IsChecked.Value)
                        {
                            if (IsCameraDeepDebugNeeded)
                            {
                                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetSetting(PropertyID.SaveTo, (int)SaveTo.Host);");
                            }
                            camera.SetSetting(EOSDigital.SDK.PropertyID.SaveTo, (int)EOSDigital.SDK.SaveTo.Host);
                        }
                        else if (STBothRdButton.IsChecked.Value)
                        {
                            if (IsCameraDeepDebugNeeded)
                            {
                                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetSetting(PropertyID.SaveTo, (int)SaveTo.Both);");
                            }
                            camera.SetSetting(EOSDigital.SDK.PropertyID.SaveTo, (int)EOSDigital.SDK.SaveTo.Both);
                        }

                        if (IsCameraDeepDebugNeeded)
                        {
                            Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetCapacity(4096, int.MaxValue);");
                        }
                        camera.SetCapacity(4096, int.MaxValue);
                        BrowseButton.IsEnabled = true;
                        SavePathTextBox.IsEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ReportError(ex.Message, false);
            }
        }
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog starts in the current folder only if that folder exists. Cancelling
                // leaves the text as it was.
                if (Directory.Exists(SavePathTextBox.Text))
                    SaveFolderBrowser.SelectedPath = SavePathTextBox.Text;
                if (SaveFolderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    SavePathTextBox.Text = SaveFolderBrowser.SelectedPath;
            }
            catch (Exception ex)
            {
                ReportError(ex.Message, false);
            }
        }
        #endregion
        #endregion
        #region "Open /Close camera"
        private void CloseSession()
        {
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera?.StopLiveView();");
            }
            // Live view stops before the session closes, and the canvas is reset to gray.
            camera?.StopLiveView();
            LiveViewCanvas.Background = Brushes.Gray;
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera?.CloseSession();");
            }
            camera?.CloseSession();
            // Clearing the lists raises their SelectionChanged handlers. Any exception here is
            // ignored so the session still counts as closed.
            try
            {
                ClearComboBoxes();
                SettingsGroupBox.IsEnabled = false;
            }
            catch
            {
            }
        }
        private void ClearComboBoxes()
        {
            // Each list is emptied, and each selection handler sees index -1 or an empty box and
            // skips sending.
            AvCoBox.Items.Clear();
            TvCoBox.Items.Clear();
            ISOCoBox.Items.Clear();
            ColorTemperatureCoBox.Items.Clear();
            WhiteBlanceCoBox.Items.Clear();
            AFModeCoBox.Items.Clear();
            EvfAFModeCoBox.Items.Clear();
        }
        private Dictionary<string, int> EvfAFModeDictionary;
        private void FillComboBoxes()
        {
            EvfAFModeCoBox.Items.Clear();
            // Fixed names and numbers for live-view focus modes. Only the names go into the box.
            EvfAFModeDictionary = new Dictionary<string, int>
            {
                 {"Quick", 0},
                 {"Live", 1},
                 {"LiveFace", 2},
                 {"LiveMulti", 3},
                 {"LiveZone", 4},
                 {"LiveSingleExpandCross", 5},
                 {"LiveSingleExpandSurround", 6},
                 {"LiveZoneLargeH", 7},
                 {"LiveZoneLargeV", 8},
                 {"Catch", 9},
                 {"Spot", 10},
                 {"FlexibleZone1", 11},
                 {"FlexibleZone2", 12},
                 {"FlexibleZone3", 13},
                 {"WholeArea", 14}
            };
            foreach (System.Collections.Generic.KeyValuePair<string, int> item in EvfAFModeDictionary)
                EvfAFModeCoBox.Items.Add(item.Key);
        }

        #region "On Loaded Methods Regions"


        /// <summary>
        /// Using the API class the function connects to camera and locks for one if no camera is present it just returns.
        /// </summary>
        private void RefreshCameraList()
        {
            try
            {
                // Replaces the global camera list. On failure the old list stays and the error is
                // logged.
                Globals.CamList = Globals.APIHandler.GetCameraList();
                Arduino.IsCanonCameraOn = IsCanonCameraPresint;
            }
            catch (Exception e)
            {
                Utils.LogInfo($"MyScanCannon/RefreshCameraList", "Exception", " Camera List error :" + e.InnerException?.ToString());
            }
        }
        /// <summary>
        /// a property that returns wheher we connected to a camera or not
        /// </summary>
        private bool IsCanonCameraPresint => Globals.CamList.Count > 0;
       
        private bool CanonStartCamera_Images()
        {
            return true;
        }
        private void CanonMovieQuality_Video()
        {
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.GetInt32Setting(PropertyID.MovieParam)).StringValue);");
            }
        }
        private async Task<bool> CanonStartCamera_VideoAsync()
        {
            // Needs both a listed camera and an open camera reference from PreInitCamera.
            if (Globals.CamList.Count > 0 && camera != null)
            {// Set us in the Fixed movie mode!
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetFixedMovieMode();");
                }
                camera.SetFixedMovieMode(true);

                // Set camera defaults and wait for the confermasion
                if (scanSettings != null)
                {
                    await camera.SetVideoParamsAsync(scanSettings.ZoomValue, scanSettings.IsoValue, scanSettings.ColorTempValue);
                    scanModel.ZoomValue = scanSettings.ZoomValue;
                    scanModel.PictureStyleDesc = new EOSDigital.SDK.PictureStyleDesc()
                    {
                        Sharpness = EOSDigital.API.PictureStyleValues.defualtDescValue.Sharpness,
                        ColorTone = scanSettings.ColorToneValue,
                        Saturation = scanSettings.SaturationValue,
                        Contrast = scanSettings.ContrastValue
                    };
                    SetPictureStyleDescription();
                }
                else
                {
                    scanModel.ZoomValue = 70;
                    await camera.SetDefaults_VideoAsync();
                    scanModel.PictureStyleDesc = EOSDigital.API.PictureStyleValues.defualtDescValue;
                    SetPictureStyleDescription();
                }

                Utils.LogInfo("MyScanCanon/CanonOpenSession: Camera Defaults Set");
                // Set the ViewModels values and combok boxes list values.
                await GetAndSetCameraSettingsListsAsync();


                Utils.LogInfo("MyScanCanon/CanonOpenSession: Camera Settings Lists Set");
                //Set default streaming resolution for live view
                SetCanonStandByQuality();
                Utils.LogInfo($"MyScanCanon/CanonOpenSession: Got the picture style of => {scanModel.PictureStyleDesc}");

                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.Get_Picture_Style_Desc();");
                }
                return true;
            }
            else
            {
                Utils.LogInfo("MyScanCanon/CanonOpenSession: Camera List is empty");
                return false;
            }
        }
        private async Task GetAndSetCameraSettingsListsAsync()
        {
            Utils.LogInfo("MyScanCanon/GetAndSetComamandLists: Started");
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"camera.GetSettingsList(PropertyID.AFMODE);" + " ");
            }
            // The value lists are fetched on the calling thread, and only the control updates are
            // sent to the UI thread.
            Globals.AvList = camera.GetSettingsList(EOSDigital.SDK.PropertyID.Av);
            Globals.TvList = camera.GetSettingsList(EOSDigital.SDK.PropertyID.Tv);
            Globals.ISOList = camera.GetSettingsList(EOSDigital.SDK.PropertyID.ISO);
            Globals.MovieParamsList = camera.GetSettingsList(EOSDigital.SDK.PropertyID.MovieParam);
            Globals.AFModeList = camera.GetSettingsList(EOSDigital.SDK.PropertyID.AFMode);
            Globals.EvfAFModeList = camera.GetSettingsList(EOSDigital.SDK.PropertyID.Evf_AFMode);
            Utils.LogInfo("MyScanCanon/GetAndSetComamandLists: Fitching Camera value lists");
            await Dispatcher.InvokeAsync((System.Action)(() =>
            {
                ClearComboBoxes();

                foreach (EOSDigital.API.CameraValue value in Globals.AvList)
                    AvCoBox.Items.Add(value.StringValue);
                foreach (EOSDigital.API.CameraValue value in Globals.TvList)
                    TvCoBox.Items.Add(value.StringValue);
                foreach (EOSDigital.API.CameraValue value in Globals.ISOList)
                    ISOCoBox.Items.Add(value.StringValue);
                foreach (EOSDigital.API.CameraValue value in Globals.AFModeList)
                    AFModeCoBox.Items.Add(value.StringValue);
                foreach (EOSDigital.API.CameraValue value in Globals.EvfAFModeList)
                    EvfAFModeCoBox.Items.Add(value.StringValue);
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.GetInt32Setting(PropertyID.ISO)).StringValue);");
                }
                // IndexOf gives -1 when the camera value is not in the list, which leaves the box
                // empty. Otherwise setting SelectedIndex raises the box's handler, which sends the
                // same value back to the camera.
                AvCoBox.SelectedIndex = AvCoBox.Items.IndexOf(EOSDigital.API.AvValues.GetValue(camera.GetInt32Setting(EOSDigital.SDK.PropertyID.Av)).StringValue);

                TvCoBox.SelectedIndex = TvCoBox.Items.IndexOf(EOSDigital.API.TvValues.GetValue(camera.GetInt32Setting(EOSDigital.SDK.PropertyID.Tv)).StringValue);
                ISOCoBox.SelectedIndex = ISOCoBox.Items.IndexOf(EOSDigital.API.ISOValues.GetValue(camera.GetInt32Setting(EOSDigital.SDK.PropertyID.ISO)).StringValue);
                AFModeCoBox.SelectedIndex = AFModeCoBox.Items.IndexOf(EOSDigital.API.AFModeValues.GetValue(camera.GetInt32Setting(EOSDigital.SDK.PropertyID.AFMode)).StringValue);
                EvfAFModeCoBox.SelectedIndex = EvfAFModeCoBox.Items.IndexOf(EOSDigital.API.EVFAFModeValues.GetValue(camera.GetInt32Setting(EOSDigital.SDK.PropertyID.Evf_AFMode)).StringValue);
                CanonCameraControleGrid.IsEnabled = true;
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.GetInt32Setting(PropertyID.ColorTemperature);");
                }
                // The model's brightness fields mirror the camera's current ISO, shutter and color
                // temperature, and SaveNewScanSetting saves them later.
                scanModel.Brightness2 = EOSDigital.API.ISOValues.GetValue(camera.GetInt32Setting(EOSDigital.SDK.PropertyID.ISO)).StringValue;
                scanModel.Brightness = EOSDigital.API.TvValues.GetValue(camera.GetInt32Setting(EOSDigital.SDK.PropertyID.Tv)).StringValue;
                scanModel.ColorBalance = camera.GetInt32Setting(EOSDigital.SDK.PropertyID.ColorTemperature);
                SettingsGroupBox.IsEnabled = true;
            }));
            Utils.LogInfo("MyScanCanon/GetAndSetComamandLists: Camera lists attached");
        }
        #region "errors"
        private void ReportError(string message, bool lockdown)
        {
            Utils.LogInfo($"MyScanCanon/ReportError: Error message: {message}");
            lock (ErrLock)
            {
                // ErrCount is raised for the duration of the report. It is changed only under
                // ErrLock, because SDK errors arrive on other threads.
                ErrCount++;
            }
            if (lockdown)
                EnableUI(false);
            lock (ErrLock)
            {
                ErrCount--;
            }
        }
        private void EnableUI(bool enable)
        {
            // Calls from other threads are passed to the UI thread and the method returns, so the
            // control is set once.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke((System.Action)(() => { EnableUI(enable); }));
                return;
            }
            SettingsGroupBox.IsEnabled = enable;
        }
        #endregion
        #endregion
        #region "New Scan buttons methods"
        //Scan types
        private void Item_Diamonds_Click(object sender, RoutedEventArgs e)
        {
            Item_Diamonds_Selected();
        }
        private void Item_GemStone_Click(object sender, RoutedEventArgs e)
        {
            Item_GemStone_Selected();
        }
        private void Item_Rough_Click(object sender, RoutedEventArgs e)
        {
            Item_Rough_Selected();

        }
        private void Item_Jewelry_Click(object sender, RoutedEventArgs e)
        {
            Item_Jewelry_Selected();
        }

        private void Item_Diamonds_Selected()
        {
            // Changing the item resets the type to the second entry of TypeList. Picking the same
            // item again keeps the type, and the buttons and preview are rebuilt either way.
            if (Globals.scanRes.Last().Item != Globals.scanRes.Last().ItemList[0])//only if the state has changed
            {
                Globals.scanRes.Last().Item = Globals.scanRes.Last().ItemList[0];
                Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[1];
            }
            ResetNewScanItemButtons();
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void Item_GemStone_Selected()
        {
            if (Globals.scanRes.Last().Item != Globals.scanRes.Last().ItemList[1])//only if the state has changed
            {
                Globals.scanRes.Last().Item = Globals.scanRes.Last().ItemList[1];
                Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[1];
            }
            ResetNewScanItemButtons();
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void Item_Rough_Selected()
        {
            if (Globals.scanRes.Last().Item != Globals.scanRes.Last().ItemList[2])//only if the state has changed
            {
                Globals.scanRes.Last().Item = Globals.scanRes.Last().ItemList[2];
                Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[1];
            }
            ResetNewScanItemButtons();
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void Item_Jewelry_Selected()
        {
            if (Globals.scanRes.Last().Item != Globals.scanRes.Last().ItemList[3])//only if the state has changed
            {
                Globals.scanRes.Last().Item = Globals.scanRes.Last().ItemList[3];
                Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[1];
            }
            ResetNewScanItemButtons();
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }

        //Scan Type
        private void btnType1_Click(object sender, RoutedEventArgs e)
        {
            btnType1_Selected();
        }
        private void btnType2_Click(object sender, RoutedEventArgs e)
        {
            btnType2_Selected();
        }
        private void btnType3_Click(object sender, RoutedEventArgs e)
        {
            btnType3_Selected();
        }
        private void btnType4_Click(object sender, RoutedEventArgs e)
        {
            btnType4_Selected();
        }
        private void btnType5_Click(object sender, RoutedEventArgs e)
        {
            btnType5_Selected();
        }
        private void btnType6_Click(object sender, RoutedEventArgs e)
        {
            btnType6_Selected();
        }

        void StypeByIndex(int i)
        {
            // Index 1 to 6 picks the type from TypeList, which must have at least i + 1 entries.
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[i];
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void btnType1_Selected()
        {
            StypeByIndex(1);
        }
        private void btnType2_Selected()
        {
            StypeByIndex(2);
        }
        private void btnType3_Selected()
        {
            StypeByIndex(3);
        }
        private void btnType4_Selected()
        {
            StypeByIndex(4);
        }
        private void btnType5_Selected()
        {
            StypeByIndex(5);
        }
        private void btnType6_Selected()
        {
            StypeByIndex(6);
        }

        //Backgrounds
        private void btnBackgrounds1_Click(object sender, RoutedEventArgs e)
        {
            btnBackgrounds1_Selected();
        }
        private void btnBackgrounds2_Click(object sender, RoutedEventArgs e)
        {
            btnBackgrounds2_Selected();
        }
        private void btnBackgrounds3_Click(object sender, RoutedEventArgs e)
        {
            btnBackgrounds3_Selected();
        }

        private void btnBackgrounds1_Selected()
        {
            // The chosen background is shown larger and the others smaller. The name stored here
            // also picks the preview image file.
            SmallButtons(new Image[] { imgBackgrounds2, imgBackgrounds3 });
            BigButton(imgBackgrounds1);
            Globals.scanRes.Last().SBackground = "Black";
            RedoPreviewImage();
        }
        private void btnBackgrounds2_Selected()
        {
            SmallButtons(new Image[] { imgBackgrounds1, imgBackgrounds3 });
            BigButton(imgBackgrounds2);
            Globals.scanRes.Last().SBackground = "Gray";
            RedoPreviewImage();
        }
        private void btnBackgrounds3_Selected()
        {
            SmallButtons(new Image[] { imgBackgrounds1, imgBackgrounds2 });
            BigButton(imgBackgrounds3);
            Globals.scanRes.Last().SBackground = "White";
            RedoPreviewImage();
        }

        //Scan Types
        private void B2B_Click(object sender, RoutedEventArgs e)
        {
            B2B_Selected();
        }
        private void B2C_Click(object sender, RoutedEventArgs e)
        {
            B2C_Selected();
        }

        /// <summary>
        /// Does nothing, so the B2B button changes no state.
        /// </summary>
        private void B2B_Selected()
        {
        }
        private void B2C_Selected()
        {
            // B2C is chosen automatically for every item except jewelry in
            // ResetNewScanTypeButtons.
            SmallButtons(new Image[] { imgScanTypeB2B });
            BigButton(imgScanTypeB2C);
            Globals.scanRes.Last().ScanType = "B2C";
        }
        private void onPlate_Click(object sender, RoutedEventArgs e)
        {
            onPlate_Selected();
        }
        private void onHolder_Click(object sender, RoutedEventArgs e)
        {
            onHolder_Selected();
        }

        private void onPlate_Selected()
        {
            // The plate choice sets IsTopPlate false and turns the lower plate. The holder choice
            // sets it true and turns the top plate.
            SmallButtons(new Image[] { imgScanTypeOnHolder });
            BigButton(imgScanTypeOnPlate);
            Globals.scanRes.Last().ScanType = "OnPlate";
            Globals.scanRes.Last().IsTopPlate = false;
            plateTypeToRotate = ArduinoPlateType.Plate;
            RedoPreviewImage();
        }
        private void onHolder_Selected()
        {
            SmallButtons(new Image[] { imgScanTypeOnPlate });
            imgScanTypeOnPlate.Height = imgScanTypeOnPlate.Width = 60;
            BigButton(imgScanTypeOnHolder);
            Globals.scanRes.Last().ScanType = "OnHolder";
            Globals.scanRes.Last().IsTopPlate = true;
            plateTypeToRotate = ArduinoPlateType.Top;
            RedoPreviewImage();
        }
        private void NOScanType_Selected()
        {
            Globals.scanRes.Last().ScanType = "";
        }

        private void SelectScanType()
        {

            // With both scan-type panels hidden, the scan type is cleared. Otherwise the stored
            // type is applied again so its button is enlarged.
            if ((ScanTypeBorder2.Visibility != Visibility.Visible) &&
            (ScanTypeBorder1.Visibility != Visibility.Visible))
            {
                NOScanType_Selected();
                return;
            }
            switch (Globals.scanRes.Last().ScanType)
            {
                case "B2B": B2B_Selected(); break;
                case "B2C": B2C_Selected(); break;
                case "OnHolder": onHolder_Selected(); break;
                case "OnPlate": onPlate_Selected(); break;
            }
        }

        private void BigButton(Image ImgButton)
        {
            // Selected buttons are 90 units square and unselected ones 60.
            ImgButton.Height = ImgButton.Width = 90;
        }
        private void SmallButtons(Image[] imgs)
        {
            Array.ForEach(imgs, x => x.Height = x.Width = 60);
        }
        private void RedoPreviewImage()
        {
            NewScan newScan = Globals.scanRes.Last();

            // Builds relative image paths from the scan's fields. Earrings and necklaces get their
            // own images: Jewelry, Earring and OnHolder give "Jewelry/Earring OnHolder TRANS.png",
            // and OnPlate on Black gives "Earring OnPlate Black.png". Any other choice uses a
            // transparent image, such as "Gem Stone/Ruby TRANS.png".
            string background = "../Images/NewScanView/Backgrounds/" + newScan.SBackground + ".png";
            string item;
            if (newScan.Item == "Jewelry"
                && new string[] { "Earring", "Necklace" }
                            .Contains(newScan.Stype))
            {
                var itemSPlate = newScan.ScanType == "OnHolder" ? "OnHolder" : "OnPlate";
                var itemSBack = itemSPlate == "OnPlate" ? newScan.SBackground : "TRANS";
                item = "../Images/NewScanView/" + newScan.Item + "/" + newScan.Stype + " " + itemSPlate + " " + itemSBack + ".png";
            }
            else
                item = "../Images/NewScanView/" + newScan.Item + "/" + newScan.Stype + " TRANS.png";
            imgPreviewImage.Source = new BitmapImage(new Uri(item, UriKind.Relative));
            imgPreviewBackground.Source = new BitmapImage(new Uri(background, UriKind.Relative));
        }
        private void ResetNewScanItemButtons()
        {
            // Every item button is made small and shown in its off state, so the switch in
            // ResetNewScanTypeButtons can then enlarge the selected one.
            SmallButtons(new Image[] { imgItem1, imgItem2, imgItem4, imgItem3 });
            imgItem1.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/diamond OFF.png", UriKind.Relative));
            imgItem2.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/rough OFF.png", UriKind.Relative));
            imgItem3.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/gemstone OFF.png", UriKind.Relative));
            imgItem4.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/jewelry OFF.png", UriKind.Relative));
        }
        private void ResetNewScanTypeButtons()
        {
            NewScan newScan = Globals.scanRes.Last();
            // Everything is reset first: the type buttons are made small, the type panel is shown
            // and both scan-type panels are hidden. The selected item then decides what is shown
            // again.
            SmallButtons(new Image[] { imgType1, imgType2, imgItem3, imgType4, imgType3, imgType5, imgType6 });
            TypeBoarder.Visibility = Visibility.Visible;
            ScanTypeBorder2.Visibility = ScanTypeBorder1.Visibility = Visibility.Collapsed;
            switch (newScan.Item)
            {
                // Diamond and rough hide the type panel and force B2C. Gem stone shows three types
                // and also forces B2C.
                case "Diamond":
                    imgItem1.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/diamond.png", UriKind.Relative));
                    BigButton(imgItem1);
                    ScanTypeBorder1.Visibility = Visibility.Visible;
                    TypeBoarder.Visibility = Visibility.Collapsed;
                    B2C_Selected();
                    break;
                case "Gem Stone":
                    BigButton(imgItem3);
                    imgItem3.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/gemstone.png", UriKind.Relative));
                    tbType1.Text = "Ruby";
                    tbType2.Text = "Sapphire";
                    tbType3.Text = "Emerald";
                    btnType4.Visibility = Visibility.Collapsed;
                    btnType5.Visibility = Visibility.Collapsed;
                    btnType6.Visibility = Visibility.Collapsed;
                    ScanTypeBorder1.Visibility = Visibility.Visible;

                    imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Ruby OFF.png", UriKind.Relative));
                    imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Sapphire OFF.png", UriKind.Relative));
                    imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Emerald OFF.png", UriKind.Relative));
                    switch (newScan.Stype)
                    {
                        case "Ruby":
                            BigButton(imgType1);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Ruby.png", UriKind.Relative));
                            break;
                        case "Sapphire":
                            BigButton(imgType2);
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Sapphire.png", UriKind.Relative));
                            break;
                        case "Emerald":
                            BigButton(imgType3);
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Emerald.png", UriKind.Relative));
                            break;
                    }
                    B2C_Selected();
                    break;
                case "Rough":
                    BigButton(imgItem2);
                    imgItem2.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/rough.png", UriKind.Relative));
                    TypeBoarder.Visibility = Visibility.Collapsed;
                    ScanTypeBorder1.Visibility = Visibility.Visible;
                    B2C_Selected();
                    break;

                // Jewelry shows six types. Earring and necklace show the plate and holder panel
                // and return early, keeping their scan type. The others clear it through
                // NOScanType_Selected.
                case "Jewelry":
                    BigButton(imgItem4);
                    imgItem4.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/jewelry.png", UriKind.Relative));
                    tbType1.Text = "Ring";
                    tbType2.Text = "Earring";
                    tbType3.Text = "Bracelet";
                    tbType4.Text = "Necklace";
                    tbType5.Text = "Watch";
                    tbType6.Text = "Accessory";
                    btnType4.Visibility = Visibility.Visible;
                    btnType5.Visibility = Visibility.Visible;
                    btnType6.Visibility = Visibility.Visible;

                    imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Ring OFF.png", UriKind.Relative));
                    imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Earring OFF.png", UriKind.Relative));
                    imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Bracelet OFF.png", UriKind.Relative));
                    imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Necklace OFF.png", UriKind.Relative));
                    imgType5.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Watch OFF.png", UriKind.Relative));
                    imgType6.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Accessory OFF.png", UriKind.Relative));
                    switch (newScan.Stype)
                    {
                        case "Earring":
                            BigButton(imgType2);
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Earring.png", UriKind.Relative));

                            imgScanTypeOnPlate.Source = Utils.ConvertBitmapToBitmapSource(Properties.Resources.ScanCombinationScanTypeEarringOnPlate);
                            imgScanTypeOnHolder.Source = Utils.ConvertBitmapToBitmapSource(Properties.Resources.ScanCombinationScanTypeEarringOnHolder);
                            ScanTypeBorder2.Visibility = Visibility.Visible;
                            return;
                        case "Necklace":
                            BigButton(imgType4);
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Necklace.png", UriKind.Relative));
                            imgScanTypeOnPlate.Source = Utils.ConvertBitmapToBitmapSource(Properties.Resources.ScanCombinationScanTypeNecklaceOnPlate);
                            imgScanTypeOnHolder.Source = Utils.ConvertBitmapToBitmapSource(Properties.Resources.ScanCombinationScanTypeNecklaceOnHolder);
                            ScanTypeBorder2.Visibility = Visibility.Visible;
                            return;
                        default:
                            switch (newScan.Stype)
                            {
                                case "Ring":
                                    BigButton(imgType1);
                                    imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Ring.png", UriKind.Relative));
                                    break;
                                case "Bracelet":
                                    BigButton(imgType3);
                                    imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Bracelet.png", UriKind.Relative));
                                    break;
                                case "Watch":
                                    BigButton(imgType5);
                                    imgType5.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Watch.png", UriKind.Relative));
                                    break;
                                case "Accessory":
                                    BigButton(imgType6);
                                    imgType6.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Accessory.png", UriKind.Relative));
                                    break;
                            }
                            break;
                    }
                    NOScanType_Selected();
                    break;
            }
        }

        #endregion


        #region "UI Settings Methods"
        #region "save scan settings"
        /// <summary>
        /// The function saves the "Lastest settings (Camera settings, Camera position , lights) that the user used and saves it to the database."
        /// </summary>
        private bool SaveNewScanSetting()
        {
            try
            {
                // Builds the settings the user ended the scan with, from the model and from
                // plateTypeToRotate. If scanSettings is null the constructor arguments throw, and
                // the catch returns false.
                var scanSettingsToSave = new ScanSettingsModel(
                                             scanSettings.Item,
                                             scanSettings.Type,
                                             scanSettings.ScanType,
                                             scanSettings.Background)
                {

                    ZoomValue = scanModel.ZoomValue,
                    Tv = scanModel.Brightness,
                    Iso = scanModel.Brightness2,
                    ColorTempValue = scanSettings.ColorTempValue,
                    ColorToneValue = scanModel.PictureStyleColorTone,
                    SaturationValue = scanModel.PictureStyleSaturation,
                    ContrastValue = scanModel.PictureStyleContrast,
                    Led1Value = scanModel.led1,
                    Led2Value = scanModel.led2,
                    Led3Value = scanModel.led3,
                    Led4Value = scanModel.led4,
                    Led5Value = scanModel.led5,
                    CameraZoomValue = scanModel.CameraZoom,
                    CameraTiltValue = scanModel.CameraTilt,
                    CameraVerticalValue = scanModel.CameraAngle,
                    ArduinoPlateToRotateValue = plateTypeToRotate,
                };
                // Nothing is asked when the new settings equal the loaded ones under
                // ScanSettingsModel's ==.
                if (scanSettingsToSave == scanSettings)
                    return true;

                //Create a confirmation dialouge;
                Confirm saveScanSettingsDialog = new Confirm(ConfirmMessageType.YesNoButtons)
                {
                    Header = "Save Scan Settings",
                    TopMessage = "Would you like to save the last settings (lights,\n" +
                               "camera settings and position) used for this scan \n" +
                               "and override the default settings?",
                    YesbtnText = "Save & Override",
                    NobtnText = "Cancel",
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                //Close the dialouge when this screen is no longer the main focus of the app.
                Unloaded += (object sender, RoutedEventArgs e) =>
                {
                    saveScanSettingsDialog.Close();
                };
                // Only a Yes answer writes to the database. Either answer returns true.
                if (saveScanSettingsDialog.ShowDialog() == true)
                    scanSettingsToSave.SaveToDatabase();
                return true;
            }
            catch (Exception e)
            {
                Utils.LogInfo($"MyScanCanon/SaveNewScanSetting: ", "Exception", "Was unable to save scan settings |=>" + e.ToString());
                return false;
            }
        }
        #endregion
        private async void btnOpenCamera_Click(object sender, RoutedEventArgs e)
        {  //Initialize the camera and set some default values for the camera 
            try
            {


                // The camera list is refreshed and the saved settings for the current choices are
                // loaded before either start path.
                RefreshCameraList();

                if (sender is System.Windows.Controls.Button)
                {
                    var scanRes = Globals.scanRes.Last();
                    scanSettings = NewScansDB.GetScanSettingByCombination(new ScanSettingsModel(scanRes.Item, scanRes.Stype, scanRes.ScanType, scanRes.SBackground));
                    Utils.LogInfo($"MyScanCanon/btnOpenCamera_Click: camera opening. Got the scanSettings {scanSettings }");
                    // The button name picks the path. The still-image path only logs. The video
                    // path checks the drivers, opens the camera, then starts live view and the
                    // lights.
                    if ((sender as System.Windows.Controls.Button).Name == "btnOpenCameraImage")
                    {
                        if (CanonStartCamera_Images())
                        {
                            OpenCameraLigtsOn_Images();
                        }
                        else
                        {
                            Utils.LogInfo($"MyScanCanon/btnOpenCamera_Click: Error CanonStartCamera_Images ");
                        }
                    }
                    if ((sender as System.Windows.Controls.Button).Name == "btnOpenCamera")
                    {
                        bool didOpen = PreInitCamera();// Tests the camera drivers
                        if (didOpen)// continues if they are clear
                            didOpen = await CanonStartCamera_VideoAsync();// OPENS the camera object.
                        if (didOpen)
                        {
                            OpenCameraAndArduino_Video();
                        }
                        else
                        {
                            Utils.LogInfo($"MyScanCanon/btnOpenCamera_Click: Error CanonStartCamera_Video ");
                        }
                    }
                }
            }
            catch (Exception error)
            {
                Utils.LogInfo($"MyScanCanon/btnOpenCamera_Click", "Exception", $"{error.Message} *|||* {error}");
            }
        }

        /// <summary>
        /// Preselect the scan settings last scan.
        /// </summary>
        private void PreSelectLastScan()
        {
            // Rebuilds the choice buttons from the last saved scan. Item first, because choosing
            // an item resets the type, then type, background and scan type.
            var currScan = Globals.scanRes.Last();
            string Item = currScan.Item, Stype = currScan.Stype, BackGround = currScan.SBackground;

            if (Item == "Jewelry") Item_Jewelry_Selected();
            else
            {
                switch (Item)
                {
                    case "Diamond": Item_Diamonds_Selected(); break;
                    case "Rough": Item_Rough_Selected(); break;
                    case "Gem Stone": Item_GemStone_Selected(); break;
                }
                B2C_Selected();
            }

            // Type names from every item share the six buttons: White, Ruby and Ring use button 1,
            // Yellow, Sapphire and Earring button 2, and so on.
            switch (Stype)
            {
                case "White":
                case "Ruby":
                case "Ring":
                    btnType1_Selected();
                    break;
                case "Yellow":
                case "Sapphire":
                case "Earring":
                    btnType2_Selected();
                    break;
                case "Pink":
                case "Emerald":
                case "Bracelet":
                    btnType3_Selected();
                    break;
                case "Blue":
                case "Necklace":
                    btnType4_Selected();
                    break;
                case "Watch":
                    btnType5_Selected();
                    break;
                case "Accessory":
                    btnType6_Selected();
                    break;
            }
            switch (BackGround)
            {
                case "Black": btnBackgrounds1_Selected(); break;
                case "Gray": btnBackgrounds2_Selected(); break;
                case "White": btnBackgrounds3_Selected(); break;
            }
            SelectScanType();
        }
        #endregion

        #endregion


        #region "Private methods"
        internal void SetPictureStyleDescription()
        {
            // Sends the model's picture style to the camera.
            camera.Set_Picture_Style_Desc(scanModel.PictureStyleDesc);
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "SetPictureStyleDescription", "Sat Picture Style Desc " + scanModel.PictureStyleDesc.ToString());
            }
        }
        private void setLiveViewCanvasImageBrush(ImageBrush imageBrush)
        {
            // The brush is set on the UI thread, so callers on other threads can use this.
            Dispatcher.Invoke(() =>
            {
                LiveViewCanvas.Background = imageBrush;
            });
        }

        /// <summary>
        /// LiveViewPage_loaded the function generates the live veiw page and initalizes some variables we need in this screen.
        /// </summary>
        private void LiveViewPage_loaded()
        {

            // Switches from the choice panel to the live-view panel, resets the percent label and
            // makes the crop rectangle visible.
            this.Dispatcher.Invoke((Action)(() =>
            {
                btnProgressPercentLabel.Visibility = System.Windows.Visibility.Hidden;
                btnProgressPercentLabel.Text = "%0";
                SelectingPanel.Visibility = System.Windows.Visibility.Hidden;
                panel3.Visibility = System.Windows.Visibility.Visible;
                btnBackToScanSettings.IsEnabled = true;
                SelectionRectangle.Visibility = System.Windows.Visibility.Visible;
                LiveViewCanvas.Focusable = false;
                SelectionRectangle.Focusable = false;
            }));
            // Saves the current choices as the last scan before opening the expander panel.
            UpdateLastScan();
            Globals.MainModel.ExpandersCanonScanExtended(true);

        }
        /// <summary>
        /// OpenCamera - the function Switch the camera control to the video function 
        ///              e.g live view / focus / ect and turn on the arduino (lights/s)
        /// </summary>
        private void OpenCameraAndArduino_Video()
        {

            Utils.LogInfo($"MyScanCanon/OpenCameraVideo: Camera opening.");
            // Live view is started only with an open camera. The UI and lights are still set up
            // without one.
            if (camera != null)
            {
                if (scanModel.bgbrush is null)
                    scanModel.bgbrush = new ImageBrush();
                setLiveViewCanvasImageBrush(scanModel.bgbrush);
                camera.StartLiveView();// Start Live View
                shouldFocusCenter = true;// Set the focus while liveview is runing.
            }
            LiveViewPage_loaded();// Sets UI Elements
            Arduino.isDeviceOn = true;
            focusModeCameraOpened = true;
            // Saved LED and motor settings are applied when they exist. Without them, all LEDs are
            // switched on.
            if (!SetArduinoCombinationsValue() && Arduino.PreformLedAction(ArduinoLedActions.All, true))
                scanModel.LedsOn();
            CrossOn();
            // deviceOn lets ShowInstructions show the focus hint, and the crop page is set up
            // straight away.
            scanModel.scanState = ScanState.deviceOn;// Turns the scan state to 'On'
            scanModel.currentState = State.live;
            if (scanModel.scanState == ScanState.deviceOn)
            {
                CropSellectionPagePre_loaded();
            }
        }
        /// <summary>
        /// Preforms the diacam plus ardunio lights 
        /// </summary>
        private bool SetArduinoCombinationsValue()
        {
            if (scanSettings == null)
            {
                return false;
            }

            // When all five LEDs are saved on, one All command is sent. Otherwise each saved-on
            // LED is sent alone, and the model flag is set only if the board accepts it.
            if (scanSettings.Led1Value && scanSettings.Led2Value && scanSettings.Led3Value && scanSettings.Led4Value && scanSettings.Led5Value)
            {// all on
                if (Arduino.PreformLedAction(ArduinoLedActions.All, true))
                {
                    scanModel.LedsOn();
                }
            }
            else
            {
                if (scanSettings.Led1Value && Arduino.PreformLedAction(ArduinoLedActions.Led1, true))
                    scanModel.led1 = true;
                Task.Delay(20);

                if (scanSettings.Led2Value && Arduino.PreformLedAction(ArduinoLedActions.Led2, true))
                    scanModel.led2 = true;
                Task.Delay(20);

                if (scanSettings.Led3Value && Arduino.PreformLedAction(ArduinoLedActions.Led3, true))
                    scanModel.led3 = true;
                Task.Delay(20);

                if (scanSettings.Led4Value && Arduino.PreformLedAction(ArduinoLedActions.Led4, true))
                    scanModel.led4 = true;
                Task.Delay(20);

                if (scanSettings.Led5Value && Arduino.PreformLedAction(ArduinoLedActions.Led5, true))
                    scanModel.led5 = true;
            }
            // The vertical move, tilt and zoom commands are joined into one multi-command, so the
            // board gets a single message.
            Arduino.MultiCommandsBuilder(Arduino.PreformCameraVerticalMoveAction_Command(scanSettings.CameraVerticalValue, ArduinoVerticalMoveType.up) +
                Arduino.PreformCameraTiltAction_Command(ArduinoCameraActions.MoveOut, scanSettings.CameraTiltValue) +
                Arduino.PreformCameraZoomMoveAction_Command(ArduinoCameraActions.MoveIn, scanSettings.CameraZoomValue));
            // ajust the values on the viewModel

            // If we are zoomed in as much as we can we should lock the zooming in function
            if ((scanModel.CameraZoom = scanSettings.CameraZoomValue) == 0)
                Arduino.IsZoomedMaxIn = true;

            scanModel.CameraTilt = scanSettings.CameraTiltValue;

            scanModel.CameraAngle = scanSettings.CameraVerticalValue;
            plateTypeToRotate = scanSettings.ArduinoPlateToRotateValue;
            Task.Delay(20);

            Utils.LogInfo("MyScanCanon/SetArduinoCombinationsValue: Done setting up scan settings for arduino.");
            return true;
        }
        private void OpenCameraLigtsOn_Images()
        {
            Utils.LogInfo($"MyScanCanon/OpenCameraImages: COMING SOON.");
        }


        private void ShowInstructions()
        {
            Dispatcher.Invoke((Action)(() =>
            {
                // The focus hint appears only in deviceOn or Focused. In any other state the label
                // is hidden.
                cameraMsgLbl.Visibility = Visibility.Visible;
                cameraMsgLbl.Foreground = msgTextColor;
                if (scanModel.scanState == ScanState.deviceOn || scanModel.scanState == ScanState.Focused)
                { cameraMsgLbl.Text = "Press the 'Ctrl' button and click on the object to set the focus"; cameraMsgLbl.
                        Background = secondMsgColor; }
                else
                { cameraMsgLbl.Visibility = Visibility.Hidden; }
            }));
        }
        private void Btn90dig_Click(object sender, RoutedEventArgs e)
        {

            int val = 90;
            // Spins the current plate by 90 with the Spin action.
            Arduino.PreformPlateRotationAction(plateTypeToRotate,
                ArduinoPlateActions.Spin, val);// spin one way

        }

        private void Btn180dig_Click(object sender, RoutedEventArgs e)
        {
            // Sends the Spin action with the value 99.
            Arduino.PreformPlateRotationAction(plateTypeToRotate,
                ArduinoPlateActions.Spin, 99);// spin one way

        }

        private void Btn360dig_Click(object sender, RoutedEventArgs e)
        {
            int val = 180;
            // Sends FullRotateRight with the value 180 to the current plate.
            Arduino.PreformPlateRotationAction(plateTypeToRotate, ArduinoPlateActions.FullRotateRight, val);
        }

        private async void BtnBackToScanSettings_Click(object sender, RoutedEventArgs e)
        {
            // Closes the camera, resets the board to defaults off the UI thread, and then
            // ShowScreen checks the camera and serial link again before the choice panel comes
            // back.
            UnloadCamera();
            await Task.Run(Arduino.BackToDefault_DiacamPlus);// Preform the Back to default state for diacam plus
            ShowScreen();// Show the screen initialize the camera connection and arduino connection.
            Globals.MainModel.extScan1Enabled = false;
            Globals.MainModel.extScan1Extend = false;
            Globals.MainModel.extScan2Enabled = false;
            Globals.MainModel.extScan2Extend = false;
            panel3.Visibility = Visibility.Hidden;
            SelectingPanel.Visibility = Visibility.Visible;
            focusModeCameraOpened = false;
            Globals.MainModel.ExpandersCanonScanExtended(false);

        }
        private void BtnBigSpinLeft_Click(object sender, RoutedEventArgs e)
        {
            // Big steps move by 20 and small steps by 1. Back turns one way and Spin the other.
            int val = 20;
            Arduino.PreformPlateRotationAction(plateTypeToRotate,
                ArduinoPlateActions.Back, val);
        }
        private void BtnBigSpinRight_Click(object sender, RoutedEventArgs e)
        {
            int val = 20;
            Arduino.PreformPlateRotationAction(plateTypeToRotate,
                        ArduinoPlateActions.Spin, val);// spin one way

        }
        private void BtnSmaillSpinRight_Click(object sender, RoutedEventArgs e)
        {
            int val = 1;
            Arduino.PreformPlateRotationAction(plateTypeToRotate,
              ArduinoPlateActions.Spin, val);

        }
        private void BtnSmaillSpinLeft_Click(object sender, RoutedEventArgs e)
        {
            int val = 1;
            Arduino.PreformPlateRotationAction(plateTypeToRotate,
                ArduinoPlateActions.Back, val);
        }
        #region "Processing Video-Map Methods"
        public static string GetImagePath(Guid folderID)
        {
            // Each scan gets its own folder under data\camera1, named by its GUID. The folder is
            // created when it is missing, so callers can write straight into it.
            string folderPath = System.IO.Path.Combine(Globals.local_path, "data\\camera1\\", folderID.ToString());
            if (!System.IO.Directory.Exists(folderPath))
                System.IO.Directory.CreateDirectory(folderPath);
            return folderPath;
        }
        #region "arduino movment preform"
        /// <summary>
        /// Calculates the click list to preform each spin one move faster or one move slower then the rest of the spins,
        /// Thus compansating for the little rounding error that happens in the main board while recording the scan.
        /// </summary>
        /// <returns></returns>
        private bool CalculateClicks()
        {
            // Splits 4096 motor steps into snaps near-equal moves whose sum is exactly 4096. With
            // snaps = 100: click1 = 40, the remainder is 96, and A1 = 4. The else branch then adds
            // 24 moves of 41 followed by one of 40, four times over, giving 96 × 41 + 4 × 40 =
            // 4096.
            double a = 4096;
            int click1 = (int)(a / Arduino.snaps);
            double difrentValue = (a - (Arduino.snaps * click1));
            double A1 = Arduino.snaps - difrentValue;
            if (A1 > difrentValue)
            {
                while (a > 0)
                {
                    int numOfClick2 = (int)(A1 / difrentValue);
                    while (numOfClick2 > 0)
                    {
                        // Each add is checked against the remaining steps, so the list stops once
                        // the total reaches 4096.
                        if (a > 0)//needed so last spin will be equal to 360 degrees
                        {
                            Click.Add(click1);
                            a -= click1;
                        }
                        numOfClick2 -= 1;
                    }
                    if (a > 0)// last spin
                    {
                        Click.Add(click1 + 1);
                        a -= (click1 + 1);
                    }
                }
            }
            else
            {
                while (a > 0)
                {
                    int numOfClick1 = (int)(difrentValue / A1);
                    while (numOfClick1 > 0)
                    {
                        if (a > 0)//needed so last spin will be equal to 360 degrees
                        {
                            Click.Add(click1 + 1);
                            a -= (click1 + 1);
                        }
                        numOfClick1 -= 1;
                    }
                    if (a > 0)// last spin
                    {
                        Click.Add(click1);
                        a -= click1;
                    }
                }
            }
            angleModifier = (2.2222222222222);
            // Resets the step counter that StartRecordingVideo and the serial handler compare
            // against snaps.
            Arduino.scanNo = 0;
            return true;
        }
        #endregion
        #endregion
        #region "Canon Camera: video methods"
        System.Diagnostics.Stopwatch countMoseDownTime = new System.Diagnostics.Stopwatch();
        private void SetCanonRcordingQuality()
        {
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"SetSetting(MovieParam, RecordingStartResolution)");
            }
            // Recording and standby use different movie settings. This one is set right before
            // filming, and the standby one when the camera opens.
            camera.SetSetting(EOSDigital.SDK.PropertyID.MovieParam, EOSDigital.API.MovieParamValues.RecordingStartResolution.IntValue);
        }
        private void SetCanonStandByQuality()
        {
            // 3.	Set on start resolution
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"SetSetting(MovieParam, OnStartResolution)");
            }
            camera.SetSetting(EOSDigital.SDK.PropertyID.MovieParam, EOSDigital.API.MovieParamValues.OnStartResolution.IntValue);
        }
        private void ViewModelValuesForMovieQualitySetter()
        {
            // The current movie setting is stored in Globals as the video quality for later
            // processing.
            EOSDigital.API.CameraValue videoQuality = EOSDigital.API.MovieParamValues.GetValue(camera.GetInt32Setting(EOSDigital.SDK.PropertyID.MovieParam));
            Globals.CameraOutputVideoQuality = videoQuality;
            if (IsDeepDebugNeeded)
            {
                Utils.LogInfo($"MyScanCanon/CanonOpenSession: Camera quality is set to {videoQuality.StringValue} And the dimintions are {Globals.CameraVideoHeight}x{Globals.CameraVideoWidth}");
            }
        }
        /// <summary>
        /// Sets up the video values and starts recording to the Camera memory
        /// </summary>
        private Task CameraPreStartRecording()
        {

            // Done before the watchdog starts and before filming begins.
            camera.PreStartRecording();
            return Task.FromResult(0);
        }
        private Task<bool> CameraStartRecording()
        {
            return Task.FromResult(startStopCameraRecording(true));
        }
        private async Task ArduinoStartRecording()
        {
            // Tells the board to start the scan rotation of the current plate. The board's "360
            // spin done" reply later triggers VideoStop.
            Arduino.PreformPlateRotationAction(plateTypeToRotate, ArduinoPlateActions.ScanRotate, 0);
        }
        private async Task<bool> StartRecordingVideo()
        {
            if (IsDeepDebugNeeded) { Utils.LogInfo($"MyScanCannon/StartRecordingVideo: started "); }
            // Only the first call, with scanNo at 0, starts recording. Later calls just check
            // whether the last step is reached.
            if (Arduino.scanNo == 0)
            {
                if (IsDeepDebugNeeded) { Utils.LogInfo($"MyScanCannon/StartRecordingVideo: First Frame  "); }

                RestartScannerProgress(MAX_PROGRESS);// The scan by default is about 25 seconds
                // Ticks every 210 ms, so 100 ticks take about 21 seconds.
                progressTimer = new System.Timers.Timer();
                progressTimer.Interval = 210;
                progressTimer.Elapsed += (source, e) =>
                {
                    // Increase the value on scan progress bar 
                    SetScannerProgress(ProgressCounter++);
                };

                SetCanonRcordingQuality();
                ViewModelValuesForMovieQualitySetter();
                //  Start Recording
                camera.SetSetting((EOSDigital.SDK.PropertyID)0x0100043E, 0);
                // Autofocus runs twice, 100 ms apart, before recording starts.
                camera.SendCommand(EOSDigital.SDK.CameraCommand.DoEvfAf, 0, false);
                await Task.Delay(MAX_PROGRESS);
                camera.SendCommand(EOSDigital.SDK.CameraCommand.DoEvfAf, 0, false);
                progressTimer.Start();
                #region "Timer Watchdog"
                // A 25-second watchdog that calls VideoStop even if the board's completion message
                // never arrives.
                timerToStopscan = new System.Timers.Timer();
                timerToStopscan.Interval = 25000;
                timerToStopscan.Elapsed += async (source, e) =>
                {
                    Utils.LogInfo("MyScanCanon/StartRecordingVideo:", "Watchdog Timer", "Triggering videoStop");
                    await VideoStop();
                    Utils.LogInfo("MyScanCanon/StartRecordingVideo: Triggered videoStop");
                };
                #endregion
                try
                {
                    await CameraPreStartRecording();
                    timerToStopscan.Start();
                    if (await CameraStartRecording())
                    {
                        // Waits 20 ms after filming starts before the plate begins turning.
                        await Task.Delay(20);
                        await ArduinoStartRecording();// send the arduino message
                        return true;
                    }
                    else
                    {
                        Utils.LogInfo("MyScanCanon/StartRecordingVideo: Unable to start video");
                        // The watchdog is stopped so a failed start does not stop a later attempt.
                        timerToStopscan.Stop();//in case we need to attempt it again!
                        return false;
                    }
                }
                catch (Exception err)
                {
                    ReportError(err.Message, false);

                    return false;
                }
            }
            else
            {
                if (Arduino.scanNo < Arduino.snaps)
                {
                    if (IsDeepDebugNeeded)
                    {
                        Utils.LogInfo($"MyScanCannon/StartRecordingVideo: Also Not the Last Frame  ");
                    }
                }
                else// scanNo == snap
                {
                    if (IsDeepDebugNeeded) { Utils.LogInfo($"MyScanCannon/StartRecordingVideo: running videoStop() "); }
                    // When the step counter reaches snaps, recording is stopped.
                    await VideoStop();

                    return true;
                }



            }
            return true;
        }

        public Task VideoStop()
        {
            if (Globals.IsDeveloper)
            {
                Utils.LogInfo("VideoStop: started");
            }
            if (timerToStopscan != null && timerToStopscan != null)
            {

                timerToStopscan?.Stop();
                timerToStopscan?.Dispose();
            }
            // The scan flag is cleared before stopping. When the watchdog and the board's
            // completion message both call this, only the first call stops the recording.
            if (!Arduino.ScanningState) // Stops when the arduino has turned off the ScanningState flag
                return Task.FromResult(1);
            Arduino.ScanningState = false;
            VideoRecordingStop();
            Utils.LogInfo("VideoStop: End Scan");


            progressTimer.Stop();
            if (Globals.IsDeveloper)
            {
                Utils.LogInfo("VideoStop: Finished");
            }
            return Task.FromResult(1);
        }
        /// <summary>
        /// Stops the scan making it a cancel function , turn off the lights turn off the camera live view and close the camera session.
        /// </summary>
        /// <param name="StopDevice"></param>
        public void StopScan(bool StopDevice = false)
        {
            // StopDevice only restores the choice UI. Otherwise live view and the session are
            // closed, the API is disposed and the preview screen is shown.
            scanModel.currentState = State.live;
            Arduino.scanNo = 0;
            if (StopDevice)
            {
                Dispatcher.Invoke((Action)(() =>
                {
                    btnProgressPercentLabel.Visibility = System.Windows.Visibility.Hidden;
                    btnProgressPercentLabel.Text = "%0";
                    SelectingPanel.Visibility = System.Windows.Visibility.Visible;
                }));
                return;
            }
            if (camera?.IsLiveViewOn ?? false)
            {
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon/StopScan", "Camera Commands Order", $"MainCamera.StopLiveView();");
                }
                camera.StopLiveView();
                scanModel.bgbrush = new ImageBrush();
            }
            if (camera?.SessionOpen ?? false)
            {
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon/StopScan", "Camera Commands Order", $"MainCamera.CloseSession()");
                }
                camera.CloseSession();
            }
            Globals.APIHandler?.Dispose();
            camera = null;
            Dispatcher.Invoke(() => { Globals.MainModel.CenterApp = new ScanPreviewView(SingleShot, videoShooting); });
        }
        /// <summary>
        /// the function satrts the processing after a specific scan was made.
        /// </summary>
        private void VideoRecordingStop()
        {
            try
            {
                // A failed stop while the camera's record setting still reads 4 skips the rest of
                // this method.
                if (!startStopCameraRecording(false) && camera.GetInt32Setting(EOSDigital.SDK.PropertyID.Record) == 4)
                {// the camera is still recording, so there is no video to download
                    Utils.LogInfo("Scan Not Finished And Camera not stopped, will not Download Video");
                    return;
                }
                //2.Revert frame rate to standby mode

                camera.SetFixedMovieMode(false);
                updateBtnContent_startRecord(btnRecordVideo);
                Utils.LogInfo("MyScanCanon/VideoRecordingStop: Scan Finished - Camera stopped - Downloading Video");
                // After we are done with recording reset the message as default
                scanModel.scanState = ScanState.selectScn;
                Globals.ScanProcessing = false;
                if (Globals.IsDeveloper)
                {
                    Utils.LogInfo("VideoRecordingStop: Finished");
                }

            }
            catch (Exception e)
            {
                ReportError(" VideoRecordingStop: " + e.Message, false);
            }
        }
        #endregion

        #region"on light button clicked method"
        private void Cbled_Checked(object sender, RoutedEventArgs e)
        {

            // The model's LED value is sent only outside the selection screen, so the toggles
            // changing on load send nothing to the board.
            if (scanModel.scanState != ScanState.selectScn)
                switch (((ToggleButton)sender).Name)
                {
                    case "cbled1":
                        Arduino.PreformLedAction(ArduinoLedActions.Led1, scanModel.led1);
                        break;
                    case "cbled2": Arduino.PreformLedAction(ArduinoLedActions.Led2, scanModel.led2); break;
                    case "cbled3": Arduino.PreformLedAction(ArduinoLedActions.Led3, scanModel.led3); break;
                    case "cbled4": Arduino.PreformLedAction(ArduinoLedActions.Led4, scanModel.led4); break;
                    case "cbled5": Arduino.PreformLedAction(ArduinoLedActions.Led5, scanModel.led5); break;
                    case "cbled6": Arduino.PreformLedAction(ArduinoLedActions.Cross, scanModel.ledCross); break;
                }
        }
        #endregion


        private void ColorTemperatureCoBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void ExpCompCoBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SessionOpen");
            }
            // Changing the DataContext closes an open session and clears the camera value lists.
            if (camera?.SessionOpen ?? false)
                CloseSession();
        }
        private void BtZoom_Click(object sender, RoutedEventArgs e)
        {
            // Only text boxes are accepted as the sender.
            if (!(sender is System.Windows.Controls.TextBox))
                return;
            ZoomClick((sender as System.Windows.Controls.TextBox));
        }
        public void ZoomClick(System.Windows.Controls.TextBox sender)
        {
            // Reads tbZoom, writes the clamped value into sender, and applies the sender's value.
            // Text that is not a number makes int.Parse throw.
            if (int.Parse(tbZoom.Text) < 1)
            {
                sender.Text = "1";
            }
            if (int.Parse(tbZoom.Text) > 100)
            {
                sender.Text = "100";
            }
            SetCanonZoom(int.Parse(sender.Text));
        }
        public void SetCanonZoom(int value)
        {
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.SetSetting(PropertyID.DC_Zoom, value);");
            }
            // The model keeps the zoom so it can be saved with the scan settings.
            scanModel.ZoomValue = value;
            camera.SetSetting(EOSDigital.SDK.PropertyID.DC_Zoom, value);


        }
        #region "Croping"
        /// <summary>
        /// Keeps the crop rectangle in the selected ratio when a crop modifier changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void onModelUpdate(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only reacts while the crop page is active and only to properties whose names start
            // with isCrop.
            if (!isCropping)
                return;

            if (args.PropertyName.StartsWith("isCrop"))// all crop modifiers start with the prefix 'isCrop'
            {
                double ratio = scanModel.getCropRatio();
                if (ratio > 0)
                {
                    // Keeps the rectangle's centre and area while applying the new ratio. A
                    // 300×300 frame with a 4:3 ratio becomes about 346.4×259.8, still about 90000
                    // in area, with the same centre.
                    double centerX = scanModel.frameX + 0.5 * scanModel.frameWidth;
                    double centerY = scanModel.frameY + 0.5 * scanModel.frameHeight;
                    double newWidth = Math.Sqrt(ratio * scanModel.frameWidth * scanModel.frameHeight);
                    double newHeight = Math.Sqrt((1.0 / ratio) * scanModel.frameWidth * scanModel.frameHeight);
                    scanModel.frameWidth = newWidth;
                    scanModel.frameHeight = newHeight;
                    scanModel.frameX = centerX - 0.5 * newWidth;
                    scanModel.frameY = centerY - 0.5 * newHeight;
                    FixCropLocation();
                    buildCropRectangle(scanModel.frameX, scanModel.frameY, scanModel.frameWidth, scanModel.frameHeight);
                }
            }
        }
        private void CropSellectionPage_loaded()
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                SelectionRectangle.Visibility = System.Windows.Visibility.Visible;

            }));
            // Skipped after a cancelled scan, so the user's rectangle stays and the listener is
            // not attached twice. UserControl_Unloaded removes it.
            if (!ReturnScan)
            {
                double ratio = scanModel.getCropRatio();
                // A fresh rectangle is half the board height and centred. On a 675×450 board with
                // no ratio it is 225×225 at (225, 112.5).
                scanModel.frameHeight = Globals.CroppingBoardHeight / 2;
                scanModel.frameWidth = scanModel.frameHeight * (ratio > 0 ? ratio : 1);
                scanModel.frameX = (Globals.CroppingBoardWidth - scanModel.frameWidth) / 2;
                scanModel.frameY = (Globals.CroppingBoardHeight - scanModel.frameHeight) / 2;
                scanModel.cropEnabled = true;
                isCropping = true;
                FixCropLocation();
                buildCropRectangle(scanModel.frameX, scanModel.frameY, scanModel.frameWidth, scanModel.frameHeight);
                scanModel.PropertyChanged += onModelUpdate;
            }
            // Both scan expanders are enabled and opened.
            Globals.MainModel.extScan1Enabled = true;
            Globals.MainModel.extScan1Extend = true;
            Globals.MainModel.extScan2Enabled = true;
            Globals.MainModel.extScan2Extend = true;
        }

        private void setCamFocusToCenter()
        {
            // Runs only while live view is on. Otherwise shouldFocusCenter stays set and the next
            // frame tries again.
            if (!(camera?.IsLiveViewOn ?? false))
                return;
            int liveViewWidth = camera.liveViewCoordSize.Width, liveViewHeight = camera.liveViewCoordSize.Height;
            if (liveViewWidth == 0 || liveViewHeight == 0)
            {
                liveViewWidth = 4924;
                liveViewHeight = 3271; // For the R camera

            }
            int liveViewFocusBoxWidth = (liveViewWidth / 5), liveViewFocusBoxHeight = liveViewHeight / 5;
            // Places the focus box in the centre. With the fallback size this is (2462 − 492, 1635
            // − 327) = (1970, 1308).
            EOSDigital.SDK.Point point = new EOSDigital.SDK.Point()
            {
                X = liveViewWidth / 2 - liveViewFocusBoxWidth / 2,
                Y = liveViewHeight / 2 - liveViewFocusBoxHeight / 2
            };

            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Info", $"Setting cam focus to center ({point.X},{point.Y})");
            }

            camera.SetZoomPositionSetting(EOSDigital.SDK.PropertyID.Evf_ZoomPosition, point); // Set the zoom position to the center.
            shouldFocusCenter = false;
        }
        private void ScanningProgressPage_loaded()
        {
            // Recording locks the crop, the navigation expanders, the spin buttons and the back
            // button, and shows the progress bar.
            scanModel.cropEnabled = false;
            Globals.MainModel.extScanEnabled = false;
            Globals.MainModel.extScan2Extend = false;
            Globals.MainModel.extScan1Enabled = false;
            Globals.MainModel.extScan2Enabled = false;
            Globals.MainModel.extScan1Extend = false;
            Globals.MainModel.extScanExtend = false;
            Globals.MainModel.extMyScansEnabled = false;
            Globals.MainModel.extSettingsEnabled = false;
            Globals.MainModel.extSupportEnabled = false;
            spinBtnsIsEnabled(false);
            tbSpin.Foreground = FontDisableBrush;
            btn90dig.IsEnabled = false;
            btn180dig.IsEnabled = false;
            btn360dig.IsEnabled = false;
            btnBackToScanSettings.IsEnabled = false;
            // The sensitivity is copied into the settings, and Utils.WriteUserSettings saves it
            // right after this method returns.
            int senstivity = scanModel.senstivity;
            Globals.settings.Senstivity = senstivity;
            SetScannerProgressVisibility(System.Windows.Visibility.Visible);
            btnProgressPercentLabel.Dispatcher.Invoke(() =>
            {
                btnProgressPercentLabel.Visibility = btnProgressPercentLabel.Visibility = System.Windows.Visibility.Visible;
                return System.Windows.Visibility.Visible;
            }
            , System.Windows.Threading.DispatcherPriority.Background);
        }

        private void spinBtnsIsEnabled(bool IsEnabled)
        {
            btnBigSpinLeft.IsEnabled = IsEnabled;
            btnSmaillSpinLeft.IsEnabled = IsEnabled;
            btnSmaillSpinRight.IsEnabled = IsEnabled;
            btnBigSpinRight.IsEnabled = IsEnabled;
        }

        private void CropSellectionPagePre_loaded()
        {
            // The record button is disabled for 200 ms and then shown green. Thread.Sleep blocks
            // the calling thread for that time.
            CropSellectionPage_loaded();
            btnRecordVideo.IsEnabled = false;
            deviceStart = DateTime.Now.TimeOfDay;

            // Focused is the state btnRecordVideo_Click needs to start a scan.
            scanModel.scanState = ScanState.Focused;
            try
            {
                scanModel.senstivity = Globals.settings.Senstivity;
            }
            catch
            {
                // If the settings cannot be read, a sensitivity of 60 is used.
                scanModel.senstivity = 60;
            }
            Thread.Sleep(200);

            btnRecordVideo.IsEnabled = true;
            btnRecordVideo.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF33CD00"));
        }
        private async Task<bool> ScanningProgressPagePre_loadedAsync()
        {
            // The state is set to start before recording, so the mouse handlers ignore the crop
            // rectangle and the serial handler enters its scan branch.
            scanModel.scanState = ScanState.start;
            CrossOff();
            videoShooting = true;
            ScanningProgressPage_loaded();
            Utils.WriteUserSettings();
            UpdateLastScan();// Update the scan! 
                             //Update the global scan results
            Globals.scanRes.Last().ScanID = Guid.NewGuid();
            isCancellationNeeded = false;
            isCanecllationInProgress = false;
            isCanecllationScan = false;

            foreach (string file in Directory.GetFiles(GetImagePath(Globals.scanRes.Last().ScanID)))
                File.Delete(file);


            Globals.rawImages = new List<System.Drawing.Image>();
            Globals.sourceImages = null;
            GC.Collect();
            if (await StartRecordingVideo())
            {// show the user that we are reciving the video
                // With recording started, the next live frame becomes the snapshot shown during
                // processing.
                takeSnapshot = true;// The next live view imaage will be taked as a snapshot
                Globals.MainModel.ExpandersCanonScanExtended(false);
                return true;
            }
            else
            {

                Utils.LogInfo($"MyScanCanon/ScanningProgressPagePre_loadedAsync: Unable to start video running Crop Sellection Page ");

                return false;
            }
        }
        private async void btnRecordVideo_Click(object sender, RoutedEventArgs e)
        {
            ShowInstructions();
            Console.WriteLine("btnRecordVideo_Click");
            Utils.LogInfo($"MyScanCanon/Record_Click");
            // Focused starts a scan. If it cannot start, the crop page is set up again. In the
            // start state a click asks whether to cancel.
            if (scanModel.scanState == ScanState.Focused)
            {
                btnRecordVideo.IsEnabled = false;
                if (!await ScanningProgressPagePre_loadedAsync())
                {
                    Utils.LogInfo($"MyScanCanon/btnRecordVideo_Click: Unable to start video running Crop Sellection Page ");
                    CropSellectionPagePre_loaded();
                }

            }
            else if (scanModel.scanState == ScanState.start)
            {
                Console.WriteLine("third");
                Confirm c = new Confirm(ConfirmMessageType.YesNoButtons)
                {
                    Header = "Warning",
                    TopMessage = $"You Are about to cancel scanning. \r\n Are you sure you would like to cancel?",

                };
                c.ShowDialog();
                if (c.Value == true)
                {
                    // Cancelling stops the model's token and raises the cancel flags, which
                    // VideoDataReceivedHandler then works through. ReturnScan keeps the current
                    // rectangle.
                    videoShooting = false;
                    scanModel.cancellationTokenSource.Cancel();
                    isCanecllationScan = true;
                    Globals.ScanProcessing = false;
                    isCancellationNeeded = true;
                    isCanecllationInProgress = false;
                    ReturnScan = true;
                    scanModel.scanState = ScanState.deviceOn;
                    ShowInstructions();

                    btnRecordVideo.IsEnabled = false;
                    btnRecordVideo.Background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF33CD00"));
                    deviceStart = DateTime.Now.TimeOfDay;
                }
            }
        }

        public bool UiVideoMode_Loaded()
        {
            Utils.LogInfo($"MyScanCanon/UiVideoMode_Loaded: UI Preparation.");
            // scanNo is reset and the progress bar is hidden with its maximum set to 25300. The
            // spin and back buttons are enabled.
            Arduino.loadingDevice = true;
            Arduino.scanNo = 0;
            this.Dispatcher.Invoke((Action)(() =>
            {
                SetScannerProgressVisibility(System.Windows.Visibility.Hidden);
                RestartScannerProgress(25300);// This is for the 'Loading state'

                btn90dig.IsEnabled = true;
                btn180dig.IsEnabled = true;
                btn360dig.IsEnabled = true;
                spinBtnsIsEnabled(true);
                btnBackToScanSettings.IsEnabled = true;
                tbSpin.Foreground = FontEnableBrush;
            }));
            isCanecllationScan = false;
            Globals.MainModel.extScanEnabled = false;
            Globals.MainModel.extScan2Extend = false;
            Globals.MainModel.extScan1Enabled = false;
            Globals.MainModel.extScan2Enabled = false;
            Globals.MainModel.extScan1Extend = false;
            // Only the scan expander and the navigation expanders are enabled again. The two
            // scan-option expanders stay closed.
            Globals.MainModel.extScanExtend = true;
            Globals.MainModel.extMyScansEnabled = true;
            Globals.MainModel.extSettingsEnabled = true;
            Globals.MainModel.extSupportEnabled = true;
            scanModel.currentState = State.live;

            return true;
        }


        public async void VideoDataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            // Advance the ScanNP
            // take pcture if the scanNo is not out of bounds
            string str = "";
            // One line is read only when the port is open and has data waiting. Otherwise str
            // stays empty and matches none of the checks below.
            if (Arduino.serial1 != null &&
                Arduino.serial1.IsOpen &&
                Arduino.serial1.BytesToRead != 0)
            {
                str = Arduino.serial1.ReadLine();
            }
            Utils.LogInfo("VideoDataReceivedHandler: the line reading: " + str.Replace('\r', ' '));

            // The greeting line resets the board's commands, and handling stops there.
            if (str.Contains("HELOW TO DIACAM"))
            {   // I just want to initial the commands with the arduino, just in case the comands position or motor locations were messed up
                // note, this message is sent each time the ardunio is being reset and set the commands to it's default state.
                InitArduinoCommands();
                return;
            }

            // IF WE ARE ZOOMED AS MUCH AS WE CAN MAKE SURE TO UNLOCK THE ZOOMIN FUNCTION
            if (str.Contains("max zoomed in"))
            {
                Arduino.IsZoomedMaxIn = true;
            }

            // During a scan, the completion line marks the last step and calls VideoStop after 250
            // ms on a background task.
            if (Arduino.ScanningState && str.Contains("360 spin done"))
            {
                //arduino sends the "spin done" mesg when it completes step 2
                // since there's some delay to send all photos, better to wait a while
                Arduino.scanNo = Arduino.snaps;
                Task.Delay(250).ContinueWith(
                    t =>
                    {
                        return VideoStop();
                    });
                Utils.LogInfo($"MyCanonScan/VideoDataReceivedHandler: 360 spin done triggered Video Stop");
                return;
            }
            // After a turn started while Spinning180DegressState is set, the next "spin done"
            // clears the flag and sends another 90 of Spin, 47 ms later.
            if (Arduino.Spinning180DegressState && str.Contains("spin done"))
            {
                Arduino.Spinning180DegressState = false;
                Task.Delay(47).ContinueWith(t =>
                {
                    int val = 90;
                    Arduino.PreformPlateRotationAction(plateTypeToRotate,
                       ArduinoPlateActions.Spin, val);// spin one way
                    Utils.LogInfo($"MyCanonScan/VideoDataReceivedHandler: Catched that, Spinning 90 degrees more");
                });
            }

            // Reports that the line was handled before the cancel logic runs.
            Arduino.WriteDone();

            #region "cancel / return"
            // This block runs while scanState is start or a cancellation is pending. Each serial line advances
            // cancellation by one step: isCancellationNeeded starts Arduino.CancelScan, the next
            // line with isCanecllationInProgress deletes the scan folder and restores the loading
            // UI.
            if (scanModel.scanState == ScanState.start || isCancellationNeeded || isCanecllationInProgress)
            {
                if (isCanecllationInProgress)
                {
                    try
                    {
                        Utils.DeleteFilesAndFoldersRecursively(GetImagePath(Globals.scanRes.Last().ScanID));
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("MyScanCanon/VideoDataReceivedHandler: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex?.ToString());
                    }
                    Utils.LogInfo($"MyScanCanon/VideoDataReceivedHandler: scan canceled | the motor has now returned to its starting position");
                    isCancellationNeeded = false;
                    isCanecllationInProgress = false;
                    UiVideoMode_Loaded();
                }
                else if (isCancellationNeeded)
                {
                    isCancellationNeeded = false;
                    isCanecllationInProgress = true;
                    isCanecllationScan = await Arduino.CancelScan(false, 0);
                }
                else if (isCanecllationScan)
                {
                    #region "ui"
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        btnProgressPercentLabel.Visibility = System.Windows.Visibility.Hidden;
                        btnProgressPercentLabel.Text = "%0";
                        SetScannerProgressVisibility(System.Windows.Visibility.Hidden);
                        RestartScannerProgress(Arduino.snaps);
                        btn90dig.IsEnabled = true;
                        btn180dig.IsEnabled = true;
                        btn360dig.IsEnabled = true;
                        btnBackToScanSettings.IsEnabled = true;
                        spinBtnsIsEnabled(true);
                        tbSpin.Foreground = FontEnableBrush;
                    }));
                    #endregion
                    isCanecllationScan = false;
                    Globals.MainModel.scanModel.scanState = ScanState.deviceOn;
                    Globals.MainModel.extScanEnabled = false;
                    Globals.MainModel.extScan2Extend = false;
                    Globals.MainModel.extScan1Enabled = false;
                    Globals.MainModel.extScan2Enabled = false;
                    Globals.MainModel.extScan1Extend = false;
                    Globals.MainModel.extScanExtend = true;
                    Globals.MainModel.extMyScansEnabled = true;
                    Globals.MainModel.extSettingsEnabled = true;
                    Globals.MainModel.extSupportEnabled = true;
                }
            }
            #endregion
        }

        bool startStopCameraRecording(bool isStartRecording)
        {
            try
            {
                // Start returns the result of StartFilming. Stop succeeds only when StopFilming
                // succeeds and the record setting then reads 0. Any exception is reported and
                // gives false.
                if (isStartRecording)
                {
                    if (IsCameraDeepDebugNeeded)
                    {
                        Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.StartFilming(true);");
                    }
                    return camera.StartFilming(true);
                }
                if (!isStartRecording)
                {
                    if (IsCameraDeepDebugNeeded)
                    {
                        Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.StopFilming(SAVE, STOPLIVEVIEW);");
                    }
                    return camera.StopFilming(true, true) && camera.GetInt32Setting(EOSDigital.SDK.PropertyID.Record) == 0;
                }
            }
            catch (Exception error)
            {
                Utils.LogInfo("MyScanCanon/startStopCameraRecording" + error.Message);
                ReportError(error.Message, false);
            }
            return false;
        }

        void CloseCameraSession()
        {
        }
        private void StopCameraLiveView()
        {
            if (IsCameraDeepDebugNeeded)
            {
                Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera?.IsLiveViewOn");
            }
            // Live view is stopped only when it is on. isCropping is cleared either way, so
            // crop-ratio changes stop moving the rectangle.
            if (camera?.IsLiveViewOn ?? false)
            {
                if (IsCameraDeepDebugNeeded)
                {
                    Utils.LogInfo("MyScanCannon", "Camera Commands Order", $"MainCamera.StopLiveView();");
                }
                camera.StopLiveView();
            }
            isCropping = false;
        }


        private void updateBtnContent_startRecord(Button btn)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                btn.Content = "Shoot video";
            }));
        }
        #endregion

        private void BtnScanType_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (sender as Button);
            // Shrinks every scan-type button, then enlarges the clicked one, stores its name as
            // the scan type and rebuilds the preview.
            SmallButtons(new Image[] { imgScanTypeB2B, imgScanTypeOnHolder, imgScanTypeOnPlate, imgItem4 });
            imgScanTypeB2C.Height = imgBackgrounds2.Width = 60;
            switch (btn.Name)
            {
                case "btnScanTypeB2B":
                    BigButton(imgScanTypeB2B);
                    Globals.scanRes.Last().ScanType = "B2B";
                    break;
                case "btnScanTypeB2C":
                    BigButton(imgScanTypeB2C);
                    Globals.scanRes.Last().ScanType = "B2C";
                    break;
                case "btnScanTypeOnPlate":
                    BigButton(imgScanTypeOnPlate);
                    Globals.scanRes.Last().ScanType = "OnPlate";
                    break;
                case "btnScanTypeOnHolder":
                    BigButton(imgScanTypeOnHolder);
                    Globals.scanRes.Last().ScanType = "OnHolder";
                    break;
            }
            RedoPreviewImage();
        }

        public void SetScannerProgress(double value)
        {
            try
            {
                // Both updates go through the Dispatcher at Background priority. The percentage is
                // rounded and capped at 100: a value of 50 with a maximum of 200 shows "25%".
                scannerProgress.Dispatcher.Invoke(() =>
                {
                    return scannerProgress.Value = value;
                }
                , System.Windows.Threading.DispatcherPriority.Background);
                btnProgressPercentLabel.Dispatcher.Invoke(() =>
                {
                    var progresValue = (double)Math.Round(
                        ((decimal)value) / ((decimal)scannerProgress.Maximum) * 100);
                    progresValue = progresValue > 100 ? 100 : progresValue;
                    btnProgressPercentLabel.Text = progresValue + "%";
                }
                , System.Windows.Threading.DispatcherPriority.Background);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        private void SetScannerProgressVisibility(System.Windows.Visibility visibility)
        {
            // The bar and the percent label are shown or hidden together.
            scannerProgress.Dispatcher.Invoke(() =>
            {
                return scannerProgress.Visibility = visibility;
            }
            , System.Windows.Threading.DispatcherPriority.Background);
            btnProgressPercentLabel.Dispatcher.Invoke(() =>
            {
                return btnProgressPercentLabel.Visibility = visibility;
            }
            , System.Windows.Threading.DispatcherPriority.Background);
        }
        private void RestartScannerProgress(double maxValue)
        {
            // Resetting to 0 and setting the maximum happen in one UI call, so the bar never shows
            // the old value against the new maximum.
            scannerProgress.Dispatcher.Invoke(() =>
            {
                scannerProgress.Value = 0;
                scannerProgress.Maximum = maxValue;
            }
            , System.Windows.Threading.DispatcherPriority.Background);
        }
        private void LiveViewBorder_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the left Ctrl key changes the shared IsContolePressed flag, which SetHitType
            // and MouseMove read for focus mode.
            if (!Globals.MainModel.IsContolePressed)
                if (e.Key == Key.LeftCtrl)
                {
                    Utils.LogInfo("MyScanCanon/LiveViewBorder_KeyDown: Ctrl says: AWWWTCH ");
                    Globals.MainModel.IsContolePressed = true;
                }
        }
        private void LiveViewBorder_KeyUp(object sender, KeyEventArgs e)
        {
            // Releasing left Ctrl ends focus mode for the next pointer move.
            if (Globals.MainModel.IsContolePressed)
                if (e.Key == Key.LeftCtrl)
                {
                    Utils.LogInfo("MyScanCanon/LiveViewBorder_KeyUp: Ctrl says: AH THATS BETTER");
                    Globals.MainModel.IsContolePressed = false;
                }
        }


        private void UpdateLastScan(object sender, RoutedEventArgs e)
        {
            // Call the UpdateLast scan from the extend controle panel 
            // when the user goes in before the device is on.
            UpdateLastScan();
        }
        private void UpdateLastScan()
        {
            // Saves the current choices as the last scan in the database.
            NewScansDB.UpdateLastScan();
        }
        #endregion


        private void openCameraButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the saved settings for the current choices. A missing entry or any error
                // shows "Got nothing".
                var scanRes = Globals.scanRes.Last();
                scanSettings = NewScansDB.GetScanSettingByCombination(new ScanSettingsModel(scanRes.Item, scanRes.Stype, scanRes.ScanType, scanRes.SBackground));
                openCameraTB.Text = scanSettings.ToString();
            }
            catch
            {
                openCameraTB.Text = "Got nothing";
            }
        }

        private void SetScanSettings_Click(object sender, RoutedEventArgs e)
        {
            // Applies the saved LED and motor settings, then turns the cross light on.
            SetArduinoCombinationsValue();
            CrossOn();
        }

        private void BackToScanSettingsbtn_Click(object sender, RoutedEventArgs e)
        {
            // Runs the same steps as the back button.
            BtnBackToScanSettings_Click(null, null);
        }
    }
    #endregion
        #endregion
}
