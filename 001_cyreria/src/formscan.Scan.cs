/*
 * Runs one turntable scan from first frame to saved record: Go opens the camera and the Arduino
 * serial link, then btnScan_Click moves scanState from Start to CloseLid to Scanning. While
 * scanning, the camera's frame event crops and saves each frame and turns the table one step,
 * until scanNo reaches Arduino.snaps and ScanEnded stores the scan for processing and upload.
 * Arduino answers arrive in DataReceivedHandler, which also drives a cancel in two steps: return
 * the table, then clear the folder and restart. AutoCrop derives a 4:3 crop frame from the stone's
 * outline in a live frame before the scan starts, and a timer closes the devices after a period of
 * inactivity.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    /// <summary>
    /// The camera, turntable and scan run of the scan screen. The camera, its INI file and the
    /// scan state are the ones UeyeCamera keeps for the Arduino Uno scanner.
    /// </summary>
    public partial class formscan : IScanScreen
    {
        /// <summary>
        /// Reads and writes go straight to UeyeCamera, so a later Go finds the camera already set
        /// there and skips InitCamera.
        /// </summary>
        private uEye.Camera Camera
        {
            get { return UeyeCamera.Camera; }
            set { UeyeCamera.Camera = value; }
        }

        private string selectedLightSettings
        {
            get { return UeyeCamera.selectedLightSettings; }
            set { UeyeCamera.selectedLightSettings = value; }
        }

        /// <summary>
        /// The states used here are Start (place the stone), CloseLid (lights on, crop set),
        /// Scanning, Init (after the last snap) and off (devices closed, frames ignored).
        /// </summary>
        private ScanState scanState
        {
            get { return UeyeCamera.scanState; }
            set { UeyeCamera.scanState = value; }
        }

        /// <summary>
        /// Filled by Camera.Memory.Allocate in InitCamera and exposed read-only through
        /// IScanScreen.
        /// </summary>
        public int UEyeS32MemID;
        int IScanScreen.UEyeS32MemID => UEyeS32MemID;

        private ScansTable.Confirm CameraDrivers;

        private bool canceled;
        /// <summary>
        /// Mirrors the auto crop toggle; while true in CloseLid, every frame resets the crop frame.
        /// </summary>
        private bool AutoCropChecked;
        private bool cropEnabled;
        private bool cropPlusPressed;
        private bool cropMinusPressed;
        private bool cropUpPressed;
        private bool cropDownPressed;
        private int cropWidth;
        private int cropHeight;
        /// <summary>
        /// cropStartX and cropStartY are form coordinates, DisplayWindow.Left/Top plus the offset
        /// inside the display, while cropWidth and cropHeight are display pixels; SetCropArea
        /// subtracts the display position again before scaling.
        /// </summary>
        private int cropStartX;
        private int cropStartY;
        /// <summary>
        /// Table step per snap, set in StartCapture from Arduino.snaps and passed to RotateTable
        /// for every saved frame.
        /// </summary>
        private double degrees;
        private double angleModifier;

        private List<string> stoneBackground;
        private List<string> fancyStoneColor;
        private List<string> gemStoneColor;
        private List<string> gemStoneBackground;
        private Point secondCheckBox;
        private Point thirdCheckBox;

        private System.Threading.Timer timer;
        private System.Windows.Forms.Timer secturityTimer;
        /// <summary>
        /// Time of day of the last device activity (lights on, cancel, close); secturityTimer_Tick
        /// measures inactivity from it.
        /// </summary>
        private TimeSpan deviceStart;

        /// <summary>
        /// Cancel flags: isCancellationNeeded is set when Stop is confirmed, the next "AD~" turns
        /// it into isCanecllationInProgress, and the "AD~" after that clears the scan;
        /// isCanecllationScan stops onFrameEvent from saving frames.
        /// </summary>
        private bool isCancellationNeeded;
        private bool isCanecllationInProgress;
        private bool isCanecllationScan;

        /// <summary>
        /// Starts the camera and the Arduino, then offers the scan options. Without a camera or an
        /// Arduino it says so and the options stay closed.
        /// </summary>
        public void Go()
        {
            try
            {
                // loadingDevice stays true only while the devices start; the finally clears it on
                // success, failure and exception alike.
                Arduino.loadingDevice = true;
                isCanecllationScan = false;

                // The || short-circuits, so the Arduino is opened only after the camera has
                // started; either failure shows the same message and ends Go before
                // showScanOptions.
                if (!StartCapture() || !StartArduino())
                {
                    Utils.LogInfo("formscan/Go: *** ERROR! *** camera not connected");
                    string msgHeader = "Camera";
                    string msg = @"Camera Not Connected" + Environment.NewLine +
                                    "Please contact GalroDor support.";
                    formError_Info formInfo;
                    Utils.RaiseError(msgHeader, msg, out formInfo, CloseActionEnum.CloseDialog);
                    return;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/Go: *** EXCEPTION! *** | Exception details: " + ex);
                return;
            }
            finally
            {
                Arduino.loadingDevice = false;
            }

            // Reached only when both devices started without an exception.
            showScanOptions();
        }

        private bool StartArduino()
        {
            // The port is opened only when the Arduino is not yet initialized or has no serial
            // object; DataReceivedHandler becomes the handler for its answers.
            if (!Arduino.IsInitialized || Arduino.serial1 == null)
            {
                Utils.LogInfo("formscan/Go: arduino not started, starting...");
                if (!Arduino.OpenSerial(DataReceivedHandler, false))
                {
                    return false;
                }
                // A 100 ms pause follows a fresh open before Go continues.
                Thread.Sleep(100);
                return true;
            }

            Utils.LogInfo("formscan/Go: arduino already started | IsInitialized=" + Arduino.IsInitialized);
            return true;
        }

        private bool StartCapture()
        {
            // 72 snaps give a 5 degree step.
            degrees = 360d / Arduino.snaps;
            angleModifier = 2.2222222222222;
            // scanNo restarts at 0 so SaveFrame's first file is 1.bmp.
            Arduino.scanNo = 0;

            try
            {
                // An open camera is reused.
                if (Camera == null)
                {
                    return InitCamera();
                }
                return true;
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/StartCapture: *** EXCEPTION! *** camera init failed | Exception details: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Opens the camera with bright.ini, allocates its image memory and starts the live video.
        /// </summary>
        private bool InitCamera()
        {
            // Camera is assigned before Init and reset to null when Init fails, so the next
            // StartCapture tries InitCamera again.
            Camera = new uEye.Camera();
            uEye.Defines.Status rc = Camera.Init(0);
            Utils.LogInfo("formscan/InitCamera: camera init status " + rc);
            if (rc != uEye.Defines.Status.SUCCESS)
            {
                Camera = null;
                return false;
            }

            // Without bright.ini the camera keeps the settings it had after Init.
            string settingsFilePath = Globals.local_path + @"\settings\bright.ini";
            if (File.Exists(settingsFilePath))
            {
                LoadSettings(settingsFilePath);
            }

            // Allocate with true also makes the new buffer the active one that onFrameEvent reads
            // through GetActive.
            rc = Camera.Memory.Allocate(out UEyeS32MemID, true);
            if (rc != uEye.Defines.Status.SUCCESS)
            {
                Utils.LogInfo("formscan/InitCamera: allocate memory failed - " + rc);
                return false;
            }

            rc = Camera.Acquisition.Capture();
            if (rc != uEye.Defines.Status.SUCCESS)
            {
                Utils.LogInfo("formscan/InitCamera: start live video failed - " + rc);
                return false;
            }

            // The frame handler is attached only after memory and live capture succeeded.
            Camera.EventFrame += onFrameEvent;
            return true;
        }

        private bool LoadSettings(string path)
        {
            return UeyeCamera.LoadSettings(path);
        }

        /// <summary>
        /// selectedFile true loads the INI chosen for the stone, false loads bright.ini.
        /// </summary>
        private bool lightOn(bool selectedFile = false, bool collaborate = false)
        {
            // The security timer goes to ArduinoUno with the lights; only a successful switch
            // resets the inactivity clock.
            if (!ArduinoUno.lightOn(selectedFile, collaborate, secturityTimer))
            {
                return false;
            }
            deviceStart = DateTime.Now.TimeOfDay;
            return true;
        }

        private void ShowMsg()
        {
            // Invoke runs the label update on the control's UI thread; only Start and CloseLid
            // show a message, every other state hides the label.
            cameraMsgLbl.Invoke(new Action(() =>
            {
                cameraMsgLbl.Visible = true;
                if (scanState == ScanState.Start)
                {
                    cameraMsgLbl.Text = "Place the stone, align it and make sure its table is facing the camera";
                    cameraMsgLbl.BackColor = Color.FromArgb(221, 208, 8);
                }
                else if (scanState == ScanState.CloseLid)
                {
                    cameraMsgLbl.Text = "Close the lid of the camera and use the Crop to set the stone's margin";
                    cameraMsgLbl.BackColor = Color.FromArgb(0, 208, 20);
                }
                else
                {
                    cameraMsgLbl.Visible = false;
                }
            }));
        }

        private void CropControlsVisibility(bool visible)
        {
            btnCropPlus.Visible = visible;
            btnCropMinus.Visible = visible;
            btnCropUp.Visible = visible;
            btnCropDown.Visible = visible;
            lblCropWidth.Visible = visible;
            lblCropHeight.Visible = visible;
            autoCropToggle.Visible = visible;
        }

        /// <summary>
        /// Checked in order: offline work mode, unlimited plan (uploads_limit 0), the NoInternet
        /// option with local counting, then no access at all; online, the server reply decides. For
        /// example, with NoInternet, limit 10 and current_uploads 10, 10 &lt; 10 fails and the
        /// limit message is shown.
        /// </summary>
        private bool CheckNetworkAndScansCredit()
        {
            string msg = "";
            if (!Utils.CheckInternet())
            {
                if (Globals.work_Online == false)
                {
                    Utils.LogInfo("formscan/CheckNetworkAndScansCredit: offline mode - scan allowed");
                    return true;
                }
                else if (Globals.settings.uploads_limit == 0)
                {
                    Utils.LogInfo("formscan/CheckNetworkAndScansCredit: ulimited scans option - scan allowed");
                    return true;
                }
                else if (Globals.settings.NoInternet)
                {
                    if (Globals.settings.current_uploads < Globals.settings.uploads_limit)
                    {
                        Utils.LogInfo("formscan/CheckNetworkAndScansCredit: NoInternet feature | scan allowed");
                        return true;
                    }
                    Utils.LogInfo("formscan/CheckNetworkAndScansCredit: *** ERROR! *** NoInternet feature | no scans credit | scan not allowed");
                    msg = "You reached the upload limit";
                }
                else
                {
                    Utils.LogInfo("formscan/CheckNetworkAndScansCredit: *** ERROR! *** no internet connection - scan not allowed");
                    msg = "Internet connection is unavailable." + Environment.NewLine + "Please check your internet settings";
                }
            }
            else
            {
                Dictionary<string, string> reply = Globals.settings.CheckUserScanCredit();
                if (!reply.ContainsKey("ERROR"))
                {
                    Utils.LogInfo("formscan/CheckNetworkAndScansCredit: scan allowed");
                    return true;
                }
                Utils.LogInfo("formscan/CheckNetworkAndScansCredit: no scans credit - scan not allowed");
                // The server's own ERROR text becomes the dialog message.
                msg = reply["ERROR"];
            }

            formError_Info formInfo;
            Utils.RaiseError("Scan", msg, out formInfo, CloseActionEnum.CloseDialog);
            return false;
        }

        /// <summary>
        /// Closes only the serial link; the camera stays open, and scanState off makes onFrameEvent
        /// drop every frame until a new Go.
        /// </summary>
        private void CloseDevice()
        {
            Utils.LogInfo("formscan/CloseDevice: closing devices");

            if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                Arduino.DisconnectClosingSerial();

            deviceStart = DateTime.Now.TimeOfDay;
            scanState = ScanState.off;
        }

        /// <summary>
        /// Shows each camera frame in DisplayWindow; while scanning, each frame is also saved and
        /// turns the table one step.
        /// </summary>
        private void onFrameEvent(object sender, EventArgs e)
        {
            // Frames are ignored in state off or from a sender that is not a uEye camera.
            uEye.Camera camera = sender as uEye.Camera;
            if (camera == null || scanState == ScanState.off)
            {
                return;
            }

            int s32MemID;
            int iWidth, iHeight;
            Bitmap frameCamera;
            camera.Memory.GetActive(out s32MemID);
            // The camera buffer stays locked from GetActive through the Clone so it is not
            // overwritten while being copied; the early return unlocks it too.
            camera.Memory.Lock(s32MemID);
            camera.Memory.GetSize(s32MemID, out iWidth, out iHeight);
            camera.Memory.ToBitmap(s32MemID, out frameCamera);
            if (frameCamera == null)
            {
                camera.Memory.Unlock(s32MemID);
                return;
            }

            // The 24bpp clone is an independent copy, so the camera memory is unlocked and the
            // wrapper bitmap disposed right away.
            using (Bitmap frame = frameCamera.Clone(new Rectangle(0, 0, iWidth, iHeight), PixelFormat.Format24bppRgb))
            {
                camera.Memory.Unlock(s32MemID);
                frameCamera.Dispose();

                // A separate copy goes to the display because frame is disposed at the end of the
                // using block, before the BeginInvoke delegate may run; the replaced image is
                // disposed after the swap.
                Bitmap shown = new Bitmap(frame);
                DisplayWindow.BeginInvoke(new Action(() =>
                {
                    Image old = DisplayWindow.Image;
                    DisplayWindow.Image = shown;
                    if (old != null)
                        old.Dispose();
                }));

                // Before the scan, auto crop sets the crop frame from each frame until a crop
                // button turns it off.
                if (scanState == ScanState.CloseLid && AutoCropChecked)
                {
                    // The crop is computed on the handler's thread; the UI delegate checks state
                    // and toggle again because either may have changed before it runs.
                    Rectangle autoCrop = AutoCrop.Calculate(frame, DisplayWindow.Size, Globals.settings.Senstivity, Globals.settings.cropMarginNumber);
                    DisplayWindow.BeginInvoke(new Action(() =>
                    {
                        if (scanState != ScanState.CloseLid || !AutoCropChecked)
                            return;
                        cropStartX = DisplayWindow.Left + autoCrop.X;
                        cropStartY = DisplayWindow.Top + autoCrop.Y;
                        cropWidth = autoCrop.Width;
                        cropHeight = autoCrop.Height;
                        buildCropRectangle(cropStartX, cropStartY, cropWidth, cropHeight);
                        lblCropWidth.Text = "Width: " + getCropWidht().ToString();
                        lblCropHeight.Text = "Height: " + getCropHeight().ToString();
                    }));
                }

                // Every frame delivered while Scanning is saved and turns the table, so snaps
                // follow the camera's frame rate; after a confirmed cancel none are saved.
                if (scanState == ScanState.Scanning && !isCanecllationScan)
                {
                    SaveFrame(frame);
                }
            }
        }

        /// <summary>
        /// The scan starts from the frame on screen; the following frames come through
        /// onFrameEvent.
        /// </summary>
        private void GetFirstFrame()
        {
            // With no image on screen nothing is saved here and the scan proceeds only from frames
            // delivered to onFrameEvent.
            if (DisplayWindow.Image == null)
            {
                return;
            }
            using (Bitmap frame = new Bitmap(DisplayWindow.Image))
            {
                SaveFrame(frame);
            }
        }

        /// <summary>
        /// Saves the crop area of the frame as the next numbered bmp ("1.bmp", "2.bmp", ...) in the
        /// scan's camera1 folder, keeps a 400x300 copy in Globals.rawImages and turns the table.
        /// </summary>
        private void SaveFrame(Bitmap frame)
        {
            // scanNo is raised before naming, so the count of files and the count of snaps stay
            // equal; Globals.scanRes must hold the current scan.
            Arduino.scanNo++;
            string scanSequenceFolder = Globals.scanRes.Last().LocalTempScanFolder;
            // The target has the crop size at the origin and DrawImage copies Globals.CropArea, in
            // sensor pixels, into it unscaled.
            Rectangle cropRectForSave = new Rectangle(Point.Empty, Globals.CropArea.Size);
            try
            {
                using (Bitmap target = new Bitmap(cropRectForSave.Width, cropRectForSave.Height))
                {
                    using (Graphics g = Graphics.FromImage(target))
                    {
                        g.DrawImage(frame, cropRectForSave, Globals.CropArea, GraphicsUnit.Pixel);
                    }
                    using (ImageProcessor imageProc = new ImageProcessor())
                    {
                        // The small copy is added before the full crop is written to disk.
                        Globals.rawImages.Add(imageProc.ResizeBitmap(target, new Size(400, 300)));
                    }
                    target.Save(Path.Combine(scanSequenceFolder, Arduino.scanNo.ToString() + ".bmp"), ImageFormat.Bmp);
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/onFrameEvent", "ERROR", "Exception : " + ex.Message + " ,  stackTrace : " + ex.StackTrace + " ");
            }
            // Runs even when saving threw, so a failed save still counts as a snap and still turns
            // the table.
            frameCaptured();
        }

        private void frameCaptured()
        {
            // The spin voltage setting must parse as an int or int.Parse throws. With 72 snaps the
            // table turns 5 degrees after every save, 360 degrees after the last one.
            Arduino.RotateTable(degrees, int.Parse(CyreRel.Properties.Settings.Default.ScanSpinVolt), 0);

            // The scan ends when scanNo reaches snaps; the first frame counts as snap 1.
            if (Arduino.scanNo >= Arduino.snaps)
            {
                Utils.LogInfo(String.Format("End Scan - scanNo - {0} Snaps - {1}", Arduino.scanNo, Arduino.snaps));
                // Leaving Scanning here stops onFrameEvent saving more frames before ScanEnded
                // runs on the UI thread.
                scanState = ScanState.Init;
                this.BeginInvoke(new Action(ScanEnded));
            }
        }

        /// <summary>
        /// Saves the scan, waiting to be processed, and the uploading form processes and uploads
        /// it. The screen then offers the options for the next scan.
        /// </summary>
        private void ScanEnded()
        {
            // Runs on the UI thread through BeginInvoke; ScanProcessing and scanNo are cleared for
            // the next scan.
            Globals.ScanProcessing = false;
            Arduino.scanNo = 0;

            NewScan NS = Globals.scanRes.Last();
            // NumOfFrames is the configured snap count, not a count of files found on disk.
            NS.NumOfFrames = Arduino.snaps;
            NS.Name = NS.ScanNumber.ToString();
            NS.RecStatus = RecordStatus.WaitToProcess;
            // The levels 005's preview saves for untouched sliders; hue and brightness stay 0.
            // Saturation and contrast 0 would turn the frames grey.
            NS.saturationLevel = 1f;
            NS.contrastLevel = 1f;
            NS.sharpenLevel = 0.7;
            // The Scan Options tab's choices, copied as 005's preview copies its own.
            NS.CompanyDetalesAndLogo = Globals.settings.owner_details;
            NS.FrontPic = Globals.settings.front;
            NS.BackPic = Globals.settings.back;
            NS.ShowCert = Globals.settings.cert;
            NS.Zoom = !Globals.settings.magnify;
            NS.GTG = Globals.settings.FrontView;
            NS.SizeValueFromIndex = (int)Globals.settings.scan360ViewSize;
            NS.Changed = false;
            // The record is written only after every field above is set, with RecStatus
            // WaitToProcess.
            NS.AddUpdateScanInDB();
            Utils.LogInfo("formscan/ScanEnded: scan " + NS.ScanNumber + " saved, waiting to be processed and uploaded");

            formUploading uploading = Globals.FormUploading;
            // Starting the uploader timer hands the saved scan to the uploading form.
            formUploading.uploaderTimer.Start();

            // Next stays disabled and the crop is reset until the options are chosen again.
            btnScan.Text = "Next";
            btnScan.Enabled = false;
            CropControlsVisibility(false);
            resetCrop();
            pbRotateLeft.Enabled = true;
            pbRotateRight.Enabled = true;
            NewScansDB.GetLastScan();
            showScanOptions();
        }

        /// <summary>
        /// Next (lights and the stone's INI, then the crop), Start Scan, and Stop scan while
        /// scanning.
        /// </summary>
        private void btnScan_Click(object sender, EventArgs e)
        {
            if (scanState == ScanState.Start)
            {
                // The button is disabled while the lights and the stone's INI load, so a second
                // click cannot start them twice; it is re-enabled on failure.
                btnScan.Enabled = false;
                if (!lightOn(true, true))
                {
                    btnScan.Enabled = true;
                    return;
                }

                scanState = ScanState.CloseLid;
                btnScan.Text = "Start Scan";
                btnScan.Enabled = true;
                CropControlsVisibility(true);
                // The auto crop toggle starts from the settings default each time the crop step
                // opens.
                autoCropToggle.Checked = Globals.settings.startAutoCrop;
                initCrop();
                lblCropWidth.Text = "Width: " + getCropWidht().ToString();
                lblCropHeight.Text = "Height: " + getCropHeight().ToString();
                ShowMsg();
            }
            else if (scanState == ScanState.CloseLid)
            {
                NewScansDB.UpdateLastScan();
                // No inactivity close during a scan; the timer restarts only after a confirmed
                // cancel.
                secturityTimer.Stop();

                // Each scan gets its own empty folder under data\camera1.
                Globals.scanRes.Last().ScanID = Guid.NewGuid();
                // The folder path is read after the new ScanID is set; leftover files are deleted
                // so numbering from 1.bmp starts clean.
                string scanFolder = Globals.scanRes.Last().LocalTempScanFolder;
                Directory.CreateDirectory(scanFolder);
                foreach (string file in Directory.GetFiles(scanFolder))
                {
                    File.Delete(file);
                }
                Globals.rawImages = new List<Image>();

                // The crop must be fixed before scanState becomes Scanning, because SaveFrame
                // reads Globals.CropArea for every frame.
                SetCropArea();
                isCancellationNeeded = false;
                isCanecllationInProgress = false;
                isCanecllationScan = false;
                btnScan.Text = "Stop scan";
                CropControlsVisibility(false);
                pbRotateLeft.Enabled = false;
                pbRotateRight.Enabled = false;

                // The state is Scanning before GetFirstFrame, so frames arriving afterwards are
                // saved as well.
                scanState = ScanState.Scanning;
                Globals.ScanProcessing = true;
                ShowMsg();
                GetFirstFrame();
            }
            else if (scanState == ScanState.Scanning)
            {
                ScansTable.Confirm stopScanningWarning = new ScansTable.Confirm(ScansTable.ConfirmMessageType.YesNoButtons);
                stopScanningWarning.Header = "Warning";
                stopScanningWarning.TopMessage = "You Are about to cancel scanning. " + Environment.NewLine + " Are you sure you would like to cancel?";
                // The dialog is modal and the state is still Scanning, so frames keep being saved
                // and the table keeps turning until Yes is chosen.
                stopScanningWarning.ShowDialog();
                // The table returns once the Arduino has answered (DataReceivedHandler).
                if (stopScanningWarning.Value)
                {
                    // isCanecllationScan stops saving at once; isCancellationNeeded makes the next
                    // "AD~" start the return of the table.
                    isCanecllationScan = true;
                    Globals.ScanProcessing = false;
                    scanState = ScanState.Start;
                    isCancellationNeeded = true;
                    isCanecllationInProgress = false;
                    canceled = true;
                    ShowMsg();
                    btnScan.Enabled = false;

                    deviceStart = DateTime.Now.TimeOfDay;
                    secturityTimer.Start();
                }
            }
        }

        /// <summary>
        /// The crop frame, or the whole display without one, in sensor pixels.
        /// </summary>
        private void SetCropArea()
        {
            // Without a crop the whole sensor image is saved.
            int sensorWidth = Convert.ToInt32(Properties.Resources.CameraImageWidth);
            int sensorHeight = Convert.ToInt32(Properties.Resources.CameraImageHeight);
            if (!cropEnabled)
            {
                Globals.CropArea = new Rectangle(0, 0, sensorWidth, sensorHeight);
                return;
            }

            // Only the start point is scaled from display to sensor pixels here; width and height
            // are used as getCropWidht and getCropHeight return them. For example, with a 640x480
            // display and a 1280x960 sensor the ratios are 2, so a frame 100 px right and 50 px
            // down in the display starts at (200, 100).
            float ratioW = (float)sensorWidth / (float)DisplayWindow.Width;
            float ratioH = (float)sensorHeight / (float)DisplayWindow.Height;
            Globals.CropArea = new Rectangle(
                Convert.ToInt32((cropStartX - DisplayWindow.Left) * ratioW),
                Convert.ToInt32((cropStartY - DisplayWindow.Top) * ratioH),
                getCropWidht(),
                getCropHeight());
        }

        /// <summary>
        /// Answers of the Arduino: "AD~" when a move is done, "AE~" on a motor error. A cancel
        /// takes two of them: the first returns the table, the second clears the scan and
        /// restarts the devices.
        /// </summary>
        private async void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            // Any answer at all marks the Arduino as initialized and the motor as present.
            Arduino.IsInitialized = true;
            Arduino.isMotorPresent = true;
            string inputData = "";

            // Bytes are read one at a time with a 20 ms pause so that characters still arriving
            // join the same message; the whole message must then equal "AD~" or "AE~" exactly.
            while (Arduino.serial1.IsOpen && Arduino.serial1.BytesToRead != 0)
            {
                inputData += Convert.ToChar(Arduino.serial1.ReadByte());
                Thread.Sleep(20);
            }

            Arduino.WriteDone();
            Utils.LogInfo("********formscan/DataReceivedHandler: input=" + inputData);

            if (inputData == "AD~")
            {
                // In-progress is tested first so that one "AD~" advances the cancel by only one
                // step. After Stop, the first "AD~" sends the table back through CancelScan; the
                // "AD~" for that return deletes the scan folder, stops the scan and reruns Go on
                // the UI thread.
                if (isCanecllationInProgress)
                {
                    Utils.DeleteFilesAndFoldersRecursively(Globals.scanRes.Last().LocalTempScanFolder);
                    Utils.LogInfo("formscan/DataReceivedHandler: scan canceled | the motor has now returned to its starting position");
                    ArduinoUno.StopScan(true);
                    isCancellationNeeded = false;
                    isCanecllationInProgress = false;
                    this.Invoke(new Action(Go));
                }
                else if (isCancellationNeeded)
                {
                    isCancellationNeeded = false;
                    isCanecllationInProgress = true;
                    // The handler is async void, so a new answer can arrive while CancelScan is
                    // awaited; its result decides whether the buttons below are re-enabled.
                    isCanecllationScan = await Arduino.CancelScan();
                }

                // Next and the rotate buttons come back only once every pending write is done and
                // the cancel flag is still set.
                if (Arduino.WriteAllDone() && isCanecllationScan)
                {
                    isCanecllationScan = false;
                    this.Invoke(new Action(() =>
                    {
                        btnScan.Text = "Next";
                        btnScan.Enabled = true;
                        pbRotateLeft.Enabled = true;
                        pbRotateRight.Enabled = true;
                    }));
                }
            }
            else if (inputData == "AE~")
            {
                // A motor error only shows the red label; scanState and the cancel flags stay as
                // they were.
                Utils.LogInfo("formscan/DataReceivedHandler: motor error: " + inputData);
                this.Invoke(new Action(() =>
                {
                    cameraMsgLbl.Text = "The motor reports an error";
                    cameraMsgLbl.BackColor = Color.Red;
                    cameraMsgLbl.Visible = true;
                }));
            }
        }

        /// <summary>
        /// Repeats the click of the held crop button; when several flags are set, plus wins over
        /// minus, then up, then down.
        /// </summary>
        private void cropTimer_Tick(object sender, EventArgs e)
        {
            if (cropPlusPressed)
                btnCropPlus_Click(sender, e);
            else if (cropMinusPressed)
                btnCropMinus_Click(sender, e);
            else if (cropUpPressed)
                btnCropUp_Click(sender, e);
            else if (cropDownPressed)
                btnCropDown_Click(sender, e);
        }

        private void pbRotateLeft_Click(object sender, EventArgs e)
        {
            Arduino.SmaillSpinLeft();
        }

        private void pbRotateRight_Click(object sender, EventArgs e)
        {
            Arduino.SmaillSpinRight();
        }

        /// <summary>
        /// Takes the family ("white_white", "fancy_pink", "gemstone_ruby") and background chosen in
        /// the options panel as the item, type and background of the scan, and opens the camera.
        /// </summary>
        private void btnApplyIni_Click(object sender, EventArgs e)
        {
            // Both the family and the background must be chosen, otherwise nothing happens.
            if (string.IsNullOrEmpty(colorFamily) || string.IsNullOrEmpty(backgroundType))
            {
                return;
            }

            // The family needs an underscore: "fancy_pink" gives Item "Diamond" and Stype "Pink",
            // "gemstone_ruby" gives "Gem Stone" and "Ruby".
            string[] family = colorFamily.Split('_');
            Globals.scanRes.Last().Item = family[0] == "gemstone" ? "Gem Stone" : "Diamond";
            Globals.scanRes.Last().Stype = UppercaseFirst(family[1]);
            Globals.scanRes.Last().SBackground = UppercaseFirst(backgroundType);
            OpenCamera_Click(sender, e);
        }

        /// <summary>
        /// After SecurityActiveTime_min minutes without a scan the devices are closed and the main
        /// window goes back to My Scans.
        /// </summary>
        private void secturityTimer_Tick(object sender, EventArgs e)
        {
            // With the devices already off the timer just stops itself.
            if (!Arduino.isDeviceOn)
            {
                secturityTimer.Stop();
                return;
            }

            // The limit comes from a resource string in minutes; for example 10 closes the devices
            // once ten minutes have passed since deviceStart.
            if ((DateTime.Now.TimeOfDay - deviceStart) >= TimeSpan.FromMinutes(int.Parse(Properties.Resources.SecurityActiveTime_min)))
            {
                secturityTimer.Stop();
                CloseDevice();
                Utils.LogInfo("formscan/secturityTimer_Tick: devices closed after inactivity");
                NewMainWindow mainWindow = Globals.MainWindow as NewMainWindow;
                if (mainWindow != null)
                {
                    mainWindow.ShowMyScans();
                }
            }
        }
    }

    /// <summary>
    /// 005's TryToCalculateAutoCrop (MyScan) for the scan screen. The frame is scaled to the
    /// display and its top-left pixel is the background; a pixel whose alpha differs, or whose R,
    /// G or B differs by more than the sensitivity, is the stone. The topmost stone row less the
    /// margin and the wider side from the centre give a 4:3 frame on the bottom edge, in display
    /// pixels: the whole display when too large, 200x150 when too small.
    /// </summary>
    public static class AutoCrop
    {
        /// <summary>
        /// Worked example: display 640x480, margin 20, first stone row 100, left hit at column 220,
        /// right hit at 400. Then cropHeight 80, cropWidth 100, cropSide 80, wider side 100; height
        /// 400 and width 200, and 150 &lt; 400 widens to 533.33, giving (54, 80, 534, 400), whose
        /// bottom edge meets the display's.
        /// </summary>
        public static Rectangle Calculate(Bitmap frame, Size display, int senstivity, int cropMargin)
        {
            int cropHeight = 0, cropWidth = 0, cropSide = 0;
            using (Bitmap image = new Bitmap(frame, display))
            {
                // Every pixel is compared with this one, so the corner must show background.
                Color pxChecker = image.GetPixel(0, 0);
                Func<int, int, bool> isStone = (x, y) =>
                {
                    Color px = image.GetPixel(x, y);
                    return px.A != pxChecker.A || Math.Abs(px.R - pxChecker.R) > senstivity
                        || Math.Abs(px.G - pxChecker.G) > senstivity || Math.Abs(px.B - pxChecker.B) > senstivity;
                };

                // top, left and right; a hit on the first row or the centre column counts as none
                for (int i = 0; i < display.Height && cropHeight == 0; i++)
                    for (int j = 0; j < display.Width && cropHeight == 0; j++)
                        if (isStone(j, i)) cropHeight = i;
                // cropWidth is the distance from the centre to the first stone column found from
                // the left; the right-hand scan gives the same distance from the right.
                for (int i = 0; i < display.Width / 2 && cropWidth == 0; i++)
                    for (int j = 0; j < display.Height && cropWidth == 0; j++)
                        if (isStone(i, j)) cropWidth = display.Width / 2 - i;
                for (int i = display.Width - 1; i >= display.Width / 2 && cropSide == 0; i--)
                    for (int j = 0; j < display.Height && cropSide == 0; j++)
                        if (isStone(i, j)) cropSide = i - display.Width / 2;
            }
            cropSide = cropWidth > cropSide ? cropWidth : cropSide;
            // Moving the top up by the margin makes the frame taller.
            cropHeight = cropHeight - cropMargin;

            double cropByHeight = display.Height - cropHeight;
            double cropByWidth = cropSide * 2;
            // A frame too wide for 4:3 grows upwards: with cropSide 300 on a 480 high display, 600
            // x 0.75 = 450 > 400, so the top moves to 30 and the width is ceil(450 x 1.33333) =
            // 600.
            if (cropByWidth * .75 > cropByHeight)
            {
                cropByHeight = cropByWidth * .75;
                cropHeight = (int)Math.Ceiling(display.Height - cropByHeight);
            }
            else if (cropByWidth * .75 < cropByHeight)
            {
                cropByWidth = cropByHeight / .75;
            }
            Rectangle crop = new Rectangle((int)Math.Ceiling(display.Width / 2 - (cropByWidth / 2)), cropHeight,
                (int)Math.Ceiling(cropByHeight * 1.33333), (int)Math.Ceiling(cropByHeight));

            // Checked before the minimum, so an oversized frame becomes the whole display.
            if (crop.Width > display.Width || crop.Height > display.Height)
                crop = new Rectangle(Point.Empty, display);
            // Only when both width and height are below 200x150 is the fixed frame used, centred
            // on the bottom edge.
            if (crop.Width < 200 && crop.Height < 150)
                crop = new Rectangle(display.Width / 2 - 100, display.Height - 150, 200, 150);
            return crop;
        }
    }
}
