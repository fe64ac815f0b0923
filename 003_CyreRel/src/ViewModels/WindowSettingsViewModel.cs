/*
 * Holds the state a WPF window binds to: the control shown in the centre area, a set of expand and
 * enable flags, three bg selectors, three service status texts with their brushes, and several
 * filter text fields. Each setter stores its field and raises PropertyChanged by name, often also
 * for derived read-only properties (icons, text brushes, sizes and *Full flags), so bindings on
 * those re-read. The status text and status brush setters ignore the assigned value and read
 * Globals.settings instead, so the display follows the settings only when a caller reassigns them.
 * Replacing CenterApp forces a garbage collection and runs Utils.FullSystemDiagnostics.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Data.SQLite;
using System.Collections.Generic;
using CyreRel;
using HtmlAgilityPack;
using Simplexcel;

namespace CyreRel.ViewModels
{
    public class WindowSettingsViewModel : INotifyPropertyChanged
    {
        #region Propertys
        /// <summary>
        /// Null until a caller assigns a control; resetMainPanel can set it back to null.
        /// </summary>
        private UserControl _centerApp = null;
        /// <summary>
        /// Expand flags start false and enable flags start true. Each flag is stored on its own,
        /// and only ExpandersCanonScanExtended and ExpandersCanonScanEnabled set several of them at
        /// once.
        /// </summary>
        private bool _extScanExtend = false;
        private bool _extScan1Extend = false;
        private bool _extScan2Extend = false;
        private bool _extCanonScan1Extend = false;
        private bool _extCanonScan2Extend = false;
        private bool _extCanonScan3Extend = false;
        private bool _extCanonScanCropSettingExtend = false;
        /// <summary>
        /// bg2 starts as the selected one. The setters never clear the other two, so a caller
        /// selecting one flag must clear the others itself, or two sizes will read 55 at once.
        /// </summary>
        private bool _bg1 = false;
        private bool _bg2 = true;
        private bool _bg3 = false;
        private bool _extMyScansExtend = false;
        private bool _extMyScans1Extend = false;
        private bool _extMyScans2Extend = false;
        private bool _extMyScans3Extend = false;
        private bool _extMyScans4Extend = false;
        private bool _extMyScans5Extend = false;
        private bool _extMyScans6Extend = false;
        private bool _extMyScans7Extend = false;
        private bool _extMyScans8Extend = false;
        private bool _extSettingsExtend = false;
        private bool _extSettings1Extend = false;
        private bool _extSettings2Extend = false;
        private bool _extSettings3Extend = false;
        private bool _extScanEnabled = true;
        private bool _extScan1Enabled = true;
        private bool _extScan2Enabled = true;
        private bool _extCanonScan1Enabled = true;
        private bool _extCanonScan2Enabled = true;
        private bool _extCanonScan3Enabled = true;
        private bool _extCanonScanCropSettingEnabled = true;
        private bool _extMyScansEnabled = true;
        private bool _extInMyScansEnabled = true;
        private bool _extMyScans1Enabled = true;
        private bool _extMyScans2Enabled = true;
        private bool _extMyScans3Enabled = true;
        private bool _extMyScans4Enabled = true;
        private bool _extMyScans5Enabled = true;
        private bool _extMyScans6Enabled = true;
        private bool _extMyScans7Enabled = true;
        private bool _extMyScans8Enabled = true;
        private bool _extSettingsEnabled = true;
        private bool _extSettings1Enabled = true;
        private bool _extSettings2Enabled = true;
        private bool _extSettings3Enabled = true;
        private bool _extSupportEnabled = true;
        //Other
        public string _OtherLab;
        /// <summary>
        /// These fields are public, so writing one of them directly skips the matching *Full update
        /// and every notification. Go through the OtherLab-style properties to keep each string and
        /// its flag in step.
        /// </summary>
        public bool _OtherLabFull = false;
        public string _OtherShape;
        public bool _OtherShapeFull = false;
        public string _OtherColor;
        public bool _OtherColorFull = false;
        public string _OtherClarity;
        public bool _OtherClarityFull = false;
        public string _OtherFluorescence;
        public bool _OtherFluorescenceFull = false;
        public string _OtherCut;
        public bool _OtherCutFull = false;
        public string _OtherPolish;
        public bool _OtherPolishFull = false;
        public string _OtherSymmetry;
        public bool _OtherSymmetryFull = false;

        /// <summary>
        /// Public maps created empty here; this class neither fills nor reads them, so their
        /// contents are whatever callers put in.
        /// </summary>
        public Dictionary<string, string> ItemsSort = new Dictionary<string, string>();
        public Dictionary<string, string> LabsSort = new Dictionary<string, string>();
        private MyScanViewModel _scanModel = new MyScanViewModel();
        private MyScanCannonViewModel _scanCannonModel = new MyScanCannonViewModel();
        public Dictionary<string, string> ShapesContainsSort = new Dictionary<string, string>();
        public Dictionary<string, string> ShapesIsInSort = new Dictionary<string, string>();
        public Dictionary<string, string> ColorContainsSort = new Dictionary<string, string>();
        public Dictionary<string, string> ClaritysSort = new Dictionary<string, string>();
        public Dictionary<string, string> FluorescenceSort = new Dictionary<string, string>();
        public Dictionary<string, string> CutSort = new Dictionary<string, string>();
        public Dictionary<string, string> PolishSort = new Dictionary<string, string>();
        public Dictionary<string, string> SymmetryhSort = new Dictionary<string, string>();
        /// <summary>
        /// After the constructor runs these hold only "ON" or "OFF", because their setters ignore
        /// the assigned text.
        /// </summary>
        private string _TorberioSvs;
        private string _ExtermalAwsSvs;
        private string _FtpSvs;
        private string _WeightFrom;
        private string _WeightTo;
        private string _SearchText;
        /// <summary>
        /// Each flag mirrors whether its string is non-empty and is refreshed only by the matching
        /// property setter.
        /// </summary>
        private bool _WeightFromFull = false;
        private bool _WeightToFull = false;
        private bool _SearchTextFull = false;
        /// <summary>
        /// These Gray defaults never reach a binding: the constructor replaces each with Yellow or
        /// LightGray.
        /// </summary>
        private Brush _TorberioSvsColor = Brushes.Gray;
        private Brush _ExtermalAwsSvsColor = Brushes.Gray;
        private Brush _FtpSvsColor = Brushes.Gray;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every call in this class passes the property name explicitly, so the CallerMemberName
        /// default is not relied on. It is a no-op while no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        //------------- Properties
        private static Color FontEnableColor = Color.FromRgb(0, 86, 125);
        private static Color FontDisableColor = Color.FromRgb(150, 185, 201);
        /// <summary>
        /// Created once per instance from the static colours and returned by all four *TextColor
        /// getters, so each state hands out the same brush object on every read.
        /// </summary>
        private SolidColorBrush FontEnableBrush = new SolidColorBrush(FontEnableColor);
        private SolidColorBrush FontDisableBrush = new SolidColorBrush(FontDisableColor);

       /// <summary>
       /// Reads Globals.settings through the status setters, so the settings must be loaded before
       /// this view model is built.
       /// </summary>
       public WindowSettingsViewModel()
        {
            // The empty strings are discarded; each setter writes "ON" or "OFF" from its own
            // settings flag.
            TorberioSvs = "";
            ExtermalAwsSvs = "";
            FtpSvs = "";
            // Null is discarded as well; each colour setter picks Yellow or LightGray from the
            // same flag its text uses.
            TorberioSvsColor = null;
            ExtermalAwsSvsColor = null;
            FtpSvsColor = null;
            // Same values as the field defaults. Going through the setters also raises bg1Size to
            // bg3Size.
            bg1 = false;
            bg2 = true;
            bg3 = false;
            scanModel = new MyScanViewModel();

            NotifyPropertyChanged("TorberioSvs");
            NotifyPropertyChanged("ExtermalAwsSvs");
            NotifyPropertyChanged("FtpSvs");
            NotifyPropertyChanged("TorberioSvsColor");
            NotifyPropertyChanged("ExtermalAwsSvsColor");
            NotifyPropertyChanged("FtpSvsColor");
        }

        /// <summary>
        /// The setter returns early only when the same reference is assigned again, so a real
        /// change notifies first and then runs the collection and the diagnostics.
        /// </summary>
        public UserControl CenterApp
        {
            get
            {
                return _centerApp;
            }
            set
            {
                if (_centerApp == value) { return; }
                _centerApp = value;
                NotifyPropertyChanged("CenterApp");
                // Runs on every real change, including a change to null, so frequent swaps pay for
                // a full collection each time.
                GC.Collect();
                Utils.FullSystemDiagnostics();
            }
        }

        /// <summary>
        /// Passes through to the static Arduino.IsZoomedMaxIn. The setter writes and notifies only
        /// on a change. A change made directly on Arduino raises nothing here, so bindings keep the
        /// old value until this setter runs.
        /// </summary>
        public bool IsArduinoMaxZoomedIn
        {
            get { return Arduino.IsZoomedMaxIn; }
            set
            {
                if (value != Arduino.IsZoomedMaxIn)
                {
                    Arduino.IsZoomedMaxIn = value;
                    NotifyPropertyChanged("IsArduinoMaxZoomedIn");
                }
            }
        }

        #region New Expenders

        /// <summary>
        /// Plain store-and-notify like the other expand and enable flags below: it raises
        /// PropertyChanged even when the value is unchanged.
        /// </summary>
        public bool IsExpanderCanonScan1Enabled
        {
            get { return _extCanonScan1Enabled; }
            set
            {
                _extCanonScan1Enabled = value;
                NotifyPropertyChanged("IsExpanderCanonScan1Enabled");
            }
        }

        public bool IsExpanderCanonScan1Extended
        {
            get { return _extCanonScan1Extend; }
            set
            {
                _extCanonScan1Extend = value;
                NotifyPropertyChanged("IsExpanderCanonScan1Extended");
            }
        }
        public bool IsExpanderCanonScan2Extended
        {
            get { return _extCanonScan2Extend; }
            set
            {
                _extCanonScan2Extend = value;
                NotifyPropertyChanged("IsExpanderCanonScan2Extended");
            }
        }
        public bool IsExpanderCanonScan2Enabled
        {
            get { return _extCanonScan2Enabled; }
            set
            {
                _extCanonScan2Enabled = value;
                NotifyPropertyChanged("IsExpanderCanonScan2Enabled");
            }
        }

        public bool IsExpanderCanonScan3Extended
        {
            get { return _extCanonScan3Extend; }
            set
            {
                _extCanonScan3Extend = value;
                NotifyPropertyChanged("IsExpanderCanonScan3Extended");
            }
        }
        public bool IsExpanderCanonScan3Enabled
        {
            get { return _extCanonScan3Enabled; }
            set
            {
                _extCanonScan3Enabled = value;
                NotifyPropertyChanged("IsExpanderCanonScan3Enabled");
            }
        }


        /// <summary>
        /// Although named for scan crop settings, this pair is driven by the two Canon bulk methods
        /// together with the three Canon scan pairs.
        /// </summary>
        public bool IsExpanderScanCropSettingsExtended
        {
            get { return _extCanonScanCropSettingExtend; }
            set
            {
                _extCanonScanCropSettingExtend = value;
                NotifyPropertyChanged("IsExpanderScanCropSettingsExtended");
            }
        }
        public bool IsExpanderScanCropSettingsEnabled
        {
            get { return _extCanonScanCropSettingEnabled; }
            set
            {
                _extCanonScanCropSettingEnabled = value;
                NotifyPropertyChanged("IsExpanderScanCropSettingsEnabled");
            }
        }

        /// <summary>
        /// Sets the four Canon expand flags and then the same four enable flags to one value. For
        /// example, false collapses and disables all four, and true expands and enables them,
        /// raising eight notifications.
        /// </summary>
        public void ExpandersCanonScanExtended(bool IsExtended)
        {
            IsExpanderCanonScan1Extended = IsExtended;
            IsExpanderCanonScan2Extended = IsExtended;
            IsExpanderCanonScan3Extended = IsExtended;
            IsExpanderScanCropSettingsExtended = IsExtended;
            ExpandersCanonScanEnabled(IsExtended);
        }

        /// <summary>
        /// Touches only the enable flags, so expanded sections stay expanded when they are
        /// disabled.
        /// </summary>
        public void ExpandersCanonScanEnabled(bool IsEnabled)
        {
            IsExpanderCanonScan1Enabled = IsEnabled;
            IsExpanderCanonScan2Enabled = IsEnabled;
            IsExpanderCanonScan3Enabled = IsEnabled;
            IsExpanderScanCropSettingsEnabled = IsEnabled;
        }

        /// <summary>
        /// Also raises bg1Size, because that getter is derived from this flag. Without it a bound
        /// size would keep its old number.
        /// </summary>
        public bool bg1
        {
            get { return _bg1; }
            set
            {
                _bg1 = value;
                NotifyPropertyChanged("bg1");
                NotifyPropertyChanged("bg1Size");
            }
        }

        public bool bg2
        {
            get { return _bg2; }
            set
            {
                _bg2 = value;
                NotifyPropertyChanged("bg2");
                NotifyPropertyChanged("bg2Size");
            }
        }
        public bool bg3
        {
            get { return _bg3; }
            set
            {
                _bg3 = value;
                NotifyPropertyChanged("bg3");
                NotifyPropertyChanged("bg3Size");
            }
        }

        /// <summary>
        /// 55 while bg1 is true and 45 otherwise. For example, after bg1 = true and bg2 = false,
        /// bg1Size reads 55 and bg2Size reads 45.
        /// </summary>
        public int bg1Size
        {
            get
            {
                if (bg1)
                {
                    return 55;
                }
                else
                {
                    return 45;
                }
            }
        }

        public int bg2Size
        {
            get
            {
                if (bg2)
                {
                    return 55;
                }
                else
                {
                    return 45;
                }
            }
        }
        public int bg3Size
        {
            get
            {
                if (bg3)
                {
                    return 55;
                }
                else
                {
                    return 45;
                }
            }
        }




        /*   New Menu Start */
        public bool extScanEnabled
        {
            get { return _extScanEnabled; }
            // Also raises extScanImage and extScanTextColor, because both getters branch on this
            // flag.
            set
            {
                _extScanEnabled = value;
                NotifyPropertyChanged("extScanEnabled");
                NotifyPropertyChanged("extScanImage");
                NotifyPropertyChanged("extScanTextColor");
            }
        }

        /// <summary>
        /// Each read builds a new BitmapImage from a relative URI: the normal icon while enabled
        /// and the OFF icon otherwise.
        /// </summary>
        public ImageSource extScanImage
        {
            get
            {
                if (extScanEnabled)
                { return new BitmapImage(new Uri(@"Images/scan_icon.png", UriKind.Relative)); }
                else
                { return new BitmapImage(new Uri(@"Images/scan_iconOFF.png", UriKind.Relative)); }
            }
        }
        /// <summary>
        /// Returns one of the two shared instance brushes chosen by extScanEnabled.
        /// </summary>
        public Brush extScanTextColor
        {
            get
            {
                if (extScanEnabled)
                { return FontEnableBrush; }
                else
                { return FontDisableBrush; }
            }
        }

        /// <summary>
        /// Does not depend on extScanEnabled, so a section can be expanded while it is disabled.
        /// </summary>
        public bool extScanExtend
        {
            get { return _extScanExtend; }
            set
            {
                _extScanExtend = value;
                NotifyPropertyChanged("extScanExtend");
            }
        }

        public bool extScan1Enabled
        {
            get { return _extScan1Enabled; }
            set
            {
                _extScan1Enabled = value;
                NotifyPropertyChanged("extScan1Enabled");
            }
        }

        public bool extScan1Extend
        {
            get { return _extScan1Extend; }
            set
            {
                _extScan1Extend = value;
                NotifyPropertyChanged("extScan1Extend");
            }
        }

        public bool extScan2Enabled
        {
            get { return _extScan2Enabled; }
            set
            {
                _extScan2Enabled = value;
                NotifyPropertyChanged("extScan2Enabled");
            }
        }

        public bool extScan2Extend
        {
            get { return _extScan2Extend; }
            set
            {
                _extScan2Extend = value;
                NotifyPropertyChanged("extScan2Extend");
            }
        }

        public bool extMyScansExtend
        {
            get { return _extMyScansExtend; }
            set
            {
                _extMyScansExtend = value;
                NotifyPropertyChanged("extMyScansExtend");
            }
        }

        public bool extMyScans1Extend
        {
            get { return _extMyScans1Extend; }
            set
            {
                _extMyScans1Extend = value;
                NotifyPropertyChanged("extMyScans1Extend");
            }
        }

        public bool extMyScans2Extend
        {
            get { return _extMyScans2Extend; }
            set
            {
                _extMyScans2Extend = value;
                NotifyPropertyChanged("extMyScans2Extend");
            }
        }

        public bool extMyScans3Extend
        {
            get { return _extMyScans3Extend; }
            set
            {
                _extMyScans3Extend = value;
                NotifyPropertyChanged("extMyScans3Extend");
            }
        }

        public bool extMyScans4Extend
        {
            get { return _extMyScans4Extend; }
            set
            {
                _extMyScans4Extend = value;
                NotifyPropertyChanged("extMyScans4Extend");
            }
        }

        public bool extMyScans5Extend
        {
            get { return _extMyScans5Extend; }
            set
            {
                _extMyScans5Extend = value;
                NotifyPropertyChanged("extMyScans5Extend");
            }
        }

        public bool extMyScans6Extend
        {
            get { return _extMyScans6Extend; }
            set
            {
                _extMyScans6Extend = value;
                NotifyPropertyChanged("extMyScans6Extend");
            }
        }

        public bool extMyScans7Extend
        {
            get { return _extMyScans7Extend; }
            set
            {
                _extMyScans7Extend = value;
                NotifyPropertyChanged("extMyScans7Extend");
            }
        }

        public bool extMyScans8Extend
        {
            get { return _extMyScans8Extend; }
            set
            {
                _extMyScans8Extend = value;
                NotifyPropertyChanged("extMyScans8Extend");
            }
        }







        /// <summary>
        /// Each numbered enable flag is independent of extMyScansEnabled; setting the parent flag
        /// does not change these.
        /// </summary>
        public bool extMyScans1Enabled
        {
            get { return _extMyScans1Enabled; }
            set
            {
                _extMyScans1Enabled = value;
                NotifyPropertyChanged("extMyScans1Enabled");
            }
        }

        public bool extMyScans2Enabled
        {
            get { return _extMyScans2Enabled; }
            set
            {
                _extMyScans2Enabled = value;
                NotifyPropertyChanged("extMyScans2Enabled");
            }
        }

        public bool extMyScans3Enabled
        {
            get { return _extMyScans3Enabled; }
            set
            {
                _extMyScans3Enabled = value;
                NotifyPropertyChanged("extMyScans3Enabled");
            }
        }

        public bool extMyScans4Enabled
        {
            get { return _extMyScans4Enabled; }
            set
            {
                _extMyScans4Enabled = value;
                NotifyPropertyChanged("extMyScans4Enabled");
            }
        }

        public bool extMyScans5Enabled
        {
            get { return _extMyScans5Enabled; }
            set
            {
                _extMyScans5Enabled = value;
                NotifyPropertyChanged("extMyScans5Enabled");
            }
        }

        public bool extMyScans6Enabled
        {
            get { return _extMyScans6Enabled; }
            set
            {
                _extMyScans6Enabled = value;
                NotifyPropertyChanged("extMyScans6Enabled");
            }
        }

        public bool extMyScans7Enabled
        {
            get { return _extMyScans7Enabled; }
            set
            {
                _extMyScans7Enabled = value;
                NotifyPropertyChanged("extMyScans7Enabled");
            }
        }

        public bool extMyScans8Enabled
        {
            get { return _extMyScans8Enabled; }
            set
            {
                _extMyScans8Enabled = value;
                NotifyPropertyChanged("extMyScans8Enabled");
            }
        }







        public bool extMyScansEnabled
        {
            get { return _extMyScansEnabled; }
            // Raises the icon, the text colour and extInMyScansEnabled as well. That last property
            // reads its own separate field, so raising it only makes bindings re-read an unchanged
            // value.
            set
            {
                _extMyScansEnabled = value;
                NotifyPropertyChanged("extMyScansEnabled");
                NotifyPropertyChanged("extMyScansImage");
                NotifyPropertyChanged("extInMyScansEnabled");
                NotifyPropertyChanged("extMyScansTextColor");

            }
        }

        /// <summary>
        /// Stored apart from extMyScansEnabled; the icon getter below reads only extMyScansEnabled.
        /// </summary>
        public bool extInMyScansEnabled
        {
            get { return _extInMyScansEnabled; }
            set
            {
                _extInMyScansEnabled = value;
                NotifyPropertyChanged("extInMyScansEnabled");
                NotifyPropertyChanged("extMyScansImage");
            }
        }

        /// <summary>
        /// Chooses between the normal and OFF icons from extMyScansEnabled and builds a fresh image
        /// on each read.
        /// </summary>
        public ImageSource extMyScansImage
        {
            get
            {
                if (extMyScansEnabled)
                { return new BitmapImage(new Uri(@"Images/my_scans_icon.png", UriKind.Relative)); }
                else
                { return new BitmapImage(new Uri(@"Images/my_scans_iconOFF.png", UriKind.Relative)); }
            }
        }
        public Brush extMyScansTextColor
        {
            get
            {
                if (extMyScansEnabled)
                { return FontEnableBrush; }
                else
                { return FontDisableBrush; }
            }
        }

        /// <summary>
        /// The settings group follows the same rules as the scan group: its expand flag is
        /// independent of its enable flag.
        /// </summary>
        public bool extSettingsExtend
        {
            get { return _extSettingsExtend; }
            set
            {
                _extSettingsExtend = value;
                NotifyPropertyChanged("extSettingsExtend");
            }
        }

        public bool extSettings1Extend
        {
            get { return _extSettings1Extend; }
            set
            {
                _extSettings1Extend = value;
                NotifyPropertyChanged("extSettings1Extend");
            }
        }

        public bool extSettings2Extend
        {
            get { return _extSettings2Extend; }
            set
            {
                _extSettings2Extend = value;
                NotifyPropertyChanged("extSettings2Extend");
            }
        }

        public bool extSettings3Extend
        {
            get { return _extSettings3Extend; }
            set
            {
                _extSettings3Extend = value;
                NotifyPropertyChanged("extSettings3Extend");
            }
        }

        public bool extSettingsEnabled
        {
            get { return _extSettingsEnabled; }
            // Raises extSettingsImage and extSettingsTextColor too, since both are derived from
            // this flag.
            set
            {
                _extSettingsEnabled = value;
                NotifyPropertyChanged("extSettingsEnabled");
                NotifyPropertyChanged("extSettingsImage");
                NotifyPropertyChanged("extSettingsTextColor");
            }
        }

        public bool extSettings1Enabled
        {
            get { return _extSettings1Enabled; }
            set
            {
                _extSettings1Enabled = value;
                NotifyPropertyChanged("extSettings1Enabled");

            }
        }

        public bool extSettings2Enabled
        {
            get { return _extSettings2Enabled; }
            set
            {
                _extSettings2Enabled = value;
                NotifyPropertyChanged("extSettings2Enabled");
            }
        }

        public bool extSettings3Enabled
        {
            get { return _extSettings3Enabled; }
            set
            {
                _extSettings3Enabled = value;
                NotifyPropertyChanged("extSettings3Enabled");

            }
        }

        public ImageSource extSettingsImage
        {
            get
            {
                if (extSettingsEnabled)
                { return new BitmapImage(new Uri(@"Images/settings_icon.png", UriKind.Relative)); }
                else
                { return new BitmapImage(new Uri(@"Images/settings_iconOFF.png", UriKind.Relative)); }
            }
        }
        public Brush extSettingsTextColor
        {
            get
            {
                if (extSettingsEnabled)
                { return FontEnableBrush; }
                else
                { return FontDisableBrush; }
            }
        }

        /// <summary>
        /// The support entry has an enable flag but no expand flag; its icon and text colour are
        /// derived from this flag.
        /// </summary>
        public bool extSupportEnabled
        {
            get { return _extSupportEnabled; }
            set
            {
                _extSupportEnabled = value;
                NotifyPropertyChanged("extSupportEnabled");
                NotifyPropertyChanged("extSupportImage");
                NotifyPropertyChanged("extSupportTextColor");
            }
        }

        public ImageSource extSupportImage
        {
            get
            {
                if (extSupportEnabled)
                { return new BitmapImage(new Uri(@"Images/support_icon.png", UriKind.Relative)); }
                else
                { return new BitmapImage(new Uri(@"Images/support_iconOFF.png", UriKind.Relative)); }
            }
        }
        public Brush extSupportTextColor
        {
            get
            {
                if (extSupportEnabled)
                { return FontEnableBrush; }
                else
                { return FontDisableBrush; }
            }
            }

        /// <summary>
        /// Clears the centre area only when the current control's Name contains "MyScanCannon" (a
        /// case-sensitive substring test). For any other control, or when it is null, nothing
        /// happens.
        /// </summary>
        public void resetMainPanel()
        {
            if ((CenterApp != null) && (CenterApp.Name.Contains("MyScanCannon")))
            {
                // The DataContext is cleared before the control is dropped, so its bindings let go
                // of their source. The CenterApp assignment then notifies and runs the collection
                // and diagnostics.
                CenterApp.DataContext = null;
                CenterApp = null;
            }
        }
        /// <summary>
        /// Auto-property that raises no notification, so bindings do not see changes made in code.
        /// </summary>
        public bool IsContolePressed { get; set; }
        /// <summary>
        /// The setter raises scanModel on every assignment, even when the same instance is passed
        /// in.
        /// </summary>
        public MyScanViewModel scanModel
        {
            get { return _scanModel; }
            set
            {
                _scanModel = value;
                NotifyPropertyChanged("scanModel");
            }

        }

        /// <summary>
        /// Same store-and-notify rule as scanModel, but it raises "scanCanonModel".
        /// </summary>
        public MyScanCannonViewModel scanCanonModel
        {
            get { return _scanCannonModel; }
            set
            {
                _scanCannonModel = value;
                NotifyPropertyChanged("scanCanonModel");
            }

        }

        /// <summary>
        /// Read-only; it changes only through the OtherLab setter.
        /// </summary>
        public bool OtherLabFull
        {
            get { return _OtherLabFull; }
        }

        public string OtherLab
        {
            get { return _OtherLab; }
            set
            {
                _OtherLab = value;

                // Null and "" both give false, while whitespace such as " " counts as filled and
                // gives true.
                if (String.IsNullOrEmpty(_OtherLab))
                {
                    _OtherLabFull = false;
                }
                else
                {
                    _OtherLabFull = true;
                }
                NotifyPropertyChanged("OtherLab");
                // Raised after the text so a binding on the flag sees the value the setter just
                // computed.
                NotifyPropertyChanged("OtherLabFull");
            }
        }

        public bool OtherShapeFull
        {
            get { return _OtherShapeFull; }
        }

        /// <summary>
        /// Same rule as OtherLab: the *Full flag is true exactly when the stored string is
        /// non-empty.
        /// </summary>
        public string OtherShape
        {
            get { return _OtherShape; }
            set
            {
                _OtherShape = value;

                if (String.IsNullOrEmpty(_OtherShape))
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
        public bool OtherColorFull
        {
            get { return _OtherColorFull; }
        }

        /// <summary>
        /// Stores the text and recomputes OtherColorFull, then raises both names.
        /// </summary>
        public string OtherColor
        {
            get { return _OtherColor; }
            set
            {
                _OtherColor = value;

                if (String.IsNullOrEmpty(_OtherColor))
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
        public bool OtherClarityFull
        {
            get { return _OtherClarityFull; }
        }

        /// <summary>
        /// Clarity text, with the same empty-versus-filled rule and double notification.
        /// </summary>
        public string OtherClarity
        {
            get { return _OtherClarity; }
            set
            {
                _OtherClarity = value;

                if (String.IsNullOrEmpty(_OtherClarity))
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
        public bool OtherFluorescenceFull
        {
            get { return _OtherFluorescenceFull; }
        }

        /// <summary>
        /// Fluorescence text, with OtherFluorescenceFull tracking whether it is non-empty.
        /// </summary>
        public string OtherFluorescence
        {
            get { return _OtherFluorescence; }
            set
            {
                _OtherFluorescence = value;

                if (String.IsNullOrEmpty(_OtherFluorescence))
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

        public bool OtherCutFull
        {
            get { return _OtherCutFull; }
        }

        /// <summary>
        /// Cut text; null or "" clears OtherCutFull.
        /// </summary>
        public string OtherCut
        {
            get { return _OtherCut; }
            set
            {
                _OtherCut = value;

                if (String.IsNullOrEmpty(_OtherCut))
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
        public bool OtherPolishFull
        {
            get { return _OtherPolishFull; }
        }

        /// <summary>
        /// Polish text; any non-empty value, whitespace included, sets OtherPolishFull.
        /// </summary>
        public string OtherPolish
        {
            get { return _OtherPolish; }
            set
            {
                _OtherPolish = value;

                if (String.IsNullOrEmpty(_OtherPolish))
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

        public bool OtherSymmetryFull
        {
            get { return _OtherSymmetryFull; }
        }

        /// <summary>
        /// Symmetry text, kept in step with OtherSymmetryFull by the setter.
        /// </summary>
        public string OtherSymmetry
        {
            get { return _OtherSymmetry; }
            set
            {
                _OtherSymmetry = value;

                if (String.IsNullOrEmpty(_OtherSymmetry))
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
        /// The assigned brush, null included, is discarded. The field becomes Yellow when
        /// cloud_storage is on and LightGray when it is off. This setter raises no notice itself;
        /// TorberioSvs raises TorberioSvsColor.
        /// </summary>
        public Brush TorberioSvsColor
        {
            get { return _TorberioSvsColor; }
            set
            {
                if (Globals.settings.cloud_storage)
                {
                    _TorberioSvsColor = Brushes.Yellow;
                }
                else
                {
                    _TorberioSvsColor = Brushes.LightGray;
                }
            }
        }
        /// <summary>
        /// The assigned brush is discarded: the field becomes Yellow when
        /// Globals.settings.ExternalCloud is on and LightGray when it is off. No notification is
        /// raised here; ExtermalAwsSvs raises it.
        /// </summary>
        public Brush ExtermalAwsSvsColor
        {
            get { return _ExtermalAwsSvsColor; }
            set
            {
                if (Globals.settings.ExternalCloud)
                {
                    _ExtermalAwsSvsColor = Brushes.Yellow;
                }
                else
                {
                    _ExtermalAwsSvsColor = Brushes.LightGray;
                }
            }
        }

        /// <summary>
        /// The same discard rule, driven by Globals.settings.external_ftp. Notification comes from
        /// the FtpSvs setter, so assign this first and FtpSvs afterwards to show a fresh brush.
        /// </summary>
        public Brush FtpSvsColor
        {
            get { return _FtpSvsColor; }
            set
            {
                if (Globals.settings.external_ftp)
                {
                    _FtpSvsColor = Brushes.Yellow;
                }
                else
                { 
                    _FtpSvsColor = Brushes.LightGray; 
                }
            }
        }

        /// <summary>
        /// Read live from Globals.settings.cloud_storage on every get. Bindings see a new value
        /// only when the TorberioSvs setter raises Torberio.
        /// </summary>
        public bool Torberio
        {
            get
            {
                if (Globals.settings.cloud_storage)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The assigned text is discarded. The field becomes "ON" or "OFF" from cloud_storage. To
        /// show a changed setting, assign both this and TorberioSvsColor, as the constructor does.
        /// Raising TorberioSvsColor alone re-reads the old stored brush.
        /// </summary>
        public string TorberioSvs
        {
            get { return _TorberioSvs; }
            set
            {
                if (Globals.settings.cloud_storage)
                {
                    _TorberioSvs = "ON";
                }
                else
                {
                    _TorberioSvs = "OFF";
                }
                NotifyPropertyChanged("Torberio");
                NotifyPropertyChanged("TorberioSvs");
                NotifyPropertyChanged("TorberioSvsColor");
            }
        }
        /// <summary>
        /// Same rule as TorberioSvs, driven by Globals.settings.ExternalCloud: "ON" or "OFF",
        /// whatever value is assigned. Reassign ExtermalAwsSvsColor too so the brush follows.
        /// </summary>
        public string ExtermalAwsSvs
        {
            get { return _ExtermalAwsSvs; }
            set
            {
                if (Globals.settings.ExternalCloud)
                {
                    _ExtermalAwsSvs = "ON";
                }
                else
                {
                    _ExtermalAwsSvs = "OFF";
                }
                NotifyPropertyChanged("ExtermalAwsSvs");
                NotifyPropertyChanged("ExtermalAwsSvsColor");
            }
        }

        /// <summary>
        /// Writes "ON" or "OFF" from Globals.settings.external_ftp, whatever text is assigned, and
        /// raises FtpSvsColor so bindings re-read the stored brush.
        /// </summary>
        public string FtpSvs
        {
            get { return _FtpSvs; }
            set
            {
                if (Globals.settings.external_ftp)
                {
                    _FtpSvs = "ON";
                }
                else
                {
                    _FtpSvs = "OFF";
                }
                NotifyPropertyChanged("FtpSvs");
                NotifyPropertyChanged("FtpSvsColor");
            }
        }

        /// <summary>
        /// Read-only mirror of whether WeightFrom is non-empty; it is updated only by that setter.
        /// </summary>
        public bool WeightFromFull
        {
            get { return _WeightFromFull; }
        }

        public bool WeightToFull
        {
            get { return _WeightToFull; }
        }

        public bool SearchTextFull
        {
            get { return _SearchTextFull; }
        }

        /// <summary>
        /// The text is stored without any numeric check. For example, "abc" sets WeightFromFull to
        /// true just as "1.5" does.
        /// </summary>
        public string WeightFrom
        {
            get { return _WeightFrom; }
            set
            {
                _WeightFrom = value;

                if (String.IsNullOrEmpty(_WeightFrom))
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

        /// <summary>
        /// Same rule as WeightFrom, for the upper end; "" or null clears WeightToFull.
        /// </summary>
        public string WeightTo
        {
            get { return _WeightTo; }
            set
            {
                _WeightTo = value;

                if (String.IsNullOrEmpty(_WeightTo))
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
        /// <summary>
        /// Null and "" mark the search as empty. Any other text, whitespace included, sets
        /// SearchTextFull.
        /// </summary>
        public string SearchText
        {
            get { return _SearchText; }
            set
            {
                _SearchText = value;

                if (String.IsNullOrEmpty(_SearchText))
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
        #endregion
    }
}
