/*
 * Holds the display options for a 360 view as bindable properties, raising PropertyChanged for
 * each changed property and for every Visibility or derived property computed from it, so bound
 * controls refresh together. Instances start empty, are filled from the global settings, or copy
 * another model. They can be compared with == and != or flattened into a string dictionary, with
 * quoted values for database use or plain values otherwise.
 */
using CyreRel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ScansTable.ViewModels
{
    class B2cSettingsViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Backing fields for the option flags; the Size property does not read _Size but derives
        /// its answer from _SizeIndex.
        /// </summary>
        private bool _GTG, _Zoom, _Size, _ownerDetails, _front, _back, _cert;
        /// <summary>
        /// _Col starts at 1 while every other numeric field starts at 0, so a fresh model has
        /// SizeIndex 0.
        /// </summary>
        private int _Col = 1, _SizeIndex;

        private string _logo;
        /// <summary>
        /// Written by the SizeValue setter, but the SizeValue getter derives its result from
        /// SizeIndex rather than from this field.
        /// </summary>
        private Scan360ViewSize _SizeValue;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName would fill in the caller's name, but every setter here passes names
        /// explicitly, including those of dependent read-only properties.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int Col
        {
            get { return _Col; }
            set { _Col = value; NotifyPropertyChanged("Col"); }
        }

        public string logo
        {
            get { return _logo; }
            set
            {
                _logo = value;
                NotifyPropertyChanged("logo");
            }
        }
        public bool GTG
        {
            get
            {
                return _GTG;
            }
            set
            {
                _GTG = value;
                NotifyPropertyChanged("GTG");
            }
        }
        public bool Zoom
        {
            get
            {
                return _Zoom;
            }
            set
            {
                _Zoom = value;
                NotifyPropertyChanged("Zoom");
                // ZoomVisibility is computed from Zoom, so its change is raised here too; without
                // it, bound controls would keep showing the old visibility.
                NotifyPropertyChanged("ZoomVisibility");
            }
        }
        /// <summary>
        /// Inverted relative to the other flags: Zoom true collapses the bound element and Zoom
        /// false shows it.
        /// </summary>
        public Visibility ZoomVisibility
        {
            get
            {
                if (Zoom)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        public bool front
        {
            get
            {
                return _front;
            }
            set
            {
                _front = value;
                NotifyPropertyChanged("front");
                NotifyPropertyChanged("frontVisibility");
            }
        }
        public Visibility frontVisibility
        {
            get
            {
                if (front)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        public bool ownerDetails
        {
            get
            {
                return _ownerDetails;
            }
            set
            {
                _ownerDetails = value;
                NotifyPropertyChanged("ownerDetails");
                NotifyPropertyChanged("ownerDetailsVisibility");
            }
        }
        /// <summary>
        /// Unlike the other Visibility properties, false yields Hidden, which keeps the element's
        /// layout space instead of collapsing it.
        /// </summary>
        public Visibility ownerDetailsVisibility
        {
            get
            {
                if (ownerDetails)
                    return Visibility.Visible;
                return Visibility.Hidden;
            }
        }
        public bool back
        {
            get
            {
                return _back;
            }
            set
            {
                _back = value;
                NotifyPropertyChanged("back");
                NotifyPropertyChanged("backVisibility");
            }
        }
        public Visibility backVisibility
        {
            get
            {
                if (back)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        public bool cert
        {
            get
            {
                return _cert;
            }
            set
            {
                _cert = value;
                NotifyPropertyChanged("cert");
                NotifyPropertyChanged("certVisibility");
            }
        }
        public Visibility certVisibility
        {
            get
            {
                if (cert)
                    return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Collapses when either external FTP or external cloud is enabled in the global settings;
        /// no setter here raises a change for it.
        /// </summary>
        public Visibility IsExternal
        {
            get
            {
                if (Globals.settings.external_ftp || Globals.settings.ExternalCloud)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// True only for size index 2, so SizeIndex 2 gives true and 0 or 1 give false.
        /// </summary>
        public bool Size
        {
            get
            {
                return _SizeIndex == 2;
            }
        }

        public int SizeIndex
        {
            get
            {
                return _SizeIndex;
            }
            set
            {
                // Size and SizeValue both derive from the index, so both are raised with it.
                _SizeIndex = value;
                NotifyPropertyChanged("SizeIndex");
                NotifyPropertyChanged("SizeValue");
                NotifyPropertyChanged("Size");
            }
        }

        public Scan360ViewSize SizeValue
        {
            get
            {
                // Casts the stored index to the enum, so index 2 yields whichever enum member has
                // the value 2.
                return (Scan360ViewSize)SizeIndex;
            }
            set
            {
                _SizeValue = value;
                // The getter reads the index, so setting SizeValue must also update _SizeIndex for
                // the new value to be read back.
                _SizeIndex = (int)value;
                NotifyPropertyChanged("SizeValue");
                NotifyPropertyChanged("SizeIndex");
                NotifyPropertyChanged("Size");
            }
        }

        /// <summary>
        /// Copies only GTG, Zoom and SizeIndex, the values that == compares; every other option
        /// keeps its default.
        /// </summary>
        public B2cSettingsViewModel(B2cSettingsViewModel model)
        {
            this.GTG = model.GTG;
            this.Zoom = model.Zoom;
            this.SizeIndex = model.SizeIndex;
        }

        /// <summary>
        /// Without FromSettings every flag is false, SizeIndex is 0 and Col is 1.
        /// </summary>
        public B2cSettingsViewModel(bool FromSettings = false)
        {
            if (FromSettings)
            {
                this.GTG = Globals.settings.FrontView;
                // Zoom is stored as the inverse of magnify: magnify true gives Zoom false, which
                // makes ZoomVisibility Visible.
                this.Zoom = !Globals.settings.magnify;
                this.SizeIndex = (int)Globals.settings.scan360ViewSize;
            }
        }

        /// <summary>
        /// Compares by value on GTG, Zoom, Size and SizeIndex; Size follows from SizeIndex, so it
        /// adds no separate condition. Properties such as front, back, cert, Col and logo are
        /// ignored, and both operands are dereferenced.
        /// </summary>
        public static bool operator ==(B2cSettingsViewModel modelA, B2cSettingsViewModel modelB)
        {
            if (modelA.GTG == modelB.GTG &&
                modelA.Zoom == modelB.Zoom &&
                modelA.Size == modelB.Size &&
                modelA.SizeIndex == modelB.SizeIndex)
            {
                return true;
            }
            return false;
        }
        public static bool operator !=(B2cSettingsViewModel modelA, B2cSettingsViewModel modelB)
        {
            if (modelA == modelB)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// With ForDB, the keys are FrontView, Zoom and SizeValue, with values in single quotes, so
        /// GTG true gives FrontView = 'True'. Otherwise the keys are GTG, Zoom, Size and SizeValue,
        /// unquoted. Booleans render as True or False, and the enum renders as its member name.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (ForDB)
            {
                dict.Add("FrontView", "'" + this.GTG.ToString() + "'");
                dict.Add("Zoom", "'" + this.Zoom.ToString() + "'");
                dict.Add("SizeValue", "'" + this.SizeValue.ToString() + "'");
            }
            else
            {
                dict.Add("GTG", this.GTG.ToString());
                dict.Add("Zoom", this.Zoom.ToString());
                dict.Add("Size", this.Size.ToString());
                dict.Add("SizeValue", this.SizeValue.ToString());
            }
            return dict;
        }
    }
}
