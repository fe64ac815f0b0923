/*
 * Holds the state that WPF bindings show on a scan screen: the camera image, scan and app state, a
 * status message with its colour, and brightness, saturation and RGB values. It also holds a crop
 * frame with gap values and a hit type, plus the auto-crop switch and sensitivity. Each setter
 * stores its value in a private field and raises its own name. The frame setters also raise the
 * derived corners frameTR, frameBR and frameBL, which are computed on every read from the top-left
 * point and the size. The constructor seeds auto-crop and sensitivity from Globals.settings, which
 * must already be loaded.
 */
using CyreRel.ViewModels;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Media;

namespace CyreRel.ViewModels
{
    public class MyScanViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every call in this class passes an explicit name, so the CallerMemberName default is not
        /// used. Nothing is raised while there are no subscribers.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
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

        double _mouseX = 6;
        double _mouseY = 0;
        double _frameX = 0;
        double _frameY = 0;
        double _leftGAP = 0;
        double _rightGAP = 0;
        double _frameweight = 0;
        double _frameheight = 0;
        bool _cropEnabled = false;
        string _hitType;
        int _senstivity = 60;
        System.Windows.Media.Brush _CameraMessageColor;
        int _Brightness = 0;
        int _Saturation = 0;
        int _Red = 0;
        int _Green = 0;
        int _Blue = 0;

        System.Windows.Media.Imaging.BitmapSource _CamImage;

        public System.Windows.Media.Imaging.BitmapSource CamImage
        {
            get
            {
                return _CamImage;
            }
            set
            {
                // The setter stores any bitmap, including null, and raises CamImage so bindings
                // pick up the new image.
                _CamImage = value;
                NotifyPropertyChanged("CamImage");
            }
        }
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
                // Also raises Credit and CameraMessageColor so their bindings re-read. The stored
                // brush itself is not recalculated here.
                NotifyPropertyChanged("CameraMessage");
                NotifyPropertyChanged("Credit");
                NotifyPropertyChanged("CameraMessageColor");
            }
        }
        /// <summary>
        /// Reads startAutoCrop and Senstivity from Globals.settings, which must be set before
        /// construction. The setters raise PropertyChanged before any listener can be attached.
        /// </summary>
        public MyScanViewModel()
        {
            _CameraMessage = "Checking Camera Drivers...";
            cropEnabled = Globals.settings.startAutoCrop;
            senstivity = Globals.settings.Senstivity;
        }
        public int Brightness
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
        bool _Credit = true;
        public bool Credit
        {
            get
            {
                return _Credit;
            }
            set
            {
                // Credit starts true. A change re-raises CameraMessage and CameraMessageColor so
                // their bindings refresh.
                _Credit = value;
                NotifyPropertyChanged("Credit");
                NotifyPropertyChanged("CameraMessage");
                NotifyPropertyChanged("CameraMessageColor");
            }
        }
        public System.Windows.Media.Brush CameraMessageColor
        {
            get
            {
                return _CameraMessageColor;
            }
            set
            {
                // The assigned value is discarded. The brush is black while Credit is true and red
                // otherwise, so any assignment, even null, refreshes it from Credit.
                if (Credit)
                {
                    try { _CameraMessageColor = System.Windows.Media.Brushes.Black; }
                    catch { _CameraMessageColor = System.Windows.Media.Brushes.Black; }
                }
                else { _CameraMessageColor = System.Windows.Media.Brushes.Red; }
                NotifyPropertyChanged("CameraMessageColor");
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
            set
            {
                // Raises the x values of the three corners other than top-left, since each reads
                // _frameX.
                _frameX = value;
                NotifyPropertyChanged("frameX");
                NotifyPropertyChanged("frameTR_x");
                NotifyPropertyChanged("frameBR_x");
                NotifyPropertyChanged("frameBL_x");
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
                // Raises the y values of the three corners other than top-left, since each depends
                // on the top edge.
                _frameY = value;
                NotifyPropertyChanged("frameY");
                NotifyPropertyChanged("frameTR_y");
                NotifyPropertyChanged("frameBR_y");
                NotifyPropertyChanged("frameBL_y");
            }
        }
        /// <summary>
        /// Corners are derived on every read. frameX 0, frameY 0, width 200 and height 150 give TR
        /// (200, 0), BR (200, 150) and BL (0, 150).
        /// </summary>
        public double frameTR_x
        {
            get
            {
                return _frameX + _frameweight;
            }
        }
        public double frameTR_y
        {
            get
            {
                return frameY;
            }
        }
        public double frameBR_x
        {
            get
            {
                return _frameX + _frameweight;
            }
        }
        public double frameBR_y
        {
            get
            {
                return _frameY + _frameheight;
            }
        }
        public double frameBL_x
        {
            get
            {
                return _frameX;
            }
        }
        public double frameBL_y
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
        public double frameweight
        {
            get
            {
                return _frameweight;
            }
            set
            {
                // frameweight is the width. A change raises frameX, frameY and the corner x values
                // so every horizontal frame binding re-reads.
                _frameweight = value;
                NotifyPropertyChanged("frameweight");
                NotifyPropertyChanged("frameX");
                NotifyPropertyChanged("frameY");
                NotifyPropertyChanged("frameTR_x");
                NotifyPropertyChanged("frameBR_x");
                NotifyPropertyChanged("frameBL_x");
            }
        }
        public double frameheight
        {
            get
            {
                return _frameheight;
            }
            set
            {
                // A height change raises frameX, frameY and the corner y values in the same way.
                _frameheight = value;
                NotifyPropertyChanged("frameheight");
                NotifyPropertyChanged("frameX");
                NotifyPropertyChanged("frameY");
                NotifyPropertyChanged("frameTR_y");
                NotifyPropertyChanged("frameBR_y");
                NotifyPropertyChanged("frameBL_y");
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
        public int senstivity
        {
            get
            {
                return _senstivity;
            }
            set
            {
                // No range check. The field default of 60 is replaced by
                // Globals.settings.Senstivity in the constructor.
                _senstivity = value;
                NotifyPropertyChanged("senstivity");
            }
        }
    }
}
