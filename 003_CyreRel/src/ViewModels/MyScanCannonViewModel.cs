/*
 * Holds the state that WPF bindings show on a camera scan screen. This covers camera status text
 * and its colour, scan and app state, a camera-angle choice, zoom and picture-style values, colour
 * sliders, five LEDs plus a cross indicator, and a crop frame with aspect-ratio options. Most
 * setters store into a private field and raise PropertyChanged, often for several names, so
 * derived read-only values refresh with them: the frame corners, the ratio labels and the angle
 * flags. Some setters clamp their input or notify only on a real change. getCropRatio turns the
 * crop flags into a number, and the constructor seeds auto-crop and sensitivity from
 * Globals.settings.
 */
using System.ComponentModel;
using System.Linq;
using CyreRel.ViewModels;
using EOSDigital.SDK;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Windows.Media;

namespace CyreRel.ViewModels
{
    public class MyScanCannonViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every call in this class passes the property name as an explicit string, so the
        /// CallerMemberName default is not relied on. The null-conditional call skips raising when
        /// nothing is subscribed.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A token source exists from construction, and the setter lets a new one replace it.
        /// </summary>
        public CancellationTokenSource cancellationTokenSource { get; set; } = new CancellationTokenSource();

        TranslateTransform _transPoint;
        public TranslateTransform transPoint
        {
            get
            {
                return _transPoint;
            }
            set
            {
                _transPoint = value;
                NotifyPropertyChanged("transPoint");
            }
        }

        private bool _isShortVideo;
        public bool IsShortVideo
        {
            get
            {
                return _isShortVideo;
            }
            set
            {
                _isShortVideo = value;
                NotifyPropertyChanged("IsShortVideo");
            }
        }

        double _mouseX = 6;
        double _mouseY = 0;
        double _frameX = 0;
        double _frameY = 0;
        double _leftGAP = 0;
        double _rightGAP = 0;
        double _frameweight = 0;
        double _frameheight = 0;
        bool _cropEnabled = false;
        bool _isCrop43 = false;
        bool _isCrop169 = false;
        bool _isCropInverted = false;
        bool _HighDef = false;
        int _senstivity = 60;
        /// <summary>
        /// These two are public fields rather than properties, so assigning them raises no change
        /// notification.
        /// </summary>
        public System.Drawing.Size PreviewViewDimentions;
        public ScanSettingsModel scanSetting;
        /// <summary>
        /// Starts null and changes only when the CameraMessageColor setter runs.
        /// </summary>
        Brush _CameraMessageColor;
        bool _isCameraPresent;

        ScanState _scanState;
        public ScanState scanState
        {
            get
            {
                return _scanState;
            }
            set
            {
                _scanState = value;
                NotifyPropertyChanged("scanState");
            }
        }

