/*
 * Holds bindable state for a view and raises PropertyChanged so bound controls refresh. Each
 * free-text property (the Other* values, the weight range and the search text) keeps a read-only
 * companion flag that is true when the text is non-empty, and its setter raises both names. The
 * three service status properties do not store what is assigned. Their setters read flags from
 * CyreRel.Globals.settings and pick "ON"/"OFF" text and a Yellow or LightGray brush, so assigning
 * any value is how a caller refreshes them. The constructor does that refresh once, and CenterApp
 * lets a host swap the displayed control.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ScansTable.ViewModels
{
    public class WindowSettingsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for CenterApp; compared by reference in the setter.
        /// </summary>
        private System.Windows.Controls.UserControl _centerApp;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Every caller passes the name as
        /// a literal, so renaming a property also means updating its string, or bound controls stop
        /// refreshing.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// The sort dictionaries start empty, and this class neither fills nor reads them. They are
        /// public fields rather than properties, so replacing one raises no notification.
        /// </summary>
        public Dictionary<string, string> ItemsSort = new Dictionary<string, string>();
       
        public Dictionary<string, string> LabsSort = new Dictionary<string, string>();
        public Dictionary<string, string> ShapesContainsSort = new Dictionary<string, string>();
        public Dictionary<string, string> ShapesIsInSort = new Dictionary<string, string>();
        public Dictionary<string, string> ColorContainsSort = new Dictionary<string, string>();
        public Dictionary<string, string> ClaritysSort = new Dictionary<string, string>();
        public Dictionary<string, string> FluorescenceSort = new Dictionary<string, string>();
        public Dictionary<string, string> CutSort = new Dictionary<string, string>();
        public Dictionary<string, string> PolishSort = new Dictionary<string, string>();
        public Dictionary<string, string> SymmetryhSort = new Dictionary<string, string>();

        /// <summary>
        /// Assigns each status property once so its setter recomputes text and brush from the
        /// current settings flags; the values passed in are ignored. The string setters already
        /// raise the color names, so the explicit notifications that follow repeat them.
        /// </summary>
        public WindowSettingsViewModel()
        {
            DiacamSvs = "";
            ExtermalAwsSvs = "";
            FtpSvs = "";

            // Assigning null still runs the setter, which replaces the initial Gray with Yellow or
            // LightGray.
            DiacamSvsColor = null;
            ExtermalAwsSvsColor = null;
            FtpSvsColor = null;

            NotifyPropertyChanged("DiacamSvs");
            NotifyPropertyChanged("ExtermalAwsSvs");
            NotifyPropertyChanged("FtpSvs");

            NotifyPropertyChanged("DiacamSvsColor");
            NotifyPropertyChanged("ExtermalAwsSvsColor");
            NotifyPropertyChanged("FtpSvsColor");
        }

        public System.Windows.Controls.UserControl CenterApp
        {
            get
            {
                return _centerApp;
            }
            set
            {
                // Reference comparison: assigning the same control instance again returns early
                // without raising a notification.
                if (_centerApp == value)
                    return;

                _centerApp = value;
                NotifyPropertyChanged("CenterApp");
            }
        }

        /// <summary>
        /// The backing fields are public, so writing _OtherLab directly skips the flag update and
        /// both notifications; assign through OtherLab instead.
        /// </summary>
        public string _OtherLab;
        public bool _OtherLabFull;
        /// <summary>
        /// Read-only; it changes only through the OtherLab setter.
        /// </summary>
        public bool OtherLabFull
        {
            get
            {
                return _OtherLabFull;
            }
        }

        public string OtherLab
        {
            get
            {
                return _OtherLab;
            }
            set
            {
                _OtherLab = value;
                // Null and "" count as empty, but whitespace counts as full: OtherLab = " " makes
                // OtherLabFull true.
                if (string.IsNullOrEmpty(_OtherLab))
                {
                    _OtherLabFull = false;
                }
                else
                {
                    _OtherLabFull = true;
                }
                // Both names are raised so controls bound to the flag refresh along with the text.
                NotifyPropertyChanged("OtherLab");
                NotifyPropertyChanged("OtherLabFull");
            }
        }


        /// <summary>
        /// Same pattern as OtherLab: a public text field, a public flag field, a read-only flag
        /// property and a setter that updates and notifies both.
        /// </summary>
        public string _OtherShape;
        public bool _OtherShapeFull;
        public bool OtherShapeFull
        {
            get
            {
                return _OtherShapeFull;
            }
        }

        public string OtherShape
        {
            get
            {
                return _OtherShape;
            }
            set
            {
                _OtherShape = value;
                if (string.IsNullOrEmpty(_OtherShape))
                {
                    _OtherShapeFull = false;
                }
                else
                {
                    _OtherShapeFull = true;
                }
                NotifyPropertyChanged("OtherShape");
                NotifyPropertyChanged("OtherShapeFull");
            }
        }


        /// <summary>
        /// Same text-plus-flag pattern as OtherLab, for the color value.
        /// </summary>
        public string _OtherColor;
        public bool _OtherColorFull;
        public bool OtherColorFull
        {
            get
            {
                return _OtherColorFull;
            }
        }

        public string OtherColor
        {
            get
            {
                return _OtherColor;
            }
            set
            {
                _OtherColor = value;
                if (string.IsNullOrEmpty(_OtherColor))
                {
                    _OtherColorFull = false;
                }
                else
                {
                    _OtherColorFull = true;
                }
                NotifyPropertyChanged("OtherColor");
                NotifyPropertyChanged("OtherColorFull");
            }
        }

        /// <summary>
        /// Same text-plus-flag pattern as OtherLab, for the clarity value.
        /// </summary>
        public string _OtherClarity;
        public bool _OtherClarityFull;
        public bool OtherClarityFull
        {
            get
            {
                return _OtherClarityFull;
            }
        }

        public string OtherClarity
        {
            get
            {
                return _OtherClarity;
            }
            set
            {
                _OtherClarity = value;
                if (string.IsNullOrEmpty(_OtherClarity))
                {
                    _OtherClarityFull = false;
                }
                else
                {
                    _OtherClarityFull = true;
                }
                NotifyPropertyChanged("OtherClarity");
                NotifyPropertyChanged("OtherClarityFull");
            }
        }

        /// <summary>
        /// Same text-plus-flag pattern as OtherLab, for the fluorescence value.
        /// </summary>
        public string _OtherFluorescence;
        public bool _OtherFluorescenceFull;
        public bool OtherFluorescenceFull
        {
            get
            {
                return _OtherFluorescenceFull;
            }
        }

        public string OtherFluorescence
        {
            get
            {
                return _OtherFluorescence;
            }
            set
            {
                _OtherFluorescence = value;
                if (string.IsNullOrEmpty(_OtherFluorescence))
                {
                    _OtherFluorescenceFull = false;
                }
                else
                {
                    _OtherFluorescenceFull = true;
                }
                NotifyPropertyChanged("OtherFluorescence");
                NotifyPropertyChanged("OtherFluorescenceFull");
            }
        }


        /// <summary>
        /// Same text-plus-flag pattern as OtherLab, for the cut value.
        /// </summary>
        public string _OtherCut;
        public bool _OtherCutFull;
        public bool OtherCutFull
        {
            get
            {
                return _OtherCutFull;
            }
        }

        public string OtherCut
        {
            get
            {
                return _OtherCut;
            }
            set
            {
                _OtherCut = value;
                if (string.IsNullOrEmpty(_OtherCut))
                {
                    _OtherCutFull = false;
                }
                else
                {
                    _OtherCutFull = true;
                }
                NotifyPropertyChanged("OtherCut");
                NotifyPropertyChanged("OtherCutFull");
            }
        }

        /// <summary>
        /// Same text-plus-flag pattern as OtherLab, for the polish value.
        /// </summary>
        public string _OtherPolish;
        public bool _OtherPolishFull;
        public bool OtherPolishFull
        {
            get
            {
                return _OtherPolishFull;
            }
        }

        public string OtherPolish
        {
            get
            {
                return _OtherPolish;
            }
            set
            {
                _OtherPolish = value;
                if (string.IsNullOrEmpty(_OtherPolish))
                {
                    _OtherPolishFull = false;
                }
                else
                {
                    _OtherPolishFull = true;
                }
                NotifyPropertyChanged("OtherPolish");
                NotifyPropertyChanged("OtherPolishFull");
            }
        }

        /// <summary>
        /// Same text-plus-flag pattern as OtherLab, for the symmetry value.
        /// </summary>
        public string _OtherSymmetry;
        public bool _OtherSymmetryFull;
        public bool OtherSymmetryFull
        {
            get
            {
                return _OtherSymmetryFull;
            }
        }

        public string OtherSymmetry
        {
            get
            {
                return _OtherSymmetry;
            }
            set
            {
                _OtherSymmetry = value;
                if (string.IsNullOrEmpty(_OtherSymmetry))
                {
                    _OtherSymmetryFull = false;
                }
                else
                {
                    _OtherSymmetryFull = true;
                }
                NotifyPropertyChanged("OtherSymmetry");
                NotifyPropertyChanged("OtherSymmetryFull");
            }
        }


        


        /// <summary>
        /// Holds "ON" or "OFF" once the setter has run; it is never set to the assigned value.
        /// </summary>
        private string _DiacamSvs;
        /// <summary>
        /// Gray is only the field's starting value; the constructor's assignment through the setter
        /// replaces it.
        /// </summary>
        private System.Windows.Media.Brush _DiacamSvsColor = System.Windows.Media.Brushes.Gray;
        public System.Windows.Media.Brush DiacamSvsColor
        {
            get { return _DiacamSvsColor; }
            // The incoming value is ignored: the brush becomes Yellow when cloud_storage is set
            // and LightGray otherwise. This setter raises nothing itself, because the DiacamSvs
            // setter raises DiacamSvsColor. To refresh both, assign the color before the text so
            // that notification reports the updated brush.
            set
            {
                if (CyreRel.Globals.settings.cloud_storage)
                    _DiacamSvsColor = System.Windows.Media.Brushes.Yellow;
                else
                    _DiacamSvsColor = System.Windows.Media.Brushes.LightGray;
            }
        }

        private string _ExtermalAwsSvs;
        private System.Windows.Media.Brush _ExtermalAwsSvsColor = System.Windows.Media.Brushes.Gray;
        public System.Windows.Media.Brush ExtermalAwsSvsColor
        {
            get { return _ExtermalAwsSvsColor; }
            // Same as DiacamSvsColor but keyed on the ExternalCloud flag; its notification comes
            // from the ExtermalAwsSvs setter.
            set
            {
                if (CyreRel.Globals.settings.ExternalCloud)
                    _ExtermalAwsSvsColor = System.Windows.Media.Brushes.Yellow;
                else
                    _ExtermalAwsSvsColor = System.Windows.Media.Brushes.LightGray;
            }
        }

        private string _FtpSvs;
        private System.Windows.Media.Brush _FtpSvsColor = System.Windows.Media.Brushes.Gray;
        public System.Windows.Media.Brush FtpSvsColor
        {
            get { return _FtpSvsColor; }
            // Same as DiacamSvsColor but keyed on the external_ftp flag; its notification comes
            // from the FtpSvs setter.
            set
            {
                if (CyreRel.Globals.settings.external_ftp)
                    _FtpSvsColor = System.Windows.Media.Brushes.Yellow;
                else
                    _FtpSvsColor = System.Windows.Media.Brushes.LightGray;
            }
        }

        public string DiacamSvs
        {
            get
            {
                return _DiacamSvs;
            }
            // Ignores the value. The text is "ON" when cloud_storage is set and "OFF" otherwise,
            // so DiacamSvs = "" with the flag false yields "OFF". It raises its own name and
            // DiacamSvsColor.
            set
            {
                if (CyreRel.Globals.settings.cloud_storage)
                    _DiacamSvs = "ON";
                else
                    _DiacamSvs = "OFF";
                NotifyPropertyChanged("DiacamSvs");
                NotifyPropertyChanged("DiacamSvsColor");
            }
        }

        public string ExtermalAwsSvs
        {
            get
            {
                return _ExtermalAwsSvs;
            }

            // Same as DiacamSvs but keyed on ExternalCloud, and it raises ExtermalAwsSvsColor.
            set
            {
                if (CyreRel.Globals.settings.ExternalCloud)
                    _ExtermalAwsSvs = "ON";
                else
                    _ExtermalAwsSvs = "OFF";
                NotifyPropertyChanged("ExtermalAwsSvs");
                NotifyPropertyChanged("ExtermalAwsSvsColor");
            }
        }

        public string FtpSvs
        {
            get
            {
                return _FtpSvs;
            }

            // Same as DiacamSvs but keyed on external_ftp, and it raises FtpSvsColor.
            set
            {
                if (CyreRel.Globals.settings.external_ftp)
                    _FtpSvs = "ON";
                else
                    _FtpSvs = "OFF";
                NotifyPropertyChanged("FtpSvs");
                NotifyPropertyChanged("FtpSvsColor");
            }
        }

        /// <summary>
        /// The range and search inputs use the same text-plus-flag pattern as the Other*
        /// properties. Their backing fields are private, so the flags change only through the
        /// setters.
        /// </summary>
        private string _WeightFrom;
        private string _WeightTo;
        private string _SearchText;

        private bool _WeightFromFull;
        private bool _WeightToFull;
        private bool _SearchTextFull;

        public bool WeightFromFull
        {
            get
            {
                return _WeightFromFull;
            }
        }
        public bool WeightToFull
        {
            get
            {
                return _WeightToFull;
            }
        }
        public bool SearchTextFull
        {
            get
            {
                return _SearchTextFull;
            }
        }

        public string WeightFrom
        {
            get
            {
                return _WeightFrom;
            }
            set
            {
                // The text is stored raw with no number parsing: "abc" sets WeightFromFull true
                // just as "1.5" does.
                _WeightFrom = value;
                if (string.IsNullOrEmpty(_WeightFrom))
                {
                    _WeightFromFull = false;
                }
                else
                {
                    _WeightFromFull = true;
                }
                NotifyPropertyChanged("WeightFrom");
                NotifyPropertyChanged("WeightFromFull");
                
            }
        }

        public string WeightTo
        {
            get
            {
                return _WeightTo;
            }
            set
            {
                // Like WeightFrom, no parsing or ordering check against WeightFrom happens here;
                // only emptiness drives the flag.
                _WeightTo = value;
                if (string.IsNullOrEmpty(_WeightTo))
                {
                    _WeightToFull = false;
                }
                else
                {
                    _WeightToFull = true;
                }

                NotifyPropertyChanged("WeightTo");
                NotifyPropertyChanged("WeightToFull");
            }
        }
        public string SearchText
        {
            get
            {
                return _SearchText;
            }
            set
            {
                // Null or "" clears SearchTextFull; any other text, including whitespace, sets it.
                _SearchText = value;
                if (string.IsNullOrEmpty(_SearchText))
                {
                    _SearchTextFull = false;
                }
                else
                {
                    _SearchTextFull = true;
                }

                NotifyPropertyChanged("SearchText");
                NotifyPropertyChanged("SearchTextFull");

            }
        }

    }

}
