/*
 * Runs a scanning screen that captures a turntable image sequence through a uEye camera and a
 * serial-connected motor controller. Loading checks scan credit, opens the camera and serial port
 * (ShowScreen, Go, InitCamera) and restores the last scan's item, type and background.
 * ScanBtn_Click moves scanModel.scanState from tableloaded to waitingforstone, where frames may
 * recompute an auto-crop. It then moves to scanning, where each frame is cropped to
 * Globals.CropArea, saved as a numbered BMP and followed by a table rotation until Arduino.scanNo
 * reaches Arduino.snaps. Mouse handlers and step buttons edit a 4:3 crop in display coordinates,
 * and buildCropRectangle converts it to sensor pixels; DataReceivedHandler finishes cancellation
 * from serial replies.
 */
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Runtime.InteropServices;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using CyreRel;
using CyreRel.ViewModels;
using CyreRel.Models;
using ScansTable.Views;
using System.Windows.Input;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Size = System.Drawing.Size;
using System.Linq;
using System.Drawing;
using Application = System.Windows.Application;
using Control = System.Windows.Controls.Control;
using Cursor = System.Windows.Input.Cursor;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for MyScan.xaml
    /// </summary>
    public partial class MyScan : UserControl
    {
        /// <summary>
        /// Item, type and Background are static, so every MyScan instance shares them. The
        /// constructor seeds them from the last scan record, and panel1_select, inOption_click and
        /// Button_Click overwrite them as the user picks.
        /// </summary>
        public static string Item;
        public static string type;
        public static string Background;
        /// <summary>
        /// Full path of the camera INI chosen in Button_Click_2 from item, type and background.
        /// Being static, it keeps its previous value when no case there matches. lightOn(true, ...)
        /// and ResetToIniFile load it.
        /// </summary>
        public static string selectedLightSettings;

        public Bitmap _bitmap;
        public Image camDisplay;
        private bool hasErrors;
        /// <summary>
        /// Set true by lightOn once lights and camera settings are up, and false by CloseDevice.
        /// </summary>
        private bool isDeviceOn;
        private int s32MemID;

        /// <summary>
        /// Degrees the table turns after each captured frame, set by StartCapture as 360 divided by
        /// Arduino.snaps; 72 snaps gives 5.
        /// </summary>
        private double degrees;
        /// <summary>
        /// Image memory id returned by Camera.Memory.Allocate in InitCamera. It is freed before a
        /// camera is re-created and again in UserControl_Unloaded.
        /// </summary>
        public int UEyeS32MemID;
        /// <summary>
        /// Current camera; onFrameEvent also reassigns it from the event sender, and ShowScreen,
        /// InitCamera and Unloaded set it back to null after Exit.
        /// </summary>
        public uEye.Camera Camera;

        private bool isGoodCameraPresent;
        /// <summary>
        /// Cancellation flags. ScanBtn_Click sets isCancellationNeeded and isCanecllationScan when
        /// the user confirms a cancel. The next AD~ reply in DataReceivedHandler turns
        /// isCancellationNeeded into isCanecllationInProgress, and the reply after that clears both
        /// and restarts the devices. While isCanecllationScan is true, onFrameEvent stops saving
        /// frames.
        /// </summary>
        private bool isCancellationNeeded;
        private bool isCanecllationScan;
        private bool IsScanning;
        /// <summary>
        /// Set by ScanEnded so UserControl_Unloaded leaves the devices open when the view is
        /// swapped for the preview.
        /// </summary>
        private bool ToPreview;
        /// <summary>
        /// Set when the user goes back to the settings panel or cancels a scan. The next
        /// tableloaded click in ScanBtn_Click then keeps the current crop and reapplies the stored
        /// camera offsets instead of resetting the frame.
        /// </summary>
        private bool ReturnScan;
        private Brush _brOriginal;

        /// <summary>
        /// Time of day the devices were last switched on or last had their idle period restarted.
        /// secturityTimer_Tick compares the current time of day against it.
        /// </summary>
        private TimeSpan deviceStart;
        /// <summary>
        /// Filter step counters changed by filterBtn_Click and BtResetIni_Click and shown in the
        /// tb* text boxes. PreSetCameraFilters reads scanModel's fields of the same names instead.
        /// </summary>
        public int Brightness;
        public int Saturation;
        public int Red;
        public int Green;
        public int Blue;
        private bool isCanecllationInProgress;

        private Timer timer;
        /// <summary>
        /// Windows Forms timer ticking once a second into secturityTimer_Tick, which closes the
        /// devices after the configured active time.
        /// </summary>
        private System.Windows.Forms.Timer secturityTimer;
        private SynchronizationContext _mainThreadContext;

        DispatcherTimer CropTimer;
        double elapsedTime;
        bool CropSizeUp;
        bool CropSizeDown;
        bool CropMoveUp;
        bool CropMoveDown;

        public Button openCamButton;
        public Button RotateLeft;
        public Button RotateRight;
        public Button framechange;

        /// <summary>
        /// Copy of the latest 24bpp frame, replaced on the UI thread by onFrameEvent and read by
        /// GetFirstFrame for the first scan image.
        /// </summary>
        private System.Drawing.Bitmap frameCamera;
        private bool _isMoving;
        /// <summary>
        /// Position of croppingBorder within MainImageGrid, taken once on the first drag. It stays
        /// the origin for every later drag offset.
        /// </summary>
        private Point? _croppingBorderPosition;
        private double deltaX;
        private double deltaY;
        /// <summary>
        /// Translation of croppingBorder saved when a drag ends. It is subtracted from the origin
        /// so the next drag continues from where the last one stopped.
        /// </summary>
        private TranslateTransform _currentTT;
        /// <summary>
        /// Transform placed on SelectionRectangle. FixCropLocation and buildCropRectangle write
        /// frameX and frameY into it, so its offset is the selection's position inside
        /// croppingBorder.
        /// </summary>
        private TranslateTransform transPoint;
        /// <summary>
        /// Point inside SelectionRectangle where the last press landed. Body drags subtract it from
        /// the mouse position so the grab offset is kept.
        /// </summary>
        private Point pointOrig;
        private Point mouseLocation;
        private Point mouseLocationInBorder;
        /// <summary>
        /// Mouse position inside croppingBorder at the previous move event. The resize cases
        /// compare it with the current position to get each event's delta and direction.
        /// </summary>
        private Point tempMouseLocationInBorder;
        private Point mouseStartClick;
        /// <summary>
        /// Edge, corner or body under the mouse. SetHitType chooses it while the button is up, and
        /// SelectionRectangle_MouseMove acts on it while dragging.
        /// </summary>
        private HitType MouseHitType;
        private bool DragInProgress;
        private bool canceled;

        public static double angleModifier = 1;

        IntPtr displayHandle = IntPtr.Zero;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged. CallerMemberName fills in the caller's name when none is given;
        /// framechange_Click passes "cam" explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Colours for the spin label: the enabled brush while the table can be turned, the
        /// disabled brush while a scan runs.
        /// </summary>
        private static Color FontEnableColor = Color.FromRgb(0, 86, 125);
        private SolidColorBrush FontEnableBrush = new SolidColorBrush(FontEnableColor);
        private static Color FontDisableColor = Color.FromRgb(150, 185, 201);
        private SolidColorBrush FontDisableBrush = new SolidColorBrush(FontDisableColor);

        /// <summary>
        /// ShowMsg banner colours: firstMsgColor backs the tableloaded prompt, secondMsgColor the
        /// waitingforstone prompt, and msgTextColor is the text for both.
        /// </summary>
        Brush firstMsgColor = new SolidColorBrush(Color.FromArgb(255, 221, 208, 8));
        Brush secondMsgColor = new SolidColorBrush(Color.FromArgb(255, 0, 208, 20));
        Brush msgTextColor = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

        private double weightPres = 100; //that's the note for selecting crop area
        private double hightPres = 100;  //that's the note for selecting crop area


        /// <summary>
        /// Reads the last scan through NewScansDB.GetLastScan and copies its item, type and
        /// background into the static fields. Globals.scanRes must therefore hold at least one
        /// record, or Last() throws. The constructor also sizes the progress bar, wires the
        /// security timer, and resets the crop frame and scan state.
        /// </summary>
        public MyScan()
        {
            InitializeComponent();
            // All three panels start hidden; UserControl_Loaded makes SelectingPanel visible.
            panel1.Visibility = Visibility.Hidden;
            panel2.Visibility = Visibility.Hidden;
            panel3.Visibility = Visibility.Hidden;


            NewScansDB.GetLastScan();
            Item = Globals.scanRes.Last().Item;
            type = Globals.scanRes.Last().Stype;
            Background = Globals.scanRes.Last().SBackground;



            Camera = null;

            // framechange is created in code rather than taken from XAML, and clicking it only
            // raises the cam property change.
            framechange = new Button();
            framechange.Click += framechange_Click;

            RotateRight = btTurnRight;
            RotateLeft = btTurnLeft;
            openCamButton = openCam;

            // snaps comes from fps_customValue. The progress maximum, the per-frame angle in
            // StartCapture and the end-of-scan test in frameCaptured all follow from it.
            Arduino.snaps = Globals.settings.fps_customValue;
            scannerProgress.Maximum = Arduino.snaps;
            scannerProgress.Value = 0;

            secturityTimer = new System.Windows.Forms.Timer();
            secturityTimer.Interval = 1000;
            secturityTimer.Tick += new EventHandler(secturityTimer_Tick);
            ToPreview = false;

            // Initial crop frame in display units, 680x500 at the origin, until ScanBtn_Click or
            // the auto-crop replaces it.
            Globals.MainModel.scanModel.frameX = 0;
            Globals.MainModel.scanModel.frameY = 0;
            Globals.MainModel.scanModel.frameheight = 500;
            Globals.MainModel.scanModel.frameweight = 680;
            Globals.MainModel.scanModel.scanState = ScanState.off;
        }
        /// <summary>
        /// Shows the operator prompt for the current scanState, running on the UI thread through
        /// Dispatcher.Invoke so that it may be called from any thread. Any state other than
        /// tableloaded and waitingforstone hides the label.
        /// </summary>
        void ShowMsg()
        {
            Dispatcher.Invoke(() =>
            {
                cameraMsgLbl.Visibility = System.Windows.Visibility.Visible;
                cameraMsgLbl.Foreground = msgTextColor;
                if(Globals.MainModel.scanModel.scanState == ScanState.tableloaded)
                {
                    cameraMsgLbl.Text = "Place the stone, align it using the grid and make sure its table is facing the camera";
                    cameraMsgLbl.Background = firstMsgColor;
                } else if(Globals.MainModel.scanModel.scanState == ScanState.waitingforstone)
                {
                    cameraMsgLbl.Text = "Close the lid of the camera and use the Crop to set the stone's margin";
                    cameraMsgLbl.Background = secondMsgColor;
                } else
                {
                    cameraMsgLbl.Visibility = System.Windows.Visibility.Hidden;
                }
            });
        }

        #region Events


        /// <summary>
        /// Pressing any edge handle clears _isMoving, so a body drag started by
        /// croppingSelectionImage_MouseDown does not run alongside the resize.
        /// </summary>
        private void topCropBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isMoving = false;
        }

        /// <summary>
        /// Resizes croppingBorder by the vertical distance between the mouse and the border's
        /// Canvas top. A mouse 10 above the top adds 10 to Height, and one 10 below removes 10.
        /// Only Height changes; the top position is not moved.
        /// </summary>
        private void topCropBorder_MouseMove(object sender, MouseEventArgs e)
        {
            //move resize 
            //top

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            _isMoving = false;
            var p = Mouse.GetPosition(MainImageGrid);
            var borderPosition = Canvas.GetTop(croppingBorder);

            if (p.Y < borderPosition)
            {
                //scale up
                croppingBorder.Height = croppingBorder.Height + (borderPosition - p.Y);
            }
            else
            {
                //scale down
                croppingBorder.Height = croppingBorder.Height - (p.Y - borderPosition);
            }

        }

        private void downCropBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {

            _isMoving = false;
        }
        
        /// <summary>
        /// Bottom-edge resize. The edge is the border's origin in MainImageGrid plus Height minus
        /// 1, and Height grows or shrinks by the mouse's distance from it. For example, origin Y 40
        /// with Height 200 puts the edge at 239, so a mouse at 250 adds 11.
        /// </summary>
        private void downCropBorder_MouseMove(object sender, MouseEventArgs e)
        {
            //move  resize
            //down

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            _isMoving = false;
            var p = Mouse.GetPosition(MainImageGrid);
            var borderPosition = croppingBorder.TransformToAncestor(MainImageGrid).Transform(new Point(0, 0));
            borderPosition.Y = borderPosition.Y + croppingBorder.Height - 1;// 1 for tickness
            if (p.Y < borderPosition.Y)
            {
                //scale down
                croppingBorder.Height = croppingBorder.Height - (borderPosition.Y - p.Y);
            }
            else
            {
                //scale up
                croppingBorder.Height = croppingBorder.Height + (p.Y - borderPosition.Y);
            }

        }

        private void rightCropBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isMoving = false;
        }

        private void rightCropBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Right-edge resize. The edge is the origin X plus Width, and Width follows the mouse.
        /// With origin 30 and Width 300 the edge is at 330, so a mouse at 320 removes 10.
        /// </summary>
        private void rightCropBorder_MouseMove(object sender, MouseEventArgs e)
        {
            //move  resize
            //right

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            _isMoving = false;
            var p = Mouse.GetPosition(MainImageGrid);
            var borderPosition = croppingBorder.TransformToAncestor(MainImageGrid).Transform(new Point(0, 0));
            borderPosition.X = borderPosition.X + croppingBorder.Width;

            if (p.X < borderPosition.X)
            {
                //scale down
                croppingBorder.Width = croppingBorder.Width - (borderPosition.X - p.X);

            }
            else
            {
                //scale up
                croppingBorder.Width = croppingBorder.Width + (p.X - borderPosition.X);
            }

        }

        private void leftCropBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isMoving = false;
        }

        private void leftCropBorder_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Left-edge resize changes Width only. A mouse 15 left of the origin adds 15, but the
        /// origin itself does not move.
        /// </summary>
        private void leftCropBorder_MouseMove(object sender, MouseEventArgs e)
        {
            //move resize 
            //left

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            _isMoving = false;
            var p = Mouse.GetPosition(MainImageGrid);
            var borderPosition = croppingBorder.TransformToAncestor(MainImageGrid).Transform(new Point(0, 0));

            if (p.X < borderPosition.X)
            {
                //scale up
                croppingBorder.Width = croppingBorder.Width + (borderPosition.X - p.X);
            }
            else
            {
                //scale down
                croppingBorder.Width = croppingBorder.Width - (p.X - borderPosition.X);
            }

        }

        #endregion

        /// <summary>
        /// Background button. It copies the button's brush to the preview and stores its Name as
        /// Background. Those names must therefore be colour names that UpdatePreviewImage can feed
        /// to BrushConverter and that match the &lt;name&gt;BG image folders.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PreviewImage_background.Background = ((Button)sender).Background;
            panel2_textblock_BackgroundText.Text = Background = ((Button)sender).Name;
        }

        private void framechange_Click(object sender, RoutedEventArgs e)
        {
            this.OnPropertyChanged("cam");
        }

        /// <summary>
        /// Returns from the type panel (panel2) to the item list (panel1).
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            panel1.Visibility = Visibility.Visible;
            panel2.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Zeros the five local filter counters and their text boxes; the camera itself is not
        /// changed.
        /// </summary>
        private void BtResetIni_Click(object sender, RoutedEventArgs e)
        {
            Brightness = 0;
            Saturation = 0;
            Red = 0;
            Green = 0;
            Blue = 0;
            tbSaturation.Text = Saturation.ToString();
            tbBrightness.Text = Brightness.ToString();
            tbRed.Text = Red.ToString();
            tbGreen.Text = Green.ToString();
            tbBlue.Text = Blue.ToString();
        }

        /// <summary>
        /// Takes the item from the clicked button's Name with underscores turned into spaces, so
        /// Gem_Stone becomes "Gem Stone". It shows panel2 and loads up to six option images from
        /// ../Images/Scan/&lt;item folder&gt;/&lt;Background&gt;BG/. A real click (e not null) also
        /// clears the preview and picks option 1. PreSelect passes null so it can choose the saved
        /// option instead.
        /// </summary>
        private void panel1_select(object sender, RoutedEventArgs e)
        {
            Item = ((Button)sender).Name.Replace("_", " ");
            panel1.Visibility = Visibility.Hidden;
            panel2.Visibility = Visibility.Visible;
            panel2_textblock_item.Text = Item + ":";

            if (!string.IsNullOrEmpty(Item))
            {

                // Each case sets the option labels that inOption_click later reads back as the
                // type. The label texts must therefore match the type names used by PreSelect and
                // Button_Click_2. An unknown item leaves the previous options on screen.
                switch (Item)
                {
                    case "Diamond":
                        // Paths combine folder, background and file, e.g. Diamond on Black gives
                        // ../Images/Scan/Diamonds/BlackBG/Fancy_White.png.
                        inOption1_image.Source = new BitmapImage(new Uri("../Images/Scan/Diamonds/" + Background + "BG/Fancy_White.png", UriKind.Relative));
                        inOption1_text.Text = "White";
                        inOption2_image.Source = new BitmapImage(new Uri("../Images/Scan/Diamonds/" + Background + "BG/Fancy_Yellow.png", UriKind.Relative));
                        inOption2_text.Text = "Yellow";
                        inOption3_image.Source = new BitmapImage(new Uri("../Images/Scan/Diamonds/" + Background + "BG/Fancy_Pink.png", UriKind.Relative));
                        inOption3_text.Text = "Pink";
                        inOption4_image.Source = new BitmapImage(new Uri("../Images/Scan/Diamonds/" + Background + "BG/Fancy_Blue.png", UriKind.Relative));
                        inOption4_text.Text = "Blue";
                        inOption5_button.Visibility = Visibility.Hidden;
                        inOption6_button.Visibility = Visibility.Hidden;
                        break;

                    case "Gem Stone":
                        inOption1_image.Source = new BitmapImage(new Uri("../Images/Scan/Gem Stones/" + Background + "BG/Emerald.png", UriKind.Relative));
                        inOption1_text.Text = "Emerald";
                        inOption2_image.Source = new BitmapImage(new Uri("../Images/Scan/Gem Stones/" + Background + "BG/Ruby.png", UriKind.Relative));
                        inOption2_text.Text = "Ruby";
                        inOption3_image.Source = new BitmapImage(new Uri("../Images/Scan/Gem Stones/" + Background + "BG/Sapphire.png", UriKind.Relative));
                        inOption3_text.Text = "Sapphire";
                        inOption4_button.Visibility = Visibility.Hidden;
                        inOption5_button.Visibility = Visibility.Hidden;
                        inOption6_button.Visibility = Visibility.Hidden;
                        break;

                    case "Rough":
                        inOption1_image.Source = new BitmapImage(new Uri("../Images/Scan/Rough/" + Background + "BG/White.png", UriKind.Relative));
                        inOption1_text.Text = "White";
                        inOption2_image.Source = new BitmapImage(new Uri("../Images/Scan/Rough/" + Background + "BG/Yellow.png", UriKind.Relative));
                        inOption2_text.Text = "Yellow";
                        inOption3_image.Source = new BitmapImage(new Uri("../Images/Scan/Rough/" + Background + "BG/Pink.png", UriKind.Relative));
                        inOption3_text.Text = "Pink";
                        inOption4_image.Source = new BitmapImage(new Uri("../Images/Scan/Rough/" + Background + "BG/Blue.png", UriKind.Relative));
                        inOption4_text.Text = "Blue";
                        inOption5_button.Visibility = Visibility.Hidden;
                        inOption6_button.Visibility = Visibility.Hidden;
                        break;

                    case "Jewelry":
                        inOption1_image.Source = new BitmapImage(new Uri("../Images/Scan/Jewelry/" + Background + "BG/Ring.png", UriKind.Relative));
                        inOption1_text.Text = "Ring";
                        inOption2_image.Source = new BitmapImage(new Uri("../Images/Scan/Jewelry/" + Background + "BG/Earring.png", UriKind.Relative));
                        inOption2_text.Text = "Earring";
                        inOption3_image.Source = new BitmapImage(new Uri("../Images/Scan/Jewelry/" + Background + "BG/Bracelet.png", UriKind.Relative));
                        inOption3_text.Text = "Bracelet";
                        inOption4_image.Source = new BitmapImage(new Uri("../Images/Scan/Jewelry/" + Background + "BG/Necklace.png", UriKind.Relative));
                        inOption4_text.Text = "Necklace";
                        inOption5_image.Source = new BitmapImage(new Uri("../Images/Scan/Jewelry/" + Background + "BG/Watch.png", UriKind.Relative));
                        inOption5_text.Text = "Watch";
                        inOption6_image.Source = new BitmapImage(new Uri("../Images/Scan/Jewelry/" + Background + "BG/Accessory.png", UriKind.Relative));
                        inOption6_text.Text = "Accessory";
                        inOption4_button.Visibility = Visibility.Visible;
                        inOption5_button.Visibility = Visibility.Visible;
                        inOption6_button.Visibility = Visibility.Visible;
                        break;

                    default:
                        break;
                }
            }

            panel2__textblock_select.Text = "1. Select " + Item + " Type";

            if (e != null)
            {
                PreviewImage.Source = null;
                //we want to send button ourselves and not by user
                inOption_click(inOption1_button, null);
            }

        }


        #region Filters

        /// <summary>
        /// Applies the offsets stored in scanModel on top of the camera's current values. Exposure
        /// gets + Brightness, both saturation channels + 10 per step, and each colour gain + 2 per
        /// step; Red = 3 raises the red gain by 6. The locals shadow the fields of the same names,
        /// so filterBtn_Click's counters are not used here. Camera must be non-null.
        /// </summary>
        public void PreSetCameraFilters()
        {
            int Brightness = Globals.MainModel.scanModel.Brightness;
            int Saturation = Globals.MainModel.scanModel.Saturation;
            int Red = Globals.MainModel.scanModel.Red;
            int Blue = Globals.MainModel.scanModel.Blue;
            int Green = Globals.MainModel.scanModel.Green;

            // Zero offsets are skipped, so the camera is only written for channels that actually
            // have an offset.
            if (Brightness != 0)
            {
                double Exp;
                Camera.Timing.Exposure.Get(out Exp);
                Camera.Timing.Exposure.Set(Exp + Brightness);


            }

            if (Saturation != 0)
            {

                int Sat_R;
                int Sat_G;
                Camera.Saturation.Get(out Sat_R, out Sat_G);
                Camera.Saturation.Set(Sat_R + (10 * Saturation), Sat_G + (10 * Saturation));
            }
            if (Red != 0)
            {
                int R;
                Camera.Gain.Hardware.Scaled.GetRed(out R);
                Camera.Gain.Hardware.Scaled.SetRed(R + (2 * Red));

            }
            if (Green != 0)
            {

                int G;
                Camera.Gain.Hardware.Scaled.GetGreen(out G);
                Camera.Gain.Hardware.Scaled.SetGreen(G + (2 * Green));

            }
            if (Blue != 0)
            {

                int B;
                Camera.Gain.Hardware.Scaled.GetBlue(out B);
                Camera.Gain.Hardware.Scaled.SetBlue(B + (2 * Blue));
            }
        }
        /// <summary>
        /// Live step handlers change exposure by 1, saturation by 10 on both channels, and gains by
        /// 2, matching the per-step factors in PreSetCameraFilters. Each reads the camera's value
        /// before writing, so repeated calls accumulate. All of them need a non-null Camera.
        /// </summary>
        public void BtBrightnessUp_Click()
        {

            double Exp;
            Camera.Timing.Exposure.Get(out Exp);
            Camera.Timing.Exposure.Set(Exp + 1);
        }
        public void BtBrightnessDown_Click()
        {

            double Exp;
            Camera.Timing.Exposure.Get(out Exp);
            Camera.Timing.Exposure.Set(Exp - 1);
        }
        public void BtSaturationUp_Click()
        {

            int Sat_R;
            int Sat_G;
            Camera.Saturation.Get(out Sat_R, out Sat_G);
            Camera.Saturation.Set(Sat_R + 10, Sat_G + 10);
        }
        public void BtSaturationDown_Click()
        {

            int Sat_R;
            int Sat_G;
            Camera.Saturation.Get(out Sat_R, out Sat_G);
            Camera.Saturation.Set(Sat_R - 10, Sat_G - 10);
        }
        public void BtRedUp_Click()
        {
            int R;
            Camera.Gain.Hardware.Scaled.GetRed(out R);
            Camera.Gain.Hardware.Scaled.SetRed(R + 2);

        }
        public void btRedDown_Click()
        {
            int R;
            Camera.Gain.Hardware.Scaled.GetRed(out R);
            Camera.Gain.Hardware.Scaled.SetRed(R - 2);
        }
        public void BtGreenUp_Click()
        {
            int G;
            Camera.Gain.Hardware.Scaled.GetGreen(out G);
            Camera.Gain.Hardware.Scaled.SetGreen(G + 2);
        }

        public void BtGreenDown_Click()
        {
            int G;
            Camera.Gain.Hardware.Scaled.GetGreen(out G);
            Camera.Gain.Hardware.Scaled.SetGreen(G - 2);
        }
        public void BtBlueUp_Click()
        {
            int B;
            Camera.Gain.Hardware.Scaled.GetBlue(out B);
            Camera.Gain.Hardware.Scaled.SetBlue(B + 2);
        }

        public void BtBlueDown_Click()
        {
            int B;
            Camera.Gain.Hardware.Scaled.GetBlue(out B);
            Camera.Gain.Hardware.Scaled.SetBlue(B - 2);
        }


        /// <summary>
        /// Derives the action from the button Name with every "bt" removed, so btSaturationUp
        /// becomes SaturationUp. Names matching no case do nothing. Only the counters and their
        /// text boxes change here; the camera is not touched.
        /// </summary>
        private void filterBtn_Click(object sender, RoutedEventArgs e)
        {
            var name = ((Button)sender).Name.Replace("bt", "");
            switch (name)
            {
                case "SaturationUp":
                    Saturation++;
                    tbSaturation.Text = Saturation.ToString();
                    break;
                case "SaturationDown":
                    Saturation--;
                    tbSaturation.Text = Saturation.ToString();
                    break;
                case "BrightnessUp":
                    Brightness++;
                    tbBrightness.Text = Brightness.ToString();
                    break;
                case "BrightnessDown":
                    Brightness--;
                    tbBrightness.Text = Brightness.ToString();
                    break;
                case "RedUp":
                    Red++;
                    tbRed.Text = Red.ToString();
                    break;
                case "RedDown":
                    Red--;
                    tbRed.Text = Red.ToString();
                    break;
                case "GreenUp":
                    Green++;
                    tbGreen.Text = Green.ToString();
                    break;
                case "GreenDown":
                    Green--;
                    tbGreen.Text = Green.ToString();
                    break;
                case "BlueUp":
                    Blue++;
                    tbBlue.Text = Blue.ToString();
                    break;
                case "BlueDown":
                    Blue--;
                    tbBlue.Text = Blue.ToString();
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Maps an option button to its label by name. inOption3_button splits at '_' to inOption3
        /// and becomes inOption3_text; that TextBlock's text, for example Sapphire, becomes the
        /// type. Button names must follow the inOptionN_button pattern, with a matching TextBlock,
        /// or FindName returns null and the cast or Text access throws.
        /// </summary>
        private void inOption_click(object sender, RoutedEventArgs e)
        {
            //type
            type = ((Button)sender).Name.Split('_')[0] + "_text";
            type = ((TextBlock)this.FindName(type)).Text.ToString();

            panel2_textblock_ItemText.Text = type;


            UpdatePreviewImage();

        }

        // button clicks on main screen to react according to the last scan
        private void PreSelectLastScan()
        {

            // The item handlers run first because each one resets Stype to TypeList[1]. The type
            // switch afterwards restores the saved choice from the static type field captured in
            // the constructor. The type-to-button mapping follows the tbType label order from
            // ResetNewScanTypeButtons: Gem Stone lists Ruby, Sapphire, Emerald, so Sapphire goes
            // to button 2.
            switch (Item)
            {
                case "Diamond":
                    Item_Diamonds_Click(null, null);
                    break;
                case "Rough":
                    Item_Rough_Click(null, null);
                    break;
                case "Gem Stone":
                    Item_GemStone_Click(null, null);
                    break;
                case "Jewelry":
                    Item_Jewelry_Click(null, null);
                    break;
                default:
                    break;
            }

            switch (type)
            {
                case "White":
                case "Ruby":
                case "Ring":
                    btnType1_Click(null, null);
                    break;
                case "Yellow":
                case "Sapphire":
                case "Earring":
                    btnType2_Click(null, null);
                    break;
                case "Pink":
                case "Emerald":
                case "Bracelet":
                    btnType3_Click(null, null);
                    break;
                case "Blue":
                case "Necklace":
                    btnType4_Click(null, null);
                    break;
                case "Watch":
                    btnType5_Click(null, null);
                    break;
                case "Accessory":
                    btnType6_Click(null, null);
                    break;
                default:
                    break;
            }

            // Background goes last; each background handler only resizes its icon, stores the name
            // in the scan record and redraws the preview.
            switch (Background)
            {
                case "Black":
                    btnBackgrounds1_Click(null, null);
                    break;
                case "Gray":
                    btnBackgrounds2_Click(null, null);
                    break;
                case "White":
                    btnBackgrounds3_Click(null, null);
                    break;
                default:
                    break;
            }

        }

        //UC openning settings
        private void PreSelect()
        {
            // Restores the option panels from the static fields. FindName locates the panel1
            // button whose Name is the item with spaces turned into underscores, and panel1_select
            // is called with null so it does not pick option 1 by itself. The type is then mapped
            // to the option order panel1_select fills, so Emerald is option 1 here, while
            // PreSelectLastScan puts Ruby first.
            if (!string.IsNullOrEmpty(Item))
            {
                ContentControl item = (ContentControl)this.FindName(Item.Replace(" ", "_")); //panel1 buttons
                panel1_select((Button)item, null);
                if (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(Background))
                {
                    switch (type)
                    {

                        case "White":
                        case "Emerald":
                        case "Ring":
                            inOption_click(inOption1_button, null);
                            break;
                        case "Yellow":
                        case "Ruby":
                        case "Earring":
                            inOption_click(inOption2_button, null);
                            break;
                        case "Pink":
                        case "Sapphire":
                        case "Bracelet":
                            inOption_click(inOption3_button, null);
                            break;
                        case "Blue":
                        case "Necklace":
                            inOption_click(inOption4_button, null);
                            break;
                        case "Watch":
                            inOption_click(inOption5_button, null);
                            break;
                        case "Accessory":
                            inOption_click(inOption6_button, null);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Binds the view to scanModel and starts ShowScreen without waiting for it. ShowScreen is
        /// async void and awaits its own credit check. The handler then restores the last
        /// selections and makes transPoint the same object as scanModel.transPoint. The external
        /// scan menu entries and the crop selection stay off until ScanBtn_Click turns them on.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Camera = null;
            DataContext = Globals.MainModel.scanModel;
            panel3.Visibility = System.Windows.Visibility.Hidden;
            SelectingPanel.Visibility = System.Windows.Visibility.Visible;
            ShowScreen();

            PreSelectLastScan();

            Globals.MainModel.scanModel.transPoint = new TranslateTransform(0, 0);
            transPoint = Globals.MainModel.scanModel.transPoint;

            Globals.MainModel.extScan1Enabled = false;
            Globals.MainModel.extScan2Enabled = false;
            SelectionRectangle.Visibility = System.Windows.Visibility.Hidden;
            tbSpin.Foreground = FontEnableBrush;
        }





        /// <summary>
        /// Any crop change recomputes Globals.CropArea through RefreshCropImage.
        /// </summary>
        void CropChanged(object sender, RoutedEventArgs rea)
        {
            RefreshCropImage();
        }

        /// <summary>
        /// Rebuilds Globals.CropArea by multiplying the frame origin and croppingBorder's actual
        /// size by display/sensor: 660/2560 horizontally and 500/1920 vertically. For example,
        /// frameX 2560 gives 660. buildCropRectangle scales the other way, sensor/display.
        /// </summary>
        void RefreshCropImage()
        {


            double displayHeight = 500;
            double displayWidth = 660;
            double sensorHeight = 1920; //Actual size - height in pixels
            double sensorWidth = 2560; //Actual size - width in pixels

            var pointX = Globals.MainModel.scanModel.frameX; //x_currentImage
            var pointY = Globals.MainModel.scanModel.frameY;  //y_currentImage

            var x_End = Math.Round(pointX * (displayWidth / sensorWidth));
            var y_End = Math.Round(pointY * (displayHeight / sensorHeight));

            Globals.CropArea = new System.Drawing.Rectangle(
                (int)x_End,
                (int)y_End,
                 (int)Math.Round(croppingBorder.ActualWidth * (displayWidth / sensorWidth)), //widths
                 (int)Math.Round(croppingBorder.ActualHeight * (displayHeight / sensorHeight)) //hights
                );

        }



        private void SetClipColorGrey()
        {
        }



        /// <summary>
        /// Leaves the selection screen for the scan screen (panel3), zeros the stored camera
        /// offsets, and picks the light settings INI for the chosen item, type and background. The
        /// lights go on with the default bright.ini here (selectedFile false); the chosen file is
        /// first loaded at the next ScanBtn_Click. If the lights fail, the method returns with the
        /// panels already switched.
        /// </summary>
        private void Button_Click_2(object sender, RoutedEventArgs e)//ScanBtn_Click 
        {
            Dispatcher.Invoke(() =>
            {
                btnProgressPercentLabel.Visibility = Visibility.Hidden;
                btnProgressPercentLabel.Text = "%0";
                panel1.Visibility = Visibility.Hidden;
                panel2.Visibility = Visibility.Hidden;
                SelectingPanel.Visibility = Visibility.Hidden;
                panel3.Visibility = Visibility.Visible;
                btnBackToScanSettings.IsEnabled = true;
            });
            Globals.MainModel.scanModel.Brightness = 0;
            Globals.MainModel.scanModel.Saturation = 0;
            Globals.MainModel.scanModel.Red = 0;
            Globals.MainModel.scanModel.Blue = 0;
            Globals.MainModel.scanModel.Green = 0;

            scannerProgress.Maximum = Globals.settings.fps_customValue;

            // Diamond and Rough share a table keyed by colour and background. Jewelry reuses the
            // white-stone files, and Gem Stone ignores the background. A combination without a
            // case keeps the previous selectedLightSettings.
            switch (Globals.scanRes.Last().Item)
            {
                case "Diamond":
                case "Rough":
                    switch (Globals.scanRes.Last().Stype)
                    {
                        case "White":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_BLACK_BACKGROUND;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "Yellow":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_YELLOW_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_YELLOW_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_YELLOW_BLACK_BACKGROUND;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "Pink":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_PINK_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_PINK_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_PINK_BLACK_BACKGROUND;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case "Blue":
                            switch (Globals.scanRes.Last().SBackground)
                            {
                                case "White":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_BLUE_WHITE_BACKGROUND;
                                    break;
                                case "Gray":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_BLUE_GRAY_BACKGROUND;
                                    break;
                                case "Black":
                                    selectedLightSettings = Globals.local_path + @"\settings\" + Globals.FANCY_STONE_BLUE_BLACK_BACKGROUND;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case "Jewelry":
                    switch (Globals.scanRes.Last().SBackground)
                    {
                        case "White":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_WHITE_BACKGROUND;
                            break;
                        case "Gray":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_GRAY_BACKGROUND;
                            break;
                        case "Black":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.WHITE_STONE_BLACK_BACKGROUND;
                            break;
                        default:
                            break;
                    }
                    break;
                case "Gem Stone":
                    switch (Globals.scanRes.Last().Stype)
                    {
                        case "Ruby":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.GEM_STONE_RED_WHITE_BACKGROUND;
                            break;
                        case "Emerald":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.GEM_STONE_GREEN_WHITE_BACKGROUND;
                            break;
                        case "Sapphire":
                            selectedLightSettings = Globals.local_path + @"\settings\" + Globals.GEM_STONE_BLUE_WHITE_BACKGROUND;
                            break;
                        default:
                            break;
                    }
                    break;
                default:

                    break;
            }
            if (!lightOn(false, true))
            {
                return;
            }
            // tableloaded makes the next ScanBtn_Click start the crop step; currentState goes back
            // to waiting for the controller.
            Globals.MainModel.scanModel.scanState = ScanState.tableloaded;
            Globals.MainModel.scanModel.currentState = CyreRel.State.waitingforArduino;
            ShowMsg();
        }

        /// <summary>
        /// Rebuilds the panel2 preview. Background must be a name BrushConverter can parse, such as
        /// Black, Gray or White, or ConvertFromString throws. The image path drops spaces from the
        /// item, so Gem Stone with Ruby gives Images/GemStone_Ruby TRANS.png.
        /// </summary>
        private void UpdatePreviewImage()
        {
            panel2_textblock_BackgroundText.Text = Background;
            PreviewImage_background.Background = (Brush)new BrushConverter().ConvertFromString(Background);
            PreviewImage.Source = new BitmapImage(new Uri("Images/" + Item.Replace(" ", "") + "_" + type + " TRANS.png", UriKind.Relative));
        }




        #region Cam
        /// <summary>
        /// Per-frame pipeline for the camera's EventFrame. Unless scanState is off, it copies the
        /// active image buffer to a 24bpp bitmap, shows it and keeps a copy in frameCamera. While
        /// waiting for the stone it can recompute the auto-crop. During scanning it saves the
        /// frame, cropped to Globals.CropArea, as &lt;scanNo&gt;.bmp with a 400x300 thumbnail in
        /// Globals.rawImages, then calls frameCaptured to turn the table.
        /// </summary>
        void onFrameEvent(Object sender, EventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            try
            {
                // sender as uEye.Camera yields null instead of throwing for another type, and the
                // null check below then skips the frame.
                Camera = sender as uEye.Camera;
            }
            catch
            {
                return;
            }

            if (Camera != null)
            {
                // Frames arriving while the state is off are dropped without touching the camera
                // buffer. The state is off before Next, after CloseDevice and after ScanEnded.
                if (Globals.MainModel.scanModel.scanState != ScanState.off)
                {
                    Int32 s32MemID;
                    Camera.Memory.GetActive(out s32MemID);
                    Camera.Memory.Lock(s32MemID);
                    int iWidth, iHeight;
                    Camera.Memory.GetSize(s32MemID, out iWidth, out iHeight);
                    System.Drawing.Bitmap cameraBitmap;
                    Camera.Memory.ToBitmap(s32MemID, out cameraBitmap);
                    System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, iWidth, iHeight);

                    // Cloning to Format24bppRgb gives the Bgr24 layout loadBitmap declares. It
                    // also gives a bitmap separate from the camera buffer, which is unlocked and
                    // disposed further down.
                    using (System.Drawing.Bitmap frame = cameraBitmap.Clone(rect, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
                    {

                        // Dispatcher.Invoke blocks this thread until the UI has shown the frame
                        // and replaced frameCamera, so frame is still alive for both copies.
                        this.Dispatcher.Invoke(() =>
                        {
                            pbMainImage.Source = loadBitmap(frame);
                            // frameCamera keeps a copy of the last frame for GetFirstFrame, which
                            // also runs on the UI thread, so the copy is only replaced here.
                            if (frameCamera != null)
                            {
                                frameCamera.Dispose();
                            }
                            frameCamera = new Bitmap(frame);
                        });
                        // Auto-crop runs only before scanning starts and only while cropEnabled is
                        // set. Manual crop edits clear cropEnabled so a later frame does not move
                        // the selection again.
                        if (Globals.MainModel.scanModel.scanState == ScanState.waitingforstone && Globals.MainModel.scanModel.cropEnabled)
                        {//calc crop
                            TryToCalculateAutoCrop(frame);
                        }

                        Camera.Memory.Unlock(s32MemID);
                        if (cameraBitmap != null)
                        {
                            cameraBitmap.Dispose();
                        }

                        // scanNo is incremented before the file is named. After GetFirstFrame
                        // wrote 1.bmp, the frames here write 2.bmp, 3.bmp and so on; with 72
                        // snaps, the 72nd image ends the scan in frameCaptured.
                        if (Globals.MainModel.scanModel.scanState == ScanState.scanning)
                        {
                            Arduino.scanNo++;
                            string scanSequenceFolder = GetImagePath(Globals.scanRes.Last().ScanID);


                            // After a cancel request, frames are only logged, not cropped or
                            // saved, but frameCaptured below still runs.
                            if (!isCanecllationScan)
                            {
                                // The destination is CropArea's size at origin 0,0, so DrawImage
                                // copies the CropArea region of the full-resolution frame
                                // one-to-one into target. For example, a CropArea of 1552x1152 at
                                // (388,192) gives a 1552x1152 BMP.
                                System.Drawing.Rectangle CropRectForSave = new System.Drawing.Rectangle(System.Drawing.Point.Empty, Globals.CropArea.Size);
                                using (ImageProcessor imageProc = new ImageProcessor())
                                {
                                    try
                                    {
                                        using (Bitmap src = new Bitmap(frame))
                                        {
                                            using (Bitmap target = new Bitmap(CropRectForSave.Width, CropRectForSave.Height))
                                            {
                                                using (Graphics g = Graphics.FromImage(target))
                                                {
                                                    g.DrawImage(src, CropRectForSave, //destRect,
                                                         Globals.CropArea, //srcRect, 
                                                        GraphicsUnit.Pixel);
                                                }

                                                // The thumbnail is added to rawImages before the BMP
                                                // is written. A failure in either is logged, and the
                                                // scan still advances through frameCaptured.
                                                Globals.rawImages.Add(imageProc.ResizeBitmap(target, new Size(400, 300)));
                                                target.Save(Path.Combine(scanSequenceFolder, Arduino.scanNo.ToString() + ".bmp"), ImageFormat.Bmp);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Utils.LogInfo("formscan/onFrameEvent", "ERROR", "Exception : " + ex.Message + " ,  stackTrace : " + ex.StackTrace + " ");
                                    }
                                }

                            }
                            else
                            {
                                Utils.LogInfo("formscan/onFrameEvent", "WHY", String.Format("isCanecllationScan : {0}", isCanecllationScan));
                            }
                            // Index scanNo - 1 is this frame's slot only if every earlier capture
                            // added a thumbnail. The check logs when the list is shorter or the
                            // slot is null, and the || short-circuit keeps the indexer from
                            // running on a list that is too short.
                            if (Globals.rawImages.Count < Arduino.scanNo || Globals.rawImages[Arduino.scanNo - 1] == null)
                            {
                                Utils.LogInfo("formscan/onFrameEvent", "ISSUE", String.Format("Global raw image [{0}] is null", Arduino.scanNo - 1));
                            }
                            frameCaptured();

                        }

                        if (frame != null)
                        {
                            frame.Dispose();
                        }

                        GC.Collect();
                    }
                }
            }
        }
        #region for live video , not in use
        /// <summary>
        /// Encodes a WPF BitmapSource as BMP into a memory stream and builds a
        /// System.Drawing.Bitmap from that stream.
        /// </summary>
        public static Bitmap BitmapFromSource(BitmapSource bitmapsource)
        {
            Bitmap bitmap;
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                bitmap = new Bitmap(outStream);
            }
            return bitmap;
        }
        #endregion
        /// <summary>
        /// try to open the camera, thread is for closing devices should open this method first
        /// </summary>
        public async void ShowScreen()
        {
            // The Task.Run part runs off the UI thread. It posts the drivers message through the
            // Dispatcher, releases any previous camera, and returns true only when credit is
            // available and the previous Go left hasErrors false. Go runs after the await on the
            // UI context, and only if CenterApp is still the ScanView, so a view change during the
            // check stops it.
            if (await Task.Run(() =>
            {
                Utils.LogInfo("formscan/ShowScreen: starting scan form");
                this.Dispatcher.Invoke(() =>
                {
                    Globals.MainModel.scanModel.CameraMessage = "Checking Camera Drivers...";
                    DriversMessage.Visibility = System.Windows.Visibility.Visible;

                });

                if (Camera != null)
                {
                    // Memory is freed before Exit, and Camera becomes null, so Go's StartCapture
                    // creates a new camera through InitCamera.
                    Camera.Memory.Free(UEyeS32MemID);
                    Camera.Exit();
                    Camera = null;
                }

                if (CheckNetworkAndScansCredit())
                {
                    if (hasErrors)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }) && Globals.MainModel.CenterApp.Name == "ScanView")
            {
                if (Go())
                {
                    DriversMessage.Visibility = System.Windows.Visibility.Collapsed;
                    btnOpenCamera.IsEnabled = true;

                }
                else
                {
                    // Go failed, so the camera or serial port did not start; Credit is cleared so
                    // scanning stays blocked.
                    Globals.MainModel.scanModel.CameraMessage = "Camera Not Connected";
                    Globals.MainModel.scanModel.Credit = false;

                    this.Dispatcher.Invoke(() =>
                    {
                        DriversMessage.Foreground = new SolidColorBrush(Colors.Red);
                        DriversMessage.Visibility = System.Windows.Visibility.Visible;
                        btnOpenCamera.IsEnabled = false;
                    });
                }
            }
            else
            {
                // The credit check failed, an earlier Go set hasErrors, or the view changed. The
                // message stays visible and the open-camera button stays disabled.
                DriversMessage.Visibility = System.Windows.Visibility.Visible;
                btnOpenCamera.IsEnabled = false;
            }
        }

        /// <summary>
        /// Decides whether scanning is allowed and sets scanModel.Credit and CameraMessage to
        /// match. Without internet, offline mode allows, an uploads_limit of 0 means unlimited, and
        /// NoInternet allows while current_uploads &lt; uploads_limit: 49 of 50 passes, 50 of 50
        /// fails. With internet, the server's answer decides, and an ERROR key or a
        /// CheckUserException denies.
        /// </summary>
        private bool CheckNetworkAndScansCredit()
        {
            if (!Utils.CheckInternet()) //offline mode or no internet
            {
                //offline mode 
                if (Globals.work_Online == false) //offline mode   
                {
                    Utils.LogInfo("formscan/CheckNetworkAndScansCredit: offline mode - scan allowed");
                    Globals.MainModel.scanModel.Credit = true;
                    return true;
                }
                else if (Globals.settings.uploads_limit == 0) // scans unlimited
                {
                    Utils.LogInfo("formscan/CheckNetworkAndScansCredit: ulimited scans option - scan allowed");
                    Globals.MainModel.scanModel.Credit = true;
                    return true;
                }
                else if (Globals.settings.NoInternet) // use local information
                {
                    if (Globals.settings.current_uploads < Globals.settings.uploads_limit)
                    {
                        Utils.LogInfo("formscan/CheckNetworkAndScansCredit: NoInternet feature | scan allowed");
                        Globals.MainModel.scanModel.Credit = true;
                        return true;
                    }
                    else
                    {
                        Utils.LogInfo("formscan/CheckNetworkAndScansCredit: *** ERROR! *** NoInternet feature | no scans credit | scan not allowed");
                        Globals.MainModel.scanModel.CameraMessage = "You reached the upload limit";
                        Globals.MainModel.scanModel.Credit = false;
                        // The method runs inside ShowScreen's Task.Run, and DriversMessage belongs
                        // to the UI thread, so the colour change goes through its Dispatcher.
                        DriversMessage.Dispatcher.Invoke(new Action(() => DriversMessage.Foreground = Brushes.Red));
                        return false;
                    }
                }
            }
            else // with internet
            {
                try
                {
                    Dictionary<string, string> msg = Globals.settings.CheckUserScanCredit();
                    // CheckUserScanCredit reports refusal through an ERROR key, whose value
                    // becomes the on-screen message.
                    if (!msg.ContainsKey("ERROR"))
                    {
                        Utils.LogInfo("formscan/CheckNetworkAndScansCredit: scan allowed");
                        return true;
                    }
                    else
                    {
                        Utils.LogInfo("formscan/CheckNetworkAndScansCredit: no scans credit - scan not allowed");
                        Globals.MainModel.scanModel.CameraMessage = msg["ERROR"];
                        Globals.MainModel.scanModel.Credit = false;
                        DriversMessage.Dispatcher.Invoke(new Action(() => DriversMessage.Foreground = Brushes.Red));
                        return false;
                    }
                }
                catch (CheckUserException cue)
                {
                    Utils.LogInfo("formscan/CheckNetworkAndScansCredit: no scans credit - scan not allowed");
                    Globals.MainModel.scanModel.CameraMessage = cue.Message;
                    Globals.MainModel.scanModel.Credit = false;
                    return false;
                }
            }
            // Reached only without internet when online mode is on, the limit is non-zero and
            // NoInternet is off.
            Utils.LogInfo("formscan/CheckNetworkAndScansCredit: *** ERROR! *** no internet connection - scan not allowed");
            Globals.MainModel.scanModel.CameraMessage = "Internet connection is unavailable." + Environment.NewLine + "Please check your internet settings";
            Globals.MainModel.scanModel.Credit = false;
            DriversMessage.Dispatcher.Invoke(new Action(() => DriversMessage.Foreground = Brushes.Red));
            return false;

        }

        /// <summary>
        /// Wraps a System.Drawing bitmap as a WPF BitmapSource by locking its pixels read-only and
        /// passing Scan0 and Stride to BitmapSource.Create. The format is always declared Bgr24, so
        /// callers must pass 24bpp bitmaps, as onFrameEvent does; any other layout would be read
        /// with the wrong pixel size. UnlockBits follows so the source bitmap stays usable.
        /// </summary>
        public static BitmapSource loadBitmap(System.Drawing.Bitmap bitmap)
        {
            var bitmapData = bitmap.LockBits(
                new System.Drawing.Rectangle(0, 0,
                    bitmap.Width, bitmap.Height),
                ImageLockMode.ReadOnly, bitmap.PixelFormat);

            var bitmapSource = BitmapSource.Create(
                bitmapData.Width, bitmapData.Height,
                bitmap.HorizontalResolution, bitmap.VerticalResolution,
                PixelFormats.Bgr24, null,
                bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, bitmapData.Stride);

            bitmap.UnlockBits(bitmapData);
            return bitmapSource;
        }

        /// <summary>
        /// Loads a uEye parameter file into the camera, creating the camera with InitCamera first
        /// if none exists. An empty path loads nothing and returns true. A non-SUCCESS status or
        /// any exception is logged and returns false.
        /// </summary>
        private bool LoadSettings(string path = "")
        {
            try
            {
                if (path != "")
                {
                    if (Camera == null)
                    {
                        InitCamera(0);
                    }

                    if (Camera.Parameter.Load(path) != uEye.Defines.Status.SUCCESS)
                    {
                        Utils.LogInfo("formscan/LoadSettings: *** ERROR! *** failed to load camera");
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/LoadSettings: *** EXCEPTION! *** | Exception details: " + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the camera's current parameters to path. It returns false on a non-SUCCESS status
        /// or any exception, which includes a null Camera.
        /// </summary>
        private bool SaveSettings(string path = "")
        {
            try
            {
                if (Camera.Parameter.Save(path) != uEye.Defines.Status.SUCCESS)
                {
                    Utils.LogInfo("formscan/SaveSettings: *** ERROR! *** failed to save camera settings");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/SaveSettings: *** EXCEPTION! *** | Exception details: " + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Resets the scan counter and state. With StopDevice (the cancellation path in
        /// DataReceivedHandler), it reloads bright.ini when present and stays on this screen.
        /// Without it (the normal end via frameCaptured), it arms the serial disconnect timeout and
        /// replaces CenterApp with ScanPreviewView on the UI thread.
        /// </summary>
        public void StopScan(bool StopDevice = false)
        {

            Globals.MainModel.scanModel.currentState = CyreRel.State.waitingforArduino;
            IsScanning = false;
            Arduino.scanNo = 0;

            if (StopDevice)
            {
                // bright.ini is the same default file InitCamera loads, so the camera returns to
                // its start-up parameters after a cancel.
                string settingsFilePath = Globals.local_path + @"\settings\bright.ini";
                if (File.Exists(settingsFilePath))
                {
                    LoadSettings(settingsFilePath);
                }
            }
            else
            {
                Arduino.SetTimeOutForDisconnecting();
                this.Dispatcher.Invoke(() =>
                {
                    Globals.MainModel.CenterApp = new ScanPreviewView();
                });
            }
        }

        /// <summary>
        /// Item buttons set Item from ItemList: index 0 here, 2 for Rough, 1 for Gem Stone, 3 for
        /// Jewelry. Each resets Stype to TypeList[1], then redraws the icons and the preview.
        /// PreSelectLastScan calls them with null arguments.
        /// </summary>
        private void Item_Diamonds_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Item = Globals.scanRes.Last().ItemList[0];
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[1];
            ResetNewScanItemButtons();
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void Item_Rough_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Item = Globals.scanRes.Last().ItemList[2];
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[1];
            ResetNewScanItemButtons();
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void Item_GemStone_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Item = Globals.scanRes.Last().ItemList[1];
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[1];
            ResetNewScanItemButtons();
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void Item_Jewelry_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Item = Globals.scanRes.Last().ItemList[3];
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[1];
            ResetNewScanItemButtons();
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        /// <summary>
        /// Puts all four item icons back to the 60-pixel OFF images; ResetNewScanTypeButtons then
        /// enlarges and lights the selected one.
        /// </summary>
        private void ResetNewScanItemButtons()
        {
            imgItem1.Height = imgItem1.Width = 60;
            imgItem1.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/diamond OFF.png", UriKind.Relative));
            imgItem2.Height = imgItem2.Width = 60;
            imgItem2.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/rough OFF.png", UriKind.Relative));
            imgItem3.Height = imgItem3.Width = 60;
            imgItem3.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/gemstone OFF.png", UriKind.Relative));
            imgItem4.Height = imgItem4.Width = 60;
            imgItem4.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/jewelry OFF.png", UriKind.Relative));
        }
        /// <summary>
        /// Redraws the type row for the current Item: the labels, which of type buttons 4 to 6 are
        /// shown (4 only for Diamond and Rough, none for Gem Stone, all for Jewelry), and which
        /// icon is enlarged and lit for Stype. An Item or Stype without a case leaves those images
        /// as they were.
        /// </summary>
        private void ResetNewScanTypeButtons()
        {
            imgType1.Height = imgType1.Width = 60;
            imgType2.Height = imgType2.Width = 60;
            imgType3.Height = imgType3.Width = 60;
            imgType4.Height = imgType4.Width = 60;
            imgType5.Height = imgType5.Width = 60;
            imgType6.Height = imgType6.Width = 60;
            switch (Globals.scanRes.Last().Item)
            {
                case "Diamond":
                    imgItem1.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/diamond.png", UriKind.Relative));
                    BigButton(imgItem1);
                    tbType1.Text = "White";
                    tbType2.Text = "Yellow";
                    tbType3.Text = "Pink";
                    tbType4.Text = "Blue";
                    btnType4.Visibility = Visibility.Visible;
                    btnType5.Visibility = Visibility.Collapsed;
                    btnType6.Visibility = Visibility.Collapsed;
                    switch (Globals.scanRes.Last().Stype)
                    {
                        case "White":
                            BigButton(imgType1);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/White.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Yellow OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Pink OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Blue OFF.png", UriKind.Relative));
                            break;
                        case "Yellow":
                            BigButton(imgType2);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/White OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Yellow.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Pink OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Blue OFF.png", UriKind.Relative));
                            break;
                        case "Pink":
                            BigButton(imgType3);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/White OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Yellow OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Pink.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Blue OFF.png", UriKind.Relative));
                            break;
                        case "Blue":
                            BigButton(imgType4);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/White OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Yellow OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Pink OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Diamond/Blue.png", UriKind.Relative));
                            break;
                        default:
                            break;
                    }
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
                    switch (Globals.scanRes.Last().Stype)
                    {
                        case "Ruby":
                            BigButton(imgType1);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Ruby.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Sapphire OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Emerald OFF.png", UriKind.Relative));
                            break;
                        case "Sapphire":
                            BigButton(imgType2);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Ruby OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Sapphire.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Emerald OFF.png", UriKind.Relative));
                            break;
                        case "Emerald":
                            BigButton(imgType3);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Ruby OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Sapphire OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Gem Stone/Emerald.png", UriKind.Relative));
                            break;
                        default:
                            break;
                    }
                    break;
                case "Rough":
                    BigButton(imgItem2);
                    imgItem2.Source = new BitmapImage(new Uri("../Images/NewScanView/Main_Items/rough.png", UriKind.Relative));
                    tbType1.Text = "White";
                    tbType2.Text = "Yellow";
                    tbType3.Text = "Pink";
                    tbType4.Text = "Blue";
                    btnType4.Visibility = Visibility.Visible;
                    btnType5.Visibility = Visibility.Collapsed;
                    btnType6.Visibility = Visibility.Collapsed;
                    switch (Globals.scanRes.Last().Stype)
                    {
                        case "White":
                            BigButton(imgType1);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/White.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Yellow OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Pink OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Blue OFF.png", UriKind.Relative));
                            break;
                        case "Yellow":
                            BigButton(imgType2);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/White OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Yellow.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Pink OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Blue OFF.png", UriKind.Relative));
                            break;
                        case "Pink":
                            BigButton(imgType3);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/White OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Yellow OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Pink.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Blue OFF.png", UriKind.Relative));
                            break;
                        case "Blue":
                            BigButton(imgType4);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/White OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Yellow OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Pink OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Rough/Blue.png", UriKind.Relative));
                            break;
                        default:
                            break;
                    }
                    break;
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
                    switch (Globals.scanRes.Last().Stype)
                    {
                        case "Ring":
                            BigButton(imgType1);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Ring.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Earring OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Bracelet OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Necklace OFF.png", UriKind.Relative));
                            imgType5.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Watch OFF.png", UriKind.Relative));
                            imgType6.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Accessory OFF.png", UriKind.Relative));
                            break;
                        case "Earring":
                            BigButton(imgType2);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Ring OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Earring.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Bracelet OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Necklace OFF.png", UriKind.Relative));
                            imgType5.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Watch OFF.png", UriKind.Relative));
                            imgType6.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Accessory OFF.png", UriKind.Relative));
                            break;
                        case "Bracelet":
                            BigButton(imgType3);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Ring OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Earring OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Bracelet.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Necklace OFF.png", UriKind.Relative));
                            imgType5.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Watch OFF.png", UriKind.Relative));
                            imgType6.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Accessory OFF.png", UriKind.Relative));
                            break;
                        case "Necklace":
                            BigButton(imgType4);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Ring OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Earring OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Bracelet OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Necklace.png", UriKind.Relative));
                            imgType5.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Watch OFF.png", UriKind.Relative));
                            imgType6.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Accessory OFF.png", UriKind.Relative));
                            break;
                        case "Watch":
                            BigButton(imgType5);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Ring OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Earring OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Bracelet OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Necklace OFF.png", UriKind.Relative));
                            imgType5.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Watch.png", UriKind.Relative));
                            imgType6.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Accessory OFF.png", UriKind.Relative));
                            break;
                        case "Accessory":
                            BigButton(imgType6);
                            imgType1.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Ring OFF.png", UriKind.Relative));
                            imgType2.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Earring OFF.png", UriKind.Relative));
                            imgType3.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Bracelet OFF.png", UriKind.Relative));
                            imgType4.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Necklace OFF.png", UriKind.Relative));
                            imgType5.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Watch OFF.png", UriKind.Relative));
                            imgType6.Source = new BitmapImage(new Uri("../Images/NewScanView/Jewelry/Accessory.png", UriKind.Relative));
                            break;
                    }
                    break;
            }
        }
        /// <summary>
        /// 90 pixels marks the selected icon against the 60-pixel default used by the reset
        /// methods.
        /// </summary>
        private void BigButton(Image button)
        {
            button.Height = button.Width = 90;
        }
        /// <summary>
        /// Each background button shrinks the other two icons, enlarges its own, stores the name in
        /// the last scan record and redraws the preview. Button_Click_2 uses the stored name to
        /// choose the light file.
        /// </summary>
        private void btnBackgrounds1_Click(object sender, RoutedEventArgs e)
        {
            imgBackgrounds2.Height = imgBackgrounds2.Width = 60;
            imgBackgrounds3.Height = imgBackgrounds3.Width = 60;
            BigButton(imgBackgrounds1);
            Globals.scanRes.Last().SBackground = "Black";
            RedoPreviewImage();
        }
        private void btnBackgrounds2_Click(object sender, RoutedEventArgs e)
        {
            imgBackgrounds1.Height = imgBackgrounds1.Width = 60;
            imgBackgrounds3.Height = imgBackgrounds3.Width = 60;
            BigButton(imgBackgrounds2);
            Globals.scanRes.Last().SBackground = "Gray";
            RedoPreviewImage();
        }
        private void btnBackgrounds3_Click(object sender, RoutedEventArgs e)
        {
            imgBackgrounds1.Height = imgBackgrounds1.Width = 60;
            imgBackgrounds2.Height = imgBackgrounds2.Width = 60;
            BigButton(imgBackgrounds3);
            Globals.scanRes.Last().SBackground = "White";
            RedoPreviewImage();
        }
        /// <summary>
        /// Button N stores TypeList[N], so type buttons 1 to 6 use indexes 1 to 6 of the current
        /// record's list.
        /// </summary>
        private void btnType1_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[1];
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void btnType2_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[2];
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void btnType3_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[3];
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void btnType4_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[4];
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void btnType5_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[5];
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        private void btnType6_Click(object sender, RoutedEventArgs e)
        {
            Globals.scanRes.Last().Stype = Globals.scanRes.Last().TypeList[6];
            ResetNewScanTypeButtons();
            RedoPreviewImage();
        }
        /// <summary>
        /// Builds both preview images from the last scan record. For example, Diamond, White and
        /// Black give ../Images/NewScanView/Diamond/White TRANS.png over
        /// ../Images/NewScanView/Backgrounds/Black.png.
        /// </summary>
        private void RedoPreviewImage()
        {
            NewScan lastScan = Globals.scanRes.Last();
            string PreviewString = "../Images/NewScanView/" + lastScan.Item + "/" + lastScan.Stype + " TRANS.png";
            string scanBG = "../Images/NewScanView/Backgrounds/" + lastScan.SBackground + ".png";
            imgPreviewImage.Source = new BitmapImage(new Uri(PreviewString, UriKind.Relative));
            imgPreviewBackground.Source = new BitmapImage(new Uri(scanBG, UriKind.Relative));
        }

        /// <summary>
        /// Starts a body drag of croppingBorder. The click's offset from the border's original
        /// position is kept in deltaX and deltaY, and mirrored to scanModel.mouseX and mouseY, so
        /// the border does not jump to the cursor.
        /// </summary>
        private void croppingSelectionImage_MouseDown(object sender, MouseButtonEventArgs e)
        {//cropping image-START
         //1) initialize crop Border postion 

            if (_croppingBorderPosition == null)
                _croppingBorderPosition = croppingBorder.TransformToAncestor(MainImageGrid).
                    Transform(new Point(0, 0));

            //2)  find the mouse location relative to the image
            var p = Mouse.GetPosition(MainImageGrid);
            Globals.MainModel.scanModel.mouseX = deltaX = p.X - _croppingBorderPosition.Value.X;
            Globals.MainModel.scanModel.mouseY = deltaY = p.Y - _croppingBorderPosition.Value.Y;
            //3) change cropping accordingly
            _isMoving = true;
            //cropping image-STOP
        }
        /// <summary>
        /// Ending a drag keeps the translation reached, so the next drag starts from it.
        /// </summary>
        private void croppingSelectionImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _currentTT = croppingBorder.RenderTransform as TranslateTransform;
            _isMoving = false;
        }
        /// <summary>
        /// Moves croppingBorder so the grab point follows the mouse. x and y are the negated
        /// translation, applied only when both are at most 0, so the border is never moved left of
        /// or above its original position. Example: origin (50,40), no earlier translation, grab
        /// offset (10,10) and mouse at (80,70) give x = y = -20 and a translation of (20,20).
        /// </summary>
        private void croppingSelectionImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMoving)
                return;

            var p = Mouse.GetPosition(MainImageGrid);

            Globals.MainModel.scanModel.mouseX = p.X;
            Globals.MainModel.scanModel.mouseY = p.Y;

            var x = (_currentTT == null ? _croppingBorderPosition.Value.X :
                _croppingBorderPosition.Value.X - _currentTT.X)
                + deltaX - p.X;

            var y = (_currentTT == null ? _croppingBorderPosition.Value.Y :
                _croppingBorderPosition.Value.Y - _currentTT.Y)
                + deltaY - p.Y;
             if (x <= 0 && y <= 0)
            {
                croppingBorder.RenderTransform = new TranslateTransform(-x, -y);
            }
        }

        void moveCropingUp(double X, double Y)
        {
            croppingBorder.Height += 10;
        }
        /// <summary>
        /// Leaving the image ends a drag the same way MouseUp does, keeping the translation
        /// reached.
        /// </summary>
        private void croppingSelectionImage_MouseLeave(object sender, MouseEventArgs e)
        {
            _currentTT = croppingBorder.RenderTransform as TranslateTransform;
            _isMoving = false;
        }
        /// <summary>
        /// Leaving the crop element cancels any resize and resets the cursor through
        /// SetMouseCursor, since MouseHitType is now None.
        /// </summary>
        private void CropElement_MouseLeave(object sender, MouseEventArgs e)
        {
            DragInProgress = false;
            MouseHitType = HitType.None;
            SetMouseCursor();
        }

        /// <summary>
        /// Records where the press happened. pointOrig, inside SelectionRectangle, serves body
        /// drags; mouseStartClick and tempMouseLocationInBorder, inside croppingBorder, are the
        /// first reference for resize deltas. Auto-crop is switched off so the next frame does not
        /// override the manual change.
        /// </summary>
        private void SelectionRectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {

            Point p = e.GetPosition(SelectionRectangle);
            tempMouseLocationInBorder = mouseStartClick = e.GetPosition(croppingBorder);
            pointOrig = new Point(p.X, p.Y);
            transPoint = new TranslateTransform(pointOrig.X, pointOrig.Y);
            DragInProgress = true;
            Globals.MainModel.scanModel.cropEnabled = false;
        }

        /// <summary>
        /// Region of the selection under the mouse, as classified by SetHitType; SetMouseCursor
        /// gives each region its cursor.
        /// </summary>
        private enum HitType
        {
            None, Body, UL, UR, LR, LL, L, R, B, T
        };

        /// <summary>
        /// Named State like CyreRel.State, which is why that one is always written
        /// fully qualified in this file.
        /// </summary>
        private enum State
        {
            WaitingForMotor, WaitingForCamera, Ready
        }

        /// <summary>
        /// Handles both hover and drag on the crop selection; it is ignored while scanning so the
        /// crop cannot change mid-sequence. With the button up, it only classifies the spot under
        /// the mouse and sets the cursor. With it down, it moves or resizes per MouseHitType,
        /// keeping width = height x 1.33333, clamps with FixCropLocation, copies the size to
        /// scanModel and rebuilds Globals.CropArea.
        /// </summary>
        private void SelectionRectangle_MouseMove(object sender, MouseEventArgs e)
        {
            if (Globals.MainModel.scanModel.scanState == ScanState.scanning)
            {
                return;
            }
            // set the limit:
            int limitWidth = 200; int limitHeight = 150;


            // Both positions are taken relative to croppingBorder, the same space as frameX and
            // frameY, so deltas between events are in display pixels.
            mouseLocation = e.GetPosition(croppingBorder);
            mouseLocationInBorder = e.GetPosition(croppingBorder);
            Globals.MainModel.scanModel.mouseX = mouseLocation.X;
            Globals.MainModel.scanModel.mouseY = mouseLocation.Y;
            double deltawidth = 0;
            double deltaheight = 0;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                switch (MouseHitType)
                {
                    // Body drag. The new origin is the mouse position minus the grab point,
                    // clamped so the selection stays inside croppingBorder on the right and
                    // bottom. A negative vertical offset pins frameY to 0.
                    case HitType.Body:
                        //left
                        if (mouseLocation.X - pointOrig.X < 0)
                        {
                            transPoint.X = 0;
                        }
                        //right
                        else if (SelectionRectangle.ActualWidth + (mouseLocation.X - pointOrig.X) >= croppingBorder.ActualWidth)
                        {
                            Globals.MainModel.scanModel.frameX = (croppingBorder.ActualWidth) - SelectionRectangle.ActualWidth;
                        }
                        else
                        {
                            Globals.MainModel.scanModel.frameX = (mouseLocation.X - pointOrig.X);
                        }

                        // press at the top of the Border
                        if (mouseLocation.Y - pointOrig.Y < 0)
                        {
                            Globals.MainModel.scanModel.frameY = 0;
                        }
                        //press at bottom of the Border
                        else if (SelectionRectangle.ActualHeight + (mouseLocation.Y - pointOrig.Y) >= croppingBorder.ActualHeight)
                        {
                            Globals.MainModel.scanModel.frameY = (croppingBorder.ActualHeight) - SelectionRectangle.ActualHeight;
                        }
                        else //ready for action 
                        {
                            Globals.MainModel.scanModel.frameY = mouseLocation.Y - pointOrig.Y;
                        }

                        //store  
                        tempMouseLocationInBorder = mouseLocationInBorder;
                        // In a body move the size is unchanged; FixCropLocation applies the new
                        // origin as the rectangle's transform.
                        FixCropLocation();
                        break;
                    // Left edge. Moving left of the previous position grows the width by the
                    // distance moved and sets the height to width / 1.33333. The origin moves left
                    // by the full delta and up by half the height change, so the box grows
                    // leftward and evenly up and down. An 8-pixel move turns 400x300 into 408x306
                    // and shifts the origin 8 left and 3 up.
                    case HitType.L:
                        if (tempMouseLocationInBorder.X > mouseLocationInBorder.X)
                        {

                            double height = SelectionRectangle.ActualHeight;
                            double topY = mouseLocation.Y;
                            double pointY = pointOrig.Y;

                            double width = SelectionRectangle.ActualWidth;
                            double leftX = mouseLocation.X;
                            double pointX = pointOrig.X;

                            //scale up
                            deltawidth = mouseLocationInBorder.X - tempMouseLocationInBorder.X;
                            if (deltawidth < 0)
                            {
                                deltawidth = deltawidth * -1;
                            }
                            SelectionRectangle.Width = SelectionRectangle.Width + deltawidth;
                            SelectionRectangle.Height = SelectionRectangle.Width / 1.33333;

                            //adjust location
                            Globals.MainModel.scanModel.frameY = Globals.MainModel.scanModel.frameY - (deltawidth / 2) / 1.33333;
                            Globals.MainModel.scanModel.frameX -= deltawidth;
                        }
                        else
                        {
                            double height = SelectionRectangle.ActualHeight;
                            double width = SelectionRectangle.ActualWidth;

                            // Shrinking stops once the selection is at or below 200x150 in both
                            // directions.
                            if (height <= limitHeight && width <= limitWidth)
                            {
                                return;
                            }

                            deltawidth = tempMouseLocationInBorder.X - mouseLocationInBorder.X;
                            if (deltawidth < 0)
                            {
                                deltawidth = deltawidth * -1;
                            }
                            //scale down
                            SelectionRectangle.Width = SelectionRectangle.Width - deltawidth;
                            SelectionRectangle.Height = SelectionRectangle.Width / 1.33333;

                            //adjust location
                            Globals.MainModel.scanModel.frameY = Globals.MainModel.scanModel.frameY + (deltawidth / 2) / 1.33333;
                            Globals.MainModel.scanModel.frameX += deltawidth;

                            FixCropLocation();
                        }
                        // The reference point moves forward on every event, so each event applies
                        // only the distance since the previous one.
                        tempMouseLocationInBorder = mouseLocationInBorder;
                        FixCropLocation();
                        break;
                    // Right edge. The width follows the mouse and the height is recomputed for
                    // 4:3. deltaheight here is the new width minus the old height x 1.33333, and
                    // half of it is subtracted from frameY. From 400x300, an 8-pixel move gives
                    // 408x306, and frameY drops by about 4.
                    case HitType.R:
                        if (tempMouseLocationInBorder.X < mouseLocationInBorder.X)
                        {
                            double height = SelectionRectangle.ActualHeight;
                            double botY = mouseLocation.Y;
                            double pointY = pointOrig.Y;

                            double width = SelectionRectangle.ActualWidth;
                            double rightX = mouseLocation.X;
                            double pointX = pointOrig.X;

                            //scale up
                            deltawidth = mouseLocationInBorder.X - tempMouseLocationInBorder.X;
                            if (deltawidth < 0)
                            {
                                deltawidth = deltawidth * -1;
                            }
                            SelectionRectangle.Width = SelectionRectangle.Width + deltawidth;
                            deltaheight = SelectionRectangle.Width - SelectionRectangle.Height * 1.33333;
                            if (deltaheight < 0)
                            {
                                deltaheight = deltaheight * -1;
                            }
                            SelectionRectangle.Height = SelectionRectangle.Width / 1.33333;
                            //adjust location
                            Globals.MainModel.scanModel.frameY -= deltaheight / 2;
                        }
                        else
                        {
                            double height = SelectionRectangle.ActualHeight;
                            double width = SelectionRectangle.ActualWidth;

                            if (height <= limitHeight && width <= limitWidth)
                            {
                                return;
                            }

                            deltawidth = tempMouseLocationInBorder.X - mouseLocationInBorder.X;
                            if (deltawidth < 0)
                            {
                                deltawidth = deltawidth * -1;
                            }
                            //scale down
                            SelectionRectangle.Width = SelectionRectangle.Width - deltawidth;
                            deltaheight = SelectionRectangle.Width - SelectionRectangle.Height * 1.33333;
                            if (deltaheight < 0)
                            {
                                deltaheight = deltaheight * -1;
                            }
                            SelectionRectangle.Height = SelectionRectangle.Width / 1.33333;
                            //adjust location
                            Globals.MainModel.scanModel.frameY += deltaheight / 2;
                        }

                        tempMouseLocationInBorder = mouseLocationInBorder;
                        FixCropLocation();
                        break;
                    // bottomleft
                    case HitType.LR:
                    // Bottom edge and lower corners. The height follows the mouse and the width
                    // becomes height x 1.33333. frameX shifts by half the width change, so the box
                    // widens or narrows evenly on both sides while the top stays put.
                    case HitType.LL:
                    case HitType.B:
                        if (tempMouseLocationInBorder.Y < mouseLocationInBorder.Y)
                        {

                            double height = SelectionRectangle.ActualHeight;
                            double topY = mouseLocation.Y;
                            double pointY = pointOrig.Y;

                            double width = SelectionRectangle.ActualWidth;
                            double leftX = mouseLocation.X;
                            double pointX = pointOrig.X;

                            //scale up
                            deltaheight = mouseLocationInBorder.Y - tempMouseLocationInBorder.Y;
                            if (deltaheight < 0)
                            {
                                deltaheight = deltaheight * -1;
                            }
                            SelectionRectangle.Height = SelectionRectangle.Height + deltaheight;
                            var deltawidth2 = SelectionRectangle.Width - SelectionRectangle.Height * 1.33333;
                            if (deltawidth2 < 0)
                            {
                                deltawidth2 = deltawidth2 * -1;
                            }
                            SelectionRectangle.Width = SelectionRectangle.Height * 1.33333;

                            //adjust location
                            Globals.MainModel.scanModel.frameX -= deltawidth2 / 2;

                        }
                        else
                        {
                            double height = SelectionRectangle.ActualHeight;
                            double width = SelectionRectangle.ActualWidth;

                            if (height <= limitHeight && width <= limitWidth)
                            {
                                return;
                            }

                            deltaheight = tempMouseLocationInBorder.Y - mouseLocationInBorder.Y;
                            if (deltaheight < 0)
                            {
                                deltaheight = deltaheight * -1;
                            }

                            //scale down
                            SelectionRectangle.Height = SelectionRectangle.Height - deltaheight;
                            var deltawidth3 = SelectionRectangle.Width - SelectionRectangle.Height * 1.33333;
                            if (deltawidth3 < 0)
                            {
                                deltawidth3 = deltawidth3 * -1;
                            }
                            SelectionRectangle.Width = SelectionRectangle.Height * 1.33333;
                            //adjust location
                            Globals.MainModel.scanModel.frameX += deltawidth3 / 2;
                        }
                        FixCropLocation();

                        tempMouseLocationInBorder = mouseLocationInBorder;
                        break;
                    // Top edge and upper corners. Growing raises frameY by the full height change
                    // and shifts frameX left by half the width change. Shrinking moves frameY down
                    // by the height change and frameX right by half of that height change.
                    case HitType.UL:
                    case HitType.UR:
                    case HitType.T:
                        if (tempMouseLocationInBorder.Y > mouseLocationInBorder.Y)
                        {

                            double height = SelectionRectangle.ActualHeight;
                            double topY = mouseLocation.Y;
                            double pointY = pointOrig.Y;

                            double width = SelectionRectangle.ActualWidth;
                            double leftX = mouseLocation.X;
                            double pointX = pointOrig.X;
                            //scale up
                            deltaheight = tempMouseLocationInBorder.Y - mouseLocationInBorder.Y;
                            if (deltaheight < 0)
                            {
                                deltaheight = deltaheight * -1;
                            }
                            SelectionRectangle.Height = SelectionRectangle.Height + deltaheight  ;
                            var deltawidth2 = SelectionRectangle.Width - SelectionRectangle.Height * 1.33333;
                            if (deltawidth2 < 0)
                            {
                                deltawidth2 = deltawidth2 * -1;
                            }
                            SelectionRectangle.Width = SelectionRectangle.Height * 1.33333;

                            // fix .y
                            Globals.MainModel.scanModel.frameY -= deltaheight;
                            //fix .x
                            Globals.MainModel.scanModel.frameX -= deltawidth2 / 2;
                        }
                        else
                        {
                            double height = SelectionRectangle.ActualHeight;
                            double width = SelectionRectangle.ActualWidth;

                            if (height <= limitHeight && width <= limitWidth)
                            {
                                return;
                            }


                            deltaheight = mouseLocationInBorder.Y - tempMouseLocationInBorder.Y;
                            if (deltaheight < 0)
                            {
                                deltaheight = deltaheight * -1;
                            }

                            //scale down
                            SelectionRectangle.Height = SelectionRectangle.Height  - deltaheight;

                            // deltaheight is computed a second time with the operands swapped;
                            // after taking the absolute value both give the same distance.
                            deltaheight = tempMouseLocationInBorder.Y - mouseLocationInBorder.Y;
                            if (deltaheight < 0)
                            {
                                deltaheight = deltaheight * -1;
                            }

                            SelectionRectangle.Width = SelectionRectangle.Height * 1.33333;
                            //adjust location
                            Globals.MainModel.scanModel.frameY = Globals.MainModel.scanModel.frameY + deltaheight;
                            Globals.MainModel.scanModel.frameX = Globals.MainModel.scanModel.frameX + deltaheight / 2;
                        }
                        FixCropLocation();

                        tempMouseLocationInBorder = mouseLocationInBorder;
                        break;
                }
                // limit the user from resize crop from scanning border
                Globals.MainModel.scanModel.frameheight = SelectionRectangle.Height;
                Globals.MainModel.scanModel.frameweight = SelectionRectangle.Width;
                buildCropRectangle(Globals.MainModel.scanModel.frameX, Globals.MainModel.scanModel.frameY, Globals.MainModel.scanModel.frameweight, Globals.MainModel.scanModel.frameheight);
            }
            else
            {
                // Hit testing uses the mouse position in croppingBorder, the same space as frameX,
                // frameY and the frame's corner values.
                MouseHitType = SetHitType(SelectionRectangle, Mouse.GetPosition(croppingBorder));
                Globals.MainModel.scanModel.hitType = MouseHitType.ToString();
                SetMouseCursor();
            }
        }

        /// <summary>
        /// Keeps the selection origin in bounds. A negative frameX or frameY becomes 0. When the
        /// bottom-right corner (frameBR_x, frameBR_y) passes SelectionRectangle's MaxWidth or
        /// MaxHeight, the origin is pulled back by the actual size. The origin is then written into
        /// transPoint and applied as the rectangle's RenderTransform. It always returns true.
        /// </summary>
        private bool FixCropLocation()
        {
            var x = true;

            if (Globals.MainModel.scanModel.frameX < 0)
            {
                Globals.MainModel.scanModel.frameX = 0;
            }

            if (Globals.MainModel.scanModel.frameY < 0)
            {
                Globals.MainModel.scanModel.frameY = 0;
            }




            if (Globals.MainModel.scanModel.frameBR_x > SelectionRectangle.MaxWidth)
            {
                Globals.MainModel.scanModel.frameX = SelectionRectangle.MaxWidth - SelectionRectangle.ActualWidth;
            }
            if (Globals.MainModel.scanModel.frameBR_y > SelectionRectangle.MaxHeight)
            {
                Globals.MainModel.scanModel.frameY = SelectionRectangle.MaxHeight - SelectionRectangle.ActualHeight;
            }


            transPoint.Y = Globals.MainModel.scanModel.frameY;
            transPoint.X = Globals.MainModel.scanModel.frameX;

            SelectionRectangle.RenderTransform = transPoint;

            return x;
        }

        /// <summary>
        /// Reports true when the frame origin is negative, or its top-right x or bottom-right y
        /// lies past SelectionRectangle's MaxWidth or MaxHeight.
        /// </summary>
        bool checkBorders()
        {

            if (Globals.MainModel.scanModel.frameX < 0) //x
            {
                return true;
            }

            if (Globals.MainModel.scanModel.frameY < 0) //y
            {
                return true;
            }



            if (Globals.MainModel.scanModel.frameTR_x > SelectionRectangle.MaxWidth)
            {

                return true;
            }
            if (Globals.MainModel.scanModel.frameBR_y > SelectionRectangle.MaxHeight)
            {

                return true;
            }

            return false;
        }

        /// <summary>
        /// Classifies a point in croppingBorder coordinates against the frame with a 10-pixel
        /// tolerance. Outside the frame grown by 10 is None. Near the left or right edge gives a
        /// corner when also near the top or bottom, else L or R; otherwise near the top or bottom
        /// gives T or B, and anything else Body. For frame (100,50)-(500,350), (105,345) is LL and
        /// (300,200) is Body.
        /// </summary>
        private HitType SetHitType(Rectangle rect, Point point)
        {
            double X = Globals.MainModel.scanModel.frameX;
            double Y = Globals.MainModel.scanModel.frameY;
            double Br_X = Globals.MainModel.scanModel.frameBR_x;
            double Br_Y = Globals.MainModel.scanModel.frameBR_y;

            if (point.X < X - 10) return HitType.None;
            if (point.X > Br_X + 10) return HitType.None;
            if (point.Y < Y - 10) return HitType.None;
            if (point.Y > Br_Y + 10) return HitType.None;

            // The distances from the point to the left and right edges are stored in scanModel.
            Globals.MainModel.scanModel.leftGAP = point.X - X;
            Globals.MainModel.scanModel.rightGAP = Br_X - point.X;

            // See if we're in a corner.
            if (point.X > X - 10 && point.X < X + 10)
            {
                // Left edge.
                if (point.Y < Y + 10 && point.Y > Y - 10) return HitType.UL;
                if (point.Y > Br_Y - 10 && point.Y < Br_Y + 10) return HitType.LL;
                return HitType.L;
            }
            else if (point.X > Br_X - 10 && point.X < Br_X + 10)
            {
                // Right edge.
                if (point.Y < Y + 10 && point.Y > Y - 10) return HitType.UR;
                if (point.Y > Br_Y - 10 && point.Y < Br_Y + 10) return HitType.LR;
                return HitType.R;
            }
            else
            {
                //top and bottom edge
                if (point.Y < Y + 10 && point.Y > Y - 10) return HitType.T;
                if (point.Y >= Br_Y - 10 && point.Y <= Br_Y + 10) return HitType.B;
                // else within 10s pixels of middle
                return HitType.Body;
            }
        }

        /// <summary>
        /// Diagonal cursors pair opposite corners, UL with LR and UR with LL. The cursor is set on
        /// croppingBorder, which contains the selection.
        /// </summary>
        private void SetMouseCursor()
        {
            System.Windows.Input.Cursor desired_cursor = Cursors.Arrow;
            switch (MouseHitType)
            {
                case HitType.None:
                    desired_cursor = Cursors.Arrow;
                    break;
                case HitType.Body:
                    desired_cursor = Cursors.ScrollAll;
                    break;
                case HitType.UL:
                case HitType.LR:
                    desired_cursor = Cursors.SizeNWSE;
                    break;
                case HitType.UR:
                case HitType.LL:
                    desired_cursor = Cursors.SizeNESW;
                    break;
                case HitType.B:
                case HitType.T:
                    desired_cursor = Cursors.SizeNS;
                    break;
                case HitType.L:
                case HitType.R:
                    desired_cursor = Cursors.SizeWE;
                    break;

            }

            croppingBorder.Cursor = desired_cursor;
        }


        /// <summary>
        /// Leaving the selection ends any resize and restores the arrow cursor.
        /// </summary>
        private void SelectionRectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            DragInProgress = false;
            croppingBorder.Cursor = Cursors.Arrow;
        }

        private void SelectionRectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            DragInProgress = false;

        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }


        #endregion
        private void TimerTick(object state)
        {
            Arduino.SetTimeOutForDisconnecting();

        }

        /// <summary>
        /// Closes the serial link when it exists and is open, so a second call skips the
        /// disconnect. It marks the devices off, resets deviceStart, and sets scanState to off so
        /// onFrameEvent ignores further frames.
        /// </summary>
        private void CloseDevice()
        {
            Utils.LogInfo("formscan/CloseDevice: closing devices");

            if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                Arduino.DisconnectClosingSerial();

            isDeviceOn = false;
            deviceStart = DateTime.Now.TimeOfDay;
            Globals.MainModel.scanModel.scanState = ScanState.off;

        }


        /// <summary>
        /// Returns local_path\data\camera1\&lt;scan GUID&gt;, creating the folder when missing so
        /// callers can save into it immediately.
        /// </summary>
        public static String GetImagePath(Guid folderID)
        {
            string scanFolder = Path.Combine(Globals.local_path, @"data\camera1\", folderID.ToString());

            if (!Directory.Exists(scanFolder))
            {
                Directory.CreateDirectory(scanFolder);
            }

            return scanFolder;
        }


        /// <summary>
        /// Short spin. It sends an S command whose number is 30 written with the custom format
        /// 0000., followed by D0 and V003. The left handler differs only in D1. Nothing is sent
        /// unless the serial port exists and is open, and write errors are only logged.
        /// </summary>
        private void BtnSmaillSpinRight_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{30:0000.}D0V003~");

                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        private void BtnSmaillSpinLeft_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{30:0000.}D1V003~");
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateLeft_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        /// <summary>
        /// Same command as the RoutedEventArgs overload above, for a mouse-button event binding.
        /// </summary>
        private void BtnSmaillSpinRight_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{30:0000.}D0V003~");
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        /// <summary>
        /// One button walks the scan states. tableloaded: turn the lights on with
        /// selectedLightSettings, start the idle timer, then reset the crop (first pass) or reapply
        /// the camera offsets (after ReturnScan), and show the crop. waitingforstone: lock the UI
        /// and menus, save the sensitivity, give the scan a new GUID, clear its folder and
        /// rawImages, and capture the first frame. scanning: after confirmation, request
        /// cancellation and return to tableloaded.
        /// </summary>
        private void ScanBtn_Click(object sender, RoutedEventArgs e)
        {
            if (Globals.MainModel.scanModel.scanState == ScanState.tableloaded)
            {
                btnUpdateScans.IsEnabled = false;

                deviceStart = DateTime.Now.TimeOfDay;
                // The idle period starts now; lightOn below restarts deviceStart again once the
                // lights and settings are up.
                secturityTimer.Start();
                Globals.MainModel.scanModel.scanState = ScanState.waitingforstone;
                int B = Globals.MainModel.scanModel.Brightness;
                btnUpdateScans.Content = "Start Scan";
                try
                {
                    Globals.MainModel.scanModel.senstivity = Globals.settings.Senstivity;
                }
                catch (Exception)
                {
                    Globals.MainModel.scanModel.senstivity = 60;
                }

                if (lightOn(true, true) == false)
                {
                    return;

                }
                ShowMsg();
                //Preview for first image
                if (!ReturnScan)
                {
                    Globals.MainModel.scanModel.frameX = 0;
                    Globals.MainModel.scanModel.frameY = 0;
                    Globals.MainModel.scanModel.frameweight = 660;
                    Globals.MainModel.scanModel.frameheight = 500;
                    Globals.MainModel.scanModel.cropEnabled = Globals.settings.startAutoCrop;
                }
                else
                {
                    PreSetCameraFilters();
                }
                Task.Delay(2000);
                btnUpdateScans.IsEnabled = true;
                btnUpdateScans.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF33CD00");
                Globals.MainModel.extScan1Enabled = true;
                Globals.MainModel.extScan1Extend = true;
                Globals.MainModel.extScan2Enabled = true;
                Globals.MainModel.extScan2Extend = true;
                SelectionRectangle.Visibility = System.Windows.Visibility.Visible;
                // buildCropRectangle shows the selection at the current frame and sets CropArea,
                // so a scan started without any crop edit still has a crop rectangle.
                buildCropRectangle(Globals.MainModel.scanModel.frameX, Globals.MainModel.scanModel.frameY, Globals.MainModel.scanModel.frameweight, Globals.MainModel.scanModel.frameheight);



            }
            else if (Globals.MainModel.scanModel.scanState == ScanState.waitingforstone)//start button clicked
            {
                // Auto-crop is frozen and the crop rebuilt first, so Globals.CropArea holds the
                // final rectangle before any frame is saved.
                Globals.MainModel.scanModel.cropEnabled = false;
                buildCropRectangle(Globals.MainModel.scanModel.frameX, Globals.MainModel.scanModel.frameY, Globals.MainModel.scanModel.frameweight, Globals.MainModel.scanModel.frameheight);
                //disable the enternal devices option.
                Globals.MainModel.extScanEnabled = false;
                Globals.MainModel.extScan2Extend = false;
                Globals.MainModel.extScan1Enabled = false;
                Globals.MainModel.extScan2Enabled = false;
                Globals.MainModel.extScan1Extend = false;
                Globals.MainModel.extScanExtend = false;
                Globals.MainModel.extMyScansEnabled = false;
                Globals.MainModel.extSettingsEnabled = false;
                Globals.MainModel.extSupportEnabled = false;

                btnSmaillSpinLeft.IsEnabled = false;
                btnSmaillSpinRight.IsEnabled = false;
                tbSpin.Foreground = FontDisableBrush;
                btn90dig.IsEnabled = false;
                btn180dig.IsEnabled = false;
                btn360dig.IsEnabled = false;
                btnBackToScanSettings.IsEnabled = false;
                int s32Sensitivity = Globals.MainModel.scanModel.senstivity;

                // The auto-crop sensitivity is written back to the user settings so the next
                // session starts with it.
                Globals.settings.Senstivity = s32Sensitivity;
                Utils.WriteUserSettings();

                NewScansDB.UpdateLastScan();
                secturityTimer.Stop();
                // A fresh ScanID gives this scan its own folder under data\camera1; any files
                // already in it are deleted below.
                Globals.scanRes.Last().ScanID = Guid.NewGuid();
                isCancellationNeeded = false;
                isCanecllationInProgress = false;
                isCanecllationScan = false;
                btnUpdateScans.Content = "Stop scan";
                btnUpdateScans.Background = Brushes.Red;
                Globals.MainModel.scanModel.scanState = ScanState.scanning;
                Globals.MainModel.scanModel.currentState = CyreRel.State.RunningScan;


                Globals.ScanProcessing = true;
                string scanFolder = GetImagePath(Globals.scanRes.Last().ScanID);
                foreach (string file in System.IO.Directory.GetFiles(scanFolder))
                {
                    System.IO.File.Delete(file);
                }

                // A new list replaces rawImages, so thumbnails from an earlier scan do not shift
                // the scanNo - 1 indexes that onFrameEvent checks.
                Globals.rawImages = null;
                GC.Collect();
                Globals.rawImages = new List<System.Drawing.Image>();


                // temp.ini is written only when missing, so it keeps the camera parameters from
                // the scan that first created it.
                string tempFilePath = Globals.local_path + @"\settings\temp.ini";
                if (!File.Exists(tempFilePath))
                {
                    SaveSettings(tempFilePath);
                }

                ShowMsg();

                scannerProgress.Dispatcher.Invoke(() => scannerProgress.Visibility = Visibility.Visible, System.Windows.Threading.DispatcherPriority.Background);
                btnProgressPercentLabel.Dispatcher.Invoke(() => btnProgressPercentLabel.Visibility = Visibility.Visible, System.Windows.Threading.DispatcherPriority.Background);

                GetFirstFrame(); //capture a test frame





            }

            else if (Globals.MainModel.scanModel.scanState == ScanState.scanning)
            {

                //Cancel scan

                Confirm stopScanningWarning = new Confirm(ConfirmMessageType.YesNoButtons);
                stopScanningWarning.Header = "Warning";
                stopScanningWarning.TopMessage = "You Are about to cancel scanning. " + Environment.NewLine + " Are you sure you would like to cancel?";
                stopScanningWarning.ShowDialog();
                // On Yes, the token source is cancelled and isCanecllationScan is set at once, so
                // onFrameEvent stops saving frames. isCancellationNeeded lets the next AD~ reply
                // start the motor's cancellation. The button stays disabled until
                // DataReceivedHandler re-enables it.
                if (stopScanningWarning.Value)
                {
                    Globals.MainModel.scanModel.cancellationTokenSource.Cancel();
                    isCanecllationScan = true;
                    Globals.ScanProcessing = false;

                    Globals.MainModel.scanModel.scanState = ScanState.tableloaded;
                    isCancellationNeeded = true;
                    isCanecllationInProgress = false;
                    ReturnScan = true;
                    canceled = true;
                    ShowMsg();
                    btnUpdateScans.IsEnabled = false;
                    btnUpdateScans.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF33CD00");

                    deviceStart = DateTime.Now.TimeOfDay;
                    secturityTimer.Start();

                }

            }

        }

        /// <summary>
        /// Saves the first image from frameCamera, the last frame shown, instead of waiting for a
        /// camera event. scanNo is incremented (to 1 after StartCapture or StopScan reset it). The
        /// frame is cropped to CropArea, thumbnailed into rawImages and written as 1.bmp;
        /// event-driven captures follow. frameCamera is null until a frame has been shown, and then
        /// the copy throws and is only logged.
        /// </summary>
        private void GetFirstFrame()
        {
            Arduino.scanNo++;
            string scanSequenceFolder = GetImagePath(Globals.scanRes.Last().ScanID);
            // The destination is CropArea's size at the origin, the same crop onFrameEvent uses
            // for later images.
            System.Drawing.Rectangle CropRectForSave = new System.Drawing.Rectangle(System.Drawing.Point.Empty, Globals.CropArea.Size);
            ImageProcessor imageProc = new ImageProcessor();
            try
            {
                using (Bitmap src = new Bitmap(frameCamera))
                {
                    using (Bitmap target = new Bitmap(CropRectForSave.Width, CropRectForSave.Height))
                    {
                        using (Graphics g = Graphics.FromImage(target))
                        {
                            g.DrawImage(src, CropRectForSave, //destRect,
                                 Globals.CropArea, //srcRect, 
                                GraphicsUnit.Pixel);
                        }

                        Globals.rawImages.Add((imageProc.ResizeBitmap(target, new Size(400, 300))));

                        target.Save(Path.Combine(scanSequenceFolder, Arduino.scanNo.ToString() + ".bmp"), ImageFormat.Bmp);

                    }
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/onFrameEvent", "ERROR", "Exception : " + ex.Message + " ,  stackTrace : " + ex.StackTrace + " ");
            }
            // frameCaptured runs even when saving failed, so the table turns and the count
            // advances.
            frameCaptured();

        }
        /// <summary>
        /// Fixed turns: the 90, 180 and 360 handlers send S2002, S4005 and S8010 with D0. The V
        /// field is the EndScanSpinVolt setting padded to three digits, so "8" becomes "008".
        /// </summary>
        private void Btn90dig_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{2002}D0V" + CyreRel.Properties.Settings.Default.EndScanSpinVolt.PadLeft(3, '0') + "~");

                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        private void Btn180dig_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{4005}D0V" + CyreRel.Properties.Settings.Default.EndScanSpinVolt.PadLeft(3, '0') + "~");

                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        private void Btn360dig_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{8010}D0V" + CyreRel.Properties.Settings.Default.EndScanSpinVolt.PadLeft(3, '0') + "~");
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        /// <summary>
        /// Serial receive handler installed by Go through Arduino.OpenSerial. Any received data
        /// marks the controller initialized and the motor present. Bytes are read one at a time
        /// with a 20 ms pause after each, so a reply still arriving joins the same string; a
        /// three-byte reply such as AD~ takes about 60 ms. AD~ drives the cancellation handshake
        /// and the UI reset after a cancel; AE~ reports a motor error.
        /// </summary>
        public async void DataReceivedHandler(Object sender, SerialDataReceivedEventArgs e)
        {
            Arduino.IsInitialized = true;
            Arduino.isMotorPresent = true;
            int recByte;
            String inputData = "";

            while (Arduino.serial1.IsOpen && Arduino.serial1.BytesToRead != 0)
            {
                recByte = Arduino.serial1.ReadByte();
                inputData += Convert.ToChar(recByte);

                Thread.Sleep(20);
            }


            Arduino.WriteDone();
            Utils.LogInfo("********formscan/DataReceivedHandler: input=" + inputData);

            // On AD~, a cancellation runs across two replies. The first, with isCancellationNeeded
            // set, starts Arduino.CancelScan and stores its result in isCanecllationScan. The
            // next, with isCanecllationInProgress set, deletes the scan folder, reloads bright.ini
            // through StopScan(true) and restarts the devices with Go.
            if (inputData == "AD~")
            {
                if (isCanecllationInProgress)
                {
                    try
                    {
                        //delete all file in folder recrusively
                        Utils.DeleteFilesAndFoldersRecursively(GetImagePath(Globals.scanRes.Last().ScanID));
                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("Scanning/Stop Scanning: *** EXCEPTION! *** failed to delete temporary directory | Exception details: " + ex);
                    }

                    Utils.LogInfo("formscan/DataReceivedHandler: scan canceled | the motor has now returned to its starting position");
                    StopScan(true);
                    isCancellationNeeded = false;
                    isCanecllationInProgress = false;
                    Go();
                }
                else if (isCancellationNeeded)
                {
                    isCancellationNeeded = false;
                    isCanecllationInProgress = true;
                    isCanecllationScan = await Arduino.CancelScan();

                }

                // Once every queued write is done and the scan was cancelled, the scan screen
                // returns to the ready state Go also sets. That means a Next button, hidden
                // progress, enabled turn buttons and the same menu flags.
                if (Arduino.WriteAllDone() && isCanecllationScan)
                {
                    Dispatcher.Invoke(() =>
                    {
                        btnUpdateScans.Content = "Next";
                        btnUpdateScans.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF33CD00");
                        btnUpdateScans.IsEnabled = true;

                        scannerProgress.Dispatcher.Invoke(() => scannerProgress.Visibility = Visibility.Hidden, System.Windows.Threading.DispatcherPriority.Background);
                        btnProgressPercentLabel.Visibility = Visibility.Hidden;
                        btnProgressPercentLabel.Text = "%0";
                        scannerProgress.Dispatcher.Invoke(() => scannerProgress.Value = 0, System.Windows.Threading.DispatcherPriority.Background);

                        btn90dig.IsEnabled = true;
                        btn180dig.IsEnabled = true;
                        btn360dig.IsEnabled = true;
                        btnSmaillSpinLeft.IsEnabled = true;
                        btnBackToScanSettings.IsEnabled = true;
                        btnSmaillSpinRight.IsEnabled = true;
                        tbSpin.Foreground = FontEnableBrush;
                    });

                    isCanecllationScan = false;

                    Globals.MainModel.scanModel.scanState = ScanState.tableloaded;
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
            else if (inputData == "AE~")
            {
                Utils.LogInfo("formscan/DataReceivedHandler: motor error: " + inputData);
                // After a motor error the selection panel and the open-camera button come back so
                // the user can start over.
                this.Dispatcher.Invoke(() => SelectingPanel.Visibility = Visibility.Visible);
                Globals.MainModel.scanModel.CameraMessage = "The motor reports an error";
                Globals.MainModel.scanModel.CameraMessageColor = Brushes.Red;
                this.Dispatcher.Invoke(() => btnOpenCamera.IsEnabled = true);
                return;
            }
        }

        /// <summary>
        /// Runs after each saved frame. It turns the table by degrees at the ScanSpinVolt setting
        /// (parsed with int.Parse, so it must be numeric) and updates the progress bar and percent
        /// label. It ends the scan once scanNo reaches snaps. ScanEnded runs before StopScan, so
        /// ToPreview is set before the view is swapped and Unloaded leaves the devices open.
        /// </summary>
        private void frameCaptured()
        {
            Arduino.RotateTable(degrees,
               int.Parse(CyreRel.Properties.Settings.Default.ScanSpinVolt),
               0);
            


            if (Arduino.scanNo >= 0)
            {
                try
                {
                    scannerProgress.Dispatcher.Invoke(() => scannerProgress.Value = Arduino.scanNo, System.Windows.Threading.DispatcherPriority.Background);
                    // Decimal division keeps the fraction: 18 of 72 shows 25%. Math.Round on
                    // decimal rounds halves to even, so 1 of 8 shows 12%.
                    btnProgressPercentLabel.Dispatcher.Invoke(() => btnProgressPercentLabel.Text = Math.Round(((decimal)Arduino.scanNo / (decimal)Arduino.snaps) * 100).ToString() + "%", System.Windows.Threading.DispatcherPriority.Background);
                }
                catch { }

            }

            if (Arduino.scanNo >= (Arduino.snaps))
            {
                Utils.LogInfo(String.Format("End Scan - scanNo - {0} Snaps - {1}", Arduino.scanNo, Arduino.snaps));
                Utils.LogInfo("End Scan - Jump to Preview");
                ScanEnded();
                StopScan();


            }
        }

        /// <summary>
        /// Speed presets all send S4005 with D0. This one takes its V field from EndScanSpinVolt,
        /// while the 6rpm and 8rpm handlers send fixed V012 and V014.
        /// </summary>
        private void Btn3rpm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{4005}D0V" + CyreRel.Properties.Settings.Default.EndScanSpinVolt.PadLeft(3, '0') + "~");
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        private void Btn6rpm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{4005}D0V012~");
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        private void Btn8rpm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{4005}D0V014~");
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        /// <summary>
        /// Big spin buttons send the same short S command as the small ones. The left one uses D1
        /// and V003, and the right one takes its V field from EndScanSpinVolt.
        /// </summary>
        private void BtnBigSpinLeft_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{30:0000.}D1V003~");
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateLeft_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        private void BtnBigSpinRight_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Arduino.serial1 != null && Arduino.serial1.IsOpen)
                {
                    Arduino.WriteSerial($"S{30:0000.}D0V" + CyreRel.Properties.Settings.Default.EndScanSpinVolt.PadLeft(3, '0') + "~");

                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/pictureBoxRotateRight_Click: *** EXCEPTION! *** table roration failed | Exception details: " + ex);
            }
        }

        /// <summary>
        /// Cleanup when the view leaves. The scan state goes off, and the devices are closed unless
        /// the view is being replaced by the preview (ToPreview). The timers stop, and the camera's
        /// image memory is freed before Exit. A failing Free is ignored so Exit still runs.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)//FormClosing - scanview closing form
        {
            Globals.MainModel.scanModel.scanState = ScanState.off;
            if (!ToPreview)
                CloseDevice();

            if (secturityTimer != null)
                secturityTimer.Stop();
            if (timer != null)
                timer.Dispose();
            if (Camera != null)
            {
                if (UEyeS32MemID != 0)
                {
                    try { Camera.Memory.Free(UEyeS32MemID); } catch { }
                }

                Camera.Exit();
                Camera = null;
            }

        }

        /// <summary>
        /// once the whole process is done and preview is about to start
        /// it is important to set everything to the way it has been and close openning devices
        /// </summary>
        private void ScanEnded()
        {
            // Setting scanState to off first makes onFrameEvent ignore any frames still arriving
            // after the last image.
            Globals.MainModel.scanModel.scanState = ScanState.off;
            Utils.LogInfo("End Scan - Open Preview");

            Globals.ScanProcessing = false;

            ToPreview = true;



        }

        /// <summary>
        /// Nudges the crop up one display pixel while frameY is above 0. Auto-crop is turned off so
        /// the next frame does not move it back.
        /// </summary>
        public void btCropMoveUp()
        {
            if (Globals.MainModel.scanModel.frameY > 0)
            {

                Globals.MainModel.scanModel.cropEnabled = false;
                Globals.MainModel.scanModel.frameY -= 1;

                FixCropLocation();
                buildCropRectangle(Globals.MainModel.scanModel.frameX, Globals.MainModel.scanModel.frameY, Globals.MainModel.scanModel.frameweight, Globals.MainModel.scanModel.frameheight);
            }
        }

        /// <summary>
        /// Nudges the crop down one pixel while the bottom edge (frameBL_y) is above 500, the
        /// display height used by buildCropRectangle.
        /// </summary>
        public void btCropMoveDown()
        {
            if (Globals.MainModel.scanModel.frameBL_y < 500)
            {

                Globals.MainModel.scanModel.cropEnabled = false;
                Globals.MainModel.scanModel.frameY += 1;

                FixCropLocation();
                buildCropRectangle(Globals.MainModel.scanModel.frameX, Globals.MainModel.scanModel.frameY, Globals.MainModel.scanModel.frameweight, Globals.MainModel.scanModel.frameheight);
            }
        }

        /// <summary>
        /// Returns to the selection panel. ReturnScan makes the next tableloaded click keep the
        /// crop and reapply the camera offsets.
        /// </summary>
        private void BtnBackToScanSettings_Click(object sender, RoutedEventArgs e)
        {
            Globals.MainModel.extScan1Enabled = false;
            Globals.MainModel.extScan1Extend = false;
            Globals.MainModel.extScan2Enabled = false;
            Globals.MainModel.extScan2Extend = false;
            panel3.Visibility = System.Windows.Visibility.Hidden;
            ReturnScan = true;
            SelectingPanel.Visibility = Visibility.Visible;
            btnUpdateScans.Content = "Next";
        }
        /// <summary>
        /// Grows the crop by one pixel of height and about 1.33 of width, only while frameX is
        /// above 0. The top moves up 1 and the left moves by half the width change, so 400x300
        /// becomes about 401.33x301 with frameX down about 0.67. The new size is stored in
        /// scanModel before FixCropLocation and buildCropRectangle run.
        /// </summary>
        public void btCropSizeUp()
        {
            if (Globals.MainModel.scanModel.frameX > 0)
            {

                Globals.MainModel.scanModel.cropEnabled = false;
                var deltaheight = 0.0;
                SelectionRectangle.Height = SelectionRectangle.Height + 1;
                deltaheight = SelectionRectangle.Width - SelectionRectangle.Height * 1.33333;
                if (deltaheight < 0)
                {
                    deltaheight = deltaheight * -1;
                }
                SelectionRectangle.Width = SelectionRectangle.Height * 1.33333;
                //adjust location
                Globals.MainModel.scanModel.frameY -= 1;
                Globals.MainModel.scanModel.frameX -= deltaheight / 2;
                Globals.MainModel.scanModel.frameheight = SelectionRectangle.Height;
                Globals.MainModel.scanModel.frameweight = SelectionRectangle.Width;
                FixCropLocation();
                buildCropRectangle(Globals.MainModel.scanModel.frameX, Globals.MainModel.scanModel.frameY, Globals.MainModel.scanModel.frameweight, Globals.MainModel.scanModel.frameheight);

            }
        }
        /// <summary>
        /// Shrinks by the same steps in reverse, only while the selection is taller than 150 and
        /// wider than 200. The origin moves down 1 and right by half the width change.
        /// </summary>
        public void btCropSizeDown()
        {
            if (SelectionRectangle.Height > 150 && SelectionRectangle.Width > 200)
            {

                Globals.MainModel.scanModel.cropEnabled = false;
                var deltaheight = 0.0;
                SelectionRectangle.Height = SelectionRectangle.Height - 1;
                deltaheight = SelectionRectangle.Width - SelectionRectangle.Height * 1.33333;
                if (deltaheight < 0)
                {
                    deltaheight = deltaheight * -1;
                }
                SelectionRectangle.Width = SelectionRectangle.Height * 1.33333;
                //adjust location
                Globals.MainModel.scanModel.frameY += 1;
                Globals.MainModel.scanModel.frameX += deltaheight / 2;
                Globals.MainModel.scanModel.frameheight = SelectionRectangle.Height;
                Globals.MainModel.scanModel.frameweight = SelectionRectangle.Width;
                FixCropLocation();
                buildCropRectangle(Globals.MainModel.scanModel.frameX, Globals.MainModel.scanModel.frameY, Globals.MainModel.scanModel.frameweight, Globals.MainModel.scanModel.frameheight);
            }
        }
        /// <summary>
        /// Opens the devices. StartCapture makes sure the camera runs, the scan screen is reset to
        /// its ready state with scanState tableloaded, and the serial link is opened with
        /// DataReceivedHandler unless one is already initialized. Arduino.loadingDevice is true for
        /// the whole call and cleared in finally on every path. hasErrors is reset at the start and
        /// set only by an exception here.
        /// </summary>
        public bool Go()
        {
            try
            {
                Arduino.loadingDevice = true;
                hasErrors = false;

                try
                {
                    if (!StartCapture())
                    {
                        return false;
                    }

                    this.Dispatcher.Invoke(() =>
                    {
                        btnUpdateScans.Content = "Next";
                        btnUpdateScans.IsEnabled = true;
                        scannerProgress.Dispatcher.Invoke(() => scannerProgress.Visibility = Visibility.Hidden, System.Windows.Threading.DispatcherPriority.Background);
                        btnProgressPercentLabel.Visibility = Visibility.Hidden;
                        btnProgressPercentLabel.Text = "%0";
                        scannerProgress.Dispatcher.Invoke(() => scannerProgress.Value = 0, System.Windows.Threading.DispatcherPriority.Background);

                        btn90dig.IsEnabled = true;
                        btn180dig.IsEnabled = true;
                        btn360dig.IsEnabled = true;
                        btnSmaillSpinLeft.IsEnabled = true;
                        btnBackToScanSettings.IsEnabled = true;
                        btnSmaillSpinRight.IsEnabled = true;
                        tbSpin.Foreground = FontEnableBrush;
                    });

                    // isCanecllationScan is cleared so the next scan's frames are saved again.
                    isCanecllationScan = false;

                    Globals.MainModel.scanModel.scanState = ScanState.tableloaded;
                    Globals.MainModel.extScanEnabled = false;
                    Globals.MainModel.extScan2Extend = false;
                    Globals.MainModel.extScan1Enabled = false;
                    Globals.MainModel.extScan2Enabled = false;
                    Globals.MainModel.extScan1Extend = false;
                    Globals.MainModel.extScanExtend = true;
                    Globals.MainModel.extMyScansEnabled = true;
                    Globals.MainModel.extSettingsEnabled = true;
                    Globals.MainModel.extSupportEnabled = true;
                    Globals.MainModel.scanModel.currentState = CyreRel.State.waitingforArduino;

                    if (!Arduino.IsInitialized || Arduino.serial1 == null)
                    {
                        Utils.LogInfo("formscan/Go: arduino not started, starting...");

                        // DataReceivedHandler becomes the serial receive callback; success is
                        // reported after a 100 ms pause.
                        if (Arduino.OpenSerial(DataReceivedHandler, false))
                        {
                            Thread.Sleep(100);
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        Utils.LogInfo("formscan/Go: arduino already started | IsInitialized=" + Arduino.IsInitialized);

                        if (Arduino.serial1 == null)
                        {
                            Utils.LogInfo("formscan/Go: COM port is null");
                            return false;
                        }
                        Utils.LogInfo("formscan/Go: COM port initialized");
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("formscan/Go: *** EXCEPTION! *** starting arduino failed | Exception details: " + ex);
                    hasErrors = true;

                    return false;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/Go: *** EXCEPTION! *** | Exception details: " + ex);
                return false;
            }
            finally
            {
                Arduino.loadingDevice = false;
            }


        }

        /// <summary>
        /// Switches the lights on, then loads the camera settings: bright.ini, or
        /// selectedLightSettings when selectedFile is true. On success it marks the device on,
        /// restarts deviceStart and starts the idle timer, which moves the security time-out
        /// forward. It returns false when the lights fail, the settings file is missing, or
        /// anything throws.
        /// </summary>
        private bool lightOn(bool selectedFile = false, bool collaborate = false)
        {
            try
            {
                if (Arduino.LightsOn())
                {
                    if (LoadCameraSettings(selectedFile))
                    {
                        isDeviceOn = true;
                        deviceStart = DateTime.Now.TimeOfDay;
                        if (secturityTimer != null)
                            secturityTimer.Start();
                        else
                        {
                            secturityTimer = new System.Windows.Forms.Timer();
                            secturityTimer.Start();
                        }
                        return true;
                    }


                    return false;
                }
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/lightOn: *** EXCEPTION! *** switching light on failed | Exception details: " + ex);
                return false;
            }

            return false;

        }

        /// <summary>
        /// Reloads the selected light settings file into the camera, since the bright.ini path is
        /// replaced on the next line, then waits 1.5 s. A missing file is only logged.
        /// </summary>
        public void ResetToIniFile()
        {
            string settingsFilePath = Globals.local_path + @"\settings\bright.ini";
            settingsFilePath = selectedLightSettings;
            Utils.LogInfo("formscan/LoadCameraSettings: SettingsFilePath=" + settingsFilePath);

            if (System.IO.File.Exists(settingsFilePath))
            {
                LoadSettings(settingsFilePath);
                Thread.Sleep(1500);
            }
            else
            {
                Utils.LogInfo("formscan/LoadCameraSettings: *** ERROR! *** settings folder/file not found");
                Utils.LogInfo("formscan/LoadCameraSettings: Unable to find camera INI file: " + settingsFilePath);
            }
        }

        /// <summary>
        /// Returns false only when the chosen file is missing. Otherwise it loads the file, sleeps
        /// 1.5 s on the calling thread and returns true, whatever LoadSettings reported.
        /// </summary>
        private bool LoadCameraSettings(bool selectedFile = false)
        {
            string settingsFilePath = Globals.local_path + @"\settings\bright.ini";

            if (selectedFile)
            {
                settingsFilePath = selectedLightSettings;
            }

            Utils.LogInfo("formscan/LoadCameraSettings: SettingsFilePath=" + settingsFilePath);

            if (File.Exists(settingsFilePath))
            {
                LoadSettings(settingsFilePath);
                Thread.Sleep(1500);
            }
            else
            {
                Utils.LogInfo("formscan/LoadCameraSettings: *** ERROR! *** settings folder/file not found");
                Utils.LogInfo("formscan/LoadCameraSettings: Unable to find camera INI file: " + settingsFilePath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prepares a scan run: degrees per frame from the snap count (360 / 72 = 5), scanNo back
        /// to 0, and a camera created only if there is none. The division is in double, so a snap
        /// count of 0 gives an infinite angle instead of an exception.
        /// </summary>
        private bool StartCapture()
        {
            degrees = 360d / Arduino.snaps;
            angleModifier = 2.2222222222222;  //Snaps 72 - 26.4 MS
            Arduino.scanNo = 0;

            try
            {
                if (Camera == null)
                {

                    return InitCamera(0);
                }

                return true;
            }
            catch (Exception ex)
            {
                Utils.LogInfo("formscan/StartCapture: *** EXCEPTION! *** camera init failed | Exception details: " + ex);
                isGoodCameraPresent = false;
                return false;
            }
        }

        /// <summary>
        /// try to load settings and wait for initiation
        /// </summary>
        private bool InitCamera(int Retry = 0)
        {
            // Re-creates the camera from scratch. An existing one has its memory freed (errors
            // ignored) and is exited first. Then come Init(0), bright.ini if present, image memory
            // allocation and live capture; any non-SUCCESS status returns false. EventFrame is
            // subscribed last, so onFrameEvent only runs once capture has started.
            if (Camera != null)
            {
                Utils.LogInfo("MyScan/InitCamera: Reseting Camera");
                try
                {
                    Camera.Memory.Free(UEyeS32MemID);
                }
                catch
                {
                }

                Camera.Exit();
                Camera = null;
                Utils.LogInfo("MyScan/InitCamera: Camera is null now");
            }

            Camera = new uEye.Camera();


            Utils.LogInfo("MyScan/InitCamera: Settings Up Camera");

            uEye.Defines.Status rc;

            rc = Camera.Init(0);

            Utils.LogInfo("MyScan/InitCamera: camera init status " + rc.ToString() + " - " + Enum.GetName(typeof(uEye.Defines.Status), rc));
            if (rc != uEye.Defines.Status.SUCCESS)
            {
                Utils.LogInfo("MyScan/InitCamera: *** ERROR! ***  camera init failed - " + Enum.GetName(typeof(uEye.Defines.Status), rc));
                return false;
            }

            string settingsFilePath = Globals.local_path + @"\settings\bright.ini";

            if (File.Exists(settingsFilePath))
            {
                // Camera is already set here, so LoadSettings loads into this new camera instead
                // of calling InitCamera again.
                LoadSettings(settingsFilePath);
            }


            // allocate image memory
            rc = Camera.Memory.Allocate(out UEyeS32MemID, true);

            if (rc != uEye.Defines.Status.SUCCESS)
            {
                Utils.LogInfo("MyScan/InitCamera: allocate memory failed - " + Enum.GetName(typeof(uEye.Defines.Status), rc));
                MessageBox.Show("Allocate Memory failed");
                return false;
            }

            rc = Camera.Acquisition.Capture();

            if (rc != uEye.Defines.Status.SUCCESS)
            {
                Utils.LogInfo("formMyScanscan/InitCamera: start live video failed - " + Enum.GetName(typeof(uEye.Defines.Status), rc));
                MessageBox.Show("Start Live Video failed");
                return false;
            }

            isGoodCameraPresent = true;

            Camera.EventFrame += onFrameEvent;
            return true;
        }


        /// <summary>
        /// Estimates the stone's bounds from a 670x500 downscale of the frame, treating pixels
        /// close to the frame's top-left pixel as background. It scans rows from the top for the
        /// first non-background pixel (cropHeight). It scans columns inward from both sides for the
        /// larger distance to centre column 335 (cropSide). It then fits a centred 4:3 box that
        /// reaches the bottom edge.
        /// </summary>
        private void TryToCalculateAutoCrop(System.Drawing.Bitmap frame)
        {
            //test1 - first pixels(0,0)
            System.Drawing.Color pxChecker = frame.GetPixel(0, 0);


            //need to have aroung 5% diff of color, including color of this 50X50 + noice
            int tempCheckA = 0, checkRStart = 0, checkGStart = 0, checkBStart = 0;
            // A pixel counts as background when the absolute CompareTo result of each channel
            // against the reference is within scanModel.senstivity and alpha is equal. The lower
            // bounds and tempCheckA are 0, so the lower-bound tests always pass.
            int checkRend = Globals.MainModel.scanModel.senstivity, checkGend = Globals.MainModel.scanModel.senstivity, checkBend = Globals.MainModel.scanModel.senstivity;
            // outer color - taking userSetting range of sesetivity to find outer line of the stone position
            int cropHeight = 0;
            int cropWidth = 0;
            int cropSide = 0;


            Bitmap Image = null;
            // The scan runs on a 670x500 copy, so the results are already in the display-sized
            // coordinates used by frameX and frameY.
            Image = new System.Drawing.Bitmap(frame, new System.Drawing.Size(670, 500));


            // top crop
            for (int i = 0; i < Image.Height; i++)
            {
                for (int j = 0; j < Image.Width; j++)
                {
                    System.Drawing.Color px = Image.GetPixel(j, i);
                    if ((pxChecker.A.CompareTo(px.A) == tempCheckA)
                        && (Math.Abs(pxChecker.R.CompareTo(px.R)) <= checkRend) && (Math.Abs(pxChecker.R.CompareTo(px.R)) >= checkRStart)
                        && (Math.Abs(pxChecker.G.CompareTo(px.G)) <= checkGend) && (Math.Abs(pxChecker.G.CompareTo(px.G)) >= checkGStart)
                        && (Math.Abs(pxChecker.B.CompareTo(px.B)) <= checkBend) && (Math.Abs(pxChecker.B.CompareTo(px.B)) >= checkBStart))
                    {
                        //do nothing this pixel is still in the stone= black background range colors
                    }
                    else
                    {
                        // A hit in row 0 leaves cropHeight at 0, which the check below reads as
                        // not found, so the scan continues with row 1.
                        cropHeight = i;
                        break;
                    }
                }
                if (cropHeight != 0)
                    break;
            }

            // left 
            for (int i = 0; i < Image.Width / 2; i++)
            {
                for (int j = 0; j < Image.Height; j++)
                {
                    System.Drawing.Color px = Image.GetPixel(i, j);
                    if ((pxChecker.A.CompareTo(px.A) == tempCheckA)
                        && (Math.Abs(pxChecker.R.CompareTo(px.R)) <= Globals.MainModel.scanModel.senstivity) && (Math.Abs(pxChecker.R.CompareTo(px.R)) >= checkRStart)
                        && (Math.Abs(pxChecker.G.CompareTo(px.G)) <= Globals.MainModel.scanModel.senstivity) && (Math.Abs(pxChecker.G.CompareTo(px.G)) >= checkGStart)
                        && (Math.Abs(pxChecker.B.CompareTo(px.B)) <= checkBend) && (Math.Abs(pxChecker.B.CompareTo(px.B)) >= checkBStart))
                    {
                        //do nothing this pixel is still in the stone= black background range colors
                    }
                    else
                    {
                        // Distance from the first non-background column to the centre; column 235
                        // gives 335 - 235 = 100.
                        cropWidth = Image.Width / 2 - i;
                        break;
                    }
                }
                if (cropWidth != 0)
                    break;
            }

            //right 
            for (int i = Image.Width - 1; i >= Image.Width / 2; i--)
            {
                for (int j = 0; j < Image.Height; j++)
                {
                    System.Drawing.Color px = Image.GetPixel(i, j);
                    if ((pxChecker.A.CompareTo(px.A) == tempCheckA)
                        && (Math.Abs(pxChecker.R.CompareTo(px.R)) <= Globals.MainModel.scanModel.senstivity) && (Math.Abs(pxChecker.R.CompareTo(px.R)) >= checkRStart)
                        && (Math.Abs(pxChecker.G.CompareTo(px.G)) <= Globals.MainModel.scanModel.senstivity) && (Math.Abs(pxChecker.G.CompareTo(px.G)) >= checkGStart)
                        && (Math.Abs(pxChecker.B.CompareTo(px.B)) <= checkBend) && (Math.Abs(pxChecker.B.CompareTo(px.B)) >= checkBStart))
                    {
                        //do nothing this pixel is still in the stone= black background range colors
                    }
                    else
                    {
                        // Distance from the centre to the first non-background column found from
                        // the right; column 455 gives 455 - 335 = 120.
                        cropSide = i - Image.Width / 2;
                        break;
                    }
                }
                if (cropSide != 0)
                    break;
            }
            // The wider side wins so the box is symmetric about the centre and covers both; 100
            // and 120 give 120.
            cropSide = cropWidth > cropSide ? cropWidth : cropSide;
            Console.WriteLine("cropSide: " + cropSide + " cropHeight: " + cropHeight);
            cropHeight = cropHeight - Globals.settings.cropMarginNumber; // letting a little bit more room for crop

            //fix margins to the sides
            double cropByHeight = Image.Height - cropHeight; // the space to crop
            double cropByWidth = cropSide * 2; // the space to crop
            // Fits a box whose height is 0.75 of its width around both measures. With cropHeight
            // 190, the height is 500 - 190 = 310 and the width 2 x 120 = 240. Since 240 x .75 =
            // 180 is under 310, the width becomes 310 / .75 = 413.33. When the width dominates
            // instead, the height grows and cropHeight moves up.
            if (cropByWidth * .75 > cropByHeight)
            {
                cropByHeight = cropByWidth * .75;
                cropHeight = (int)Math.Ceiling(Image.Height - cropByHeight);
            }
            else if (cropByWidth * .75 < cropByHeight)
            {
                cropByWidth = cropByHeight / .75;
            }
            // Centres the box on column 335: 335 - 206.67 rounds up to frameX 129, with frameY
            // 190, height 310 and width ceil(310 x 1.33333) = 414.
            Globals.MainModel.scanModel.frameX = (int)Math.Ceiling(Image.Width / 2 - (cropByWidth / 2));
            Globals.MainModel.scanModel.frameY = cropHeight;
            Globals.MainModel.scanModel.frameheight = (int)Math.Ceiling(cropByHeight);
            Globals.MainModel.scanModel.frameweight = (int)Math.Ceiling(cropByHeight * 1.33333);

            // A box over 650 wide or 500 high falls back to the whole 650x500 view at the origin.
            // A box under 200x150 in both becomes 200x150 at x 225, y 350, centred on 325 and
            // touching the bottom.
            if (Globals.MainModel.scanModel.frameweight > 650 || Globals.MainModel.scanModel.frameheight > 500)
            {
                Globals.MainModel.scanModel.frameX = 0;
                Globals.MainModel.scanModel.frameY = 0;
                Globals.MainModel.scanModel.frameweight = 650;
                Globals.MainModel.scanModel.frameheight = 500;
            }
            if (Globals.MainModel.scanModel.frameweight < 200 && Globals.MainModel.scanModel.frameheight < 150)
            {
                Globals.MainModel.scanModel.frameweight = 200;
                Globals.MainModel.scanModel.frameheight = 150;
                Globals.MainModel.scanModel.frameX = (325 - Globals.MainModel.scanModel.frameweight / 2);
                Globals.MainModel.scanModel.frameY = (500 - Globals.MainModel.scanModel.frameheight);
            }

            Image.Dispose();


            try
            {
                // The rectangle is rebuilt and shown on the UI thread, and only if cropEnabled is
                // still true when the invoke runs.
                this.Dispatcher.Invoke(() =>
                 {
                     try
                     {
                         if (Globals.MainModel.scanModel.cropEnabled)
                         {
                             Console.WriteLine("Set Auto Crop and the status of AutoCropToggle is: " + Globals.MainModel.scanModel.cropEnabled);
                             Utils.LogInfo("Set Auto Crop and the status of AutoCropToggle is: " + Globals.MainModel.scanModel.cropEnabled + " and AutoCrop is:" + Globals.MainModel.scanModel.cropEnabled);
                             buildCropRectangle(Globals.MainModel.scanModel.frameX, Globals.MainModel.scanModel.frameY, Globals.MainModel.scanModel.frameweight, Globals.MainModel.scanModel.frameheight);
                             SelectionRectangle.Visibility = System.Windows.Visibility.Visible;
                         }
                     }
                     catch (Exception ex)
                     {
                         Utils.LogInfo("###formscan/TryToCalculateAutoCrop/Invoke/AutoCropChecked ERROR:" + ex.ToString() + "###");
                     }

                 });
            }
            catch (Exception ex)
            {
                Utils.LogInfo("###formscan/TryToCalculateAutoCrop ERROR:" + ex.ToString() + "###");
            }
        }

        /// <summary>
        /// Converts a display-space crop (660x500 view) to sensor pixels (2560x1920) for
        /// Globals.CropArea. It then applies the same display values to the selection's transform
        /// and size and to scanModel. For example, (100, 50, 400, 300) gives CropArea (388, 192,
        /// 1552, 1152).
        /// </summary>
        public void buildCropRectangle(double x, double y, double width, double height)
        {
            double displayHeight = 500;
            double displayWidth = 660;

            double sensorHeight = 1920; //Actual size - height in pixels
            double sensorWidth = 2560; //Actual size - width in pixels

            var pointX = x;
            var pointY = y;

            var x_End = Math.Round(pointX * (sensorWidth / displayWidth));
            var y_End = Math.Round(pointY * (sensorHeight / displayHeight));

            Globals.CropArea = new System.Drawing.Rectangle(
                (int)x_End,
                (int)y_End,
                (int)Math.Round(width * (sensorWidth / displayWidth)), //width
                (int)Math.Round(height * (sensorHeight / displayHeight))); //height

            // The display values go back into scanModel, so callers that pass the model's own
            // fields simply re-apply them.
            Globals.MainModel.scanModel.frameX = transPoint.X = x;
            Globals.MainModel.scanModel.frameY = transPoint.Y = y;
            SelectionRectangle.RenderTransform = transPoint;
            SelectionRectangle.Width = Globals.MainModel.scanModel.frameweight = width;
            SelectionRectangle.Height = Globals.MainModel.scanModel.frameheight = height;

        }

        /// <summary>
        /// Idle guard, ticking every second. Once Arduino.isDeviceOn has been true for
        /// SecurityActiveTime_min minutes since deviceStart, it closes the devices, loads the scan
        /// list if empty, sets the menu flags and switches to MainScansTable. It checks
        /// Arduino.isDeviceOn, not this class's isDeviceOn field. The timer also stops when the
        /// device is already off.
        /// </summary>
        private void secturityTimer_Tick(object sender, EventArgs e)
        {
            if (Arduino.isDeviceOn)
            {
                // The limit is parsed from resources on every tick; a value of 20 closes the
                // devices 20 minutes after deviceStart.
                if ((DateTime.Now.TimeOfDay - deviceStart) >= TimeSpan.FromMinutes(int.Parse(CyreRel.Properties.Resources.SecurityActiveTime_min)))
                {
                    CloseDevice();
                    secturityTimer.Stop();
                    // LoadData runs only when OldScans is empty, so a list already loaded is not
                    // read again.
                    if (NewScansDB.OldScans.Count == 0)
                        NewScansDB.LoadData();
                    Globals.MainModel.extScanEnabled = true;
                    Globals.MainModel.extScanExtend = false;
                    Globals.MainModel.extMyScansEnabled = false;
                    Globals.MainModel.extInMyScansEnabled = true;
                    Globals.MainModel.extMyScansExtend = true;
                    Globals.MainModel.extSettingsEnabled = true;
                    Globals.MainModel.extSupportEnabled = true;
                    Globals.MainModel.extMyScansExtend = true;
                    Globals.MainModel.scanModel.scanState = ScanState.off;
                    Globals.MainModel.scanModel.currentState = CyreRel.State.waitingforArduino;
                    Dispatcher.Invoke(() =>
                    {
                        Globals.MainModel.CenterApp = new MainScansTable(null, true);
                    });

                    secturityTimer.Stop();
                }
            }
            else
                secturityTimer.Stop();
        }
    }
}