        /// <summary>
        /// The backing field is public, so writing it directly skips the currentState notification.
        /// </summary>
        public State _currentState;
        public State currentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                _currentState = value;
                NotifyPropertyChanged("currentState");
            }
        }

        public bool IsCameraPresent
        {
            get
            {
                return _isCameraPresent;
            }
            set
            {
                // Notifies only on a real change, so assigning the same presence state again does
                // not refresh bindings.
                if (value != _isCameraPresent)
                {
                    _isCameraPresent = value;
                    NotifyPropertyChanged("IsCameraPresent");
                }
            }
        }
        string _CameraMessage = "Checking Camera Drivers...";
        public string CameraMessage
        {
            get
            {
                return _CameraMessage;
            }
            set
            {
                _CameraMessage = value;
                // Raising Credit and CameraMessageColor here makes those bindings re-read their
                // current values. It does not recompute the stored brush, which changes only when
                // the CameraMessageColor setter runs.
                NotifyPropertyChanged("CameraMessage");
                NotifyPropertyChanged("Credit");
                NotifyPropertyChanged("CameraMessageColor");
            }
        }
        /// <summary>
        /// Holds one of the four fixed values that the CameraAngle0/15/30/45 flags test for (1,
        /// 116, 233, 500). Any other number leaves all four flags false.
        /// </summary>
        private int _CameraAngle = 1;
        public int CameraAngle
        {
            get
            {
                return _CameraAngle;
            }
            set
            {
                _CameraAngle = value;
                // Every assignment is echoed to the console and re-raised for all four flag
                // properties, so the flags re-read the new angle.
                Console.WriteLine("angle value is:" + value.ToString());
                NotifyPropertyChanged("CameraAngle");
                NotifyPropertyChanged("CameraAngle0");
                NotifyPropertyChanged("CameraAngle15");
                NotifyPropertyChanged("CameraAngle30");
                NotifyPropertyChanged("CameraAngle45");
            }
        }

        /// <summary>
        /// Each flag is true only when CameraAngle equals its fixed value, so at most one is true
        /// at a time. Setting a flag to true writes that value to CameraAngle. Setting it to false
        /// changes nothing but still refreshes all four flags, so bindings read back the real
        /// state.
        /// </summary>
        public bool CameraAngle0
        {
            get
            {
                return CameraAngle == 1;
            }
            set
            {
                if (value) CameraAngle = 1;
                NotifyPropertyChanged("CameraAngle0");
                NotifyPropertyChanged("CameraAngle15");
                NotifyPropertyChanged("CameraAngle30");
                NotifyPropertyChanged("CameraAngle45");
            }
        }

        public bool CameraAngle15
        {
            get
            {
                return CameraAngle == 116;
            }
            set
            {
                if (value) CameraAngle = 116;
                NotifyPropertyChanged("CameraAngle0");
                NotifyPropertyChanged("CameraAngle15");
                NotifyPropertyChanged("CameraAngle30");
                NotifyPropertyChanged("CameraAngle45");
            }
        }

        public bool CameraAngle30
        {
            get
            {
                return CameraAngle == 233;
            }
            set
            {
                if (value) CameraAngle = 233;
                NotifyPropertyChanged("CameraAngle0");
                NotifyPropertyChanged("CameraAngle15");
                NotifyPropertyChanged("CameraAngle30");
                NotifyPropertyChanged("CameraAngle45");
            }
        }

        public bool CameraAngle45
        {
            get
            {
                return CameraAngle == 500;
            }
            set
            {
                if (value) CameraAngle = 500;
                NotifyPropertyChanged("CameraAngle0");
                NotifyPropertyChanged("CameraAngle15");
                NotifyPropertyChanged("CameraAngle30");
                NotifyPropertyChanged("CameraAngle45");
            }
        }

        public System.Windows.Media.Brush CameraMessageColor
        {
            get
            {
                return _CameraMessageColor;
            }
            // The assigned value is not stored. The brush is black while Credit is true and red
            // otherwise, so any assignment, even null, refreshes it from Credit.
            set
            {
                if (Credit) { _CameraMessageColor = System.Windows.Media.Brushes.Black; }
                else { _CameraMessageColor = System.Windows.Media.Brushes.Red; }
                NotifyPropertyChanged("CameraMessageColor");
            }
        }

        System.Windows.Media.Imaging.BitmapSource _CamImage;
        /// <summary>
        /// The brush instance exists from construction, so the property is non-null until something
        /// assigns null.
        /// </summary>
        System.Windows.Media.ImageBrush _bgbrush = new System.Windows.Media.ImageBrush();
        public System.Windows.Media.ImageBrush bgbrush
        {
            get
            {
                return _bgbrush;
            }
            set
            {
                _bgbrush = value;
                NotifyPropertyChanged("bgbrush");
            }
        }

        int _ColorBalance = 5500;
        public int ColorBalance
        {
            get
            {
                return _ColorBalance;
            }
            set
            {
                _ColorBalance = value;
                NotifyPropertyChanged("ColorBalance");
            }
        }
        int _zoomValue = 0;
        public int ZoomValue
        {
            get { return _zoomValue; }
            set
            {
                // Clamped into 1..Globals.MAX_CAMERA_ZOOM_VALUE before the comparison, so 0 or
                // negative input becomes 1. Only a real change after clamping raises ZoomValue.
                // The field starts at 0, below that range, until the first assignment.
                value = Math.Min(Globals.MAX_CAMERA_ZOOM_VALUE, Math.Max(1, value));
                if (value != _zoomValue)
                {
                    _zoomValue = value;
                    NotifyPropertyChanged("ZoomValue");
                }
            }
        }
        int _PictureStyle = 0;
        public int PictureStyle
        {
            get { return _PictureStyle; }
            set
            {
                if (value != _PictureStyle)
                {
                    _PictureStyle = value;
                    NotifyPropertyChanged("PictureStyle");
                }
            }
        }

        PictureStyleDesc _PictureStyleDesc;
        public PictureStyleDesc PictureStyleDesc
        {
            get { return _PictureStyleDesc; }
            set
            {
                // A different description is stored first, then each of its four values is pushed
                // through its own setter. Those setters clamp (a ColorTone of 6 becomes 4) and
                // write the clamped number back into the stored description, so the description
                // and the separate fields agree afterwards. PictureStyleDesc is raised even when
                // the value is unchanged.
                if (value != _PictureStyleDesc)
                {
                    _PictureStyleDesc = value;
                    PictureStyleColorTone = value.ColorTone;
                    PictureStyleContrast = value.Contrast;
                    PictureStyleSaturation = value.Saturation;
                    PictureStyleSharpness = value.Sharpness;
                }
                NotifyPropertyChanged("PictureStyleDesc");
            }
        }

        int _PictureStyleColorTone = 0;
        public int PictureStyleColorTone
        {
            get { return _PictureStyleColorTone; }
            set
            {
                // Clamped to -4..4. The update runs when either the stored description's ColorTone
                // or the separate field differs from the clamped value. Example: right after a
                // description with ColorTone 2 is stored while the field still holds 0, the first
                // test is false and the second is true, so the field catches up. Both are then set
                // in one chained assignment.
                value = Math.Min(4, Math.Max(-4, value));
                if (value != _PictureStyleDesc.ColorTone
                  || value != _PictureStyleColorTone)
                {
                    _PictureStyleColorTone = _PictureStyleDesc.ColorTone = value;
                    NotifyPropertyChanged("PictureStyleDesc");
                    NotifyPropertyChanged("PictureStyleColorTone");
                }
            }
        }

        int _PictureStyleContrast = 0;
        public int PictureStyleContrast
        {
            get { return _PictureStyleContrast; }
            set
            {
                // Same clamp and dual check as PictureStyleColorTone. It also raises
                // PictureStyleContrastDiplayValue because that value is derived from this one.
                value = Math.Min(4, Math.Max(-4, value));
                if (value != _PictureStyleDesc.Contrast
                  || value != _PictureStyleContrast)
                {
                    _PictureStyleContrast = _PictureStyleDesc.Contrast = value;
                    NotifyPropertyChanged("PictureStyleDesc");
                    NotifyPropertyChanged("PictureStyleContrast");
                    NotifyPropertyChanged("PictureStyleContrastDiplayValue");

                }
            }
        }

        /// <summary>
        /// A display scale shifted two below the stored contrast, so stored -4..4 reads as -6..2.
        /// The setter clamps to -6..2 and adds 2: entering -6 stores -4 and entering 2 stores 4.
        /// The inner PictureStyleContrast setter already raises this name, so a change notifies it
        /// twice.
        /// </summary>
        public int PictureStyleContrastDiplayValue
        {
            get { return PictureStyleContrast - 2; }
            set
            {
                value = Math.Min(2, Math.Max(-6, value));
                if (value + 2 != PictureStyleContrast)
                {
                    PictureStyleContrast = value + 2;
                    NotifyPropertyChanged("PictureStyleContrastDiplayValue");
                }
            }
        }

        int _PictureStyleSaturation = 0;
        public int PictureStyleSaturation
        {
            get { return _PictureStyleSaturation; }
            set
            {
                // Same -4..4 clamp and dual check as PictureStyleColorTone.
                value = Math.Min(4, Math.Max(-4, value));
                if (value != _PictureStyleDesc.Saturation
                  || value != _PictureStyleSaturation)
                {
                    _PictureStyleSaturation = _PictureStyleDesc.Saturation = value;
                    NotifyPropertyChanged("PictureStyleDesc");
                    NotifyPropertyChanged("PictureStyleSaturation");
                }
            }
        }

        string _hitType;
        public string hitType
        {
            get
            {
                return _hitType;
            }
            set
            {
                _hitType = value;
                NotifyPropertyChanged("hitType");
            }
        }

        int _PictureStyleSharpness = 0;
        public int PictureStyleSharpness
        {
            get { return _PictureStyleSharpness; }
            set
            {
                // Sharpness uses its own range of 0..7 instead of -4..4. The comparisons work
                // the same way as for ColorTone.
                value = Math.Min(7, Math.Max(0, value));
                if (value != _PictureStyleDesc.Sharpness
                  || value != _PictureStyleSharpness)
                {
                    _PictureStyleSharpness = _PictureStyleDesc.Sharpness = value;
                    NotifyPropertyChanged("PictureStyleDesc");
                    NotifyPropertyChanged("PictureStyleSharpness");
                }
            }
        }

        /// <summary>
        /// Brightness and Brightness2 are kept as strings, with no parsing or range check here.
        /// </summary>
        string _Brightness = "";
        public string Brightness
        {
            get
            {
                return _Brightness;
            }
            set
            {
                _Brightness = value;
                NotifyPropertyChanged("Brightness");
            }
        }
        string _Brightness2 = "";
        public string Brightness2
        {
            get
            {
                return _Brightness2;
            }
            set
            {
                _Brightness2 = value;
                NotifyPropertyChanged("Brightness2");
            }
        }
        int _Saturation = 0;
        public int Saturation
        {
            get
            {
                return _Saturation;
            }
            set
            {
                _Saturation = value;
                NotifyPropertyChanged("Saturation");
            }
        }
        int _Red = 0;
        public int Red
        {
            get
            {
                return _Red;
            }
            set
            {
                _Red = value;
                NotifyPropertyChanged("Red");
            }
        }
        int _Green = 0;
        public int Green
        {
            get
            {
                return _Green;
            }
            set
            {
                _Green = value;
                NotifyPropertyChanged("Green");
            }
        }
        int _Blue = 0;
        public int Blue
        {
            get
            {
                return _Blue;
            }
            set
            {
                _Blue = value;
                NotifyPropertyChanged("Blue");
            }
        }
        bool _led1 = false;
        public bool led1
        {
            get
            {
                return _led1;
            }
            set
            {
                // Each LED setter, like this one, raises its name only when the value actually
                // changes.
                if (_led1 != value)
                {
                    _led1 = value;
                    NotifyPropertyChanged("led1");
                }
            }
        }
        bool _led2 = false;
        public bool led2
        {
            get
            {
                return _led2;
            }
            set
            {
                if (_led2 != value)
                {
                    _led2 = value;
                    NotifyPropertyChanged("led2");
                }
            }
        }
        bool _led3 = false;
        public bool led3
        {
            get
            {
                return _led3;
            }
            set
            {
                if (_led3 != value)
                {
                    _led3 = value;
                    NotifyPropertyChanged("led3");
                }
            }
        }
        bool _led4 = false;
        public bool led4
        {
            get
            {
                return _led4;
            }
            set
            {
                if (_led4 != value)
                {
                    _led4 = value;
                    NotifyPropertyChanged("led4");
                }
            }
        }
        bool _led5 = false;
        public bool led5
        {
            get
            {
                return _led5;
            }
            set
            {
                if (_led5 != value)
                {
                    _led5 = value;
                    NotifyPropertyChanged("led5");
                }
            }
        }
        bool _ledCross = false;
        public bool ledCross
        {
            get
            {
                return _ledCross;
            }
            set
            {
                if (_ledCross != value)
                {
                    _ledCross = value;
                    NotifyPropertyChanged("ledCross");
                }
            }
        }

        public bool HighDef
        {
            get
            {
                return _HighDef;
            }
            set
            {
                _HighDef = value;
                NotifyPropertyChanged("HighDef");
            }
        }

        int _CameraTilt = 3;
        public int CameraTilt
        {
            get
            {
                return _CameraTilt;
            }
            set
            {
                _CameraTilt = value;
                NotifyPropertyChanged("CameraTilt");
            }
        }

        int _CameraZoom = 0;
        public int CameraZoom
        {
            get
            {
                return _CameraZoom;
            }
            set
            {
                _CameraZoom = value;
                NotifyPropertyChanged("CameraZoom");
            }
        }

        public double mouseX
        {
            get
            {
                return _mouseX;
            }
            set
            {
                _mouseX = value;
                NotifyPropertyChanged("mouseX");
            }
        }
        public double mouseY
        {
            get
            {
                return _mouseY;
            }
            set
            {
                _mouseY = value;
                NotifyPropertyChanged("mouseY");
            }
        }
        public double frameX
        {
            get
            {
                return _frameX;
            }
            // Moving the left edge also raises the three corner x values that read _frameX. The
            // top-left corner is frameX/frameY itself.
            set
            {
                _frameX = value;
                NotifyPropertyChanged("frameX");
                NotifyPropertyChanged("frameTopRight_x");
                NotifyPropertyChanged("frameBottomRight_x");
                NotifyPropertyChanged("frameBottomLeft_x");
            }
        }
        public double frameY
        {
            get
            {
                return _frameY;
            }
            set
            {
                // Moving the top edge raises the three corner y values that depend on it.
                _frameY = value;
                NotifyPropertyChanged("frameY");
                NotifyPropertyChanged("frameTopRight_y");
                NotifyPropertyChanged("frameBottomRight_y");
                NotifyPropertyChanged("frameBottomLeft_y");
            }
        }
        /// <summary>
        /// Corners are computed on every read from the top-left point and the size, with no stored
        /// copy. For frameX 10, frameY 20, width 100 and height 50, top-right is (110, 20),
        /// bottom-right (110, 70) and bottom-left (10, 70).
        /// </summary>
        public double frameTopRight_x
        {
            get
            {
                return _frameX + _frameweight;
            }
        }
        public double frameTopRight_y
        {
            get
            {
                return frameY;
            }
        }
        public double frameBottomRight_x
        {
            get
            {
                return _frameX + _frameweight;
            }
        }
        public double frameBottomRight_y
        {
            get
            {
                return _frameY + _frameheight;
            }
        }
        public double frameBottomLeft_x
        {
            get
            {
                return _frameX;
            }
        }
        public double frameBottomLeft_y
        {
            get
            {
                return _frameY + _frameheight;
            }
        }
        public double leftGAP
        {
            get
            {
                return _leftGAP;
            }
            set
            {
                // leftGAP and rightGAP have no link to the frame values and raise only their own
                // names.
                _leftGAP = value;
                NotifyPropertyChanged("leftGAP");
            }
        }
        public double rightGAP
        {
            get
            {
                return _rightGAP;
            }
            set
            {
                _rightGAP = value;
                NotifyPropertyChanged("rightGAP");
            }
        }
        public double frameWidth
        {
            get
            {
                return _frameweight;
            }
            // The public name frameWidth maps onto the _frameweight field. A change raises frameX,
            // frameY and the corner x values, so every horizontal frame binding re-reads.
            set
            {
                _frameweight = value;
                NotifyPropertyChanged("frameWidth");
                NotifyPropertyChanged("frameX");
                NotifyPropertyChanged("frameY");
                NotifyPropertyChanged("frameTopRight_x");
                NotifyPropertyChanged("frameBottomRight_x");
                NotifyPropertyChanged("frameBottomLeft_x");
            }
        }
        public double frameHeight
        {
            get
            {
                return _frameheight;
            }
            set
            {
                // A height change raises frameX, frameY and the corner y values in the same way.
                _frameheight = value;
                NotifyPropertyChanged("frameHeight");
                NotifyPropertyChanged("frameX");
                NotifyPropertyChanged("frameY");
                NotifyPropertyChanged("frameTopRight_y");
                NotifyPropertyChanged("frameBottomRight_y");
                NotifyPropertyChanged("frameBottomLeft_y");
            }
        }

        /// <summary>
        /// Starts true, so a new view model reports a 1:1 crop ratio.
        /// </summary>
        bool _isCrop11 = true;
        public bool isCrop11
        {
            get
            {
                return _isCrop11;
            }
            set
            {
                _isCrop11 = value;
                // Setting any crop flag to true clears the other two through their fields, then
                // all three names are raised. Setting one to false clears only itself, which can
                // leave all three false, and getCropRatio then returns 0.
                if (value == true)
                {
                    _isCrop43 = false;
                    _isCrop169 = false;
                }
                NotifyPropertyChanged("isCrop11");
                NotifyPropertyChanged("isCrop43");
                NotifyPropertyChanged("isCrop169");
            }
        }

        public bool isCrop43
        {
            get
            {
                return _isCrop43;
            }
            set
            {
                _isCrop43 = value;
                // Same exclusive rule as isCrop11.
                if (value == true)
                {
                    _isCrop11 = false;
                    _isCrop169 = false;
                }
                NotifyPropertyChanged("isCrop11");
                NotifyPropertyChanged("isCrop43");
                NotifyPropertyChanged("isCrop169");
            }
        }

        public bool isCrop169
        {
            get
            {
                return _isCrop169;
            }
            set
            {
                _isCrop169 = value;
                // Same exclusive rule as isCrop11.
                if (value == true)
                {
                    _isCrop11 = false;
                    _isCrop43 = false;
                }
                NotifyPropertyChanged("isCrop11");
                NotifyPropertyChanged("isCrop43");
                NotifyPropertyChanged("isCrop169");
            }
        }

        public bool isCropInverted
        {
            get
            {
                return _isCropInverted;
            }
            set
            {
                // Inversion swaps the two numbers of the 4:3 and 16:9 choices, so both label
                // properties are raised with it. It has no effect on 1:1.
                _isCropInverted = value;
                NotifyPropertyChanged("isCropInverted");
                NotifyPropertyChanged("crop43Text");
                NotifyPropertyChanged("crop169Text");
            }
        }

        public string crop43Text
        {
            get
            {
                if (!_isCropInverted) { return "4:3"; }
                else { return "3:4"; }
            }
        }

        public string crop169Text
        {
            get
            {
                if (!_isCropInverted) { return "16:9"; }
                else { return "9:16"; }
            }
        }
        /// <summary>
        /// Each ratio is its label's first number over its second, with a double divisor so it is
        /// not integer division: 4 / 3.0 is about 1.333, while 4 / 3 would be 1.
        /// </summary>
        const double RATIO_4_3 = 4 / 3.0;
        const double RATIO_3_4 = 3 / 4.0;
        const double RATIO_16_9 = 16 / 9.0;
        const double RATIO_9_16 = 9 / 16.0;

        /// <summary>
        /// Checks the flags in the fixed order 1:1, 4:3, 16:9 and returns the first match, using
        /// the inverted ratio when isCropInverted is set. For example, 16:9 inverted gives 9/16 =
        /// 0.5625. With no flag set it returns 0.
        /// </summary>
        public double getCropRatio()
        {
            if (_isCrop11) return 1.0;
            if (_isCrop43)
            {
                if (!_isCropInverted) { return RATIO_4_3; }
                else { return RATIO_3_4; }
            }
            if (_isCrop169)
            {
                if (!_isCropInverted) { return RATIO_16_9; }
                else { return RATIO_9_16; }
            }
            return 0;
        }

        /// <summary>
        /// Sets all five LEDs in one chained assignment; ledCross is left as it is. Only LEDs whose
        /// value changes raise a notification.
        /// </summary>
        public void LedsOn()
        {
            led1 = led2 = led3 = led4 = led5 = true;
        }
        public void LedsOff()
        {
            led1 = led2 = led3 = led4 = led5 = false;
        }

        bool _Credit = true;
        public bool Credit
        {
            get
            {
                return _Credit;
            }
            set
            {
                // Credit starts true. A change re-raises CameraMessage and CameraMessageColor, but
                // the brush switches between black and red only when the CameraMessageColor setter
                // runs afterwards.
                _Credit = value;
                NotifyPropertyChanged("Credit");
                NotifyPropertyChanged("CameraMessage");
                NotifyPropertyChanged("CameraMessageColor");
            }
        }
        public bool ProcessVideo()
        {
            return true;
        }

        /// <summary>
        /// Initialised from Globals.settings.fps_customValue when the object is created, before the
        /// constructor body runs.
        /// </summary>
        int _totalFrames = Globals.settings.fps_customValue;
        public int TotalFrames
        {
            get
            {
                return this._totalFrames;
            }
            set
            {
                // A real change is logged, but no PropertyChanged is raised, so a binding on
                // TotalFrames is not refreshed by this setter.
                if (value != _totalFrames)
                {
                    Utils.LogInfo("TotalFrames/ChangeLogger: TotalFrames = " + value.ToString());
                    _totalFrames = value;
                }

            }
        }

        public int senstivity
        {
            get
            {
                return _senstivity;
            }
            set
            {
                _senstivity = value;
                NotifyPropertyChanged("senstivity");
            }
        }

        public bool cropEnabled
        {
            get
            {
                return _cropEnabled;
            }
            set
            {
                _cropEnabled = value;
                NotifyPropertyChanged("cropEnabled");
            }
        }

        /// <summary>
        /// currentFps and CroppedImageDimentions are plain auto-properties and raise no change
        /// notification.
        /// </summary>
        public double currentFps { get; set; }
        public System.Drawing.Size CroppedImageDimentions { get; set; }
        /// <summary>
        /// Both preview sizes are fixed at 400 by 300, and the readonly fields cannot be reassigned
        /// after construction.
        /// </summary>
        public readonly System.Drawing.Size PreviewEditedViewDimentions = new System.Drawing.Size { Height = 300, Width = 400 };
        public readonly System.Drawing.Size PreviewOriginalViewDimentions = new System.Drawing.Size { Height = 300, Width = 400 };

        /// <summary>
        /// Globals.settings must already exist when the view model is created, because both this
        /// constructor and the TotalFrames initializer read it. The setters used here raise
        /// PropertyChanged before any handler can be attached, so only the stored values matter.
        /// </summary>
        public MyScanCannonViewModel()
        {
            _CameraMessage = "Checking Camera Drivers...";
            cropEnabled = Globals.settings.startAutoCrop;
            senstivity = Globals.settings.Senstivity;
        }
        string _CropTestingMessage = "";
        public string CropTestingMessage
        {
            get
            {
                return _CropTestingMessage;
            }
            set
            {
                _CropTestingMessage = value;
                NotifyPropertyChanged("CropTestingMessage");
            }
        }

    }

}
