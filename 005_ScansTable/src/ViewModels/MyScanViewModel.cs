/*
 * Holds the state a camera-scan view binds to: the camera image, a status message with its colour
 * and a credit flag, mouse and frame coordinates, gap and size values, crop and hit-type state,
 * and a sensitivity value. Every property raises PropertyChanged on assignment, so bindings
 * refresh. Credit and CameraMessage also re-announce each other and CameraMessageColor. The
 * constructor seeds cropEnabled from Globals.settings, and the message brush is chosen from Credit
 * rather than from the value assigned.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CyreRel;



namespace ScansTable.ViewModels
{
    /// <summary>
    /// A new instance starts with mouseX 6, senstivity 60, Credit true and the checking-drivers
    /// message. The other numbers are 0, hitType is null and the brush is null.
    /// </summary>
    public class MyScanViewModel : INotifyPropertyChanged
    {
        // Properties 
        private double _mouseX = 6;
        /// <summary>
        /// None of these has an initializer, so each starts at 0 until the view assigns it.
        /// </summary>
        private double _mouseY, _frameX, _frameY, _leftGAP, _rightGAP, _weightPres, _hightPres, _frameweight, _frameheight;
        private bool _cropEnabled;
        private string _hitType;
        private int _senstivity = 60;
        private bool _Credit = true;
        private string _CameraMessage = "Checking Camera Drivers...";
        /// <summary>
        /// Null until CameraMessageColor is first assigned; the constructor does not set it.
        /// </summary>
        private System.Windows.Media.Brush _CameraMessageColor;


        // Image as well 
        private BitmapSource _CamImage;
        /// <summary>
        /// The setter notifies on every assignment, including when the same bitmap is assigned
        /// again.
        /// </summary>
        public BitmapSource CamImage
        {
            get { return _CamImage; } 
            set
            {
                _CamImage = value;
                NotifyPropertyChanged("CamImage");
            }
        }

        //Cotrol Events
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached. Every setter in this class passes its name as
        /// an explicit string.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        

        // Constructors 
        public MyScanViewModel()
        {
            _CameraMessage = "Checking Camera Drivers...";
            // Reads Globals.settings, which must be non-null here or construction throws. Going
            // through the setter also raises a cropEnabled notification.
            cropEnabled = Globals.settings.startAutoCrop;
        }

        // Properties  
        public bool Credit
        {
            get { return _Credit; }
            // Also announces CameraMessage and CameraMessageColor, so views bound to them re-read
            // after a credit change.
            set
            {
                _Credit = value;
                NotifyPropertyChanged("Credit");
                NotifyPropertyChanged("CameraMessage");
                NotifyPropertyChanged("CameraMessageColor");
            }
        }
        public string CameraMessage
        {
            get { return _CameraMessage; }
            // Mirrors Credit's setter by re-announcing Credit and CameraMessageColor alongside
            // itself.
            set
            {
                _CameraMessage = value;
                NotifyPropertyChanged("CameraMessage");
                NotifyPropertyChanged("Credit");
                NotifyPropertyChanged("CameraMessageColor");
            }
        }

        public System.Windows.Media.Brush CameraMessageColor
        {
            get
            {
                return _CameraMessageColor;
            }
            // The assigned value is not stored: the brush becomes Black while Credit is true and
            // Red when it is false. Assigning any value, even null, re-evaluates the colour from
            // Credit.
            set
            {
                if (Credit)
                {
                    try
                    {
                        _CameraMessageColor = System.Windows.Media.Brushes.Black;
                    }
                    catch
                    {
                        _CameraMessageColor = System.Windows.Media.Brushes.Black;
                    }
                }
                else
                {
                    _CameraMessageColor = System.Windows.Media.Brushes.Red;
                }
                NotifyPropertyChanged("CameraMessageColor");
            }
        }

        /// <summary>
        /// Starts at 6 from its field initializer, while mouseY starts at 0.
        /// </summary>
        public double mouseX
        {
            get { return _mouseX; }
            set
            {
                _mouseX = value;
                NotifyPropertyChanged("mouseX");
            }
        }
        public double mouseY
        {
            get { return _mouseY; }
            set
            {
                _mouseY = value;
                NotifyPropertyChanged("mouseY");
            }
        }

        public double frameX
        {
            get { return _frameX; }
            set
            {
                _frameX = value;
                NotifyPropertyChanged("frameX");
            }
        }

        public double frameY
        {
            get { return _frameY; }
            set
            {
                _frameY = value;
                NotifyPropertyChanged("frameY");
            }
        }

        public double leftGAP
        {
            get { return _leftGAP; }
            set
            {
                _leftGAP = value;
                NotifyPropertyChanged("leftGAP");
            }
        }
        public double rightGAP
        {
            get { return _rightGAP; }
            set
            {
                _rightGAP = value;
                NotifyPropertyChanged("rightGAP");
            }
        }
        public double weightPres
        {
            get { return _weightPres; }
            set
            {
                _weightPres = value;
                NotifyPropertyChanged("weightPres");
            }
        }

        public double hightPres
        {
            get { return _hightPres; }
            set
            {
                _hightPres = value;
                NotifyPropertyChanged("hightPres");
            }
        }

        public double frameweight
        {
            get { return _frameweight; }
            set
            {
                _frameweight = value;
                NotifyPropertyChanged("frameweight");
            }
        }

        public double frameheight
        {
            get { return _frameheight; }
            set
            {
                _frameheight = value;
                NotifyPropertyChanged("frameheight");
            }
        }
        /// <summary>
        /// Its first value comes from the settings flag read in the constructor; later assignments
        /// notify like the other properties.
        /// </summary>
        public bool cropEnabled
        {
            get { return _cropEnabled; }
            set
            {
                _cropEnabled = value;
                NotifyPropertyChanged("cropEnabled");
            }
        }

        /// <summary>
        /// Free-form string, null until first assigned; nothing here restricts its values.
        /// </summary>
        public string hitType
        {
            get { return _hitType; }
            set
            {
                _hitType = value;
                NotifyPropertyChanged("hitType");
            }
        }

        /// <summary>
        /// Defaults to 60. The setter stores any int, negative or zero included, with no range
        /// check.
        /// </summary>
        public int senstivity
        {
            get { return _senstivity; }
            set
            {
                _senstivity = value;
                NotifyPropertyChanged("senstivity");
            }
        }
    }

}
