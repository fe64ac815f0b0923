/*
 * Models one scan record for a WPF desktop app: notifying properties bound by the UI, the rules
 * that turn the saved-storage flags into page links, embed snippets, video and thumbnail paths,
 * lab certificate lookups over REST, raw SQL insert and update through NewScansDB, and the upload,
 * update and delete passes over the storage services. RecStatus drives what Link and Image show.
 * Some getters act lazily: AwsFolder may call the API and write the scan to the database, and
 * Image may start a thumbnail download. The static client is assigned only by GetCertificate1, and
 * GetGiaPDF and UpdateScanDetails execute their requests on it.
 */
using static CyreRel.GalrodorAPI;
using CyreRel.Properties;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using System.Web;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using DataFormat = RestSharp.DataFormat;

namespace CyreRel
{
    /// <summary>
    /// Bindable scan record. PropertyChanged carries the names passed to NotifyPropertyChanged, so
    /// each name must match a bound property for the view to refresh. Many setters also raise the
    /// names of derived members such as edit, Link or CanGetCert, whose getters read the value just
    /// changed.
    /// </summary>
    public class NewScan : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument, CallerMemberName fills in the calling member's name; most callers here
        /// pass names explicitly because they notify other, derived properties.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = "")
        {
            // The null-conditional call does nothing when no handler is attached, as is the case
            // while a constructor is still running.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        }
        public bool isCanonCamera { get; set; }
        public bool IsTopPlate { get; set; }
        public System.Drawing.Size CropedDimensions { get; set; }
        /// <summary>
        /// Upload progress percentage written by HandleScan_ProgressChanged; it starts at -1, and
        /// several update passes set it to 1 when they begin.
        /// </summary>
        public int prosses { get; set; } = -1;
        /// <summary>
        /// Shared by every instance: GetCertificate1 replaces it, and GetGiaPDF and
        /// UpdateScanDetails execute their requests on whatever client it last held.
        /// </summary>
        private static RestClient client;
        /// <summary>
        /// Also static and shared; GetCertificate and GetCertificate1 overwrite it before
        /// configuring their clients.
        /// </summary>
        static Uri baseUrl;
        /// <summary>
        /// Token sent by GetGiaPDF and UpdateScanDetails; GetCertificate and GetCertificateNewApi
        /// send Globals.settings.token instead.
        /// </summary>
        public string _userToken;
        public bool OnExternal { get; set; } = true;
        public string videoName;
        private string _localPath = "";
        /// <summary>
        /// When set, DoUpdate and DoUpdateFromTable replace other non-deleted scans that carry the
        /// same Name with this one.
        /// </summary>
        public bool IsOverWriteScan;
        private string _LocalSavedFolder = "";
        private string _AWSPath = "";
        private string _AwsFolder = "";
        private string _CustomFtpPath = "";
        private string _TorbeRioServerPath = "";
        private string _TorbeRioServerEmbededPath = "";
        private string _TorbeRioServerID = "";
        private string _LocalScanID = "";
        private string _FTPScanID = "";
        private string _FTPPath = "";
        private string _Owner = "";
        /// <summary>
        /// Per-pass switches: DoUpdate, DoUpdateCompanyDetails, DoUpdateB2c and DoUpdateFromTable
        /// skip a saved FTP, external AWS or local target whose switch is false. DoUpdate sets all
        /// three back to true when it finishes.
        /// </summary>
        public bool UpdateFtp = true;
        public bool UpdateExternalAWS = true;
        public bool UpdateLocal = true;
        public bool inScaningProsses;
        private CancellationToken cancellation;
        public ProcessValue CurrentProcess;
        private RecordStatus recStatus;
        public CancellationToken updateCancellationToken;
        /// <summary>
        /// Starts at "0", the value updateScanToRapnet reads as "no video created yet".
        /// </summary>
        private string _RapnetVideoID = "0";
        private string _B2CLink = "";
        /// <summary>
        /// Image adjustment levels; in this class they are only written into the database rows and
        /// ToDictionary.
        /// </summary>
        public float saturationLevel;
        public float hueLevel;
        public float brightnessLevel;
        public float contrastLevel;
        public double sharpenLevel;

        public int fps;

        private int _spinIterval;
        /// <summary>
        /// When true and Rapnet is still false, DoUpdate and a full DoUpload call
        /// updateScanToRapnet after the storage pass.
        /// </summary>
        public bool shouldUpdateOnRapnet;
        public int scanInProcessingShouldDeleteCount;
        public int scanInProcessingCount;
        private bool _PairScan = false;
        /// <summary>
        /// Backing field of Changed; RapnetServies reads this field directly.
        /// </summary>
        public bool _Changed = false;
        public bool _TextBoxsEnabled = false;
        public bool _CheckBoxsEnabled = false;
        private bool _IsSelected = false;
        private bool _B2C = false;
        private string image = "";
        private List<string> _clarityList;
        private List<string> _itemList;
        private List<string> _colorList;
        private string _SizeValue;
        private List<string> _BgList;
        private List<string> _typeList;
        private List<string> _shapeList;
        private List<string> _labList;
        public bool Video;
        private List<string> _CatagoryList;
        private List<string> _SettingList;
        private List<string> _MetalList;
        private bool size;
        private string _RapnetPair1VideoID = "0";
        private string _RapnetPair2VideoID = "0";

        /// <summary>
        /// String constants for ScanType; ScanTypeDTO maps incoming text onto them and falls back
        /// to OnPlate.
        /// </summary>
        public class ScanTypes
        {
            public const string OnPlate = "OnPlate";
            public const string OnHolder = "OnHolder";
            public const string B2C = "B2C";
            public const string B2B = "B2B";
            public const string Empty = "";
        }
        /// <summary>
        /// Numbering constructor. With true it assigns a new GUID, the current time, the configured
        /// frame count, Created status and the next scan number, and copies the global storage
        /// flags. With false every member keeps its default, including an empty ScanID GUID.
        /// </summary>
        public NewScan(bool NewScanNumber)
        {
            if (NewScanNumber)
            {
                this.ScanID = Guid.NewGuid();
                var us = new System.Globalization.CultureInfo("en-US");
                // Formatting in en-US and parsing the text back drops the sub-second part, so
                // ScanDate matches the text AddScanToDB writes; the Parse call itself uses the
                // current culture.
                this.ScanDate = DateTime.Parse(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", us).Replace("-", "/"));
                // The NumOfFrames setter would also fall back to this setting if the value were
                // zero.
                NumOfFrames = Globals.settings.fps_customValue;
                RecStatus = RecordStatus.Created;
                // Id and ScanNumber start equal: one more than the largest Number in the Scans
                // table, as NewScansDB.GetLastId reports it.
                this.ScanNumber = Id = NewScansDB.GetLastId("Scans", "Number") + 1;

                // The storage flags are a snapshot taken now, so later changes to the settings do
                // not alter where this scan counts as saved.
                this.savedAWS = Globals.settings.cloud_storage;
                this.savedFTP = Globals.settings.external_ftp;
                this.SavedExternalAws = Globals.settings.ExternalCloud;
                this.savedLocal = Globals.settings.local_storage;

            }

        }

        /// <summary>
        /// Parameterless constructor for loaders: only a new GUID is set, and ScanNumber stays zero
        /// until AddUpdateScanInDB gives it a number on insert.
        /// </summary>
        public NewScan()
        {
            this.ScanID = Guid.NewGuid();
        }
        /// <summary>
        /// Copies identity, basic stone details, display toggles and storage locations from NS onto
        /// this instance. Item, Stype, Catagory, Setting, Metal, SBackground and the grading fields
        /// such as Cut keep this instance's values.
        /// </summary>
        public void updatefromoldscan(NewScan NS)
        {
            this.ScanID = NS.ScanID;
            this.Id = NS.Id;
            this.Name = NS.Name;
            this.Shape = NS.Shape;
            this.Size = NS.Size;
            this.Weight = NS.Weight;
            this.Clarity = NS.Clarity;
            this.Color = NS.Color;
            this.Lab = NS.Lab;
            // Assigning deleted only sets the backing field; the deleted getter reports RecStatus,
            // which is not copied here.
            this.deleted = NS.deleted;
            this.FrontPic = NS.FrontPic;
            this.BackPic = NS.BackPic;
            this.RightPic = NS.RightPic;
            this.LeftPic = NS.LeftPic;
            // A zero frame count from NS is replaced by the settings value inside the NumOfFrames
            // setter.
            this.NumOfFrames = NS.NumOfFrames;
            this.ScanDate = NS.ScanDate;
            this.Link = NS.Link;
            this.Zoom = NS.Zoom;
            this.ShowCert = NS.ShowCert;
            this.SizeValue = NS.SizeValue;
            this.NumOfStones = NS.NumOfStones;
            this.Cert_Number = NS.Cert_Number;
            this.Comments = NS.Comments;
            this.CompanyDetalesAndLogo = NS.CompanyDetalesAndLogo;
            this.GTG = NS.GTG;
            this.Rapnet = NS.Rapnet;
            this.savedFTP = NS.savedFTP;
            this.savedAWS = NS.savedAWS;
            this.SavedExternalAws = NS.SavedExternalAws;
            this.localPath = NS.localPath;
            this.LocalSavedFolder = NS.LocalSavedFolder;
            this.AWSPath = NS.AWSPath;
            this.AwsFolder = NS.AwsFolder;
            this.CustomFtpPath = NS.CustomFtpPath;
            this.TorbeRioServerPath = NS.TorbeRioServerPath;
            this.TorbeRioServerEmbededPath = NS.TorbeRioServerEmbededPath;
            this.TorbeRioServerID = NS.TorbeRioServerID;
            this.FTPScanID = NS.FTPScanID;
            this.AWSPath = NS.AWSPath;
            this.FTPPath = NS.FTPPath;

            this.pair_scan1No = NS.pair_scan1No;
            this.pair_scan2No = NS.pair_scan2No;
        }
        /// <summary>
        /// Value equality over the descriptive fields and display toggles. ScanID, ScanNumber,
        /// status and storage locations are not compared, so two distinct scans with the same
        /// details are equal. The edit property relies on this to compare against
        /// NewScansDB.TempNewScan.
        /// </summary>
        public static bool operator ==(NewScan NS, NewScan NS2)
        {
            try
            {
                // IsInstanceOfType is false for null, so these two tests return false when exactly
                // one side is null and true when both are.
                if (!typeof(NewScan).IsInstanceOfType(NS) | !typeof(NewScan).IsInstanceOfType(NS2))
                {
                    if (typeof(NewScan).IsInstanceOfType(NS) || typeof(NewScan).IsInstanceOfType(NS2))
                        return false;
                }
                if (!typeof(NewScan).IsInstanceOfType(NS) && !typeof(NewScan).IsInstanceOfType(NS2))
                    return true;
                // NS2 is known to be non-null here; this comparison re-enters the operator with a
                // null right side, which the first test answers with false, so execution
                // continues.
                if (NS2 == null)
                    return false;

                // Strings compare by value with C# string ==, so a null field and an empty one
                // count as different.
                if (NS2.Name == NS.Name
                && NS2.Shape == NS.Shape
                && NS2.Size == NS.Size
                && NS2.Weight == NS.Weight
                && NS2.Clarity == NS.Clarity
                && NS2.Color == NS.Color
                && NS2.SBackground == NS.SBackground
                && NS2.Lab == NS.Lab

                && NS2.FrontPic == NS.FrontPic
                && NS2.BackPic == NS.BackPic
                && NS2.RightPic == NS.RightPic
                && NS2.LeftPic == NS.LeftPic
                && NS2.Item == NS.Item
                && NS2.Stype == NS.Stype
                && NS2.Catagory == NS.Catagory
                && NS2.Setting == NS.Setting
                && NS2.SizeValue == NS.SizeValue
                && NS2.Zoom == NS.Zoom
                && NS2.certFile == NS.certFile
                && NS2.Metal == NS.Metal
                && NS2.CTW == NS.CTW
                && NS2.NumOfStones == NS.NumOfStones
                && NS2.Brand == NS.Brand
                && NS2.Cut == NS.Cut
                && NS2.Polish == NS.Polish
                && NS2.Symmetry == NS.Symmetry
                && NS2.Fluorescence == NS.Fluorescence
                && NS2.Depth == NS.Depth
                && NS2.Table == NS.Table
                && NS2.Measurements == NS.Measurements
                && NS2.Culet == NS.Culet
                && NS2.Girdle == NS.Girdle
                && NS2.Cert_Number == NS.Cert_Number
                && NS2.Comments == NS.Comments
                && NS2.RAP == NS.RAP
                && NS2.Ct == NS.Ct
                && NS.GTG == NS2.GTG
                && NS2.CompanyDetalesAndLogo == NS.CompanyDetalesAndLogo
                && NS2.ShowCert == NS.ShowCert)
                    return true;

                return false;
            }
            catch
            {
                // Reached only when reading a member throws; the fallback reports equal when
                // NS.ToString() yields null or itself throws.
                try
                {
                    if (NS.ToString() == null)
                        return true;
                    else
                        return false;
                }
                catch
                {
                    return true;
                }
            }

        }
        /// <summary>
        /// Plain negation of ==, with any exception counted as unequal.
        /// </summary>
        public static bool operator !=(NewScan NS, NewScan NS2)
        {
            try
            {
                if (NS == NS2)
                    return false;
                else
                    return true;
            }
            catch
            {
                return true;
            }

        }
        /// <summary>
        /// Copies only where the scan is stored (flags, paths, server IDs, video state and
        /// certificate file), then clears Link and Image so both getters rebuild from the new
        /// storage the next time the view reads them.
        /// </summary>
        public void UpdateServie(NewScan NS)
        {
            this.savedLocal = NS.savedLocal;
            this.savedFTP = NS.savedFTP;
            this.savedAWS = NS.savedAWS;
            SavedExternalAws = NS.SavedExternalAws;
            this.localPath = NS.localPath;
            this.LocalSavedFolder = NS.LocalSavedFolder;
            this.AWSPath = NS.AWSPath;
            this.AwsFolder = NS.AwsFolder;
            this.CustomFtpPath = NS.CustomFtpPath;
            this.TorbeRioServerPath = NS.TorbeRioServerPath;
            this.TorbeRioServerEmbededPath = NS.TorbeRioServerEmbededPath;
            this.TorbeRioServerID = NS.TorbeRioServerID;
            this.FTPScanID = NS.FTPScanID;
            this.AWSPath = NS.AWSPath;
            this.FTPPath = NS.FTPPath;
            this.Video = NS.Video;
            this.IsVideoCreated = NS.IsVideoCreated;
            // Clearing through the setters already fires their own notifications; the explicit
            // calls below repeat Link and Image and add PairList.
            this.Link = "";
            this.Image = "";
            this.certFile = NS.certFile;
            NotifyPropertyChanged("Link");
            NotifyPropertyChanged("Image");
            NotifyPropertyChanged("PairList");
        }
        /// <summary>
        /// Copy constructor. Zoom, GTG and Rapnet are copied straight into their fields, so those
        /// setters' notifications are not raised; the other members go through their setters.
        /// </summary>
        public NewScan(NewScan NS)
        {
            this.ScanID = NS.ScanID;
            // Changed runs before the pair numbers are copied and uses PairScan, which still sees
            // zeros, so TextBoxsEnabled follows NS.Changed even when NS is a pair scan.
            this.Changed = NS.Changed;
            this.Id = NS.Id;
            // Reading NS.Image may start a thumbnail download or file copy for NS. The setter here
            // runs before the pair numbers are copied, so it takes the non-pair path and stores
            // the value as given.
            this.Image = NS.Image;
            this.Name = NS.Name;
            this.Stype = NS.Stype;
            this.Shape = NS.Shape;
            this.Size = NS.Size;
            this.Weight = NS.Weight;
            this.Clarity = NS.Clarity;
            this.Color = NS.Color;
            this.SBackground = NS.SBackground;
            this.Lab = NS.Lab;
            this.deleted = NS.deleted;
            this.FrontPic = NS.FrontPic;
            this.BackPic = NS.BackPic;
            this.RightPic = NS.RightPic;
            this.LeftPic = NS.LeftPic;
            this.NumOfFrames = NS.NumOfFrames;
            this.ScanDate = NS.ScanDate;
            this.Item = NS.Item;
            // Reading NS.Link recomputes the link or status text from NS's RecStatus; the setter
            // then stores that text in this instance's link field.
            this.Link = NS.Link;
            this._Zoom = NS.Zoom;
            this.ShowCert = NS.ShowCert;
            this.SizeValue = NS.SizeValue;
            this.NumOfStones = NS.NumOfStones;
            this.Catagory = NS.Catagory;
            this.Setting = NS.Setting;
            this.Metal = NS.Metal;
            this.CTW = NS.CTW;
            this.NumOfStones = NS.NumOfStones;
            this.Brand = NS.Brand;
            this.Cut = NS.Cut;
            this.Polish = NS.Polish;
            this.Symmetry = NS.Symmetry;
            this.Fluorescence = NS.Fluorescence;
            this.Depth = NS.Depth;
            this.Table = NS.Table;
            this.Measurements = NS.Measurements;
            this.Culet = NS.Culet;
            this.Girdle = NS.Girdle;
            this.Cert_Number = NS.Cert_Number;
            this.Comments = NS.Comments;
            this.RAP = NS.RAP;
            this.Ct = NS.Ct;
            this.CompanyDetalesAndLogo = NS.CompanyDetalesAndLogo;
            this._GTG = NS.GTG;
            this._Rapnet = NS.Rapnet;

            this.savedFTP = NS.savedFTP;
            this.savedAWS = NS.savedAWS;
            SavedExternalAws = NS.SavedExternalAws;
            this.localPath = NS.localPath;
            this.LocalSavedFolder = NS.LocalSavedFolder;
            this.AWSPath = NS.AWSPath;
            this.AwsFolder = NS.AwsFolder;
            this.CustomFtpPath = NS.CustomFtpPath;
            this.TorbeRioServerPath = NS.TorbeRioServerPath;
            this.TorbeRioServerEmbededPath = NS.TorbeRioServerEmbededPath;
            this.TorbeRioServerID = NS.TorbeRioServerID;
            this.FTPScanID = NS.FTPScanID;
            this.AWSPath = NS.AWSPath;
            this.CompanyName = NS.CompanyName;
            this.FTPPath = NS.FTPPath;

            this.pair_scan1No = NS.pair_scan1No;
            this.pair_scan2No = NS.pair_scan2No;
            this.certFile = NS.certFile;
            NotifyPropertyChanged("Id");
            NotifyPropertyChanged("Name");
            NotifyPropertyChanged("Shape");
            NotifyPropertyChanged("Weight");
            NotifyPropertyChanged("Clarity");
            NotifyPropertyChanged("Color");
            NotifyPropertyChanged("Lab");
            NotifyPropertyChanged("deleted");
            NotifyPropertyChanged("FrontPic");
            NotifyPropertyChanged("BackPic");
            NotifyPropertyChanged("NumOfFrames");
            NotifyPropertyChanged("Item");
            NotifyPropertyChanged("Link");
            NotifyPropertyChanged("Catagory");
            NotifyPropertyChanged("Setting");
            NotifyPropertyChanged("Metal");
            NotifyPropertyChanged("CTW");
            NotifyPropertyChanged("NumOfStones");
            NotifyPropertyChanged("Brand");
            NotifyPropertyChanged("Cut");
            NotifyPropertyChanged("Polish");
            NotifyPropertyChanged("Symmetry");
            NotifyPropertyChanged("Fluorescence");
            NotifyPropertyChanged("Depth");
            NotifyPropertyChanged("Table");
            NotifyPropertyChanged("Measurements");
            NotifyPropertyChanged("Culet");
            NotifyPropertyChanged("Cert_Number");
            NotifyPropertyChanged("Girdle");
            NotifyPropertyChanged("Comments");
            NotifyPropertyChanged("Size");
            NotifyPropertyChanged("RAP");
            NotifyPropertyChanged("SBackground");
            NotifyPropertyChanged("Ct");
            NotifyPropertyChanged("ShowCert");
            NotifyPropertyChanged("Changed");
            NotifyPropertyChanged("Zoom");
        }
        /// <summary>
        /// Each status change refreshes the members whose text or style depends on it: Link,
        /// LinkStyle, IsLink and RowVisibility.
        /// </summary>
        public RecordStatus RecStatus
        {
            get { return this.recStatus; }
            set
            {
                this.recStatus = value;

                NotifyPropertyChanged("RecStatus");
                NotifyPropertyChanged("IsLink");
                NotifyPropertyChanged("LinkStyle");
                NotifyPropertyChanged("Link");
                NotifyPropertyChanged("RowVisibility");
            }
        }
        public bool logoUpdate { get; set; }
        /// <summary>
        /// The four saved flags say where this scan's files live. Link builders test them in the
        /// order AWS, external AWS, FTP, local; DeleteScan walks them in the reverse order.
        /// </summary>
        public bool savedLocal { get; set; }
        public bool savedFTP { get; set; }
        public bool savedAWS { get; set; }
        public bool SavedExternalAws { get; set; }

        /// <summary>
        /// Lazy default: when the scan is saved locally and no path is set, the getter stores
        /// local_path/data/scans/&lt;name cleaned by Utils.FixSpecialChars&gt;/scanresult.html and
        /// keeps it, so a later rename does not change the stored path.
        /// </summary>
        public string localPath
        {
            get
            {

                if (this.savedLocal && String.IsNullOrWhiteSpace(_localPath))
                {
                    string fixedpath = Globals.local_path + "/data/scans/" + Utils.FixSpecialChars(this.Name);

                    localPath = fixedpath + "/scanresult.html";
                }

                return _localPath;
            }
            set { _localPath = value; }
        }
        public string LocalSavedFolder
        {
            get { return _LocalSavedFolder; }
            set { _LocalSavedFolder = value; }
        }

        public string AWSPath
        {
            get
            {
                return _AWSPath;
            }
            set
            {
                _AWSPath = value;
            }
        }

        /// <summary>
        /// Lazy, with side effects: when no folder is cached but a server ID exists, the getter
        /// fetches the folder from the API (AWS) or derives it from the cleaned Name (external
        /// AWS), then immediately writes the scan to the database without a backup. Without a
        /// server ID, or with neither flag set, it stays empty.
        /// </summary>
        public string AwsFolder
        {
            get
            {
                if (String.IsNullOrEmpty(_AwsFolder) && !string.IsNullOrEmpty(TorbeRioServerID))
                { 

                    if (savedAWS)
                    {
                        // The value is cached before AddUpdateScanInDB runs, so the nested
                        // database write's own read of AwsFolder finds it set when the API
                        // returned a non-empty folder.
                        _AwsFolder = Globals.TorberioAPI.GetScanPath(TorbeRioServerID);
                        this.AddUpdateScanInDB(backup: false, from: "NewScan/AwsFolder 506");
                    }
                    else if (SavedExternalAws)
                    {
                        _AwsFolder = Utils.FixSpecialChars(Name);
                        AddUpdateScanInDB(backup: false, from: "NewScan/AwsFolder 512");
                    }
                }
                return _AwsFolder;
            }
            set
            {
                _AwsFolder = value;

            }
        }
        public string CustomFtpPath
        {
            get { return _CustomFtpPath; }
            set { _CustomFtpPath = value; }
        }
        public bool NoCounter { get; set; }

        /// <summary>
        /// Lazy short link for AWS scans, built once from AwsFolder and the server ID and then
        /// cached. Other storages leave it empty unless it is assigned. Reading it can trigger
        /// AwsFolder's API call and database write.
        /// </summary>
        public string TorbeRioServerPath
        {
            get
            {
                if (String.IsNullOrEmpty(_TorbeRioServerPath))
                {
                    if (!String.IsNullOrEmpty(TorbeRioServerID))
                    {
                        if (savedAWS)
                        {
                            // An AwsFolder of "local" yields the literal path "local";
                            // SaveThumbnail, SaveImage and SavePairImage skip any link that
                            // contains that text.
                            if (AwsFolder != "local")
                            {
                                String hashString = "";
                                using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                                {
                                    // Lowercase hex MD5 of the folder's UTF-8 bytes, of which only
                                    // the first four characters are used. Example: a hash starting
                                    // 9f3c with server ID 123 gives AWS_SHORT_URL + "9f3c_123".
                                    hashString = String.Join("", md5.ComputeHash(Encoding.UTF8.GetBytes(AwsFolder)).Select(ba => ba.ToString("x2")));
                                }
                                string id = TorbeRioServerID;
                                _TorbeRioServerPath = Globals.AWS_SHORT_URL + hashString.Substring(0, 4) + "_" + id;
                            }
                            else
                            {
                                _TorbeRioServerPath = "local";
                            }
                        }

                    }
                }
                return _TorbeRioServerPath;
            }
            set { _TorbeRioServerPath = value; }
        }
        /// <summary>
        /// Alias pair: the DiaCam names read and write the same values as the TorbeRio server path
        /// and ID.
        /// </summary>
        public string DiaCamServerPath { get => TorbeRioServerPath; set => TorbeRioServerPath = value; }
        public string DiaCamServerID { get => TorbeRioServerID; set => TorbeRioServerID = value; }
        public string TorbeRioServerEmbededPath
        {
            get
            {
                return _TorbeRioServerEmbededPath;
            }
            set { _TorbeRioServerEmbededPath = value; }
        }
        public string TorbeRioServerID
        {
            get { return _TorbeRioServerID; }
            set
            {
                _TorbeRioServerID = value;
            }
        }
        /// <summary>
        /// Lazy for local scans: calls Globals.TorberioAPI.GenerateAwsPath with the size of
        /// LocalSavedFolder and caches the "id" entry of the answer. A null answer is logged and
        /// any exception swallowed, leaving "" so the next read tries again.
        /// </summary>
        public string LocalScanID
        {
            get
            {
                if (this.savedLocal && String.IsNullOrEmpty(_LocalScanID))
                {
                    try
                    {
                        var getAwsPath = Globals.TorberioAPI.GenerateAwsPath("scanresult.html", "local", Utils.GetDirectorySize(LocalSavedFolder), true);
                        if (getAwsPath == null)
                        {
                            Utils.LogInfo("NewScan/LocalScanID: *** ERROR! *** connection to API server failed");
                        }
                        else
                        {
                            _LocalScanID = getAwsPath["id"];
                        }
                    }
                    catch { }
                }
                return _LocalScanID;
            }
            set { _LocalScanID = value; }
        }
        public string FTPScanID
        {
            get { return _FTPScanID; }
            set { _FTPScanID = value; }
        }

        public string FTPPath
        {
            get { return _FTPPath; }
            set { _FTPPath = value; }
        }

        public string Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }
        /// <summary>
        /// Zero or negative means "use the global spin interval": the setter stores the setting
        /// instead, and the getter also falls back when the field is not positive. Example:
        /// assigning -5 stores Globals.settings.spinInterval.
        /// </summary>
        public int spinIterval
        {
            get
            {
                if (_spinIterval > 0) return _spinIterval;
                else return Globals.settings.spinInterval;
            }
            set
            {
                if (value > 0) _spinIterval = value;
                else _spinIterval = Globals.settings.spinInterval;
                NotifyPropertyChanged("spinIterval");
            }
        }
        /// <summary>
        /// True when this scan differs in its compared fields from NewScansDB.TempNewScan, using
        /// the value-based != operator; several setters raise "edit" so the view re-reads it.
        /// </summary>
        public bool edit { get { return this != NewScansDB.TempNewScan; } }
        /// <summary>
        /// A scan counts as a pair only when both pair_scan1No and pair_scan2No are non-zero; 4 and
        /// 0 gives false. The setter stores _PairScan, which this getter does not consult, so
        /// assigning PairScan only raises the notification.
        /// </summary>
        public bool PairScan
        {
            get
            {
                if (pair_scan1No != 0 && pair_scan2No != 0) return true;
                else return false;
            }
            set
            {
                this._PairScan = value;
                NotifyPropertyChanged("PairScan");
            }
        }
        /// <summary>
        /// Entering or leaving edit mode: check boxes follow the flag, text boxes follow it only
        /// for single scans, and every edit-dependent view member is re-read.
        /// </summary>
        public bool Changed
        {
            get
            {
                return _Changed;
            }
            set
            {
                _Changed = value;
                this.CheckBoxsEnabled = value;
                if (!PairScan)
                    this.TextBoxsEnabled = value;
                else
                    this.TextBoxsEnabled = false;
                NotifyPropertyChanged("Changed");
                NotifyPropertyChanged("IsSelected");
                NotifyPropertyChanged("ShowEditButton");
                NotifyPropertyChanged("IsEditMode");
                NotifyPropertyChanged("CanGetCert");
                NotifyPropertyChanged("CatagoryList");
                NotifyPropertyChanged("RapnetServies");
                NotifyPropertyChanged("CanDeleteCert");
            }
        }

        public bool TextBoxsEnabled
        {
            get
            {
                return this._TextBoxsEnabled;
            }
            set
            {
                this._TextBoxsEnabled = value;
                NotifyPropertyChanged("TextBoxsEnabled");
                NotifyPropertyChanged("IsSelected");
                NotifyPropertyChanged("ShowEditButton");
                NotifyPropertyChanged("IsEditMode");
                NotifyPropertyChanged("CanGetCert");
                NotifyPropertyChanged("CatagoryList");
                NotifyPropertyChanged("RapnetServies");
            }
        }
        public bool CheckBoxsEnabled
        {
            get
            {
                return this._CheckBoxsEnabled;
            }
            set
            {
                this._CheckBoxsEnabled = value;
                NotifyPropertyChanged("CheckBoxsEnabled");
                NotifyPropertyChanged("IsSelected");
                NotifyPropertyChanged("ShowEditButton");
                NotifyPropertyChanged("IsEditMode");
                NotifyPropertyChanged("CanGetCert");
                NotifyPropertyChanged("CatagoryList");
                NotifyPropertyChanged("RapnetServies");
            }
        }
        /// <summary>
        /// Rapnet controls are offered only while editing and only when the global Rapnet setting
        /// is on.
        /// </summary>
        public bool RapnetServies { get { if (Globals.settings.RapnetChecked && _Changed) return true; else return false; } }
        /// <summary>
        /// Null or empty reads as "0", so the int.Parse calls in the rapnet methods never receive
        /// an empty string.
        /// </summary>
        public string RapnetVideoID
        {
            get
            {
                if (!String.IsNullOrEmpty(_RapnetVideoID)) return _RapnetVideoID;
                else return "0";
            }
            set { _RapnetVideoID = value; NotifyPropertyChanged("RapnetVideoID"); }
        }
        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }
            set
            {
                this._IsSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }
        public int Id { get; set; }
        public string BaseLink { get; set; }
        /// <summary>
        /// B2C and B2CLink changes also refresh edit.
        /// </summary>
        public bool B2C
        {
            get { return _B2C; }
            set
            {
                _B2C = value;

                NotifyPropertyChanged("B2C");
                NotifyPropertyChanged("edit");
            }
        }
        public string B2CLink
        {
            get { return _B2CLink; }
            set { _B2CLink = value; NotifyPropertyChanged("B2CLink"); NotifyPropertyChanged("edit"); }
        }
        /// <summary>
        /// Refreshes the cached list thumbnail for a completed scan. The cached jpg is deleted,
        /// then either a background download starts while image points at the remote thumbnail URL,
        /// or for local scans the first normal cam1 frame is copied in. Any other status clears
        /// image.
        /// </summary>
        public void renewImage()
        {
            if (this.RecStatus == RecordStatus.UploadComplete && this.RecStatus != RecordStatus.Deleted)
            {
                if (File.Exists(Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg"))
                {
                    try
                    {
                        File.Delete(Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg");
                    }
                    catch { }
                }
                if (!this.savedLocal)
                {
                    // Runs on a worker thread; SaveThumbnail later points image at the downloaded
                    // file or clears it, and notifies.
                    Task.Run(() => { this.SaveThumbnail(Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg", true); });
                    this.image = this.thumbnailLink();
                }
                else
                {
                    if (File.Exists(this.LocalSavedFolder + "/cam1/cam1_normal_001.jpg"))
                    {
                        File.Copy(this.LocalSavedFolder + "/cam1/cam1_normal_001.jpg", Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg");
                        this.image = Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg";
                    }
                }
            }
            else this.image = null;
            NotifyPropertyChanged("Image");
            NotifyPropertyChanged("edit");
        }

        /// <summary>
        /// Working folders are keyed by the ScanID GUID rather than the name:
        /// data/scans/&lt;guid&gt; with its cam1 subfolder, and data/camera1/&lt;guid&gt; for
        /// temporary capture, each made absolute with Path.GetFullPath.
        /// </summary>
        public string LocalScanCam1Folder
        {
            get
            {
                return Path.GetFullPath(Globals.local_path + "/data/scans/" + this.ScanID.ToString() + "/cam1");
            }
        }
        public string LocalScanFolder
        {
            get
            {
                return Path.GetFullPath(Globals.local_path + "/data/scans/" + this.ScanID.ToString());
            }
        }

        public string LocalTempScanFolder
        {
            get
            {
                return Path.GetFullPath(Globals.local_path + "/data/camera1/" + this.ScanID.ToString());
            }
        }
        /// <summary>
        /// Status-driven thumbnail. For a completed scan or a busy status (any enum name containing
        /// Updating or WaitTo, CreatingVideo, DowloadingFiles) it returns the cached jpg under
        /// data/thumbnail named by ScanNumber, creating it first when missing. Otherwise pair scans
        /// show the pair icon and others show nothing.
        /// </summary>
        public string Image
        {
            get
            {
                // Matching enum names by substring means any status whose name contains Updating
                // or WaitTo also counts here.
                if ((this.RecStatus == RecordStatus.UploadComplete)
                    || (this.RecStatus.ToString().Contains("Updating") || this.RecStatus == RecordStatus.CreatingVideo || this.RecStatus == RecordStatus.DowloadingFiles || this.RecStatus.ToString().Contains("WaitTo"))
                    )
                {
                    if (this.RecStatus != RecordStatus.Deleted)
                    {
                        // A missing cache file starts a background download for remote scans and
                        // returns the previous image value meanwhile; local scans copy the first
                        // cam1 frame synchronously.
                        if (!File.Exists(Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg"))
                        {
                            if (!savedLocal) {
                                Task.Run(() => { this.SaveThumbnail(Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg", true); });
                            }
                            else
                            {
                                if (File.Exists(LocalSavedFolder + "/cam1/cam1_normal_001.jpg"))
                                {
                                    File.Copy(LocalSavedFolder + "/cam1/cam1_normal_001.jpg", Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg");
                                    this.image = Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg";
                                }
                            }

                        }
                        else this.image = Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg";
                    }
                }
                else
                {
                    if (this.PairScan)
                        this.image = "Images/Pair icon.png";
                    else
                        this.image = null;
                }
                return this.image;
            }
            // Pair scans ignore the assigned value: they use the cached thumbnail when it has
            // bytes, otherwise the pair icon, also when the file is missing and FileInfo.Length
            // throws. Other scans store the value, and clearing it on a deleted scan also removes
            // a zero-length cached thumbnail.
            set
            {
                if (!this.PairScan)
                {
                    this.image = value;
                    if ((value == null || value == "") && this.RecStatus == RecordStatus.Deleted)
                    {
                        try
                        {
                            if (new FileInfo(Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg").Length == 0)
                                File.Delete(Globals.local_path + "/data/thumbnail/" + this.Id.ToString() + ".jpg");
                        }
                        catch { }
                    }
                }
                else
                {
                    try { if (new FileInfo(Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg").Length > 0) this.image = Globals.local_path + "/data/thumbnail/" + this.ScanNumber.ToString() + ".jpg"; else this.image = "Images/Pair icon.png"; }
                    catch { this.image = "Images/Pair icon.png"; }
                }
                NotifyPropertyChanged("Image");

                NotifyPropertyChanged("edit");
            }
        }
        private string _Stype = "";
        /// <summary>
        /// Type within the Item family (a colour for diamonds, a piece for jewelry per TypeList);
        /// changing it refreshes CatagoryList and MetalList.
        /// </summary>
        public string Stype
        {
            get
            {
                return _Stype;
            }
            set
            {
                _Stype = value;

                NotifyPropertyChanged("Stype");
                NotifyPropertyChanged("CatagoryList");
                NotifyPropertyChanged("MetalList");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Item = "";
        /// <summary>
        /// Changing the item family refreshes TypeList and the jewelry-dependent layout members
        /// IsItStone and col.
        /// </summary>
        public string Item
        {
            get
            {
                return _Item;
            }
            set
            {

                _Item = value;
                NotifyPropertyChanged("Item");
                NotifyPropertyChanged("edit");
                NotifyPropertyChanged("IsItStone");
                NotifyPropertyChanged("col");
                NotifyPropertyChanged("TypeList");
            }
        }
        /// <summary>
        /// Public backing field of ScanID; the setter adds nothing, so writing either has the same
        /// effect.
        /// </summary>
        public Guid _scanid;
        public Guid ScanID
        {
            get
            {
                return _scanid;
            }
            set
            {
                _scanid = value;

            }
        }
        private string _Name = "";
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;

                NotifyPropertyChanged("Name");
                NotifyPropertyChanged("Link");
                NotifyPropertyChanged("edit");
            }
        }

        /// <summary>
        /// Name cleaned by Utils.FixSpecialChars; certLink passes it to fixWrongPaths as the folder
        /// name.
        /// </summary>
        public string FixedSpecialCharsName
        {
            get
            {
                return Utils.FixSpecialChars(Name);
            }
        }
        /// <summary>
        /// Default frame count for instances not built by the numbering constructor.
        /// </summary>
        public int _NumOfFrames = 150;



        /// <summary>
        /// Built fresh on every read. When the current Clarity is not one of the standard grades,
        /// including empty or null, it is put first so a bound combo box can still show it: Clarity
        /// "SI2+" gives "SI2+", "FL", "IF" and so on. The setter only notifies.
        /// </summary>
        public List<string> ClarityList
        {
            get
            {
                var list = new List<string> { "FL", "IF", "VVS1", "VVS2", "VS1", "VS2", "SI1", "SI2", "SI3", "I1", "I2", "I3", "P1", "P2", "P3" };
                if (!list.Contains(this.Clarity))
                {
                    return new List<string> { Clarity, "FL", "IF", "VVS1", "VVS2", "VS1", "VS2", "SI1", "SI2", "SI3", "I1", "I2", "I3", "P1", "P2", "P3" };
                }
                return list;
            }
            set
            {
                _clarityList = value;
                NotifyPropertyChanged("ClarityList");
            }
        }
        /// <summary>
        /// Fixed item families; these strings must match the case labels in TypeList and the
        /// "Jewelry" tests in IsItStone and col.
        /// </summary>
        public List<string> ItemList
        {
            get
            {
                return new List<string> { "Diamond", "Gem Stone", "Rough", "Jewelry" };
            }
            set
            {
                _itemList = value;
                NotifyPropertyChanged("TypeList");
                NotifyPropertyChanged("ShapeList");
            }
        }
        /// <summary>
        /// Same current-value-first rule as ClarityList, for the D to Z colour letters.
        /// </summary>
        public List<string> ColorList
        {
            get
            {
                var list = new List<string> { "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
                if (!list.Contains(this.Color))
                {
                    return new List<string> { Color, "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
                }
                return list;
            }
            set
            {
                _colorList = value;
                NotifyPropertyChanged("ColorList");
            }
        }
        /// <summary>
        /// Write-only index into SizeList: 0 gives "50%", 1 gives "75%", 2 or more gives "100%". A
        /// negative index throws from the list indexer, and no notification is raised.
        /// </summary>
        public int SizeValueFromIndex
        {
            set
            {
                if (value >= 3)
                {
                    _SizeValue = this.SizeList[2];
                }
                else
                {
                    _SizeValue = this.SizeList[value];
                }
            }
        }
        /// <summary>
        /// Accepts only entries of SizeList or text that parses to index 1 or 2: "75%" stays "75%"
        /// and "2" becomes "100%", while "0", "9" and other numbers leave the old value.
        /// Non-numeric text makes int.Parse throw; the catch logs it and the value is unchanged.
        /// The notifications fire in every case.
        /// </summary>
        public string SizeValue
        {
            get
            {
                return _SizeValue;
            }
            set
            {
                try
                {
                    if (this.SizeList.Contains(value))
                    {
                        _SizeValue = this.SizeList[(this.SizeList.IndexOf(value))];
                    }
                    else if (this.SizeList.Count > int.Parse(value) && int.Parse(value) > 0)

                    {
                        _SizeValue = this.SizeList[(int.Parse(value))];
                    }
                }
                catch
                {
                    Utils.LogInfo("NewScan/SizeValue", "Exception", "int.Parse(value) failed");
                }
                NotifyPropertyChanged("SizeValue");
                NotifyPropertyChanged("Size");
                NotifyPropertyChanged("edit");
            }
        }
        /// <summary>
        /// True only when SizeValue is exactly "100%".
        /// </summary>
        public bool IsChangeSizeEnabled
        {
            get
            {
                return this.SizeValue == SizeList[2];
            }
        }
        /// <summary>
        /// New list on every call; SizeValueFromIndex, SizeValue and IsChangeSizeEnabled rely on
        /// the positions 0 to 2 of these three entries.
        /// </summary>
        public List<string> SizeList
        {
            get
            {
                return new List<string> { "50%", "75%", "100%" };
            }
        }
        /// <summary>
        /// Same current-value-first rule for SBackground.
        /// </summary>
        public List<string> BgList
        {
            get
            {
                var list = new List<string> { "White", "Black", "Gray" };
                if (!list.Contains(this.SBackground))
                {
                    return new List<string> { SBackground, "White", "Black", "Gray" };
                }
                return list;
            }
            set
            {
                _BgList = value;
                NotifyPropertyChanged("SBackground");
                NotifyPropertyChanged("edit");
            }
        }
        /// <summary>
        /// Options depend on Item: the current Stype always comes first, even when it repeats a
        /// listed entry, and an unknown or empty Item gives an empty list.
        /// </summary>
        public List<string> TypeList
        {
            get
            {
                var list = new List<string>();
                switch (this.Item)
                {
                    case "Diamond":
                    case "Rough":
                        {
                            var list2 = new List<string> { Stype, "White", "Yellow", "Pink", "Blue" };
                            list = list2;
                            return list2;
                        }
                    case "Gem Stone":
                        {
                            var list2 = new List<string> { Stype, "Ruby", "Sapphire", "Emerald" };
                            list = list2;
                            return list2;
                        }
                    case "Jewelry":
                        {
                            var list2 = new List<string> { Stype, "Ring", "Earring", "Bracelet", "Necklace", "Watch", "Accessory" };
                            list = list2;
                            return list2;
                        }
                    default:
                        return list;
                }
            }
            set
            {
                _typeList = value;
                NotifyPropertyChanged("TypeList");
                NotifyPropertyChanged("ShapeList");
            }
        }
        /// <summary>
        /// Always starts with the current Shape, so the first entry may repeat a later one or be
        /// empty.
        /// </summary>
        public List<string> ShapeList
        {
            get
            {
                return new List<string> { Shape, "Round", "Oval", "Pear", "Cushion", "Radiant", "Emerald", "Heart", "Marquise", "Princess", "Asscher", "Trilliant", "Baguette", "Emerald Cut",
                                          "Briolette", "Bullets", "Calf", "European Cut", "Flanders", "Half Moon", "Hexagonal", "Kite", "Lozenge","Octagonal", "Old Miner", "Pentagonal", "Rose",
                                          "Shield", "Star", "Trapezoid" };
            }
            set
            {
                _shapeList = value;
                NotifyPropertyChanged("ShapeList");
            }
        }
        /// <summary>
        /// Current-value-first rule for Lab; the setter refreshes the certificate members that test
        /// Lab.
        /// </summary>
        public List<string> LabList
        {
            get
            {
                var list = new List<string> { "GIA", "IGI", "HRD", "AGL", "AGS", "CGL", "DSI", "EGL", "EGL USA", "GCAL", "GRS", "GUBELIN", "IGL", "SSEF" };
                if (!list.Contains(Lab))
                {
                    return new List<string> { Lab, "GIA", "IGI", "HRD", "AGL", "AGS", "CGL", "DSI", "EGL", "EGL USA", "GCAL", "GRS", "GUBELIN", "IGL", "SSEF" };
                }
                return list;
            }
            set
            {
                _labList = value;
                NotifyPropertyChanged("LabList");
                NotifyPropertyChanged("LabLinkStyle");
                NotifyPropertyChanged("CanGetCert");
                NotifyPropertyChanged("IsThereCert");
            }
        }
        public string SimpleStringProperty { get; set; }
        /// <summary>
        /// Visible only when Item is "Jewelry".
        /// </summary>
        public Visibility IsItStone
        {
            get
            {
                if (this.Item == "Jewelry") return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Edit-mode pair: IsEditMode shows while Changed is true and ShowEditButton while it is
        /// false; Hidden keeps the hidden control's layout space.
        /// </summary>
        public Visibility IsEditMode { get { if (Changed) return Visibility.Visible; else return Visibility.Hidden; } }
        public Visibility ShowEditButton
        {
            get
            {
                if (!Changed) return Visibility.Visible; else return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Follows the global b2c setting, not a per-scan value.
        /// </summary>
        public Visibility IsB2C
        {
            get
            {
                if (Globals.settings.b2c) return Visibility.Visible; else return Visibility.Hidden;
            }
        }

        public bool IsItChanged
        {
            get
            {
                if (this.Changed)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// True while editing when SizeValue is anything but "100%", a null SizeValue included.
        /// </summary>
        public bool IsItSizeEnable
        {
            get
            {
                if (this.Changed && this.Size)
                    return true;
                return false;
            }
        }
        private bool _dockOpen = false;

        /// <summary>
        /// Drives DockVisibility, which the setter refreshes too.
        /// </summary>
        public bool dockOpen
        {
            get
            {
                return this._dockOpen;
            }
            set
            {
                this._dockOpen = value;
                NotifyPropertyChanged("dockOpen");
                NotifyPropertyChanged("DockVisibility");
            }
        }
        private bool _hideRow = false;
        public bool HideRow
        {
            get
            {
                return this._hideRow;
            }
            set
            {
                this._hideRow = value;
                NotifyPropertyChanged("HideRow");
                NotifyPropertyChanged("RowVisibility");
            }
        }
        /// <summary>
        /// deleted derives from RecStatus, so a Deleted status collapses the row.
        /// </summary>
        public Visibility RowVisibility
        {
            get
            {
                if (!this.deleted)
                {
                    return Visibility.Visible;
                }
                else return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Deleted scans are red in both row colours; others get fixed colour strings for plain and
        /// alternating rows.
        /// </summary>
        public string rowColor
        {
            get
            {
                if (this.RecStatus == RecordStatus.Deleted || this.deleted)
                {
                    return "Red";
                }
                else return "White";
            }
        }
        public string alternatingRowColor
        {
            get
            {
                if (this.RecStatus == RecordStatus.Deleted || this.deleted)
                {
                    return "Red";
                }
                else return "#F6F6F6F6";
            }
        }
        public Visibility DockVisibility
        {
            get
            {
                if (dockOpen) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Path of the certificate PDF; UpdateFromDictionary sets it from the certUrl that
        /// GetCertificate returns.
        /// </summary>
        public string _certFile = "";
        public string certFile
        {
            get
            {
                return this._certFile;
            }
            set
            {
                this._certFile = value;
                NotifyPropertyChanged("certFile");
                NotifyPropertyChanged("certFileName");
                NotifyPropertyChanged("CanDeleteCert");
                NotifyPropertyChanged("edit");

            }
        }

        /// <summary>
        /// File-name part only: a certFile ending in \12345.pdf gives 12345.pdf, and null gives
        /// null.
        /// </summary>
        public string certFileName
        {
            get
            {
                return System.IO.Path.GetFileName(this._certFile);
            }
        }
        /// <summary>
        /// A new Style is built on every read: blue underlined text once the upload is complete,
        /// plain black otherwise.
        /// </summary>
        public Style LinkStyle
        {
            get
            {
                if (RecStatus == RecordStatus.UploadComplete)
                    return new Style
                    {
                        TargetType = typeof(TextBlock),
                        Setters =
                    {
                        new Setter(TextBlock.ForegroundProperty, Brushes.Blue),
                        new Setter(TextBlock.TextDecorationsProperty, TextDecorations.Underline)
                    }
                    };
                else
                    return new Style
                    {
                        TargetType = typeof(TextBlock),
                        Setters =
                    {
                        new Setter(TextBlock.ForegroundProperty, Brushes.Black),
                    }
                    };
            }
        }
        /// <summary>
        /// Same two styles keyed on certFile; a null certFile is not equal to "" and so gets the
        /// link style.
        /// </summary>
        public Style LabLinkStyle
        {
            get
            {
                if (this.certFile != "")
                    return new Style
                    {
                        TargetType = typeof(TextBlock),
                        Setters =
                    {
                        new Setter(TextBlock.ForegroundProperty, Brushes.Blue),
                        new Setter(TextBlock.TextDecorationsProperty, TextDecorations.Underline)
                    }
                    };
                else
                    return new Style
                    {
                        TargetType = typeof(TextBlock),
                        Setters =
                    {
                        new Setter(TextBlock.ForegroundProperty, Brushes.Black),
                    }
                    };
            }
        }
        /// <summary>
        /// Plain concatenation with no trimming or skipping, e.g. "Stone A - Round 1.02 ct G VS1 "
        /// followed by Lab; empty fields leave doubled spaces.
        /// </summary>
        public string ScanDetailsForMail
        {

            get
            {
                return this.Name + " - " + this.Shape + " " + this.Weight + " ct " + this.Color + " " + this.Clarity + " " + this.Lab;
            }
        }
        /// <summary>
        /// Both mail helpers pass ScanStorage.None, so the storage comes from GetStorage's
        /// settings-based choice; SpacialLink lowercases embedCode into buildTheLink's embedcode
        /// iframe case.
        /// </summary>
        public string ScanVideoLinkForMail
        {
            get
            {
                return this.SpacialLink(ScanStorage.None, "video");
            }
        }

        public string ScanEmbedLinkForMail
        {
            get
            {
                return this.SpacialLink(ScanStorage.None, "embedCode");
            }
        }
        /// <summary>
        /// Edit mode differs only in border thickness, 1 instead of 0; both variants are rebuilt on
        /// every read.
        /// </summary>
        public Style TextBoxStyle
        {
            get
            {
                if (!Changed)
                    return new Style
                    {
                        TargetType = typeof(TextBox),
                        Setters =
                         {
                        new Setter(TextBox.BackgroundProperty, Brushes.Transparent),
                        new Setter(TextBox.BorderBrushProperty,Brushes.Transparent),
                        new Setter(TextBox.MinWidthProperty,new Thickness(65)),
                        new Setter(TextBox.MaxWidthProperty,new Thickness(160)),
                        new Setter(TextBox.FontSizeProperty,new Thickness(12)),
                        new Setter(TextBox.PaddingProperty, new Thickness(15,5,15,5)),
                        new Setter(TextBox.BorderThicknessProperty, new Thickness(0)),
                        new Setter(TextBox.VerticalAlignmentProperty,VerticalAlignment.Center)
                         }
                    };
                else
                    return new Style
                    {
                        TargetType = typeof(TextBox),
                        Setters =
                         {
                        new Setter(TextBox.BackgroundProperty, Brushes.Transparent),
                        new Setter(TextBox.BorderBrushProperty,Brushes.Transparent),
                        new Setter(TextBox.MinWidthProperty,new Thickness(65)),
                        new Setter(TextBox.MaxWidthProperty,new Thickness(160)),
                        new Setter(TextBox.FontSizeProperty,new Thickness(12)),
                        new Setter(TextBox.PaddingProperty, new Thickness(15,5,15,5)),
                        new Setter(TextBox.BorderThicknessProperty, new Thickness(1)),
                        new Setter(TextBox.VerticalAlignmentProperty,VerticalAlignment.Center)
                         }
                    };
            }
        }
        /// <summary>
        /// Fixed 400×300 iframe around the default link: for AWS scans http becomes https and /scan
        /// becomes /scan/embed; other storages swap scanresult for embed in the file name.
        /// </summary>
        public string GetEmbedLink
        {
            get
            {
                string link = SpacialLink(ScanStorage.None);
                if (this.savedAWS)
                {
                    link = link.Replace("http:", "https:");
                    return "<iframe width=\"400\" height=\"300\" src=\"" + link.Replace("/scan", "/scan/embed") + "\" frameborder=\"0\" scolling=\"no\"></iframe> ";

                }
                return "<iframe width=\"400\" height=\"300\" src=\"" + link.Replace("scanresult", "embed") + "\" frameborder=\"0\" scolling=\"no\"></iframe> ";
            }
        }
        /// <summary>
        /// AWS scans force Aws storage in SpacialLink while others let GetStorage decide; both end
        /// in buildTheLink's embedb2c case.
        /// </summary>
        public string GetEmbedB2CLink
        {
            get
            {

                if (this.savedAWS)
                {
                    return "<iframe width=\"400\" height=\"300\" src=\"" + this.SpacialLink(ScanStorage.Aws, "embedB2C") + "\" frameborder=\"0\" scolling=\"no\"></iframe>\n ";

                }
                return "<iframe width=\"400\" height=\"300\" src=\"" + this.SpacialLink(ScanStorage.None, "embedB2C") + "\" frameborder=\"0\" scolling=\"no\"></iframe>\n ";

            }
        }
        /// <summary>
        /// Comma-joined summary that skips empty fields, trims each value and adds Ct after the
        /// weight, e.g. "Round, 1.02 Ct, G, VS1". CompanyName leads only when the owner_details
        /// setting is on.
        /// </summary>
        public string getDetails
        {
            get
            {
                var list = new List<string>();
                if (!string.IsNullOrEmpty(this.CompanyName) && Globals.settings.owner_details) list.Add(this.CompanyName);
                if (!string.IsNullOrEmpty(this.Shape)) list.Add(this.Shape.Trim());
                if (!string.IsNullOrEmpty(this.Weight)) list.Add(this.Weight.Trim() + " Ct");
                if (!string.IsNullOrEmpty(this.Color)) list.Add(this.Color.Trim());
                if (!string.IsNullOrEmpty(this.Clarity)) list.Add(this.Clarity.Trim());
                if (!string.IsNullOrEmpty(this.Lab)) list.Add(this.Lab.Trim());
                return string.Join(", ", list);
            }
        }

        /// <summary>
        /// 1 for jewelry and 0 otherwise; refreshed whenever Item changes.
        /// </summary>
        public int col
        {
            get
            {
                if (this.Item == "Jewelry")
                    return 1;
                else return 0;
            }
        }

        /// <summary>
        /// First match wins in the order AWS, external AWS, FTP, local; a scan saved only on FTP
        /// and a scan with no flag both map to ServiceType.AWS.
        /// </summary>
        public ServiceType GetCoreService()
        {

            ServiceType type;
            if (this.savedAWS)
            {
                type = ServiceType.AWS;
            }
            else if (this.SavedExternalAws)
            {
                type = ServiceType.ExternalAWS;
            }
            else if (this.savedFTP)
            {
                type = ServiceType.AWS;
            }
            else if (this.savedLocal)
            {
                type = ServiceType.Local;
            }
            else
            {
                type = ServiceType.AWS;
            }
            return type;
        }
        /// <summary>
        /// With AWS plus another storage, place 1 picks AWS and any other place picks the first of
        /// external AWS, FTP, local. Otherwise the first saved storage is returned, with Local as
        /// the fallback even when nothing is saved. Example: AWS and local saved, place 2 gives
        /// Local.
        /// </summary>
        public ScanStorage GetService(int place = 1)
        {
            if (this.savedAWS && (this.SavedExternalAws || this.savedFTP || this.savedLocal))
            {
                if (place == 1) return ScanStorage.Aws;
                if (this.SavedExternalAws) return ScanStorage.ExternalAws;
                if (this.savedFTP) return ScanStorage.Ftp;
                if (this.savedLocal) return ScanStorage.Local;
                return ScanStorage.Aws;
            }
            else
            {
                if (this.savedAWS) return ScanStorage.Aws;
                if (this.SavedExternalAws) return ScanStorage.ExternalAws;
                if (this.savedFTP) return ScanStorage.Ftp;
                return ScanStorage.Local;
            }
        }
        /// <summary>
        /// True when certFile holds any non-whitespace text.
        /// </summary>
        public bool IsThereCert
        {
            get
            {
                return !string.IsNullOrWhiteSpace(this.certFile);
            }
        }
        /// <summary>
        /// Lookup is offered only in edit mode, for the three lab codes GetCertificate1 handles,
        /// and only once a certificate number is entered.
        /// </summary>
        public bool CanGetCert
        {
            get
            {
                if (Changed)
                {
                    if (this.Lab == "IGI" || this.Lab == "HRD" || this.Lab == "GIA")
                    {
                        if (Cert_Number != "" && Lab != "") return true;
                        else return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Requires edit mode and a certificate path whose file-name part is non-empty; a path
        /// ending in a separator has an empty name and gives false.
        /// </summary>
        public bool CanDeleteCert
        {
            get
            {
                if (Changed)
                {
                    if (!string.IsNullOrEmpty(this.certFile) && !string.IsNullOrEmpty(this.certFileName))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Database key stored in the Number column; SQL WHERE clauses and thumbnail file names use
        /// it, separate from the ScanID GUID.
        /// </summary>
        public int ScanNumber { get; set; }
        private string _Shape = "";
        public string Shape
        {
            get
            {
                return _Shape;
            }
            set
            {
                _Shape = value;

                NotifyPropertyChanged("Shape");
                NotifyPropertyChanged("edit");
            }
        }
        /// <summary>
        /// Numeric weight for sorting: empty sorts as 999999999; otherwise float.Parse uses the
        /// current culture, so "1.02" needs a dot-decimal culture and text such as "1.02ct" throws
        /// FormatException.
        /// </summary>
        public float floatWeight
        {
            get
            {

                return !string.IsNullOrEmpty(this._Weight) ? float.Parse(this._Weight) : 999999999;
            }

        }
        private string _Weight = "";
        public string Weight
        {
            get
            {
                return _Weight;
            }
            set
            {
                _Weight = value;

                NotifyPropertyChanged("Weight");
                NotifyPropertyChanged("CanGetCert");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Color = "";
        public string Color
        {
            get
            {
                return _Color;
            }
            set
            {
                _Color = value;

                NotifyPropertyChanged("Color");
                NotifyPropertyChanged("edit");
            }
        }
        public string CompanyName { get; set; }
        /// <summary>
        /// Sort key by position in the twelve-grade scale: "FL" gives 0, "VS1" gives 4, "I3" gives
        /// 11. Empty gives 999999999; any other text, including the P grades that ClarityList
        /// offers, gives -1 and so sorts before FL.
        /// </summary>
        public int ClarityForSort
        {
            get
            {
                if (!string.IsNullOrEmpty(this._Clarity))
                {
                    var clarityList = ClarityList;
                    var list = new List<string> { "FL", "IF", "VVS1", "VVS2", "VS1", "VS2", "SI1", "SI2", "SI3", "I1", "I2", "I3" };
                    return list.IndexOf(this._Clarity);
                }
                else return 999999999;
            }
        }
        public string _Clarity = "";
        public string Clarity
        {
            get
            {
                return _Clarity;
            }
            set
            {
                _Clarity = value;
                NotifyPropertyChanged("Clarity");
                NotifyPropertyChanged("edit");
            }
        }
        /// <summary>
        /// Zero means "use the configured frame count"; any other value, negatives included, is
        /// stored as given, and no notification is raised.
        /// </summary>
        public int NumOfFrames
        {
            get
            {
                return _NumOfFrames;
            }
            set
            {
                if (value != 0)
                    _NumOfFrames = value;
                else
                    _NumOfFrames = Globals.settings.fps_customValue;

            }

        }

        private string _Lab = "";
        public string Lab
        {
            get
            {
                return _Lab;
            }
            set
            {
                _Lab = value;

                NotifyPropertyChanged("Lab");
                NotifyPropertyChanged("edit");
                NotifyPropertyChanged("CanGetCert");
                NotifyPropertyChanged("IsThereCert");

            }
        }
        public bool _deleted = false;
        /// <summary>
        /// Reports only RecStatus == Deleted. The setter writes _deleted, which this getter does
        /// not read.
        /// </summary>
        public bool deleted
        {
            get
            {
                return RecStatus == RecordStatus.Deleted;
            }
            set
            {
                _deleted = value;
            }
        }
        public string ContactName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string WebSite { get; set; }
        public DateTime ScanDate { get; set; }
        /// <summary>
        /// Maps each entry of _StringPairs to NewScansDB.GetScanLink of its number. A null list
        /// gives an empty result, and the first non-numeric entry ends the loop with the links
        /// found so far: ["12","x","15"] yields only the link for 12. The setter only notifies.
        /// </summary>
        public List<string> PairList
        {
            get
            {
                List<string> ps = new List<string>();
                try
                {
                    this._StringPairs?.ForEach((x) =>
                    {
                        ps.Add(NewScansDB.GetScanLink(int.Parse("" + (x))));
                    });
                }
                catch { }
                return ps;
            }
            set
            {
                NotifyPropertyChanged("PairList");
            }
        }

        /// <summary>
        /// For a pair scan saved on AWS or external AWS, both pair numbers are looked up as server
        /// IDs; a pair scan on other storage gives an empty list. For a single scan the numbers are
        /// looked up as FTP IDs when saved on FTP, else as local IDs when saved locally. Missing
        /// matches are skipped, so zero to two scans come back.
        /// </summary>
        public List<NewScan> GetPairScans
        {
            get
            {
                List<NewScan> getPairScans = new List<NewScan>();
                if (PairScan)
                {
                    if (this.savedAWS || this.SavedExternalAws)
                    {

                        NewScan scan1 = NewScansDB.GetScanByTorbeRioServerID(this.pair_scan1No.ToString());
                        if (scan1 != null)
                        {
                            getPairScans.Add(scan1);
                        }
                        scan1 = NewScansDB.GetScanByTorbeRioServerID(this.pair_scan2No.ToString());
                        if (scan1 != null)
                        {
                            getPairScans.Add(scan1);
                        }
                    }

                }
                else
                {
                    if (this.savedFTP)
                    {

                        NewScan scan1 = NewScansDB.GetScanByFTPScanID(this.pair_scan1No.ToString());
                        if (scan1 != null)
                        {
                            getPairScans.Add(scan1);
                        }
                        scan1 = NewScansDB.GetScanByFTPScanID(this.pair_scan2No.ToString());
                        if (scan1 != null)
                        {
                            getPairScans.Add(scan1);
                        }
                    }
                    else
                    {
                        if (this.savedLocal)
                        {

                            NewScan scan1 = NewScansDB.GetScanByLocalScanIDD(this.pair_scan1No.ToString());
                            if (scan1 != null)
                            {
                                getPairScans.Add(scan1);
                            }
                            scan1 = NewScansDB.GetScanByLocalScanIDD(this.pair_scan2No.ToString());
                            if (scan1 != null)
                            {
                                getPairScans.Add(scan1);
                            }
                        }
                    }

                }
                return getPairScans;

            }
        }

        /// <summary>
        /// Pair numbers as text; PairList reads this field.
        /// </summary>
        public List<string> _StringPairs;
        public List<string> StringPairs
        {
            get { return _StringPairs; }
            set
            {
                _StringPairs = value;
                NotifyPropertyChanged("Pairs");
                NotifyPropertyChanged("StringPairs");
                NotifyPropertyChanged("PairList");
                NotifyPropertyChanged("PairLink");
            }
        }
        /// <summary>
        /// Scan numbers of the pair scans that include this scan: joined with commas into the
        /// Pairlinks column, walked by DeletePairDataAfterDeleteScan and extended by the same-name
        /// overwrite.
        /// </summary>
        public List<int> _Pairs = new List<int>();

        public List<int> Pairs
        {
            get { return _Pairs; }
            set
            {
                _Pairs = value;
                NotifyPropertyChanged("Pairs");
                NotifyPropertyChanged("StringPairs");
                NotifyPropertyChanged("PairList");
                NotifyPropertyChanged("PairLink");
            }
        }

        /// <summary>
        /// For a pair scan, the numbers of its two member scans; PairScan is true only when both
        /// are non-zero. GetPairScans and updateScanToRapnet look them up as server IDs,
        /// UpdateScanDetails through NewScansDB.GetScan.
        /// </summary>
        public int pair_scan1No { get; set; }
        public int pair_scan2No { get; set; }

        /// <summary>
        /// Property view of the public Video field; both names hold one value.
        /// </summary>
        public bool IsVideoCreated
        {
            get
            {
                return this.Video;
            }
            set
            {
                this.Video = value;
                NotifyPropertyChanged("IsVideoCreated");
            }
        }
        /// <summary>
        /// Bulk setter for jewelry details; sets stone to true and goes through each notifying
        /// setter.
        /// </summary>
        public void Setstonesettings(string _Link, string _Catagory, string _Setting, string _Metal, string _CTW, string _NumOfStones, string _Brand)
        {
            stone = true;
            this.Link = _Link;
            this.Catagory = _Catagory;
            this.Setting = _Setting;
            this.Metal = _Metal;
            this.CTW = _CTW;
            this.NumOfStones = _NumOfStones;
            this.Brand = _Brand;
        }

        public bool stone { get; set; }

        /// <summary>
        /// Embed target handed to the rapnet calls. AWS scans get AWS_SHORT_URL + "embed/" + the
        /// same four-hex prefix and server ID as TorbeRioServerPath; other storages get
        /// getLinkByType's embedded form, which is a full iframe snippet rather than a bare URL.
        /// </summary>
        public string RapnetLink(ScanStorage storage)
        {
            if (this.savedAWS)
            {
                string hashString = "";
                using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                {
                    hashString = String.Join("", md5.ComputeHash(Encoding.UTF8.GetBytes(AwsFolder)).Select(ba => ba.ToString("x2")));
                }
                string id = TorbeRioServerID;
                return Globals.AWS_SHORT_URL + "embed/" + hashString.Substring(0, 4) + "_" + id;
            }
            else if (this.SavedExternalAws)
            {
               return getLinkByType(ScanStorage.ExternalAws, true, false);
            }
            else if (this.savedFTP)
            {
                return getLinkByType(ScanStorage.Ftp, true, false);
            }
            else if (this.savedLocal)
            {
                return getLinkByType(ScanStorage.Local, true, false);
            }
            return getLinkByType(ScanStorage.Aws, true, false);
        }

        /// <summary>
        /// Turns a base link into the variant named by Type, which SpacialLink has already
        /// lowercased: embed and embedb2c page URLs, video files, embedcode and embedb2ccode iframe
        /// snippets, or the b2c page. Any other type returns the link unchanged.
        /// </summary>
        private string buildTheLink(string Type, ScanStorage storage, string publicUrl)
        {
            var format = "<iframe width=\"{0}\" height=\"{1}\" src=\"{2}\" frameborder=\"0\" scrolling=\"no\"></iframe> ";
            switch (Type)
            {
                case "embed":

                    if (storage == ScanStorage.Aws)
                    {
                        // Example: …/scan/abcd_12 becomes …/scan/embed/abcd_12 with http: upgraded
                        // to https:. The trailing Replace below only changes links that still end
                        // in /scanresult.html.
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scan/", "scan/embed/");
                    }
                    else if (storage == ScanStorage.ExternalAws)
                    {
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scanresult.html", "embed.html");
                    }
                    else if (storage == ScanStorage.Ftp)
                    {
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scanresult.html", "embed.html");
                    }
                    else if (storage == ScanStorage.Local)
                    {
                        publicUrl = publicUrl.Replace("scanresult.html", "embed.html");
                    }
                    else if (this.TorbeRioServerPath == null)
                    {
                        publicUrl = publicUrl.Replace("https:", "http:");
                    }
                    return publicUrl.Replace("/scanresult.html", "");
                case "embedb2c":

                    if (storage == ScanStorage.Aws)
                    {
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scan/", "scan/embedB2C/");
                    }
                    else if (storage == ScanStorage.ExternalAws)
                    {
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scanresult.html", "embedB2C.html");
                    }
                    else if (storage == ScanStorage.Ftp)
                    {
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scanresult.html", "embedB2C.html");
                    }
                    else if (storage == ScanStorage.Local)
                    {
                        publicUrl = publicUrl.Replace("scanresult.html", "embedB2C.html");
                    }
                    else if (this.TorbeRioServerPath == null)
                    {
                        publicUrl = publicUrl.Replace("https:", "http:");
                    }

                    return publicUrl.Replace("/scanresult.html", "");
                case "video":
                case "video_high":
                    // Without a created video the link comes back unchanged. With one, AWS appends
                    // /video or /video_high; external AWS and FTP swap /scanresult.html for the
                    // cleaned scan name or the type plus .mp4, depending on the
                    // videoNameAsScanName feature; local points into LocalSavedFolder.
                    if (this.IsVideoCreated)
                    {
                        if (storage == ScanStorage.Aws)
                        {
                            publicUrl = publicUrl + "/" + Type;
                        }
                        else if (storage == ScanStorage.ExternalAws || storage == ScanStorage.Ftp)
                        {

                            if (Globals.TorberioAPI.GetFeatures(Features.videoNameAsScanName, false))
                            {
                                publicUrl = publicUrl.Replace("/scanresult.html", "/" + Utils.FixSpecialChars(Name) + ".mp4");
                            }
                            else
                            {
                                publicUrl = publicUrl.Replace("/scanresult.html", "/" + Type + ".mp4");

                            }
                        }
                        else if (storage == ScanStorage.Local)
                        {

                            publicUrl = this.LocalSavedFolder + "/" + Type + ".mp4";
                        }
                    }
                    return publicUrl;
                case "embedcode":
                    // Iframe size is 400×370, widened to 850 for pair scans.
                    int width = 400;
                    int height = 370;

                    if (PairScan)
                    {
                        width = 850;
                        height = 370;
                    }
                    if (storage == ScanStorage.Aws)
                    {

                        // AWS rebuilds from TorbeRioServerPath rather than the passed link, and
                        // local uses the folder path itself.
                        publicUrl = this.TorbeRioServerPath.Replace("http:", "https:").Replace("scan/", "scan/embed/");
                    }
                    else if (storage == ScanStorage.ExternalAws)
                    {
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scanresult.html", "embed.html");
                    }
                    else if (storage == ScanStorage.Ftp)
                    {
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scanresult.html", "embed.html");
                    }
                    else if (storage == ScanStorage.Local)
                    {
                        publicUrl = this.LocalSavedFolder;
                    }
                    else if (this.TorbeRioServerPath == null)
                    {
                        publicUrl = publicUrl.Replace("https:", "http:");
                    }
                    return String.Format(format, width.ToString(), height.ToString(), publicUrl);
                case "embedb2ccode":
                    width = 400;
                    height = 370;

                    if (PairScan)
                    {
                        width = 850;
                        height = 370;
                    }
                    if (storage == ScanStorage.Aws)
                    {
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scan/", "scan/embedB2C/");
                    }
                    else if (storage == ScanStorage.ExternalAws || storage == ScanStorage.Ftp)
                    {
                        publicUrl = publicUrl.Replace("http:", "https:").Replace("scanresult.html", "embedB2C.html");
                    }
                    else if (storage == ScanStorage.Local)
                    {
                        publicUrl = this.LocalSavedFolder.Replace("scanresult.html", "embedB2C.html");
                    }
                    else if (this.TorbeRioServerPath == null)
                    {
                        publicUrl = publicUrl.Replace("https:", "http:");
                    }
                    return String.Format(format, width.ToString(), height.ToString(), publicUrl);

                // AWS appends /B2C; every other storage swaps the file name for
                // scanresultB2C.html.
                case "b2c":
                    if (storage == ScanStorage.Aws)
                    {
                        publicUrl = publicUrl + "/" + "B2C";
                    }
                    else
                    {
                        publicUrl = publicUrl.Replace("scanresult.html", "scanresultB2C.html");
                    }
                    return publicUrl;
                default:
                    return publicUrl;
            }

        }

        private bool IsScanStorageNone(ScanStorage sg)
        {
            return sg == ScanStorage.None;
        }
        /// <summary>
        /// Each of these helpers returns its storage only when the account setting is on and this
        /// scan is saved there, else None; GetStorage chains them.
        /// </summary>
        private ScanStorage IsCloud()
        {
            if (Globals.settings.cloud_storage && this.savedAWS)
                return ScanStorage.Aws;

            return ScanStorage.None;
        }
        private ScanStorage IsExternalCloud()
        {
            if (Globals.settings.ExternalCloud && this.SavedExternalAws)
                return ScanStorage.ExternalAws;
            else
                return ScanStorage.None;
        }
        private ScanStorage IsExternalFTP()
        {
            if (Globals.settings.external_ftp && this.savedFTP)
                return ScanStorage.Ftp;
            return ScanStorage.None;
        }
        private ScanStorage IsLocal()
        {
            if (Globals.settings.local_storage && this.savedLocal)
                return ScanStorage.Local;
            return ScanStorage.None;
        }
        /// <summary>
        /// Picks the first storage that is both enabled in settings and saved on the scan, in an
        /// order set by default_External_Storage: external AWS, FTP, local; or FTP, external AWS,
        /// local; or otherwise AWS, external AWS, FTP, local. The first two orders never try AWS.
        /// None means no match. Example: default Ftp, FTP setting off, external cloud on and saved
        /// gives ExternalAws.
        /// </summary>
        private ScanStorage GetStorage()
        {
            ScanStorage scanStorage = ScanStorage.None;
            switch (Globals.settings.default_External_Storage)
            {
                case ScanStorage.ExternalAws:
                    // The assignment inside each test keeps the latest helper's result, so the
                    // empty innermost block leaves scanStorage at whatever that helper returned.
                    if (IsScanStorageNone(scanStorage = this.IsExternalCloud()))
                    {
                        if (IsScanStorageNone(scanStorage = this.IsExternalFTP()))
                        {
                            if (IsScanStorageNone(scanStorage = this.IsLocal()))
                            {
                            }
                        }
                    }
                    break;
                case ScanStorage.Ftp:
                    if (IsScanStorageNone(scanStorage = this.IsExternalFTP()))
                    {
                        if (IsScanStorageNone(scanStorage = this.IsExternalCloud()))
                        {
                            if (IsScanStorageNone(scanStorage = this.IsLocal()))
                            {
                            }
                        }
                    }
                    break;
                default:
                    if (IsScanStorageNone(scanStorage = this.IsCloud()))
                    {
                        if (IsScanStorageNone(scanStorage = this.IsExternalCloud()))
                        {
                            if (IsScanStorageNone(scanStorage = this.IsExternalFTP()))
                            {
                                if (IsScanStorageNone(scanStorage = this.IsLocal()))
                                {
                                }
                            }
                        }
                    }
                    break;
            }
            return scanStorage;
        }

        /// <summary>
        /// Main link entry point: None is resolved by GetStorage, the base link comes from
        /// getLinkByType, and a non-empty Type routes through buildTheLink after lowercasing.
        /// </summary>
        public string SpacialLink(ScanStorage storage, string Type = null, bool Modified = false)
        {
            string Link = "Link";
            if (storage == ScanStorage.None)
            {
                storage = GetStorage();
            }
            // modified is true only for the plain link with no Type, so typed variants start from
            // the AWS path without the optional name or company segments.
            Link = getLinkByType(storage, false, string.IsNullOrEmpty(Type));

            if (!string.IsNullOrEmpty(Type))
            {
                Type = Type.ToLower();
                return buildTheLink(Type, storage, Link);
            }
            return Link;
        }

        /// <summary>
        /// Cached text behind Link: either a built URL or the "Uploading N%" text from
        /// HandleScan_ProgressChanged. AddScanToDB and PairLink read this field directly.
        /// </summary>
        private string link = "";
        /// <summary>
        /// Status first: a completed scan always recomputes and caches its URL, and the busy
        /// statuses show fixed text. For any other status, cached progress text is kept, an empty
        /// cache is filled with the URL, and any other cached value reads as waiting to upload.
        /// </summary>
        public string Link
        {

            get
            {
                if (this.RecStatus == RecordStatus.UploadComplete)
                {
                    link = this.SpacialLink(ScanStorage.None, null, true);
                    return this.link;

                }
                else if (this.RecStatus == RecordStatus.CreatingVideo)
                {
                    return "Creating a Video...";
                }
                else if (this.RecStatus == RecordStatus.DowloadingFiles)
                {
                    return "Downloading...";
                }
                else if (this.RecStatus == RecordStatus.Updating || RecStatus == RecordStatus.UpdatingFromTable)
                {
                    return "Updating...";
                }
                else if (this.RecStatus == RecordStatus.UpdatingB2c)
                {
                    return "Updating B2C Settings...";
                }
                else if (this.RecStatus == RecordStatus.UpdatingCompanyDetails)
                {
                    return "Updating Company Details...";
                }
                else if (this.RecStatus == RecordStatus.UpdatingDefaults)
                {
                    return "Updating Scan Defaults...";
                }
                else if (this.RecStatus == RecordStatus.WaitToUpdateB2c)
                {
                    return "Waiting to Update B2C Settings...";
                }
                else if (this.RecStatus == RecordStatus.WaitToUpdateCompanyDetails)
                {
                    return "Waiting to Update Company Details...";
                }
                else if (this.RecStatus == RecordStatus.WaitToUpdateDefaults)
                {
                    return "Waiting to Update Defaults...";
                }
                else if (this.RecStatus == RecordStatus.WaitToUpdateFromTable)
                {
                    return "Waiting to Upload...";
                }
                else if (this.RecStatus == RecordStatus.Processing)
                {
                    return "Processing...";
                }
                else if (this.RecStatus == RecordStatus.Deleted)
                {
                    return "Deleted";
                }
                else if (this.RecStatus == RecordStatus.Deleteing)
                {
                    return "Deleting...";
                }
                else if (this.RecStatus == RecordStatus.UpdatingRapnet || this.recStatus == RecordStatus.DeletingRapnet)
                {
                    return "Updating Rapnet...";
                }
                else if (this.link.Contains("Uploading"))
                {
                    return this.link;
                }
                else if (String.IsNullOrEmpty(this.link))
                {
                    return this.link = this.SpacialLink(ScanStorage.None, null, true);

                }
                else
                {
                    return "Waiting to Upload...";
                }
            }
            // Stores the raw text and refreshes the link, lab and certificate members.
            set
            {
                this.link = value;
                NotifyPropertyChanged("Lab");
                NotifyPropertyChanged("Link");
                NotifyPropertyChanged("LinkStyle");
                NotifyPropertyChanged("LabLinkStyle");
                NotifyPropertyChanged("CanGetCert");
                NotifyPropertyChanged("IsThereCert");
            }
        }

        /// <summary>
        /// Empty when no video exists. AWS appends /video to the page link; external AWS and FTP
        /// cut the link at its last slash and add /video.mp4, so …/Ring_1/scanresult.html becomes
        /// …/Ring_1/video.mp4; local uses LocalSavedFolder. With None the branch follows the saved
        /// flags while SpacialLink picks the storage through GetStorage.
        /// </summary>
        public string getVideoLinkByType(ScanStorage storage)
        {
            if (storage != ScanStorage.None)
            {
                string videoLink = "";
                if (this.IsVideoCreated)
                {
                    switch (storage)
                    {
                        case ScanStorage.Aws:
                            videoLink = this.SpacialLink(storage) + "/" + "video";
                            break;
                        case ScanStorage.ExternalAws:
                            videoLink = this.SpacialLink(storage).Substring(0, this.SpacialLink(storage).LastIndexOf("/")) + "/video.mp4";
                            break;
                        case ScanStorage.Ftp:
                            videoLink = this.SpacialLink(storage).Substring(0, this.SpacialLink(storage).LastIndexOf("/")) + "/video.mp4";
                            break;
                        case ScanStorage.Local:
                            videoLink = this.LocalSavedFolder + "/video.mp4";
                            break;

                    }
                }
                return videoLink;
            }
            else
            {
                string videoLink = "";
                if (this.IsVideoCreated)
                {
                    if (this.savedAWS)
                    {
                        videoLink = this.SpacialLink(storage) + "/" + "video";
                    }
                    else if (this.SavedExternalAws)
                    {
                        videoLink = this.SpacialLink(storage).Substring(0, this.SpacialLink(storage).LastIndexOf("/")) + "/video.mp4";
                    }
                    else if (this.savedFTP)
                    {
                        videoLink = this.SpacialLink(storage).Substring(0, this.SpacialLink(storage).LastIndexOf("/")) + "/video.mp4";
                    }
                    else if (this.savedLocal)
                    {
                        videoLink = this.LocalSavedFolder + "/video.mp4";
                    }
                }
                return videoLink;
            }
        }



        /// <summary>
        /// Link to frame 1. AWS puts /thumbnail/001.jpg under the page link, or under
        /// TorbeRioServerPath when link modification is on, which leaves out the inserted name
        /// segments. FTP and external AWS swap the html file for cam1/cam1_normal_001.jpg; local
        /// uses the cam1 zoom frame in LocalSavedFolder. An empty page link gives "".
        /// </summary>
        public string thumbnailLink()
        {
            string Link = SpacialLink(ScanStorage.None);
            if (Link != "")
            {
                int i = 1;
                // PadLeft gives three-digit names: 1 becomes 001.jpg, and numbers above 999 keep
                // all their digits.
                string thumb = i.ToString().PadLeft(3, '0') + ".jpg";
                if (this.savedAWS)
                {
                    if (Globals.settings.ModifyScanLinkOption)
                    {
                        Link = TorbeRioServerPath + "/thumbnail/" + thumb;
                    }
                    else
                    {
                        Link = Link + "/thumbnail/" + thumb;
                    }
                }
                else
                {
                    if (this.savedFTP || this.SavedExternalAws)
                    {
                        Link = Link.Replace("embed.html", "cam1/cam1_normal_" + thumb).Replace("scanresult.html", "cam1/cam1_normal_" + thumb);
                    }
                    else
                    {

                        if (this.savedLocal)
                        {
                            Link = LocalSavedFolder + "/cam1/cam1_zoom_" + thumb;
                        }
                        else
                        {
                            Link = Link + "/cam1/cam1_normal_" + thumb;
                        }
                    }
                }
            }
            else Link = "";
            return Link;

        }
        /// <summary>
        /// Same layout as thumbnailLink for frame imgNumber, but /hdimg/ on AWS and cam1_zoom_
        /// frames elsewhere. Example: 75 on FTP turns …/scanresult.html into
        /// …/cam1/cam1_zoom_075.jpg.
        /// </summary>
        public string BuildImgLink(int imgNumber)
        {
            string Link = SpacialLink(ScanStorage.None);
            if (Link != "")
            {
                int i = imgNumber;
                string thumb = i.ToString().PadLeft(3, '0') + ".jpg";
                if (this.savedAWS)
                {
                    Link = Link + "/hdimg/" + thumb;

                }
                else
                {
                    if (this.savedFTP || this.SavedExternalAws)
                    {
                        Link = Link.Replace("embed.html", "cam1/cam1_zoom_" + thumb).Replace("scanresult.html", "cam1/cam1_zoom_" + thumb);
                    }
                    else
                    {

                        if (this.savedLocal)
                        {
                            Link = LocalSavedFolder + "/cam1/cam1_zoom_" + thumb;
                        }
                        else
                        {
                            Link = Link + "/cam1/cam1_zoom_" + thumb;
                        }
                    }
                }
            }
            else Link = "";
            return Link;

        }


        /// <summary>
        /// Reading it while the upload is complete also re-raises LinkStyle, a side effect of this
        /// getter.
        /// </summary>
        public bool IsLink
        {
            get
            {
                if (this.RecStatus == RecordStatus.UploadComplete)
                {
                    NotifyPropertyChanged("LinkStyle");
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Categories for the jewelry piece in Stype, current Catagory first; any other Stype gives
        /// an empty list.
        /// </summary>
        public List<string> CatagoryList
        {
            get
            {
                var list = new List<string>();
                switch (Stype)
                {
                    case "Ring":
                        {
                            var list2 = new List<string> { Catagory, "Engagement", "Wedding Band", "Fashion" };
                            list = list2;
                            return list2;
                        }
                    case "Earring":
                        {
                            var list2 = new List<string> { Catagory, "Stud", "Drops", "Hoops", "Fashion", "Chandeliers" };
                            list = list2;
                            return list2;
                        }
                    case "Bracelet":
                        {
                            var list2 = new List<string> { Catagory, "Tennis", "Cuff", "Link", "Bangle", "Fashion" };
                            list = list2;
                            return list2;
                        }
                    case "Necklace":
                        {
                            var list2 = new List<string> { Catagory, "Choker", "Tennis", "Pendants", "Wreath" };
                            list = list2;
                            return list2;
                        }
                    default:
                        return list;
                }

            }
        }
        private string _Catagory = "";
        public string Catagory
        {
            get
            {
                return _Catagory;
            }
            set
            {
                _Catagory = value;

                NotifyPropertyChanged("Catagory");
                NotifyPropertyChanged("SettingList");
                NotifyPropertyChanged("edit");
            }
        }
        /// <summary>
        /// Settings keyed on Catagory: "Ring" and "Engagement" share one list, "Wedding Band" has
        /// another, anything else is empty. Unlike the other lists, the current Setting is not put
        /// first.
        /// </summary>
        public List<string> SettingList
        {
            get
            {

                var list = new List<string>();
                switch (Catagory)
                {
                    case "Ring":
                    case "Engagement":
                        list = new List<string> { "Solitaire", "Side - Stone", "Three - Stone", "Halo", "Vintage", "Pavé", "Gemstone" };
                        break;
                    case "Wedding Band":
                        list = new List<string> { "Diamond", "Classic", "Eternity", "Mens", "Stacking", "Gemstone" };
                        break;

                }
                return list;
            }
            set
            {
                _SettingList = value;
                NotifyPropertyChanged("SettingList");
            }
        }
        public string _Setting = "";
        public string Setting
        {
            get
            {
                return _Setting;
            }
            set
            {
                _Setting = value;

                NotifyPropertyChanged("Setting");
                NotifyPropertyChanged("edit");
            }
        }
        public List<string> MetalList
        {
            get
            {
                return new List<string> { "14K Yellow Gold", "14K White Gold", "18K Yellow Gold", "18K White Gold", "Platinum", "Rose Gold" };

            }
            set
            {
                _MetalList = value;
                NotifyPropertyChanged("MetalList");
            }
        }
        private string _Metal = "";
        public string Metal
        {
            get
            {
                return _Metal;
            }
            set
            {
                _Metal = value;
                NotifyPropertyChanged("Metal");
                NotifyPropertyChanged("edit");
            }
        }
        private string _CTW = "";
        public string CTW
        {
            get
            {
                return _CTW;
            }
            set
            {
                _CTW = value;
                NotifyPropertyChanged("CTW");
                NotifyPropertyChanged("edit");
            }
        }
        private string _NumOfStones = "";
        public string NumOfStones
        {
            get
            {
                return _NumOfStones;
            }
            set
            {
                _NumOfStones = value;
                NotifyPropertyChanged("_NumOfStones");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Brand = "";
        public string Brand
        {
            get
            {
                return _Brand;
            }
            set
            {
                _Brand = value;
                NotifyPropertyChanged("Brand");
                NotifyPropertyChanged("edit");
            }
        }
        /// <summary>
        /// Adjusts where the bucket name sits. When the path lacks it, "bucket/" is inserted before
        /// every occurrence of scanName: …/Ring_1/c.pdf with bucket bk becomes …/bk/Ring_1/c.pdf.
        /// When present, every occurrence is removed, and the inner branch runs only if that
        /// removal leaves a new occurrence.
        /// </summary>
        private string fixWrongPaths(string path, string bucket, string scanName)
        {
            if (!path.Contains(bucket))
            {
                path = path.Replace(scanName, bucket+"/" + scanName);
            }
            else {
                path = path.Replace(bucket, "");
                if (path.Contains(bucket))
                {
                    path = path.Replace(bucket, "");
                    path = path.Replace(scanName, bucket+"/" + scanName);
                }
            }
            return path;
        }
        private string _certLink = "";
        /// <summary>
        /// Rebuilt on every read from the storage flags: AWS gives the server path over https plus
        /// /cert; external AWS and FTP swap the html file in their stored page path for certFile,
        /// external AWS then passing through fixWrongPaths; local swaps it in localPath. The setter
        /// stores _certLink, which this getter does not read.
        /// </summary>
        public string certLink
        {
            get {
                var path = "";
                if (savedAWS) {
                    path = this.TorbeRioServerPath;
                    path = path.Replace("http:", "https:") + "/cert";
                }
                else if (this.SavedExternalAws)
                {
                    path = AWSPath.Replace("embed.html", this.certFile).Replace("scanresult.html", this.certFile);
                    // The empty test keeps fixWrongPaths away from a blank AWSPath.
                    if (!String.IsNullOrEmpty(path)) path = fixWrongPaths(path, Globals.settings.ExternalCloudBucket, FixedSpecialCharsName);
                }
                else if (this.savedFTP)
                {
                    path = FTPPath.Replace("embed.html", this.certFile).Replace("scanresult.html", this.certFile);
                }
                else if (this.savedLocal)
                {
                    path = localPath.Replace("scanresult.html", this.certFile);
                }
                else if (this.TorbeRioServerPath == null)
                {
                    path = path.Replace("https:", "http:");
                }
                return path;
            }

            set
            {
                this._certLink = value;
                NotifyPropertyChanged("certLink");
            }
        }
        /// <summary>
        /// Bulk setter for the grading fields, each going through its notifying setter.
        /// </summary>
        public void setDiamondDetails(string _Cut, string _Polish, string _Symmetry, string _Fluorescence, string _Depth, string _Table, string _Measurements, string _Culet, string _Girdle,
                                  string _Cert_Number, string _Comments, string _RAP, string _Ct)
        {

            this.Cut = _Cut;
            this.Polish = _Polish;
            this.Symmetry = _Symmetry;
            this.Fluorescence = _Fluorescence;
            this.Depth = _Depth;
            this.Table = _Table;
            this.Measurements = _Measurements;
            this.Culet = _Culet;
            this.Girdle = _Girdle;
            this.Cert_Number = _Cert_Number;
            this.Comments = _Comments;
            this.RAP = _RAP;
            this.Ct = _Ct;

        }
        private string _Cut = "";
        public string Cut
        {
            get
            {
                return _Cut;
            }
            set
            {
                _Cut = value;
                NotifyPropertyChanged("Cut");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Polish = "";
        public string Polish
        {
            get
            {
                return _Polish;
            }
            set
            {
                _Polish = value;
                NotifyPropertyChanged("Polish");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Symmetry = "";
        public string Symmetry
        {
            get
            {
                return _Symmetry;
            }
            set
            {
                _Symmetry = value;
                NotifyPropertyChanged("Symmetry");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Fluorescence = "";
        public string Fluorescence
        {
            get
            {
                return _Fluorescence;
            }
            set
            {
                _Fluorescence = value;
                NotifyPropertyChanged("Fluorescence");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Depth = "";
        public string Depth
        {
            get
            {
                return _Depth;
            }
            set
            {
                _Depth = value;
                NotifyPropertyChanged("Depth");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Table = "";
        public string Table
        {
            get
            {
                return _Table;
            }
            set
            {
                _Table = value;
                NotifyPropertyChanged("Table");
                NotifyPropertyChanged("edit");
            }
        }

        /// <summary>
        /// Second name over the same _Table field; its setter raises Table, not Stable.
        /// </summary>
        public string Stable
        {
            get
            {
                return _Table;
            }
            set
            {
                _Table = value;
                NotifyPropertyChanged("Table");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Measurements = "";
        public string Measurements
        {
            get
            {
                return _Measurements;
            }
            set
            {
                _Measurements = value;
                NotifyPropertyChanged("Measurements");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Culet = "";
        public string Culet
        {
            get
            {
                return _Culet;
            }
            set
            {
                _Culet = value;
                NotifyPropertyChanged("Culet");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Girdle = "";
        public string Girdle
        {
            get
            {
                return _Girdle;
            }
            set
            {
                _Girdle = value;

                NotifyPropertyChanged("Girdle");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Cert_Number = "";
        public string Cert_Number
        {
            get
            {
                return _Cert_Number;
            }
            set
            {
                _Cert_Number = value;

                NotifyPropertyChanged("Cert_Number");
                NotifyPropertyChanged("CanGetCert");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Comments = "";
        public string Comments
        {
            get
            {
                return _Comments;
            }
            set
            {
                _Comments = value;

                NotifyPropertyChanged("Comments");
                NotifyPropertyChanged("edit");
            }
        }
        private string _RAP = "";
        public string RAP
        {
            get
            {
                return _RAP;
            }
            set
            {
                _RAP = value;

                NotifyPropertyChanged("RAP");
                NotifyPropertyChanged("edit");
            }
        }
        private string _Ct = "";
        public string Ct
        {
            get
            {
                return _Ct;
            }
            set
            {
                _Ct = value;

                NotifyPropertyChanged("Ct");
                NotifyPropertyChanged("edit");
            }
        }
        /// <summary>
        /// Applies the display toggles through their setters; since SBackground defaults to "", a
        /// caller that omits it clears the background.
        /// </summary>
        public void SetShowOnScan(bool _CompanyDetalesAndLogo, bool _FrontPic, bool _BackPic, bool _rightPic, bool _leftPic, bool _ShowCert, bool _Rapnet, bool _VDB, bool _Lucy, bool _GTG, bool _Zoom, bool _Size, string _PairLink = "", string _SBackground = "")
        {
            this.CompanyDetalesAndLogo = _CompanyDetalesAndLogo;
            this.FrontPic = _FrontPic;
            this.BackPic = _BackPic;
            this.RightPic = _rightPic;
            this.LeftPic = _leftPic;
            this.ShowCert = _ShowCert;
            this.Rapnet = _Rapnet;
            this.VDB = _VDB;
            this.Lucy = _Lucy;
            this.GTG = _GTG;
            this.Zoom = _Zoom;
            this.SBackground = _SBackground;
        }
        private bool _CompanyDetalesAndLogo = false;
        public bool CompanyDetalesAndLogo
        {
            get
            {
                return _CompanyDetalesAndLogo;
            }
            set
            {
                _CompanyDetalesAndLogo = value;
                NotifyPropertyChanged("CompanyDetalesAndLogo");
                NotifyPropertyChanged("edit");
            }
        }
        private bool _FrontPic = false;
        public bool FrontPic
        {
            get
            {
                return _FrontPic;
            }
            set
            {
                _FrontPic = value;

                NotifyPropertyChanged("FrontPic");
                NotifyPropertyChanged("edit");
            }
        }
        private bool _BackPic = false;
        public bool BackPic
        {
            get
            {
                return _BackPic;
            }
            set
            {
                _BackPic = value;

                NotifyPropertyChanged("BackPic");
                NotifyPropertyChanged("edit");
            }
        }
        private bool _leftPic = false;
        public bool LeftPic
        {
            get
            {
                return _leftPic;
            }
            set
            {
                _leftPic = value;

                NotifyPropertyChanged("LeftPic");
                NotifyPropertyChanged("edit");
            }
        }

        private bool _rightPic = false;
        public bool RightPic
        {
            get
            {
                return _rightPic;
            }
            set
            {
                _rightPic = value;

                NotifyPropertyChanged("RightPic");
                NotifyPropertyChanged("edit");
            }
        }
        private bool _ShowCert = false;
        public bool ShowCert
        {
            get
            {
                return _ShowCert;
            }
            set
            {
                _ShowCert = value;

                NotifyPropertyChanged("ShowCert");
                NotifyPropertyChanged("edit");
            }
        }
        private bool _Rapnet = false;
        public bool Rapnet
        {
            get
            {
                return _Rapnet;
            }
            set
            {
                _Rapnet = value;

                NotifyPropertyChanged("Rapnet");
                NotifyPropertyChanged("edit");
            }
        }
        private bool _VDB = false;
        public bool VDB
        {
            get
            {
                return _VDB;
            }
            set
            {
                _VDB = value;

                NotifyPropertyChanged("VDB");
                NotifyPropertyChanged("edit");
            }
        }
        private bool _Lucy = false;
        public bool Lucy
        {
            get
            {
                return _Lucy;
            }
            set
            {
                _Lucy = value;

                NotifyPropertyChanged("Lucy");
                NotifyPropertyChanged("edit");
            }
        }
        private bool _GTG = false;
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
                NotifyPropertyChanged("edit");
            }
        }
        private bool _Zoom = false;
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
                NotifyPropertyChanged("edit");
            }
        }
        public string _PairLink;
        /// <summary>
        /// Newline-separated links of the scans in NewScansDB.OldScans whose Id is listed in Pairs,
        /// each followed by a newline; it reads each scan's cached link field rather than
        /// recomputing Link. Example: Pairs [5, 9] gives two lines.
        /// </summary>
        public string PairLink
        {
            get
            {
                var pairs = "";
                this.Pairs.ForEach(x =>
                {
                    NewScansDB.OldScans.Where(y => y.Id == x).ToList().ForEach(z =>
                    {
                        pairs += z.link + Environment.NewLine;
                    });
                });
                _PairLink = pairs;
                return _PairLink;
            }
        }
        /// <summary>
        /// True for any SizeValue other than "100%", null included; the setter ignores its value
        /// and only refreshes the size members.
        /// </summary>
        public bool Size
        {
            get
            {
                return this._SizeValue != "100%";
            }
            set
            {
                NotifyPropertyChanged("Size");
                NotifyPropertyChanged("SizeValue");
                NotifyPropertyChanged("edit");
            }
        }
        private string _SBackground = "";
        public string SBackground
        {
            get
            {
                return _SBackground;
            }
            set
            {
                _SBackground = value;

                NotifyPropertyChanged("SBackground");
                NotifyPropertyChanged("edit");
            }

        }

        /// <summary>
        /// Write-only mapping from stored text to ScanTypes constants: "B2B", "OnHolder" and "B2C"
        /// map to themselves, and anything else, including "" and null, becomes OnPlate.
        /// </summary>
        public string ScanTypeDTO
        {
            set
            {
                if (value == ScanTypes.B2B.ToString())
                {
                    this.ScanType = ScanTypes.B2B;
                }
                else if (value == ScanTypes.OnHolder.ToString())
                {
                    this.ScanType = ScanTypes.OnHolder;
                }
                else if (value == ScanTypes.B2C.ToString())
                {
                    this.ScanType = ScanTypes.B2C;
                }
                else this.ScanType = ScanTypes.OnPlate;
            }
        }

        private string _scanType;
        public string ScanType
        {
            get { return _scanType; }
            set
            {
                _scanType = value;
                NotifyPropertyChanged("ScanType");
                NotifyPropertyChanged("edit");
            }
        }
        /// <summary>
        /// Like RapnetVideoID, empty reads as "0"; updateScanToRapnet keeps the video ID of pair
        /// member 1 here and of member 2 in RapnetPair2VideoID.
        /// </summary>
        public string RapnetPair1VideoID
        {
            get
            {
                if (!String.IsNullOrEmpty(_RapnetPair1VideoID)) return _RapnetPair1VideoID;
                else return "0";
            }
            set { _RapnetPair1VideoID = value; }
        }
        public string RapnetPair2VideoID
        {
            get
            {
                if (!String.IsNullOrEmpty(_RapnetPair2VideoID)) return _RapnetPair2VideoID;
                else return "0";
            }
            set { _RapnetPair2VideoID = value; }
        }

        /// <summary>
        /// Applies a certificate lookup result. The dictionary must hold certUrl and the grading
        /// keys GetCertificate fills on a SUCCESS status, or the indexer throws
        /// KeyNotFoundException. certFile is set last, from certUrl.
        /// </summary>
        public void UpdateFromDictionary(Dictionary<string, string> data)
        {
            string _certFile = data["certUrl"];
            this.Cut = data["cut"].ToString();
            this.Color = data["color"].ToString();
            this.Clarity = data["clarity"].ToString();
            this.Weight = data["weight"].ToString();
            this.Girdle = data["girdle"].ToString();
            this.Shape = data["shape"].ToString();
            this.Polish = data["polish"].ToString();
            this.Symmetry = data["symmetry"].ToString();
            this.Measurements = data["measurements"].ToString();
            this.Fluorescence = data["fluorescence"].ToString();
            this.Depth = data["depth"].ToString();
            this.Table = data["table"].ToString();
            this.Culet = data["culet"].ToString();
            this.Comments = data["comments"].ToString();
            this.certFile = _certFile;
            Utils.LogInfo("NewScan/UpdateFromDictionary: got the certFile: " + _certFile);
        }
        /// <summary>
        /// Posts token, Lab, certificate number and weight as JSON to the labs service and copies
        /// the grading fields and status from the HTML-decoded reply. Weight is first cut to its
        /// leading number and written back. A missing reply field makes the indexer return null and
        /// its ToString throw; nothing here catches that.
        /// </summary>
        public Dictionary<string, string> GetCertificateNewApi()
        {
            RestClient restClient = new RestClient();
            Uri baseUserUrl = new Uri("https://system.labservice.example");
            restClient.BaseUrl = baseUserUrl;
            Dictionary<string, string> certificateResult = new Dictionary<string, string>();
            var request = new RestRequest("Labs", Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Content-type", "application/json; charset=utf-8");
            // Digits, optionally followed by a dot and more digits; the first match is kept, so
            // "1.02 ct" gives "1.02" and "ct" gives "".
            System.Text.RegularExpressions.Match floatValue = System.Text.RegularExpressions.Regex.Match(this.Weight, "[0-9]+(?:\\.[0-9]*)?");
            this.Weight = floatValue.Value;
            request.AddBody(new { token = Globals.settings.token, Lab = this.Lab, CertNumber = this.Cert_Number, Weight = this.Weight });
            var response = restClient.Execute(request);
            response.Content = HttpUtility.HtmlDecode(response.Content);
            Utils.LogInfo("GalrodorAPI/Lab_API/GetCertificate: " + Lab + " response: " + response.Content);
            var objResponse1 = JObject.Parse(response.Content);
            var status = objResponse1["status"].ToString();
            certificateResult.Add("clarity", objResponse1["clarity"].ToString());
            certificateResult.Add("weight", objResponse1["weight"].ToString());
            certificateResult.Add("shape", objResponse1["shape"].ToString());
            certificateResult.Add("cut", objResponse1["cut"].ToString());
            certificateResult.Add("girdle", objResponse1["girdle"].ToString());
            certificateResult.Add("polish", objResponse1["polish"].ToString());
            certificateResult.Add("symmetry", objResponse1["symmetry"].ToString());
            certificateResult.Add("fluorescence", objResponse1["fluorescence"].ToString());
            certificateResult.Add("measurements", objResponse1["measurements"].ToString());
            certificateResult.Add("depth", objResponse1["depth"].ToString());
            certificateResult.Add("table", objResponse1["table"].ToString());
            certificateResult.Add("culet", objResponse1["culet"].ToString());
            certificateResult.Add("comments", objResponse1["comments"].ToString());
            certificateResult.Add("status", status);
            return certificateResult;
        }
        /// <summary>
        /// Main lookup: a GET to the server path with "rest" swapped for "labs", passing token,
        /// lab, certificate number and weight as query parameters. SUCCESS copies fourteen grading
        /// fields and may save a PDF; ERROR reports the server's message; any other status yields
        /// OK, the server's message or "No Data From Lab". errMsg carries the outcome to callers.
        /// </summary>
        public Dictionary<string, string> GetCertificate()
        {
            Dictionary<string, string> certificateResult = new Dictionary<string, string>();
            RestClient restClient = new RestClient();
            // Assigns the shared static baseUrl as well as this client's.
            baseUrl = new Uri(CyreRel.Properties.Resources.serverPath.Replace("rest", "labs"));
            restClient.BaseUrl = baseUrl;
            var request = new RestRequest("get", Method.GET);

            var Jsondata = JsonConvert.SerializeObject(new { token = Globals.settings.token, Lab = this.Lab, CertNumber = this.Cert_Number, Weight = this.Weight });
            request.AddQueryParameter("token", Globals.settings.token);
            request.AddQueryParameter("lab", this.Lab);
            request.AddQueryParameter("cert_num", this.Cert_Number);
            request.AddQueryParameter("weight", this.Weight);

            var response = restClient.Execute(request);
            response.Content = HttpUtility.HtmlDecode(response.Content);
            var objResponse1 = new JObject();
            var status2 = "";
            // An empty body skips parsing, leaving an empty JObject and status "", which falls to
            // the last branch.
            if (response.Content != "")
            {
                objResponse1 = JObject.Parse(response.Content);
                status2 = objResponse1["status"].ToString();
            }
            try
            {
                // LabData is logged only when present; when the key is missing, its ToString
                // throws inside the try and is ignored.
                Utils.LogInfo("GalrodorAPI/GetCertificate LabData: Lab response: " + objResponse1["LabData"].ToString());
            }
            catch { }
            if (status2 == "SUCCESS")
            {
                // Spaces are stripped from clarity so a value like "VS 1" matches "VS1" in
                // ClarityList.
                certificateResult.Add("clarity", objResponse1["clarity"].ToString().Replace(" ", ""));
                certificateResult.Add("weight", objResponse1["weight"].ToString());
                certificateResult.Add("shape", objResponse1["shape"].ToString());
                certificateResult.Add("cut", objResponse1["cut"].ToString());
                certificateResult.Add("girdle", objResponse1["girdle"].ToString());
                certificateResult.Add("polish", objResponse1["polish"].ToString());
                certificateResult.Add("symmetry", objResponse1["symmetry"].ToString());
                certificateResult.Add("fluorescence", objResponse1["fluorescence"].ToString());
                certificateResult.Add("measurements", objResponse1["measurements"].ToString());
                certificateResult.Add("depth", objResponse1["depth"].ToString());
                certificateResult.Add("table", objResponse1["table"].ToString());
                certificateResult.Add("culet", objResponse1["culet"].ToString());
                certificateResult.Add("comments", objResponse1["comments"].ToString());
                certificateResult.Add("color", objResponse1["color"].ToString());
                bool haveCert = false;
                // isPdfAvailable stays false when missing or not a boolean, since the cast's
                // exception is swallowed.
                try { haveCert = (bool)objResponse1["isPdfAvailable"]; } catch (Exception ex) { };
                if (haveCert)
                {
                    // The PDF goes to Globals.local_path named by the certificate number,
                    // replacing any earlier file; quotes are stripped from the base64 text before
                    // decoding.
                    string fileName = Globals.local_path + "\\" + Cert_Number + ".pdf";
                    var encData_byte = Convert.FromBase64String(objResponse1["pdfFile"].ToString().Replace("\"", ""));
                    // An empty decoded array is reported as a missing certificate, with an empty
                    // certUrl.
                    if (encData_byte.Length == 0)
                    {
                        if (!certificateResult.ContainsKey("errMsg"))
                        {
                            certificateResult.Add("errMsg", "Certificate not found!");
                            Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                        }
                        else
                        {
                            certificateResult["errMsg"] = "Certificate not found!";
                            Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                        }
                        certificateResult.Add("certUrl", "");
                    }
                    else
                    {
                        try
                        {
                            byte[] data1 = encData_byte;
                            if (File.Exists(fileName)) File.Delete(fileName);
                            File.WriteAllBytes(fileName, data1);
                            Utils.LogInfo("GalrodorAPI/GetCertificate: pdf certificate saved to " + fileName);
                            certificateResult.Add("certUrl", fileName);
                            if (!certificateResult.ContainsKey("errMsg"))
                                certificateResult.Add("errMsg", "OK");


                        }
                        catch (Exception ex)
                        {
                            Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** certificate saving failed | Exception details: " + ex);
                            if (!certificateResult.ContainsKey("errMsg"))
                            {
                                certificateResult.Add("errMsg", "Error while saving PDF certificate");
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to GiaResult");
                            }
                            else
                            {
                                certificateResult["errMsg"] = "Error while saving PDF certificate";
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in GiaResult");
                            }
                            certificateResult.Add("certUrl", "");
                        }
                    }
                }
                else
                {
                    certificateResult.Add("certUrl", "");
                    if (!certificateResult.ContainsKey("errMsg"))
                        certificateResult.Add("errMsg", "OK");
                }
            }
            else if (status2 == "ERROR")
            {
                try
                {
                    // CoreMessage may carry "(NewLine)" markers, turned into real line breaks;
                    // without CoreMessage the plain message is used.
                    certificateResult.Add("errMsg", objResponse1["CoreMessage"].ToString().Replace("(NewLine)", Environment.NewLine));
                }
                catch
                {
                    certificateResult.Add("errMsg", objResponse1["message"].ToString());
                }
            }
            else if (!certificateResult.ContainsKey("errMsg"))
            {
                try
                {
                    if (objResponse1["message"].ToString() != "Please check your entries and try again.")
                    {
                        certificateResult.Add("errMsg", "OK");
                    }
                    else
                    {
                        certificateResult.Add("errMsg", objResponse1["message"].ToString());
                    }
                }
                catch
                {
                    certificateResult.Add("errMsg", "No Data From Lab");
                }
            }
            return certificateResult;
        }
        /// <summary>
        /// Older per-lab lookup keyed on Lab: the first branch posts to the app server and reads
        /// its report JSON, the second queries a lab web service that returns JSON wrapped in XML,
        /// the third reads an XML report by XPath. Each fills the same grading keys plus certUrl
        /// and errMsg; any other Lab returns an empty dictionary. It also replaces the static
        /// client GetGiaPDF then uses.
        /// </summary>
        public Dictionary<string, string> GetCertificate1()
        {
            client = new RestClient();

            baseUrl = new Uri(CyreRel.Properties.Resources.serverPath);
            client = new RestClient();
            client.BaseUrl = baseUrl;
            Utils.LogInfo("GalrodorAPI/GetCertificate: trying to get certificate");
            Dictionary<string, string> certificateResult = new Dictionary<string, string>();

            if (this.Lab == "GIA")
            {
                try
                {
                    var request = new RestRequest("gia", Method.POST);
                    request.RequestFormat = DataFormat.Json;
                    request.AddHeader("Content-type", "application/json; charset=utf-8");
                    System.Text.RegularExpressions.Match floatValue = System.Text.RegularExpressions.Regex.Match(this.Weight, "[0-9]+(?:\\.[0-9]*)?");
                    // Weight is cut to its leading number and written back before sending, as in
                    // GetCertificateNewApi.
                    this.Weight = floatValue.Value;
                    request.AddBody(new { token = Globals.settings.token, CertNumber = this.Cert_Number, Weight = this.Weight });
                    var response = client.Execute(request);
                    response.Content = HttpUtility.HtmlDecode(response.Content);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: GIA response: " + response.Content);
                    var objResponse1 = JObject.Parse(response.Content);
                    var status = objResponse1["status"].ToString();
                    // Only the first report entry is read.
                    var rpt2 = objResponse1["reportDtls"]["reportDtl"];
                    certificateResult.Add("clarity", rpt2[0]["clarity"].ToString().Replace(" ", ""));
                    certificateResult.Add("weight", rpt2[0]["weight"].ToString());
                    certificateResult.Add("shape", rpt2[0]["fullShapeDescription"].ToString());
                    certificateResult.Add("status", status);
                    try
                    {
                        certificateResult.Add("cut", rpt2[0]["finalCut"].ToString());
                    }
                    catch { certificateResult.Add("cut", ""); }
                    certificateResult.Add("girdle", rpt2[0]["girdle"].ToString() + " " + rpt2[0]["girdleCondition"].ToString());
                    certificateResult.Add("polish", rpt2[0]["polish"].ToString());
                    certificateResult.Add("symmetry", rpt2[0]["symmetry"].ToString());
                    certificateResult.Add("fluorescence", rpt2[0]["fluorescenceIntensity"].ToString() + " " + rpt2[0]["fluorescenceColor"].ToString());
                    // Round stones report width - length x depth; other shapes report length x
                    // width x depth, each with an mm suffix.
                    if (certificateResult["shape"].Contains("Round") || certificateResult["shape"].Contains("round") || certificateResult["shape"].Contains("ROUND"))
                    {
                        certificateResult.Add("measurements", rpt2[0]["width"].ToString() + " - " + rpt2[0]["length"].ToString() + " x " + rpt2[0]["depth"].ToString() + " mm");
                    }
                    else
                    {
                        certificateResult.Add("measurements", rpt2[0]["length"].ToString() + " x " + rpt2[0]["width"].ToString() + " x " + rpt2[0]["depth"].ToString() + " mm");
                    }
                    // Percent fields: empty stays empty, a value containing % is kept, otherwise "
                    // %" is appended, so "61.5" becomes "61.5 %".
                    certificateResult.Add("depth", rpt2[0]["depthPct"].ToString() == "" ? "" : rpt2[0]["depthPct"].ToString().Contains("%") ? rpt2[0]["depthPct"].ToString() : rpt2[0]["depthPct"].ToString() + " %");
                    certificateResult.Add("table", rpt2[0]["tablePct"].ToString() == "" ? "" : rpt2[0]["tablePct"].ToString().Contains("%") ? rpt2[0]["tablePct"].ToString() : rpt2[0]["tablePct"].ToString() + " %");
                    certificateResult.Add("culet", rpt2[0]["culetSize"].ToString());
                    certificateResult.Add("comments", rpt2[0]["reportComments"].ToString());
                    bool haveCert = false;
                    try { haveCert = (bool)rpt2[0]["isPdfAvailable"]; } catch (Exception ex) { };
                    // When the colour is "*", colorDesc is used with its "[*]," marker removed.
                    if (rpt2[0]["color"].ToString() == "*")
                    {
                        certificateResult.Add("color", rpt2[0]["colorDesc"].ToString().Replace("[*],", ""));
                    }
                    else
                    {
                        certificateResult.Add("color", rpt2[0]["color"].ToString());
                    }
                    // GetGiaPDF adds certUrl and, on failure, errMsg; an exception from it lands
                    // in this branch's catch.
                    if (haveCert)
                    {
                        GetGiaPDF(Cert_Number, Weight.ToString(), certificateResult);
                    }
                    else
                    {
                        certificateResult.Add("certUrl", "");
                    }

                    // errMsg is unset unless GetGiaPDF set one; the report's own message then
                    // decides between OK and the check-your-entries text.
                    if (!certificateResult.ContainsKey("errMsg"))
                    {
                        if (rpt2[0]["message"].ToString() != "Please check your entries and try again.")
                        {
                            certificateResult.Add("errMsg", "OK");
                        }
                        else
                        {
                            certificateResult.Add("errMsg", rpt2[0]["message"].ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!certificateResult.ContainsKey("errMsg"))
                    {
                        certificateResult.Add("errMsg", "Please check your entries and try again.");
                    }
                    else
                    {
                        certificateResult["errMsg"] = "Please check your entries and try again.";
                    }
                }
            }
            else if (this.Lab == "IGI")
            {
                try
                {
                    Utils.LogInfo("TorberioAPI/GetCertificate: Certificate From IGI");

                    RestClient wclient = new RestClient();

                    Uri baseUserUrl1 = new Uri("https://igi.org:8082");
                    wclient.BaseUrl = baseUserUrl1;
                    // GET with the certificate number passed as Printno.
                    var request = new RestRequest("IGIOnlineReport.asmx/ReportDetail", Method.GET);
                    request.AddParameter("Printno", this.Cert_Number);
                    var response = wclient.Execute(request);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: IGI response: " + response.Content);
                    XmlDocument xmldoc = new XmlDocument();
                    string response1 = response.Content;
                    // The XML wraps JSON: escaped slashes and literal \n sequences are removed
                    // before loading, and the node text, stripped of its surrounding brackets, is
                    // parsed as one object.
                    response1 = response1.Replace("\\/", "/");
                    response1 = response1.Replace("\\n", "");
                    xmldoc.LoadXml(response1);

                    var objResponse1 = JObject.Parse(xmldoc.InnerText.Trim().Trim('[').Trim(']'));


                    certificateResult.Add("shape", objResponse1["SHAPE AND CUT"].ToString());
                    // A missing optional field makes the indexer return null and ToString throw;
                    // these small try blocks turn that into an empty value.
                    try
                    {
                        certificateResult.Add("cut", objResponse1["CUT GRADE"].ToString());
                    }
                    catch { certificateResult.Add("cut", ""); }

                    certificateResult.Add("color", objResponse1["COLOR GRADE"].ToString());
                    certificateResult.Add("clarity", objResponse1["CLARITY GRADE"].ToString().Replace(" ", ""));
                    certificateResult.Add("weight", objResponse1["CARAT WEIGHT"].ToString().Replace(" Carats", ""));
                    try
                    {
                        certificateResult.Add("comments", objResponse1["Remark"].ToString() != null ? objResponse1["Remark"].ToString() : "");
                    }
                    catch { certificateResult.Add("comments", ""); }

                    certificateResult.Add("girdle", objResponse1["Girdle Thickness"].ToString());
                    // When the separate fields are missing, the combined POLISH - SYMMETRY value
                    // is used for both.
                    try
                    {
                        certificateResult.Add("polish", objResponse1["POLISH"].ToString());
                        certificateResult.Add("symmetry", objResponse1["SYMMETRY"].ToString());
                    }
                    catch
                    {
                        certificateResult.Add("polish", objResponse1["POLISH - SYMMETRY"].ToString());
                        certificateResult.Add("symmetry", objResponse1["POLISH - SYMMETRY"].ToString());
                    }
                    certificateResult.Add("fluorescence", objResponse1["FLUORESCENCE"].ToString());
                    certificateResult.Add("measurements", objResponse1["Measurements"].ToString());

                    // When Total Depth is missing, depth is computed from Measurements. The form
                    // "6.50 - 6.55 x 4.01 mm" gives 4.01 / ((6.50 + 6.55) / 2) × 100, about 61.5%;
                    // "7.10 x 5.00 x 3.10 mm" gives 3.10 / 5.00 × 100 = 62.0%. The slicing expects
                    // one space around each - and x, and Single.Parse uses the current culture.
                    try
                    {
                        certificateResult.Add("depth", objResponse1["Total Depth"].ToString() != "" ? objResponse1["Total Depth"].ToString().Contains("%") ? objResponse1["Total Depth"].ToString() : objResponse1["Total Depth"].ToString() + " %" : "");
                    }
                    catch
                    {
                        var str = objResponse1["Measurements"].ToString();
                        string length;
                        string width;

                        if (str.Contains("-"))
                        {
                            length = str.Substring(0, str.IndexOf("-") - 1);
                            str = str.Substring(str.IndexOf("-")+2);
                            width = str.Substring(0, str.IndexOf("x") - 1);
                            str = str.Substring(str.IndexOf("x") + 2);
                            string height = str.Substring(0, str.IndexOf("m") - 1);
                            Single len, widt, heig;

                            len = Single.Parse(length);
                            widt = Single.Parse(width);
                            heig = (Single.Parse(height) / (((len + widt) / 2))) * 100;
                            certificateResult.Add("depth", heig.ToString("F1") + "%");
                        }
                        else
                        {
                            length = str.Substring(0, str.IndexOf("x") - 1);
                            str = str.Substring(str.IndexOf("x") + 2);
                            width = str.Substring(0, str.IndexOf("x") - 1);
                            str = str.Substring(str.IndexOf("x") + 2);
                            string height = str.Substring(0, str.IndexOf("m") - 1);
                            Single len, widt, heig;

                            len = Single.Parse(length);
                            widt = Single.Parse(width);
                            heig = (Single.Parse(height) / widt) * 100;
                            certificateResult.Add("depth", heig.ToString("F1") + "%");
                        }

                    }

                    certificateResult.Add("table", objResponse1["Table Size"].ToString() != "" ? objResponse1["Table Size"].ToString().Contains("%") ? objResponse1["Table Size"].ToString() : objResponse1["Table Size"].ToString() + " %" : "");
                    certificateResult.Add("culet", objResponse1["Culet"].ToString());

                    // PDF download from the lab's viewer with the certificate number as r; the raw
                    // response bytes become the file.
                    try
                    {
                        var getPdf = new RestRequest("viewpdf.php", Method.GET);
                        var pdfClient = new RestClient();

                        pdfClient.BaseUrl = new Uri(" https://igi.org/viewpdf.php");

                        getPdf.AddParameter("r", Cert_Number);
                        getPdf.RequestFormat = DataFormat.Json;
                        getPdf.AddHeader("Content-type", "application/json; charset=utf-8");
                        Utils.LogInfo("GalrodorAPI/GetCertificate: requesting PDF cert from server");
                        var responsePdf = pdfClient.Execute(getPdf);

                        string fileName = Globals.local_path + "\\" + Cert_Number + ".pdf";
                        var encData_byte = responsePdf.RawBytes;
                        Utils.LogInfo("GalrodorAPI/GetCertificate: pdf encoded size: " + encData_byte.Length);
                        if (encData_byte.Length == 0)
                        {
                            if (!certificateResult.ContainsKey("errMsg"))
                            {
                                certificateResult.Add("errMsg", "Certificate not found!");
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                            }
                            else
                            {
                                certificateResult["errMsg"] = "Certificate not found!";
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                            }
                            certificateResult.Add("certUrl", "");
                        }
                        else
                        {
                            try
                            {
                                byte[] data = encData_byte;
                                if (File.Exists(fileName)) File.Delete(fileName);
                                File.WriteAllBytes(fileName, data);
                                Utils.LogInfo("GalrodorAPI/GetCertificate: pdf certificate saved to " + fileName);
                                certificateResult.Add("certUrl", fileName);

                            }
                            catch (Exception ex)
                            {
                                Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** certificate saving failed | Exception details: " + ex);
                                if (!certificateResult.ContainsKey("errMsg"))
                                {
                                    certificateResult.Add("errMsg", "Error while saving PDF certificate");
                                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to GiaResult");
                                }
                                else
                                {
                                    certificateResult["errMsg"] = "Error while saving PDF certificate";
                                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in GiaResult");
                                }
                                certificateResult.Add("certUrl", "");
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Utils.LogInfo("GalrodorAPI/GetCertificate:Error Getting PDF cert from server: " + ex);
                        certificateResult.Add("certUrl", "");
                    }



                    // After the PDF step, an errMsg set by a missing or unsaved PDF is replaced by
                    // the check-your-entries text; otherwise errMsg becomes OK.
                    if (!certificateResult.ContainsKey("errMsg"))
                    {
                        certificateResult["errMsg"] = "OK";
                    }
                    else
                    {
                        certificateResult["errMsg"] = "Please check your entries and try again.";
                    }
                }
                catch (Exception ex)
                {
                    // Failure anywhere in this branch gives the cannot-retrieve message, keeping
                    // whatever fields were already added.
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** Exception details: " + ex);
                    if (!certificateResult.ContainsKey("errMsg"))
                    {
                        certificateResult.Add("errMsg", "Cannot retrieve details & certificate." + Environment.NewLine + "Please check certificate number and try again.");
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to IGIResult");
                    }
                    else
                    {
                        certificateResult["errMsg"] = "Cannot retrieve details & certificate." + Environment.NewLine + "Please check certificate number and try again.";
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in IGIResult");
                    }
                }
            }
            else if (this.Lab == "HRD")
            {
                try
                {
                    Utils.LogInfo("TorberioAPI/GetCertificate: Certificate From HRD");

                    RestClient wclient = new RestClient();

                    Uri baseUserUrl1 = new Uri("https://my.hrdantwerp.com/");
                    wclient.BaseUrl = baseUserUrl1;
                    // GET with a fixed id parameter, the certificate number and an auth parameter;
                    // the reply is an XML report read by XPath.
                    var request = new RestRequest("index.php", Method.GET);

                    request.AddParameter("id", 46);
                    request.AddParameter("number", this.Cert_Number);
                    request.AddParameter("auth", "YOUR_HRD_AUTH_KEY");
                    var response = wclient.Execute(request);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: HRD response: " + response.Content);
                    XmlDocument xmldoc = new XmlDocument();
                    string response1 = response.Content;
                    xmldoc.LoadXml(response1);
                    // An empty ReportNumber throws (throw null raises NullReferenceException), so
                    // the catch reports the cannot-retrieve message. A missing node makes
                    // SelectSingleNode return null and InnerText throw, with the same result.
                    if (xmldoc.SelectSingleNode("/Report/ReportNumber").InnerText == "")
                    {
                        throw null;
                    }

                    certificateResult.Add("shape", xmldoc.SelectSingleNode("/Report/Results/Shape/ShapeCode").InnerText);
                    certificateResult.Add("clarity", xmldoc.SelectSingleNode("/Report/Results/ClarityGrade/ClarityDescription").InnerText.Replace(" ", ""));

                    try
                    {
                        certificateResult.Add("cut", xmldoc.SelectSingleNode("/Report/Results/Cut/Proportions/ProportionsCode").InnerText);
                    }
                    catch { certificateResult.Add("cut", ""); }
                    certificateResult.Add("comments", xmldoc.SelectSingleNode("/Report/Remarks/Remark").InnerText);
                    certificateResult.Add("polish", xmldoc.SelectSingleNode("/Report/Results/Cut/Polish/PolishCode").InnerText);
                    certificateResult.Add("symmetry", xmldoc.SelectSingleNode("/Report/Results/Cut/Symmetry/SymmetryCode").InnerText);
                    certificateResult.Add("fluorescence", xmldoc.SelectSingleNode("/Report/AdditionalInformation/Fluorescence/FluorescenceCode").InnerText);
                    certificateResult.Add("measurements", xmldoc.SelectSingleNode("/Report/AdditionalInformation/Measurements").InnerText);
                    certificateResult.Add("girdle", xmldoc.SelectSingleNode("/Report/AdditionalInformation/Girdle/GirdleDescription").InnerText);
                    certificateResult.Add("culet", xmldoc.SelectSingleNode("/Report/AdditionalInformation/Culet/CuletDescription").InnerText);

                    certificateResult.Add("depth", xmldoc.SelectSingleNode("/Report/AdditionalInformation/TotalDepth/TotalDepthPercent").InnerText == "" ? "" : xmldoc.SelectSingleNode("/Report/AdditionalInformation/TotalDepth/TotalDepthPercent").InnerText.Contains("%") ? xmldoc.SelectSingleNode("/Report/AdditionalInformation/TotalDepth/TotalDepthPercent").InnerText : xmldoc.SelectSingleNode("/Report/AdditionalInformation/TotalDepth/TotalDepthPercent").InnerText + " %");
                    certificateResult.Add("table", xmldoc.SelectSingleNode("/Report/AdditionalInformation/TableWidth/TableWidthPercent").InnerText == "" ? "" : xmldoc.SelectSingleNode("/Report/AdditionalInformation/TableWidth/TableWidthPercent").InnerText.Contains("%") ? xmldoc.SelectSingleNode("/Report/AdditionalInformation/TableWidth/TableWidthPercent").InnerText : xmldoc.SelectSingleNode("/Report/AdditionalInformation/TableWidth/TableWidthPercent").InnerText + " %");
                    certificateResult.Add("weight", xmldoc.SelectSingleNode("/Report/Results/Carat").InnerText);
                    // Colour code first, falling back to the description with "[*]," removed.
                    certificateResult.Add("color", xmldoc.SelectSingleNode("/Report/Results/ColourGrade/ColourCode").InnerText != "" ? xmldoc.SelectSingleNode("/Report/Results/ColourGrade/ColourCode").InnerText : xmldoc.SelectSingleNode("/Report/Results/ColourGrade/ColourDescription").InnerText.Replace("[*],", ""));

                    XmlNode pdfCFileUrl = xmldoc.SelectSingleNode("/Report/AvailableReports/C/UrlPDF");
                    XmlNode pdfCFFileUrl = xmldoc.SelectSingleNode("/Report/AvailableReports/CF/UrlPDF");
                    XmlNode pdfFileUrl = null;
                    // The C report PDF is preferred, then CF; with neither, certUrl is empty.
                    if (pdfCFileUrl != null)
                    {
                        pdfFileUrl = pdfCFileUrl;
                    }
                    else if (pdfCFFileUrl != null)
                    {
                        pdfFileUrl = pdfCFFileUrl;
                    }
                    if (pdfFileUrl != null)
                    {
                        var baseUrl = pdfFileUrl.InnerText;
                        var r = new RestClient() { BaseUrl = new Uri(baseUrl) };
                        request = new RestRequest("", Method.GET);
                        request.RequestFormat = DataFormat.Json;
                        request.AddHeader("Content-type", "application/json; charset=utf-8");
                        var response2 = r.DownloadData(request);
                        response = r.Execute(request);
                        string fileName = Globals.local_path + "\\" + Cert_Number + ".pdf";
                        byte[] encData_byte = response2;
                        if (encData_byte.Length == 0)
                        {
                            if (!certificateResult.ContainsKey("errMsg"))
                            {
                                certificateResult.Add("errMsg", "Certificate not found!");
                            }
                            else
                            {
                                certificateResult["errMsg"] = "Certificate not found!";
                            }
                            certificateResult.Add("certUrl", "");
                        }
                        else
                        {
                            try
                            {
                                byte[] data = encData_byte;
                                if (File.Exists(fileName)) File.Delete(fileName);
                                File.WriteAllBytes(fileName, data);
                                Utils.LogInfo("GalrodorAPI/GetCertificate: pdf certificate saved to " + fileName);
                                certificateResult.Add("certUrl", fileName);

                            }
                            catch (Exception ex)
                            {
                                if (!certificateResult.ContainsKey("errMsg"))
                                {
                                    certificateResult.Add("errMsg", "Error while saving PDF certificate");
                                }
                                else
                                {
                                    certificateResult["errMsg"] = "Error while saving PDF certificate";
                                }
                                certificateResult.Add("certUrl", "");
                            }
                        }
                    }
                    else
                    {
                        certificateResult.Add("certUrl", "");
                    }



                    if (!certificateResult.ContainsKey("errMsg"))
                    {
                        certificateResult.Add("errMsg", "OK");
                    }
                    // This branch returns here; the final return serves the other branches and
                    // unknown labs.
                    return certificateResult;
                }
                catch (Exception ex)
                {
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** Exception details: " + ex);
                    if (!certificateResult.ContainsKey("errMsg"))
                    {
                        certificateResult.Add("errMsg", "Cannot retrieve details & certificate." + Environment.NewLine + "Please check certificate number and try again.");
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to IGIResult");
                    }
                    else
                    {
                        certificateResult["errMsg"] = "Cannot retrieve details & certificate." + Environment.NewLine + "Please check certificate number and try again.";
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in IGIResult");
                    }
                }
            }
            return certificateResult;
        }

        /// <summary>
        /// Fetches the PDF for the first GetCertificate1 branch through the static client that
        /// GetCertificate1 configured, posting _userToken, the number and the weight cut to its
        /// leading number. The body is base64 with quotes stripped: empty means not found,
        /// otherwise the file replaces local_path\&lt;number&gt;.pdf and certUrl points at it. A
        /// body that is not base64 throws FormatException to the caller.
        /// </summary>
        private void GetGiaPDF(string certNum, string size, Dictionary<string, string> certificateResult)
        {
            Utils.LogInfo("GalrodorAPI/GetCertificate: GiaResult have PDF certificate");
            var request = new RestRequest("gia/PDF", Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.AddHeader("Content-type", "application/json; charset=utf-8");
            Utils.LogInfo("GalrodorAPI/GetCertificate: requesting PDF cert from server");
            size = System.Text.RegularExpressions.Regex.Match(size, @"[0-9]+(?:\.[0-9]*)?").Value;
            request.AddBody(new { token = _userToken, CertNumber = certNum, Weight = size });
            var response = client.Execute(request);

            string fileName = Globals.local_path + "\\" + certNum + ".pdf";
            var encData_byte = Convert.FromBase64String(response.Content.Replace("\"", ""));
            Utils.LogInfo("GalrodorAPI/GetCertificate: pdf encoded size: " + encData_byte.Length);
            if (encData_byte.Length == 0)
            {
                if (!certificateResult.ContainsKey("errMsg"))
                {
                    certificateResult.Add("errMsg", "Certificate not found!");
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                }
                else
                {
                    certificateResult["errMsg"] = "Certificate not found!";
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** certificate file not found on server");
                }
                certificateResult.Add("certUrl", "");
            }
            else
            {
                try
                {
                    byte[] data = encData_byte;
                    if (File.Exists(fileName)) File.Delete(fileName);
                    File.WriteAllBytes(fileName, data);
                    Utils.LogInfo("GalrodorAPI/GetCertificate: pdf certificate saved to " + fileName);
                    certificateResult.Add("certUrl", fileName);

                }
                catch (Exception ex)
                {
                    Utils.LogInfo("GalrodorAPI/GetCertificate: *** EXCEPTION! *** certificate saving failed | Exception details: " + ex);
                    if (!certificateResult.ContainsKey("errMsg"))
                    {
                        certificateResult.Add("errMsg", "Error while saving PDF certificate");
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key added to GiaResult");
                    }
                    else
                    {
                        certificateResult["errMsg"] = "Error while saving PDF certificate";
                        Utils.LogInfo("GalrodorAPI/GetCertificate: *** ERROR! *** errMsg key modified in GiaResult");
                    }
                    certificateResult.Add("certUrl", "");
                }
            }
        }



        /// <summary>
        /// Deletes from each saved storage in the order local, FTP, external AWS, AWS, informing
        /// the API after each success. back is and-ed in front of each delete, so once a step
        /// returns false the later deletes are skipped. UnableToDeleteScanException from local, FTP
        /// or external AWS returns false at once; from AWS it only clears back. Other exceptions
        /// propagate. On success the scan leaves OldScans only when removeFromScans is true.
        /// </summary>
        public bool DeleteScan(bool isOverwriteMode = false, bool removeFromScans = false)
        {
            Utils.LogInfo("NewScan/DeleteScan: deleting scan: " + Name);
            bool back = true;
            try
            {
                if (this.savedLocal)
                {
                    IService LS = new LocalService();
                    back = back && LS.Delete(this, isOverwriteMode);
                    if (back)
                    {
                        Globals.TorberioAPI.DeleteScan(this.localPath, this);
                        Globals.TorberioAPI.UpdateScanDetails(this, ServiceType.Local);
                        Utils.LogInfo("NewScan/DeleteScan: deleted from local storage");
                    }

                }
            }
            catch (UnableToDeleteScanException e)
            {
                Utils.LogInfo("NewScan/DeleteScan: *** ERROR! ***  error deleting scan savedLocal" + e.Message);
                return false;
            }
            try
            {
                if (this.savedFTP)
                {
                    IService FS = new FtpService();
                    back = back && FS.Delete(this, isOverwriteMode);
                    if (back)
                    {
                        Globals.TorberioAPI.DeleteScan(this.FTPPath, this);
                        Globals.TorberioAPI.UpdateScanDetails(this, ServiceType.FTP);
                        Utils.LogInfo("NewScan/DeleteScan: deleted from ftp server");
                    }
                }
            }
            catch (UnableToDeleteScanException e)
            {
                Utils.LogInfo("NewScan/DeleteScan: *** ERROR! ***  error deleting scan savedFTP" + e.Message);
                return false;
            }

            try
            {
                if (this.SavedExternalAws)
                {
                    IService EAS = new ExternalAwsService();
                    back = back && EAS.Delete(this, isOverwriteMode);
                    if (back)
                    {
                        Globals.TorberioAPI.DeleteScan(this.AWSPath, this); 
                        Globals.TorberioAPI.UpdateScanDetails(this, ServiceType.ExternalAWS);
                        Utils.LogInfo("NewScan/DeleteScan: deleted from external AWS cloud server");
                    }
                }
            }
            catch (UnableToDeleteScanException e)
            {
                Utils.LogInfo("NewScan/DeleteScan: *** ERROR! ***  error deleting scan SavedExternalAws" + e.Message);
                return false;
            }
            try
            {
                if (this.savedAWS)
                {
                    // AWS deletion goes through the API by folder rather than a storage service;
                    // UpdateScanDetails runs only after it succeeds.
                    back = back && Globals.TorberioAPI.DeleteScan(this.AwsFolder, this);
                    if (back)
                    {
                        Globals.TorberioAPI.UpdateScanDetails(this, ServiceType.AWS);
                        Utils.LogInfo("NewScan/DeleteScan: deleted from AWS");
                    }
                }
            }
            catch (UnableToDeleteScanException e)
            {
                Utils.LogInfo("NewScan/DeleteScan: *** ERROR! ***  error deleting scan savedAWS " + e.Message);
                back = false;
            }

            try
            {
                if (back)
                {
                    try
                    {
                        // The single & evaluates Contains even when removeFromScans is false.
                        if (NewScansDB.OldScans.Contains(this) & removeFromScans)
                        {
                            NewScansDB.OldScans.Remove(this);
                        }
                    }
                    catch
                    {

                    }
                }
            }
            catch (UnableToDeleteScanException e)
            {
                Utils.LogInfo("NewScan/DeleteScan: *** ERROR! ***  error deleting scan " + e.Message);

                return false;
            }

            return back;
        }
        /// <summary>
        /// Writes the status name into the Status column for this ScanNumber and changes RecStatus
        /// in memory only when the database update reports success, keeping the two in step.
        /// </summary>
        public bool ChangeScanStatus(RecordStatus status)
        {

            bool backu = NewScansDB.UpdateScanData("UPDATE Scans SET 'Status'='" + status.ToString()
                + "' WHERE Number = " + this.ScanNumber.ToString() + ";");
            if (backu)
            {
                this.RecStatus = status;
            }
            return backu;
        }
        /// <summary>
        /// Runs the insert-or-update on a worker thread. A non-negative CheckScanNumInDB result
        /// means the number exists and takes the update path; otherwise a zero ScanNumber first
        /// gets the next free number and the row is inserted. Unlike AddUpdateScanInDB, the insert
        /// has no Name or edit-mode guard.
        /// </summary>
        public async Task<bool> AddUpdateScanInDBAsync(bool backup = true, string from = null)
        {
           return await Task.Run(() =>
          {
               if (NewScansDB.CheckScanNumInDB(this.ScanNumber.ToString()) >= 0)
               {
                    if (!String.IsNullOrEmpty(from)) Utils.LogInfo("NewScan/AddUpdateScanInDBAsync", "INFO", "Updateing new scan " + this.ScanNumber.ToString() + " - " + this.Name + " to DB From:" + from);
                    else Utils.LogInfo("NewScan/AddUpdateScanInDBAsync", "INFO", "Updateing new scan " + this.ScanNumber.ToString() + " - " + this.Name + " to DB");

                   return UpdateScanInDB(backup);
               }
               if (this.ScanNumber == 0)
               {
                   ScanNumber = NewScansDB.GetLastId("Scans", "Number") + 1;
               }
                if (!String.IsNullOrEmpty(from)) Utils.LogInfo("NewScan/AddUpdateScanInDBAsync", "INFO", "Adding scan " + this.ScanNumber.ToString() + " - " + this.Name + " in DB From:"+ from);
                else Utils.LogInfo("NewScan/AddUpdateScanInDBAsync", "INFO", "Adding scan " + this.ScanNumber.ToString() + " - " + this.Name + " in DB");
                return AddScanToDB(backup);
           });
        }
        /// <summary>
        /// Synchronous insert-or-update. Updates run in any edit state, but inserts need a
        /// non-empty Name and Changed false; the &amp;&amp; short-circuits, so AddScanToDB is not
        /// called otherwise and false comes back. Positional calls such as (false, false, from) set
        /// locChange and backup, so they skip the backup.
        /// </summary>
        public bool AddUpdateScanInDB(bool locChange=false,bool backup=true,string from=null)
        {
            if (NewScansDB.CheckScanNumInDB(this.ScanNumber.ToString()) >= 0)
            {
                if (!String.IsNullOrEmpty(from)) Utils.LogInfo("NewScan/AddUpdateScanInDB", "INFO", "Updating new scan " + this.ScanNumber.ToString() + " - " + this.Name + " to DB From:" + from);
                else Utils.LogInfo("NewScan/AddUpdateScanInDB", "INFO", "Updating new scan " + this.ScanNumber.ToString() + " - " + this.Name + " to DB");

                return UpdateScanInDB(backup);
            }
            // Zero means never numbered, as left by the parameterless constructor; the next number
            // is assigned just before the insert.
            if (this.ScanNumber == 0)
            {
                ScanNumber = NewScansDB.GetLastId("Scans", "Number") + 1;
            }
            if (!String.IsNullOrEmpty(from)) Utils.LogInfo("NewScan/AddUpdateScanInDB", "INFO", "Adding scan " + this.ScanNumber.ToString() + " - " + this.Name + " in DB From:" + from);
            else Utils.LogInfo("NewScan/AddUpdateScanInDB", "INFO", "Adding scan " + this.ScanNumber.ToString() + " - " + this.Name + " in DB");
            return !String.IsNullOrEmpty(this.Name) && !this.Changed && AddScanToDB(backup);
        }
        /// <summary>
        /// Doubles single quotes for SQL string literals: O'Neil becomes O''Neil; null becomes "".
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// Builds one INSERT with every column as a quoted literal and hands it to
        /// NewScansDB.AddScanToData. Reading localPath, LocalScanID, AwsFolder and
        /// TorbeRioServerPath while building may trigger their lazy API calls and database writes.
        /// The scan joins OldScans whatever the insert result, and backup calls
        /// ScansDB.BackupNewDbOnAWS.
        /// </summary>
        private bool AddScanToDB(bool backup)
        {

            var us = new System.Globalization.CultureInfo("en-US");

            var back = "";

            string PairList = "";
            // Pairs are stored as comma-joined scan numbers: [5, 9] gives "5,9".
            if (this.Pairs != null) PairList = string.Join(",", this.Pairs);
            // Some text columns swap apostrophes for backticks instead of doubling them, so O'Neil
            // is stored as O`Neil there; the Link column takes the cached link field, not the Link
            // property. Booleans are written as True/False, the date in en-US MM/dd/yyyy hh:mm:ss
            // tt form, and an empty Owner as the quoted text NULL.
            back += "Insert into Scans('ID','Number','Item','Type','Name','Shape','Weight','Color','Clartiy','Lab','ScanDate','Link','Cut','Polish','Symmetry','Fluorescence','Depth','Table','Measurements'" +
                ",'Culet','Girdle','CertNumber','Comments','Rap','Ct','GTG','Zoom','Size','SizeValue','CompanyAndLogo','FrontPic','BackPic','RightPic','LeftPic','Cert','CertLink','Rapnet','VDB','B2C','B2CLink','BackColor','Pairlinks','deleted','Brand',NumOfStones" +
                ",NumOfFrames,CTW,Metal,Setting,Status,Video,Catagory,'NoCounter','savedLocal','savedFTP','savedAWS','SavedExternalAws','localPath','LocalSavedFolder','LocalScanID','AWSPath'" +
                ",'AwsFolder','TorbeRioServerPath','TorbeRioServerID','FTPScanID','FTPPath','CustomFtpPath','certFile','pair_no1','pair_no2','RapnetVideoID','RapnetPair1VideoID','RapnetPair2VideoID','brightnessLevel','contrastLevel','hueLevel','saturationLevel','sharpenLevel','Owner') Values  ('" +
                this.ScanID.ToString() + "','" + this.ScanNumber.ToString() + "','" + EscapeSql(this.Item) + "','" + EscapeSql(this.Stype) + "','" + Name.Replace("'", "`") + "','" + this.Shape.Replace("'", "`") + "','" + EscapeSql(this.Weight) + "','" + this.Color.Replace("'", "`") + "','" +
                this.Clarity.Replace("'", "`") + "','" + EscapeSql(this.Lab) + "','" + ScanDate.ToString("MM/dd/yyyy hh:mm:ss tt", us).Replace("-", "/") + "','" + EscapeSql(this.link) + "','" + this.Cut.Replace("'", "`") + "','" + this.Polish.Replace("'", "`") +
                "','" + EscapeSql(this.Symmetry) + "','" + EscapeSql(this.Fluorescence) + "','" + EscapeSql(this.Depth) + "','" + EscapeSql(this.Table) + "','" + EscapeSql(this.Measurements) + "','" +
                EscapeSql(this.Culet) + "','" + EscapeSql(this.Girdle) + "','" + EscapeSql(this.Cert_Number) + "','" + this.Comments.Replace("'", "`") + "','" + EscapeSql(this.RAP) + "','" + EscapeSql(this.Ct) + "','" + this.GTG.ToString() + "','" + this.Zoom.ToString() + "','" +
                this.size.ToString() + "','" + EscapeSql(this.SizeValue) + "','" + this.CompanyDetalesAndLogo.ToString() + "','" + this.FrontPic.ToString()
                 + "','" + this.BackPic.ToString() + "','" + this.RightPic.ToString()
                 + "','" + this.LeftPic.ToString() + "','" + this.ShowCert.ToString()
                 + "','" + EscapeSql(this.certLink) + "','" + this.Rapnet.ToString() + "','" + this.VDB.ToString() + "','" + this.B2C.ToString() + "','" +
                EscapeSql(this.B2CLink) + "','" + EscapeSql(this.SBackground) + "','" + PairList + "','" + this.deleted.ToString() + "','" + EscapeSql(this.Brand) + "','" +
                EscapeSql(this.NumOfStones) + "','" + this.NumOfFrames.ToString() + "','" + EscapeSql(this.CTW) + "','" + EscapeSql(this.Metal) + "','" + EscapeSql(this.Setting) + "','" + this.RecStatus.ToString() + "','" + this.IsVideoCreated.ToString() + "','" +
                EscapeSql(this.Catagory) + "','"
                + this.NoCounter.ToString() + "','" + this.savedLocal.ToString() + "','" + this.savedFTP.ToString() + "','" + this.savedAWS.ToString() + "','" + this.SavedExternalAws.ToString() + "','" + EscapeSql(this.localPath) + "','" + this.LocalSavedFolder.Replace("'", "`") + "','"
                + this.LocalScanID.Replace("'", "`") + "','" + this.AWSPath.Replace("'", "`") + "','" + this.AwsFolder.Replace("'", "`") + "','" + EscapeSql(this.TorbeRioServerPath) + "','" + EscapeSql(this.TorbeRioServerID) + "','" + EscapeSql(this.FTPScanID)
                + "','" + this.FTPPath.Replace("'", "`") + "','" + this.CustomFtpPath.Replace("'", "`") + "','" + EscapeSql(this.certFile) + "','" + pair_scan1No.ToString() + "','" + pair_scan2No.ToString()
                + "','" + EscapeSql(RapnetVideoID) + "','" + EscapeSql(RapnetPair1VideoID) + "','" + EscapeSql(RapnetPair2VideoID) + "','" + brightnessLevel.ToString() + "','" + contrastLevel.ToString()
                + "','" + hueLevel.ToString() + "','" + saturationLevel.ToString() + "','" + sharpenLevel.ToString() + "','" + (String.IsNullOrEmpty(Owner) ? "NULL" : EscapeSql(Owner.ToString())) + "');";
            bool back2 = NewScansDB.AddScanToData(back);
                // Added to the in-memory list even when the insert reports failure.
                if (!NewScansDB.OldScans.Contains(this))
                {
                    NewScansDB.OldScans.Add(this);
                }

            if (backup)
            {
                ScansDB.BackupNewDbOnAWS();
            }
            return back2;

        }
        
        /// <summary>
        /// UPDATE of every column for this ScanNumber. It reads the Link property, so the stored
        /// value is the current URL or status text, and it reads the lazy getters, which may call
        /// the API. Text is escaped by doubling quotes, except Comments, whose apostrophes become
        /// backticks.
        /// </summary>
        private bool UpdateScanInDB(bool backup = true)
        {

            var us = new System.Globalization.CultureInfo("en-US");
            string back, PairList;
            if (this.Pairs != null && this.Pairs.Count > 0)
                PairList = string.Join(",", this.Pairs);
            else
                PairList = "";

            back = "";
            back = back + "UPDATE Scans SET Item='" + EscapeSql(this.Item) + "', Type='" + EscapeSql(this.Stype) + "',Name='" + EscapeSql(this.Name) + "','Shape'='" + EscapeSql(Shape) + "','Weight'='" + EscapeSql(this.Weight) + "','Color'='" + EscapeSql(this.Color)
                    + "','Clartiy'='" + EscapeSql(this.Clarity) + "','Lab'='" + EscapeSql(this.Lab) + "','Link'='" + EscapeSql(this.Link) + "','Cut'='" + EscapeSql(this.Cut) + "','Polish'='" + EscapeSql(this.Polish) + "','Symmetry'='"
                    + EscapeSql(this.Symmetry) + "','Fluorescence'='" + EscapeSql(this.Fluorescence) + "','Depth'='" + EscapeSql(this.Depth) + "','Table'='" + EscapeSql(this.Table) + "','Measurements'='" + EscapeSql(this.Measurements)
                    + "','Culet'='" + EscapeSql(this.Culet) + "','Girdle'='" + EscapeSql(this.Girdle) + "','CertNumber'='" + EscapeSql(this.Cert_Number) + "','Comments'='" + this.Comments.Replace("'", "`")
                    + "','Rap'='" + EscapeSql(this.RAP) + "','Ct'='" + EscapeSql(this.Ct) + "','GTG'='" + this.GTG.ToString()
                    + "','Zoom'='" + this.Zoom.ToString() + "','SizeValue'='" + EscapeSql(this.SizeValue)
                    + "','CompanyAndLogo'='" + this.CompanyDetalesAndLogo.ToString() + "','FrontPic'='" + this.FrontPic.ToString() + "','BackPic'='" + this.BackPic.ToString() + "','RightPic'='" + this.RightPic.ToString() + "','LeftPic'='" + this.LeftPic.ToString() + "','Cert'='" + this.ShowCert.ToString() + "','CertLink'='" + EscapeSql(this.certLink) + "','Rapnet'='" + this.Rapnet.ToString() + "','VDB'='" + this.VDB.ToString() + "','B2C'='" + this.B2C.ToString() + "','B2CLink'='" +
                    EscapeSql(this.B2CLink) + "','BackColor'='" + EscapeSql(this.SBackground) + "','deleted'='" + this.deleted.ToString() + "','Brand'='" + EscapeSql(Brand) + "','NumOfStones'='" + EscapeSql(NumOfStones) + "','NumOfFrames'='" + NumOfFrames.ToString() + "','CTW'='" + EscapeSql(CTW) + "','Metal'='" + EscapeSql(Metal) + "','Setting'='" + EscapeSql(Setting) + "','Status'='" + RecStatus.ToString() + "','Video'='" + IsVideoCreated.ToString() + "','Catagory'='" + EscapeSql(Catagory) + "','NoCounter'='" + NoCounter.ToString() + "','savedLocal'='" + savedLocal.ToString() + "','savedFTP'='" + savedFTP.ToString() + "','savedAWS'='" + savedAWS.ToString() + "','SavedExternalAws'='" + SavedExternalAws.ToString() + "','localPath'='" + EscapeSql(localPath) + "','LocalSavedFolder'='" + EscapeSql(LocalSavedFolder) + "','LocalScanID'='" +
                    EscapeSql(LocalScanID) + "','AWSPath'='" + EscapeSql(AWSPath) + "','AwsFolder'='" + EscapeSql(AwsFolder) + "','TorbeRioServerPath'='" + EscapeSql(TorbeRioServerPath) + "','TorbeRioServerID'='" + EscapeSql(TorbeRioServerID) + "','RapnetVideoID'='" + EscapeSql(RapnetVideoID) + "','RapnetPair1VideoID'='" + EscapeSql(RapnetPair1VideoID) + "','RapnetPair2VideoID'='" + EscapeSql(RapnetPair2VideoID) + "','FTPScanID'='" + EscapeSql(FTPScanID) + "','FTPPath'='" +
                    EscapeSql(FTPPath) + "','CustomFtpPath'='" + EscapeSql(CustomFtpPath) +
                "','certFile'='" + EscapeSql(certFile) + "','pair_no1'='" + pair_scan1No.ToString() + "','pair_no2'='" + pair_scan2No.ToString() + "','Pairlinks'='" + PairList
                + "','brightnessLevel'='" + brightnessLevel.ToString() + "','contrastLevel'='" + contrastLevel.ToString() + "','hueLevel'='" + hueLevel.ToString()
                + "','saturationLevel'='" + saturationLevel.ToString() + "','sharpenLevel'='" + sharpenLevel.ToString() + "','Owner'='" + (String.IsNullOrEmpty(Owner) ? "NULL" : EscapeSql(Owner.ToString())) + "' "
                +"WHERE Number = "+this.ScanNumber.ToString()+";";
            bool back2 = NewScansDB.UpdateScanData(back);
            if (backup)
            {
                ScansDB.BackupNewDbOnAWS();
            }
            return back2;
        }

        /// <summary>
        /// Builds the plain page link for one storage. None resolves through the saved flags in the
        /// order AWS, external AWS, FTP, local, and a None that stays unresolved falls to the local
        /// path. With embeded a 400×300 iframe snippet is returned instead; otherwise backslashes
        /// become forward slashes.
        /// </summary>
        public string getLinkByType(ScanStorage Type, bool embeded = false, bool modified = true)
        {
            var url = "";
            if (Type == ScanStorage.None)
            {
                if (this.savedAWS)
                {
                    Type = ScanStorage.Aws;
                }
                else if (this.SavedExternalAws)
                {
                    Type = ScanStorage.ExternalAws;
                }
                else if (this.savedFTP)
                {
                    Type = ScanStorage.Ftp;
                }
                else if (this.savedLocal)
                {
                    Type = ScanStorage.Local;
                }
            }
            switch (Type)
            {
                case ScanStorage.Aws:
                    var TempURL = TorbeRioServerPath;
                    // Only unembedded, modified AWS links get the optional segments. Name and
                    // company are each inserted right after /scan, so with both on …/scan/x
                    // becomes …/scan/<company>/<name>/x; free text applies only when the company
                    // option is off.
                    if (Globals.settings.ModifyScanLinkOption && modified && !embeded)
                    {
                        if (Globals.settings.ScanNameScanOption)
                        {
                            TempURL = TempURL.Replace(@"/scan", "/scan/" + Utils.FixSpecialChars(Name));
                        }
                        if (Globals.settings.CompanyNameScanOption)
                        {
                            TempURL = TempURL.Replace(@"/scan", "/scan/" + Utils.FixSpecialChars(Globals.settings.company_name));
                        }
                        else if (Globals.settings.FreeText && !String.IsNullOrEmpty(Globals.settings.FreeTextScanOption))
                        {
                            TempURL = TempURL.Replace(@"/scan", "/scan/" + Utils.FixSpecialChars(Globals.settings.FreeTextScanOption));
                        }
                        url = TempURL.Replace("http:", "https:");
                    }
                    else
                    {
                        url = TorbeRioServerPath;
                    }
                    break;
                case ScanStorage.ExternalAws:
                    // Base path, then the bucket unless the base already contains it, then the
                    // cleaned name and scanresult.html, adding a slash when the base lacks one.
                    // Example: base …/files, bucket bk, name Ring_1 gives
                    // …/files/bk/Ring_1/scanresult.html.
                    if (Globals.settings.ExternalCloudBasePath.EndsWith("/"))
                    {
                        if (!Globals.settings.ExternalCloudBasePath.Contains(Globals.settings.ExternalCloudBucket))
                        {
                            url = Globals.settings.ExternalCloudBasePath+ Globals.settings.ExternalCloudBucket + "/" + Utils.FixSpecialChars(Name) + "/scanresult.html";
                        }
                        else
                        {
                            url = Globals.settings.ExternalCloudBasePath + Utils.FixSpecialChars(Name) + "/scanresult.html";
                        }
                    }
                    else
                    {
                        if (!Globals.settings.ExternalCloudBasePath.Contains(Globals.settings.ExternalCloudBucket))
                        {
                            url = Globals.settings.ExternalCloudBasePath +"/"+ Globals.settings.ExternalCloudBucket + "/" + Utils.FixSpecialChars(Name) + "/scanresult.html";
                        }
                        else
                        {
                            url = Globals.settings.ExternalCloudBasePath + "/" + Utils.FixSpecialChars(Name) + "/scanresult.html";
                        }
                    }
                    break;
                case ScanStorage.Ftp:
                    // FTPPath wins when set; otherwise the custom FTP folder plus
                    // /scanresult.html.
                    url = String.IsNullOrWhiteSpace(FTPPath) ? this.CustomFtpPath + "/scanresult.html" : this.FTPPath;
                    break;
                case ScanStorage.Local:
                    url = this.localPath;
                    break;
                default:
                    url = this.localPath;
                    break;
            }
            if (embeded)
            {
                // Embedding swaps /scan/ for /scan/embed/ and scanresult.html for embed.html,
                // covering both AWS and file-based links.
                url = url.Replace(@"/scan/", "/scan/embed/");
                url = url.Replace(@"scanresult.html", "embed.html");
                return "<iframe width=\"400\" height=\"300\" src=\"" + url + "\" frameborder=\"0\" scolling=\"no\"></iframe>\n ";
            }
            else
            {
                return url.Replace(@"\", "/");
            }

        }
        /// <summary>
        /// B2C variant of the page link. AWS appends /B2C, or for embedding replaces every "embed"
        /// and then every "scan" in the link with "embedB2C"; other storages swap scanresult.html
        /// for scanresultB2C.html or embedB2C.html.
        /// </summary>
        public string getB2CLink(ScanStorage type, bool embed = false)
        {
            string url = getLinkByType(type);
            string b2cUrl = "";
            if (type == ScanStorage.Aws)
            {
                if (!embed)
                {
                    b2cUrl = url + "/B2C";
                }
                else
                {
                    b2cUrl = getLinkByType(type, false);
                    if (b2cUrl != null)
                    {
                        b2cUrl = b2cUrl.Replace("embed", "embedB2C").Replace("scan",
                            "embedB2C");
                    }
                }
            }
            else
            {
                if (!embed)
                {

                    b2cUrl = url.Replace("scanresult.html", "scanresultB2C.html");
                }
                else
                {
                    b2cUrl = url.Replace("scanresult.html", "embedB2C.html");
                }
            }
            return b2cUrl;
        }

        /// <summary>
        /// Opens the URL on a worker thread and reports whether the Content-Length header is
        /// positive. A missing header converts to 0 and gives false; any exception, such as an HTTP
        /// error status, also gives false.
        /// </summary>
        public async Task<Boolean> CheckWebFileSize(Uri myUri)
        {
            return await Task.Run(() =>
            {
                try
                {
                    System.Net.WebClient client = new System.Net.WebClient();
                    client.OpenRead(myUri);
                    var size = System.Convert.ToInt64(client.ResponseHeaders["Content-Length"]);
                    if (size > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            });
        }
        /// <summary>
        /// Downloads frame ImageNumber, as BuildImgLink names it, to filename, skipping empty links
        /// and those containing "local". The async path waits up to ten seconds; unless the task
        /// has completed successfully by then, the file is deleted and image falls back to the pair
        /// icon for pair scans or "" otherwise, else Image becomes the file. The synchronous path
        /// downloads without a timeout and leaves Image alone.
        /// </summary>
        public void SavePairImage(int ImageNumber, string filename, System.Drawing.Imaging.ImageFormat format, bool async = true)
        {
            string Link = BuildImgLink(ImageNumber);
            if (Link != "" && !Link.Contains("local"))
            {
                System.Net.WebClient webClient = new System.Net.WebClient();
                var myUri = new Uri(Link, UriKind.Absolute);

                if (async == true)
                {
                    var task = webClient.DownloadFileTaskAsync(myUri, filename);

                    try
                    {
                        // Wait returns false on timeout instead of throwing; a faulted download
                        // throws AggregateException here, which the catch handles.
                        task.Wait(10000);
                    }
                    catch
                    {
                        this.Image = "Images/Pair icon.png";
                        NotifyPropertyChanged("Image");
                    }

                    if (task.Status != System.Threading.Tasks.TaskStatus.RanToCompletion)
                    {
                        File.Delete(filename);
                        if (PairScan)
                        {
                            if (image != "Images/Pair icon.png") image = "Images/Pair icon.png";
                        }
                        else if (image != "") image = "";
                        NotifyPropertyChanged("Image");
                    }
                    else
                    {
                        this.Image = filename;
                        NotifyPropertyChanged("Image");
                    }
                }
                else
                {
                    webClient.DownloadFile(myUri, filename);
                }
            }

        }
        /// <summary>
        /// Remote scans: downloads thumbnailLink to filename with a ten-second wait, then points
        /// Image at the file; if the task has not completed successfully, pair scans still point
        /// image at filename and others delete it and clear image. Local scans copy the linked
        /// frame to LocalSavedFolder + "001.jpg" instead. Malformed URLs are ignored.
        /// </summary>
        public void SaveThumbnail(string filename, bool async = true)
        {
            string Link = thumbnailLink();
            if (!this.savedLocal)
            {
                if (Link != "" && !Link.Contains("local"))
                {

                    System.Net.WebClient webClient = new System.Net.WebClient();
                    try
                    {
                        var myUri = new Uri(Link, UriKind.Absolute);
                        if (async == true)
                        {
                            var task = webClient.DownloadFileTaskAsync(myUri, filename);

                            try
                            {
                                task.Wait(10000);
                            }
                            catch
                            {
                                try
                                {
                                    if (File.Exists(filename)) File.Delete(filename);
                                }
                                catch { }
                                this.Image = "";
                                NotifyPropertyChanged("Image");

                            }

                            // RanToCompletion only when the download finished within the wait; a
                            // still-running or faulted task takes this branch.
                            if (task.Status != System.Threading.Tasks.TaskStatus.RanToCompletion)
                            {
                                if (PairScan)
                                {
                                    image = filename;
                                }
                                else
                                {
                                    try
                                    {
                                        File.Delete(filename);
                                    }
                                    catch { }
                                    this.image = "";
                                }
                                NotifyPropertyChanged("Image");
                            }
                            else
                            {
                                this.Image = filename;
                                NotifyPropertyChanged("Image");
                            }


                        }
                        else
                        {
                            webClient.DownloadFile(myUri, filename);
                        }
                    }
                    catch (System.UriFormatException)
                    {

                    }
                }
            }
            else
            {
                string file = "001.jpg";
                File.Copy(Link, this.LocalSavedFolder + file);
            }
        }
        /// <summary>
        /// Same pattern as SaveThumbnail for frame ImageNumber via BuildImgLink, with a
        /// thirty-second wait; the download-and-zip helpers use the synchronous mode. Local scans
        /// copy to LocalSavedFolder plus the padded frame name, so 75 gives 075.jpg.
        /// </summary>
        public void SaveImage(int ImageNumber, string filename, System.Drawing.Imaging.ImageFormat format, bool async = true)
        {
            string Link = BuildImgLink(ImageNumber);
            if (!this.savedLocal)
            {
                if (Link != "" && !Link.Contains("local"))
                {
                    System.Net.WebClient webClient = new System.Net.WebClient();
                    var myUri = new Uri(Link, UriKind.Absolute);

                    if (async == true)
                    {
                        var task = webClient.DownloadFileTaskAsync(myUri, filename);

                        try
                        {
                            task.Wait(30000);
                        }
                        catch
                        {
                            File.Delete(filename);
                            this.Image = "";
                            NotifyPropertyChanged("Image");
                        }

                        if (task.Status != System.Threading.Tasks.TaskStatus.RanToCompletion)
                        {
                            if (PairScan)
                            {
                                image = filename;
                            }
                            else
                            {
                                File.Delete(filename);
                                image = "";
                            }
                            NotifyPropertyChanged("Image");

                        }
                        else
                        {
                            this.Image = filename;
                            NotifyPropertyChanged("Image");
                        }



                    }
                    else
                    {
                        webClient.DownloadFile(myUri, filename);
                    }
                }
            }
            else
            {
                string file = ImageNumber.ToString().PadLeft(3, '0') + ".jpg";
                File.Copy(Link, this.LocalSavedFolder + file);
            }
        }
        /// <summary>
        /// Downloads the certificate from certLink + "file", so an AWS link ending /cert becomes
        /// /certfile, only when the header check reports content; links containing "local" are
        /// skipped.
        /// </summary>
        public async Task SaveCertAsync(string filename, bool async = true)
        {
            string Link = this.certLink + "file";
            if (!string.IsNullOrEmpty(certLink) && Link != "" && !Link.Contains("local"))
            {
                System.Net.WebClient webClient = new System.Net.WebClient();
                var myUri = new Uri(Link, UriKind.Absolute);
                if (await CheckWebFileSize(myUri))
                {

                    if (async == true)
                    {
                        await webClient.DownloadFileTaskAsync(myUri, filename);
                        webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
                    }
                    else
                    {
                        webClient.DownloadFile(myUri, filename);
                    }
                }
            }
        }

        /// <summary>
        /// Clears Image when a subscribed download completes.
        /// </summary>
        private void WebClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            this.Image = "";
            NotifyPropertyChanged("Image");
        }

        private void resizepic(string path)
        {
        }

        /// <summary>
        /// Trims, then replaces each character other than an ASCII letter, digit or '-' with '_',
        /// one for one: "Oval 1.5ct" becomes "Oval_1_5ct", and accented letters also become '_'.
        /// The link code uses Utils.FixSpecialChars instead.
        /// </summary>
        public static string FixSpecialChars(string p)
        {
            p = p.Trim();
            StringBuilder sb = new StringBuilder();
            foreach (char c in p)
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z' && c != ' ') || c == '-')
                {
                    sb.Append(c);
                }
                else
                {
                    sb.Append('_');
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Posts the scan's details to the server's newupdate route on the shared static client,
        /// which in this class only GetCertificate1 assigns. Pair members are sent as their server
        /// IDs, path follows the storage flags (empty for external AWS, "Local Scan" for local),
        /// booleans go as "0"/"1", and the reply is not examined. A pair member missing from
        /// NewScansDB, or a null Email, throws here.
        /// </summary>
        public void UpdateScanDetails()
        {
            var restRequest = new RestRequest("newupdate", Method.POST);
            restRequest.RequestFormat = DataFormat.Json;
            restRequest.AddHeader("Content-type", "application/json; charset=utf-8");


            string pair_no1 = "";
            string pair_no2 = "";
            if (this.PairScan == true)
            {
                NewScan scan1 = NewScansDB.GetScan(this.pair_scan1No);
                NewScan scan2 = NewScansDB.GetScan(this.pair_scan2No);
                pair_no1 = scan1.TorbeRioServerID;
                pair_no2 = scan2.TorbeRioServerID;
            }
            string path = "";
            if (this.savedAWS)
            {
                path = TorbeRioServerPath;
            }
            else if (this.SavedExternalAws)
            {
            }
            else if (this.savedFTP)
            {
                path = FTPPath;
            }
            else if (this.savedLocal)
            {
                path = "Local Scan";
            }
            string CertFile = "";
            if (!String.IsNullOrWhiteSpace(this.certFile))
            {
                CertFile = this.certLink;
            }
            restRequest.AddBody(new { token = _userToken, id = Id.ToString(), name = Name, shape = Shape, color = Color, weight = Weight, clarity = Clarity, lab = Lab, comments = Comments, cert = certFile, cnum = Cert_Number, numOfFrames = NumOfFrames, AndLogo = Convert.ToInt32(CompanyDetalesAndLogo).ToString(), CompanyName = CompanyName, ContactName = ContactName, Phone = Phone, Email = Email.ToLower(), WebSite = WebSite, Fpic = Convert.ToInt32(FrontPic).ToString(), Bpic = Convert.ToInt32(BackPic).ToString(), rpic = Convert.ToInt32(RightPic).ToString(), Lpic = Convert.ToInt32(LeftPic).ToString(), showCert = Convert.ToInt32(ShowCert).ToString(), Zoom = Convert.ToInt32(Zoom).ToString(), GTG = Convert.ToInt32(GTG).ToString(), Pair = (!PairScan ? "0" : "1"), Size = (SizeValue == "100" ? "2" : SizeValue == "75" ? "1" : "3"), Pair_no1 = pair_no1, Pair_no2 = pair_no2, CompanyLogo = Path.GetFileName(Globals.settings.company_logo), path = path, Item = Item, Type = Stype, Background = SBackground, Cut = Cut, Polish = Polish, Symmetry = Symmetry, Fluorescence = Fluorescence, Depth = Depth, Measurements = Measurements, Culet = Culet, Girdle = Girdle, RAP = RAP, Ct = Ct, Metal = Metal, Setting = Setting, CTW = CTW, Brand = Brand, Catagory = Catagory, Stones = NumOfStones });
            IRestResponse response = client.Execute(restRequest);
        }
        /// <summary>
        /// Saves frames 1, 75 and 38 as Name_1, _2 and _3 jpgs in a work folder under data,
        /// ignoring a failure of each, zips the folder beside it and copies the zip to savePath. If
        /// that copy fails, for instance because savePath exists, the target is deleted and the
        /// copy retried once.
        /// </summary>
        public void DownloadScanFilesAndZipIt(string savePath, string ProssesFolder)
        {
            if (!Directory.Exists(Globals.local_path + "/data/" + ProssesFolder))
            {
                Directory.CreateDirectory(Globals.local_path + "/data/" + ProssesFolder);
            }
            try
            {
                this.SaveImage(1, Globals.local_path + "/data/" + ProssesFolder + "/" + Name + "_1.jpg", System.Drawing.Imaging.ImageFormat.Jpeg, false);
            }
            catch { }
            try
            {
                this.SaveImage(75, Globals.local_path + "/data/" + ProssesFolder + "/" + Name + "_2.jpg", System.Drawing.Imaging.ImageFormat.Jpeg, false);
            }
            catch { }
            try
            {
                this.SaveImage(38, Globals.local_path + "/data/" + ProssesFolder + "/" + Name + "_3.jpg", System.Drawing.Imaging.ImageFormat.Jpeg, false);
            }
            catch { }
            System.IO.Compression.ZipFile.CreateFromDirectory(Globals.local_path + "/data/" + ProssesFolder, Globals.local_path + "/data/" + ProssesFolder + ".zip");
            try
            {
                File.Copy(Globals.local_path + "/data/" + ProssesFolder + ".zip", savePath);
            }
            catch
            {
                File.Delete(savePath);
                File.Copy(Globals.local_path + "/data/" + ProssesFolder + ".zip", savePath);
            }
        }
        /// <summary>
        /// Per-scan variant: frames go into a Name subfolder, the zip takes the first free name
        /// (Name.zip, then Name_1.zip, Name_2.zip and so on) and the subfolder is deleted
        /// afterwards. Download errors propagate from here.
        /// </summary>
        public void DownloadScanFiles(string ProssesFolder)
        {
            if (!Directory.Exists(Globals.local_path + "/data/" + ProssesFolder + "/ " + Name))
            {
                Directory.CreateDirectory(Globals.local_path + "/data/" + ProssesFolder + "/" + Name);
            }
            this.SaveImage(1, Globals.local_path + "/data/" + ProssesFolder + "/" + Name + "/" + Name + "_1.jpg", System.Drawing.Imaging.ImageFormat.Jpeg, false);
            this.SaveImage(75, Globals.local_path + "/data/" + ProssesFolder + "/" + Name + "/" + Name + "_2.jpg", System.Drawing.Imaging.ImageFormat.Jpeg, false);
            this.SaveImage(38, Globals.local_path + "/data/" + ProssesFolder + "/" + Name + "/" + Name + "_3.jpg", System.Drawing.Imaging.ImageFormat.Jpeg, false);
            var index = 0;
            while (File.Exists(Globals.local_path + "/data/" + ProssesFolder + "/" + Name + (index == 0 ? "" : "_" + index.ToString()) + ".zip"))
            {
                index++;
            }
            System.IO.Compression.ZipFile.CreateFromDirectory(Globals.local_path + "/data/" + ProssesFolder + "/" + Name, Globals.local_path + "/data/" + ProssesFolder + "/" + Name + (index == 0 ? "" : "_" + index.ToString()) + ".zip");
            Directory.Delete(Globals.local_path + "/data/" + ProssesFolder + "/" + Name, true);
        }
        /// <summary>
        /// Progress callback for the storage services. e.Status must print as an integer: 42 makes
        /// Link "Uploading 42%", which the Link getter keeps showing while the status is not one it
        /// names. A non-numeric status throws FormatException.
        /// </summary>
        public void HandleScan_ProgressChanged(UploadProcessEventArgs e)
        {
            int prossesValue = int.Parse(e.Status.ToString());
            prosses = prossesValue;
            Link= string.Format("Uploading {0}%", prosses.ToString());
        }
        /// <summary>
        /// Pushes changed company details. It first checks every storage enabled in the account
        /// settings (internet, external cloud keys and paths, FTP check and reachability), failing
        /// the whole pass if any check fails, even for storages this scan does not use. Then each
        /// storage this scan is saved on, and allowed by its Update switch, is updated in the order
        /// AWS, FTP, external AWS, local; back holds only the last one's result. Offline, nothing
        /// runs, local included.
        /// </summary>
        public bool DoUpdateCompanyDetails()
        {
            RecStatus = RecordStatus.UpdatingCompanyDetails;
            prosses = 1;
            Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: start processing scan " + Name);

            if (Globals.work_Online)
            {
                if (Globals.settings.cloud_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: AWS account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: *** ERROR! *** no internet access");
                        return false;
                    }
                }
                if (Globals.settings.ExternalCloud)
                {
                    Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: external cloud account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudAccessKey) || String.IsNullOrEmpty(Globals.settings.ExternalCloudSecretAccessKey))
                    {
                        Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: *** ERROR! *** external cloud credentials not found");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudBasePath) || String.IsNullOrEmpty(Globals.settings.ExternalCloudBucket))
                    {
                        Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: *** ERROR! *** external cloud settings not found");
                        return false;
                    }
                }
                if (Globals.settings.external_ftp)
                {
                    Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: FTP account");
                    if (!Globals.settings.ftp_connectionCheck)
                    {
                        Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: *** ERROR! *** ftp connection not checked in settings");
                        return false;
                    }
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (!Utils.CheckFtp())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: *** ERROR! *** no ftp server access");
                        return false;
                    }
                }
                if (Globals.settings.local_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: Local account");
                }
            }
            else
            {
                Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: Offline mode | Local account only");
            }
            bool back = false;
            int counter = Utils.countCloudStorage();
            if (this.savedAWS && Globals.work_Online)
            {
                var aws = new AwsService();
                Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: starting AWS upload work");
                back = this.savedAWS && aws.ScanCompanyDetailsUpdate(this, true);
                counter -= 1;
            }
            if (this.savedFTP && this.UpdateFtp && Globals.work_Online)
            {
                var ftp = new FtpService();
                Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: starting FTP upload work");
                // Progress events rewrite Link with the upload percentage.
                ftp.UploadProgress += HandleScan_ProgressChanged;
                back = ftp.Update(this);
                counter -= 1;
            }
            if (this.SavedExternalAws && this.UpdateExternalAWS && Globals.work_Online)
            {
                var eas = new ExternalAwsService();
                Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: starting external AWS upload work");
                eas.UploadProgress += this.HandleScan_ProgressChanged;
                back = eas.Update(this);
                counter -= 1;
            }
            if (this.savedLocal && this.UpdateLocal && Globals.work_Online)
            {
                var local = new LocalService();
                Utils.LogInfo("ScanResult/DoUpdateCompanyDetails: starting local save work");
                back = local.Update(this);
                counter -= 1;
                // A successful local update refreshes the thumbnail on a worker thread.
                if (back)
                {
                    Task.Run(() =>
                    {
                        this.renewImage();
                    });
                }
            }
            return back;
        }
        /// <summary>
        /// Same checks and order as DoUpdateCompanyDetails, but the AWS step calls
        /// ScanDefaultsUpdate and the UpdateFtp, UpdateExternalAWS and UpdateLocal switches are not
        /// consulted.
        /// </summary>
        public bool DoUpdateDefaults()
        {
            RecStatus = RecordStatus.UpdatingDefaults;
            prosses = 1;
            Utils.LogInfo("ScanResult/DoUpdateDefaults: start processing scan " + Name);

            if (Globals.work_Online)
            {
                if (Globals.settings.cloud_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpdateDefaults: AWS account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateDefaults: *** ERROR! *** no internet access");
                        return false;
                    }
                }
                if (Globals.settings.ExternalCloud)
                {
                    Utils.LogInfo("ScanResult/DoUpdateDefaults: external cloud account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateDefaults: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudAccessKey) || String.IsNullOrEmpty(Globals.settings.ExternalCloudSecretAccessKey))
                    {
                        Utils.LogInfo("ScanResult/DoUpdateDefaults: *** ERROR! *** external cloud credentials not found");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudBasePath) || String.IsNullOrEmpty(Globals.settings.ExternalCloudBucket))
                    {
                        Utils.LogInfo("ScanResult/DoUpdateDefaults: *** ERROR! *** external cloud settings not found");
                        return false;
                    }
                }
                if (Globals.settings.external_ftp)
                {
                    Utils.LogInfo("ScanResult/DoUpdateDefaults: FTP account");
                    if (!Globals.settings.ftp_connectionCheck)
                    {
                        Utils.LogInfo("ScanResult/DoUpdateDefaults: *** ERROR! *** ftp connection not checked in settings");
                        return false;
                    }
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateDefaults: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (!Utils.CheckFtp())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateDefaults: *** ERROR! *** no ftp server access");
                        return false;
                    }
                }
                if (Globals.settings.local_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpdateDefaults: Local account");
                }
            }
            else
            {
                Utils.LogInfo("ScanResult/DoUpdateDefaults: Offline mode | Local account only");
            }
            bool back = false;
            int counter = Utils.countCloudStorage();
            if (this.savedAWS && Globals.work_Online)
            {
                var aws = new AwsService();
                Utils.LogInfo("ScanResult/DoUpdateDefaults: starting AWS upload work");
                back = this.savedAWS && aws.ScanDefaultsUpdate(this, true);
                counter -= 1;
            }
            if (this.savedFTP && Globals.work_Online)
            {
                var ftp = new FtpService();
                Utils.LogInfo("ScanResult/DoUpdateDefaults: starting FTP upload work");
                ftp.UploadProgress += HandleScan_ProgressChanged;
                back = ftp.Update(this);
                counter -= 1;
            }
            if (this.SavedExternalAws && Globals.work_Online)
            {
                var eas = new ExternalAwsService();
                Utils.LogInfo("ScanResult/DoUpdateDefaults: starting external AWS upload work");
                eas.UploadProgress += this.HandleScan_ProgressChanged;
                back= eas.Update(this);
                counter -= 1;
            }
            if (this.savedLocal && Globals.work_Online)
            {
                var local = new LocalService();
                Utils.LogInfo("ScanResult/DoUpdateDefaults: starting local save work");
                back = local.Update(this);
                counter -= 1;
                if (back)
                {
                    Task.Run(() =>
                    {
                        this.renewImage();
                    });
                }
            }
            return back;
        }
        /// <summary>
        /// Same shape as DoUpdateCompanyDetails, with status UpdatingB2c and the AWS step calling
        /// ScanB2cUpdate.
        /// </summary>
        public bool DoUpdateB2c()
        {
            RecStatus = RecordStatus.UpdatingB2c;
            prosses = 1;
            Utils.LogInfo("ScanResult/DoUpdateB2c: start processing scan " + Name);

            if (Globals.work_Online)
            {
                if (Globals.settings.cloud_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpdateB2c: AWS account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateB2c: *** ERROR! *** no internet access");
                        return false;
                    }
                }
                if (Globals.settings.ExternalCloud)
                {
                    Utils.LogInfo("ScanResult/DoUpdateB2c: external cloud account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateB2c: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudAccessKey) || String.IsNullOrEmpty(Globals.settings.ExternalCloudSecretAccessKey))
                    {
                        Utils.LogInfo("ScanResult/DoUpdateB2c: *** ERROR! *** external cloud credentials not found");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudBasePath) || String.IsNullOrEmpty(Globals.settings.ExternalCloudBucket))
                    {
                        Utils.LogInfo("ScanResult/DoUpdateB2c: *** ERROR! *** external cloud settings not found");
                        return false;
                    }
                }
                if (Globals.settings.external_ftp)
                {
                    Utils.LogInfo("ScanResult/DoUpdateB2c: FTP account");
                    if (!Globals.settings.ftp_connectionCheck)
                    {
                        Utils.LogInfo("ScanResult/DoUpdateB2c: *** ERROR! *** ftp connection not checked in settings");
                        return false;
                    }
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateB2c: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (!Utils.CheckFtp())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateB2c: *** ERROR! *** no ftp server access");
                        return false;
                    }
                }
                if (Globals.settings.local_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpdateB2c: Local account");
                }
            }
            else
            {
                Utils.LogInfo("ScanResult/DoUpdateB2c: Offline mode | Local account only");
            }
            bool back = false;
            int counter = Utils.countCloudStorage();
            if (this.savedAWS && Globals.work_Online)
            {
                var aws = new AwsService();
                Utils.LogInfo("ScanResult/DoUpdateB2c: starting AWS upload work");
                back = this.savedAWS && aws.ScanB2cUpdate(this, true);
                counter -= 1;
            }
            if (this.savedFTP && this.UpdateFtp && Globals.work_Online)
            {
                var ftp = new FtpService();
                Utils.LogInfo("ScanResult/DoUpdateB2c: starting FTP upload work");
                ftp.UploadProgress += HandleScan_ProgressChanged;
                back = ftp.Update(this);
                counter -= 1;
            }
            if (this.SavedExternalAws && this.UpdateExternalAWS && Globals.work_Online)
            {
                var eas = new ExternalAwsService();
                Utils.LogInfo("ScanResult/DoUpdateB2c: starting external AWS upload work");
                eas.UploadProgress += this.HandleScan_ProgressChanged;
                back = eas.Update(this);
                counter -= 1;
            }
            if (this.savedLocal && this.UpdateLocal && Globals.work_Online)
            {
                var local = new LocalService();
                Utils.LogInfo("ScanResult/DoUpdateB2c: starting local save work");
                back = local.Update(this);
                counter -= 1;
                if (back)
                {
                    Task.Run(() =>
                    {
                        this.renewImage();
                    });
                }
            }
            return back;
        }

        /// <summary>
        /// Same checks and service order as DoUpdateCompanyDetails, with ScanFromTableUpdate for
        /// AWS, followed by the same-name overwrite when IsOverWriteScan is set.
        /// </summary>
        public bool DoUpdateFromTable()
        {
            RecStatus = RecordStatus.UpdatingFromTable;
            prosses = 1;
            Utils.LogInfo("ScanResult/DoUpdateFromTable: start processing scan " + Name);

            if (Globals.work_Online)
            {
                if (Globals.settings.cloud_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpdateFromTable: AWS account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateFromTable: *** ERROR! *** no internet access");
                        return false;
                    }
                }
                if (Globals.settings.ExternalCloud)
                {
                    Utils.LogInfo("ScanResult/DoUpdateFromTable: external cloud account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateFromTable: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudAccessKey) || String.IsNullOrEmpty(Globals.settings.ExternalCloudSecretAccessKey))
                    {
                        Utils.LogInfo("ScanResult/DoUpdateFromTable: *** ERROR! *** external cloud credentials not found");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudBasePath) || String.IsNullOrEmpty(Globals.settings.ExternalCloudBucket))
                    {
                        Utils.LogInfo("ScanResult/DoUpdateFromTable: *** ERROR! *** external cloud settings not found");
                        return false;
                    }
                }
                if (Globals.settings.external_ftp)
                {
                    Utils.LogInfo("ScanResult/DoUpdateFromTable: FTP account");
                    if (!Globals.settings.ftp_connectionCheck)
                    {
                        Utils.LogInfo("ScanResult/DoUpdateFromTable: *** ERROR! *** ftp connection not checked in settings");
                        return false;
                    }
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateFromTable: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (!Utils.CheckFtp())
                    {
                        Utils.LogInfo("ScanResult/DoUpdateFromTable: *** ERROR! *** no ftp server access");
                        return false;
                    }
                }
                if (Globals.settings.local_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpdateFromTable: Local account");
                }
            }
            else
            {
                Utils.LogInfo("ScanResult/DoUpdateFromTable: Offline mode | Local account only");
            }
            bool back = false;
            int counter = Utils.countCloudStorage();
            if (this.savedAWS && Globals.work_Online)
            {
                var aws = new AwsService();
                Utils.LogInfo("ScanResult/DoUpload: starting AWS upload work");
                back = this.savedAWS && aws.ScanFromTableUpdate(this, true);
                counter -= 1;
            }
            if (this.savedFTP && this.UpdateFtp && Globals.work_Online)
            {
                var ftp = new FtpService();
                Utils.LogInfo("ScanResult/DoUpload: starting FTP upload work");
                ftp.UploadProgress += HandleScan_ProgressChanged;
                back = ftp.Update(this);
                counter -= 1;
            }
            if (this.SavedExternalAws && this.UpdateExternalAWS && Globals.work_Online)
            {
                var eas = new ExternalAwsService();
                Utils.LogInfo("ScanResult/DoUpload: starting external AWS upload work");
                eas.UploadProgress += this.HandleScan_ProgressChanged;
                back = eas.Update(this);
                counter -= 1;
            }
            if (this.savedLocal && this.UpdateLocal && Globals.work_Online)
            {
                var local = new LocalService();
                Utils.LogInfo("ScanResult/DoUpload: starting local save work");
                back = local.Update(this);
                counter -= 1;
                if (back)
                {
                    Task.Run(() =>
                    {
                        this.renewImage();
                    });
                }
            }
            // Replaces other live scans with this Name: each pair scan that referenced the old
            // scan is re-pointed at this ScanNumber, recorded in this.Pairs and re-uploaded; then
            // the old scan is deleted and its pair data removed. Example: old scan 7 is member 1
            // of pair 30 and this scan is 20, so pair 30 gets pair_scan1No 20 and this.Pairs gains
            // 30. The ScanNumber filter keeps this scan out of the list.
            if (IsOverWriteScan)
            {
                var scansInServerWithSameName = NewScansDB.GetScans(filterDeleted: false).Where(x => x.Name == Name && x.RecStatus != RecordStatus.Deleted && x.ScanNumber != ScanNumber).ToList();
                foreach (var item in scansInServerWithSameName)
                {
                    try
                    {
                        foreach (int pairID in item.Pairs)
                        {
                            // [0] throws ArgumentOutOfRangeException when no scan has that number;
                            // the catch below only handles UnableToDeleteScanException.
                            var pairedWithPair = NewScansDB.GetScans(filterDeleted: false).Where(x => x.ScanNumber == pairID).ToList()[0];
                            if (pairedWithPair != null)
                            {
                                if (pairedWithPair.pair_scan1No == item.ScanNumber)
                                {
                                    pairedWithPair.pair_scan1No = ScanNumber;
                                    this.Pairs.Add(pairedWithPair.ScanNumber);

                                }
                                else
                                {
                                    pairedWithPair.pair_scan2No = ScanNumber;
                                    this.Pairs.Add(pairedWithPair.ScanNumber);
                                }
                                pairedWithPair.DoUpload(true);
                            }
                            
                        }
                        item.Pairs.Clear();
                        if (!item.DeleteScan())
                        {
                            Utils.LogInfo("formscandetails/ButtonNext_Click/Handle name duplication", "ERROR", "Unable to delete the scan : " + item.Name);

                        }
                        item.DeletePairDataAfterDeleteScan();
                    }
                    catch (UnableToDeleteScanException )
                    {
                        item.DeletePairDataAfterDeleteScan();
                        Utils.LogInfo("formscandetails/ButtonNext_Click/Handle name duplication", "INFO",item.Name+" successfuly deleted from the server.");
                    }

                }
            }
            return back;
        }
        /// <summary>
        /// Re-sends an existing scan: marks it Updating, runs the same checks as the other update
        /// passes, then updates each saved and allowed storage in the order AWS, FTP, external AWS,
        /// local, each step setting Uploading. fullUploadMode only adds progress reporting and log
        /// text. Rapnet may then be updated, and on success the API and thumbnail are refreshed,
        /// before the same-name overwrite. The status ends as UploadComplete and the Update
        /// switches reset to true whatever back is.
        /// </summary>
        public bool DoUpdate(bool fullUploadMode)
        {
            RecStatus = RecordStatus.Updating;
            Utils.LogInfo("ScanResult/DoUpload: start processing scan " + Name);
            Utils.LogInfo("ScanResult/DoUpload: fullUploadMode " + fullUploadMode.ToString());
            if (Globals.work_Online)
            {
                if (Globals.settings.cloud_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpload: AWS account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** no internet access");
                        return false;
                    }
                }
                if (Globals.settings.ExternalCloud)
                {
                    Utils.LogInfo("ScanResult/DoUpload: external cloud account");
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudAccessKey) || String.IsNullOrEmpty(Globals.settings.ExternalCloudSecretAccessKey))
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** external cloud credentials not found");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudBasePath) || String.IsNullOrEmpty(Globals.settings.ExternalCloudBucket))
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** external cloud settings not found");
                        return false;
                    }
                }
                if (Globals.settings.external_ftp)
                {
                    Utils.LogInfo("ScanResult/DoUpload: FTP account");
                    if (!Globals.settings.ftp_connectionCheck)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** ftp connection not checked in settings");
                        return false;
                    }
                    if (!Utils.CheckInternetWithoutProxy())
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (!Utils.CheckFtp())
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** no ftp server access");
                        return false;
                    }
                }
                if (Globals.settings.local_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpload: Local account");
                }
            }
            else
            {
                Utils.LogInfo("ScanResult/DoUpload: Offline mode | Local account only");
            }
            bool back = false;
            IService service = null;
            int counter = Utils.countCloudStorage();
            if (Globals.settings.showMode && RecStatus == RecordStatus.ShowMode)
            {
                var ftpService = new FtpService();
                service = ftpService;
                this.RecStatus = RecordStatus.Uploading;
                if (fullUploadMode)
                {
                    Utils.LogInfo("ScanResult/DoUpload: starting FTP upload work");
                    ftpService.UploadProgress += HandleScan_ProgressChanged;
                    back = ftpService.Update(this);
                    counter -= 1;
                }
                else
                {
                    Utils.LogInfo("ScanResult/DoUpload: starting FTP update work");
                    back = ftpService.Update(this);
                }
            }
            else
            {
                if (this.savedAWS && Globals.work_Online)
                {
                    var aws = new AwsService();
                    service = aws;
                    this.RecStatus = RecordStatus.Uploading;
                    if (fullUploadMode)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting AWS upload work");
                        aws.UploadProgress += HandleScan_ProgressChanged;
                        back = this.savedAWS && aws.Update(this);
                        counter -= 1;
                    }
                    else
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting AWS update work");
                        back = aws.Update(this);
                    }
                }
                if (this.savedFTP && this.UpdateFtp && Globals.work_Online)
                {
                    var ftp = new FtpService();
                    service = ftp;
                    this.RecStatus = RecordStatus.Uploading;
                    if (fullUploadMode)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting FTP upload work");
                        ftp.UploadProgress += HandleScan_ProgressChanged;
                        back = ftp.Update(this);
                        counter -= 1;
                    }
                    else
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting FTP update work");
                        back = ftp.Update(this);
                    }
                }
                if (this.SavedExternalAws && this.UpdateExternalAWS && Globals.work_Online)
                {
                    var eas = new ExternalAwsService();
                    service = eas;
                    this.RecStatus = RecordStatus.Uploading;
                    if (fullUploadMode)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting external AWS upload work 2");
                        eas.UploadProgress += this.HandleScan_ProgressChanged;
                        back = eas.Update(this);
                        counter -= 1;
                    }
                    else
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting AWS update work");
                        back = eas.Update(this);
                    }

                }
                if (this.savedLocal && this.UpdateLocal && Globals.work_Online)
                {
                    var local = new LocalService();
                    service = local;
                    this.RecStatus = RecordStatus.Uploading;
                    if (fullUploadMode)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting local save work");
                        back = local.Update(this);
                        counter -= 1;
                    }
                    else
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting local update work");
                        back = local.Update(this);
                    }
                }

                if (shouldUpdateOnRapnet && !Rapnet)
                {
                    updateScanToRapnet();
                }
                if (back)
                {
                    // service holds the last storage that ran, so only its type is reported.
                    Globals.TorberioAPI.UpdateScanDetails(this, service.GetServiceType());
                    Task.Run(() =>
                    {
                        this.renewImage();
                    });
                }
            }
            if (IsOverWriteScan)
            {
                var scansInServerWithSameName= NewScansDB.GetScans(filterDeleted: false).Where(x => x.Name == Name && x.RecStatus != RecordStatus.Deleted && x.ScanNumber!=ScanNumber).ToList();
                foreach(var item in scansInServerWithSameName)
                {
                    try
                    {
                        foreach (int pairID in item.Pairs)
                        {
                            var pairedWithPair = NewScansDB.GetScans(filterDeleted: false).Where(x => x.ScanNumber == pairID).ToList()[0];
                            if (pairedWithPair != null)
                            {
                                if (pairedWithPair.pair_scan1No == item.ScanNumber)
                                {
                                    pairedWithPair.pair_scan1No = ScanNumber;
                                    this.Pairs.Add(pairedWithPair.ScanNumber);

                                }
                                else
                                {
                                    pairedWithPair.pair_scan2No = ScanNumber;
                                    this.Pairs.Add(pairedWithPair.ScanNumber);
                                }
                                pairedWithPair.DoUpload(true);
                            }
                            
                        }
                        item.Pairs.Clear();
                        if (!item.DeleteScan())
                        {
                            Utils.LogInfo("formscandetails/ButtonNext_Click/Handle name duplication", "ERROR", "Unable to delete the scan : " + item.Name);
                        }
                        item.DeletePairDataAfterDeleteScan();
                    }
                    catch (UnableToDeleteScanException )
                    {
                        item.DeletePairDataAfterDeleteScan();
                        Utils.LogInfo("formscandetails/ButtonNext_Click/Handle name duplication", "INFO", item.Name + " successfuly deleted from the server.");
                    }
                    
                }
            }
            RecStatus = RecordStatus.UploadComplete;
            this.UpdateFtp = true;
            this.UpdateExternalAWS = true;
            this.UpdateLocal = true;
            return back;
        }

        /// <summary>
        /// First upload of a scan's files. A blank Name past Created status is marked deleted and
        /// saved instead. After the checks, here using CheckInternet, each saved storage uploads in
        /// the order AWS, FTP, external AWS, local; local runs even offline. AWS passes true when
        /// neither FTP nor local is saved, FTP when neither local nor external AWS is, external AWS
        /// when local is not, local always. Rapnet, the API report and the thumbnail refresh
        /// follow.
        /// </summary>
        public bool DoUpload(bool fullUploadMode)
        {
            Utils.LogInfo("ScanResult/DoUpload: start processing scan " + Name);
            Utils.LogInfo("ScanResult/DoUpload: fullUploadMode " + fullUploadMode.ToString());
            // The row is saved without a backup and the pass reports false.
            if (string.IsNullOrWhiteSpace(Name) && this.RecStatus != RecordStatus.Created)
            {
                deleted = true;
                AddUpdateScanInDB(false, false, "NewScan/DoUpload 5947");
                return false;
            }
            if (Globals.work_Online)
            {
                if (Globals.settings.cloud_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpload: AWS account");
                    if (!Utils.CheckInternet())
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** no internet access");
                        return false;
                    }
                }
                if (Globals.settings.ExternalCloud)
                {
                    Utils.LogInfo("ScanResult/DoUpload: external cloud account");
                    if (!Utils.CheckInternet())
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudAccessKey) || String.IsNullOrEmpty(Globals.settings.ExternalCloudSecretAccessKey))
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** external cloud credentials not found");
                        return false;
                    }
                    if (String.IsNullOrEmpty(Globals.settings.ExternalCloudBasePath) || String.IsNullOrEmpty(Globals.settings.ExternalCloudBucket))
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** external cloud settings not found");
                        return false;
                    }
                }
                if (Globals.settings.external_ftp)
                {
                    Utils.LogInfo("ScanResult/DoUpload: FTP account");
                    if (!Globals.settings.ftp_connectionCheck)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** ftp connection not checked in settings");
                        return false;
                    }
                    if (!Utils.CheckInternet())
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** no internet access");
                        return false;
                    }
                    if (!Utils.CheckFtp())
                    {
                        Utils.LogInfo("ScanResult/DoUpload: *** ERROR! *** no ftp server access");
                        return false;
                    }
                }
                if (Globals.settings.local_storage)
                {
                    Utils.LogInfo("ScanResult/DoUpload: Local account");
                }
            }
            else
            {
                Utils.LogInfo("ScanResult/DoUpload: Offline mode | Local account only");
            }
            bool back = false;
            IService service = null;
            int counter = Utils.countCloudStorage();
            // In show mode with a ShowMode status only FTP is used; in full mode it receives
            // counter < 2, where counter comes from Utils.countCloudStorage.
            if (Globals.settings.showMode && RecStatus == RecordStatus.ShowMode)
            {
                var ftpService = new FtpService();
                service = ftpService;
                if (fullUploadMode)
                {
                    Utils.LogInfo("ScanResult/DoUpload: starting FTP upload work");
                    ftpService.UploadProgress += HandleScan_ProgressChanged;
                    back = ftpService.Upload(this, counter < 2);
                    counter -= 1;
                }
                else
                {
                    Utils.LogInfo("ScanResult/DoUpload: starting FTP update work");
                    back = ftpService.Update(this);
                }
            }

            else
            {
                if (this.savedAWS && Globals.work_Online)
                {
                    var aws = new AwsService();
                    service = aws;
                    this.RecStatus = RecordStatus.Uploading;
                    if (fullUploadMode)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting AWS upload work");
                        aws.UploadProgress += HandleScan_ProgressChanged;

                        // back is overwritten by each later storage, so the final value is the
                        // last storage's result.
                        back = this.savedAWS && aws.Upload(this, !this.savedFTP && !this.savedLocal);
                        if (back) counter -= 1;
                    }
                    else
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting AWS update work");
                        back = aws.Update(this);
                    }
                }
                if (this.savedFTP && Globals.work_Online)
                {
                    var ftp = new FtpService();
                    service = ftp;
                    this.RecStatus = RecordStatus.Uploading;
                    if (fullUploadMode)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting FTP upload work");
                        ftp.UploadProgress += HandleScan_ProgressChanged;
                        back = ftp.Upload(this, !this.savedLocal && !this.SavedExternalAws);
                        if (back) counter -= 1;
                    }
                    else
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting FTP update work");
                        back = ftp.Upload(this, !this.savedLocal && !this.SavedExternalAws);
                    }
                }
                if (this.SavedExternalAws && Globals.work_Online)
                {
                    var eas = new ExternalAwsService();
                    service = eas;
                    this.RecStatus = RecordStatus.Uploading;
                    if (fullUploadMode)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting external AWS upload work 3");
                        eas.UploadProgress += this.HandleScan_ProgressChanged;

                        back = eas.Upload(this, !savedLocal);
                        if (back) counter -= 1;
                    }
                    else
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting AWS update work");
                        back = eas.Upload(this, !savedLocal);
                    }

                }
                if (this.savedLocal)
                {
                    var local = new LocalService();
                    service = local;
                    this.RecStatus = RecordStatus.Uploading;
                    if (fullUploadMode)
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting local save work");
                        back = local.Upload(this, true);
                        if (back) counter -= 1;
                    }
                    else
                    {
                        Utils.LogInfo("ScanResult/DoUpload: starting local update work");
                        back = local.Update(this);
                    }
                }


                if (fullUploadMode && shouldUpdateOnRapnet && !Rapnet)
                {
                    updateScanToRapnet();
                }

                // Skipped only when the scan is local-only and show mode is on; a local-only scan
                // with show mode off still reports.
                if (!(this.savedLocal && !this.savedAWS && !this.SavedExternalAws && !this.savedFTP) || !Globals.settings.showMode)
                {

                    Globals.TorberioAPI.UpdateScanDetails(this, service.GetServiceType());
                }
                Task.Run(() =>
                {
                    this.renewImage();
                });
            }
            return back;

        }

        /// <summary>
        /// Local cleanup after a delete. A pair scan is just removed from the pair data in the
        /// scans database. A single scan is saved as deleted without backup, then each pair scan
        /// listed in Pairs is removed from pair data and deleted; if that delete throws, the pair's
        /// own local cleanup runs instead.
        /// </summary>
        public void DeletePairDataAfterDeleteScan()
        {
            if (Globals.settings.showMode && RecStatus == RecordStatus.ShowMode)
            {
                var ftpService = new FtpService();

            }
            if (Globals.settings.cloud_storage && Globals.work_Online)
            {
                var aws = new AwsService();
            }

            if (Globals.settings.external_ftp && Globals.work_Online)
            {
                var ftp = new FtpService();
            }
            if (Globals.settings.ExternalCloud && Globals.work_Online)
            {
                var eas = new ExternalAwsService();
            }
            if (Globals.settings.local_storage || !Globals.work_Online)
            {
                var local = new LocalService();
            }
            if (this.PairScan)
            {
                Utils.LogInfo("ScanResult/DeleteScan: pair deleted from scans DB");
                Utils.LogInfo("ScanResult/DeleteScan: pair scan 1: " + pair_scan1No.ToString() + " | pair scan 2: " + pair_scan2No.ToString());
                NewScansDB.RemovePairFromScans(this);
                Utils.LogInfo("ScanResult/DeleteScan: pair scans updated");
                return;
            }

            this.deleted = true;
            this.AddUpdateScanInDB(false, false, "NewScan/DeletePairDataAfterDeleteScan 6411");
            Utils.LogInfo("ScanResult/DeleteScan: scan deleted from scans DB");

            // ToList iterates a snapshot, so changes to Pairs during the loop do not disturb it.
            foreach (int pair in this.Pairs.ToList())
            {
                var p = NewScansDB.GetScan(pair);
                if (p != null)
                {
                    try
                    {
                        Utils.LogInfo("ScanResult/DeleteScan: scan's pair: " + pair.ToString() + ", deleting...");
                        NewScansDB.RemovePairFromScans(p);
                        p.DeleteScan();
                    }
                    catch(UnableToDeleteScanException)
                    {
                        Utils.LogInfo("ScanResult/DeleteScan: Unable to find " + p.Name + " on the server, delete pair locally ");
                        p.DeletePairDataAfterDeleteScan();
                    }
                    catch (Exception)
                    {
                        Utils.LogInfo("ScanResult/DeleteScan: Unable to find " + p.Name + " on the server, delete pair locally ");
                        p.DeletePairDataAfterDeleteScan();
                    }
                }
            }

        }
        /// <summary>
        /// String snapshot keyed by member name; ScanDate here is day-first (dd/MM/yyyy), unlike
        /// the month-first text written to the database.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            var usCulture = new System.Globalization.CultureInfo("en-US");
            Dictionary<string, string> item = new Dictionary<string, string>()
                {
                    { "ScanID", this.ScanID.ToString() },
                { "ScanNumber", this.ScanNumber.ToString() },

                { "Item", this.Item.ToString() },
                { "Stype", this.Stype.ToString() },

                    { "Name", this.Name.ToString() },
                { "Shape", this.Shape.ToString() },
                { "Weight", this.Weight.ToString() },
                { "Color", this.Color.ToString() },
                { "Catagory", this.Catagory.ToString() },
                { "Clarity", this.Clarity.ToString() },
                { "Lab", this.Lab.ToString() },
                { "ScanDate", this.ScanDate.ToString("dd/MM/yyyy hh:mm:ss tt", usCulture) },



                { "Link", this.Link.ToString() },
                { "Cut", this.Cut.ToString() },
                { "Polish", this.Polish.ToString() },
                { "Symmetry", this.Symmetry.ToString() },
                { "Fluorescence", this.Fluorescence.ToString() },
                { "Depth", this.Depth.ToString() },
                  { "Table", this.Table.ToString() },
                { "Measurements", this.Measurements.ToString() },
                { "Culet", this.Culet.ToString() },

                { "Setting", this.Setting.ToString() },
                { "Girdle", this.Girdle.ToString() },
                { "Cert_Number", this.Cert_Number.ToString() },
                { "Comments", this.Comments.ToString() },
                { "RAP", this.RAP.ToString() },
                { "Metal", this.Metal.ToString() },
                { "Ct", this.Ct.ToString() },
                { "certLink", this.certLink.ToString() },
                { "Size", this.Size.ToString() },

                { "SizeValue", this.SizeValue.ToString() },
                { "NumOfFrames", this.NumOfFrames.ToString() },
                { "CTW", this.CTW.ToString() },
                { "Brand", this.Brand.ToString() },
                { "NumOfStones", this.NumOfStones.ToString() },
                { "SBackground", this.SBackground.ToString() },
                  { "PairList", string.Join(",", this.Pairs) },


                { "CompanyDetalesAndLogo", this.CompanyDetalesAndLogo.ToString() },
                { "FrontPic", this.FrontPic.ToString() },
                { "BackPic", this.BackPic.ToString() },
                { "RightPic", this.RightPic.ToString() },
                { "LeftPic", this.LeftPic.ToString() },
                { "Video", this.Video.ToString() },
                { "ShowCert", this.ShowCert.ToString() },
                         { "certFile", this.certFile.ToString() },
                { "GTG", this.GTG.ToString() },
                { "Zoom", this.Zoom.ToString() },
                { "Rapnet", this.Rapnet.ToString() },
                { "RapnetVideoID", this.RapnetVideoID.ToString() },
                { "RapnetPair1VideoID", this.RapnetPair1VideoID.ToString() },
                { "RapnetPair2VideoID", this.RapnetPair2VideoID.ToString() },
                { "VDB", this.VDB.ToString() },

                { "B2C", this.B2C.ToString() },
                { "B2CLink", this.B2CLink.ToString() },

                { "deleted", this.deleted.ToString() },



                { "recStatus", this.RecStatus.ToString() },
                { "NoCounter", this.NoCounter.ToString() },
                { "savedLocal", this.savedLocal.ToString() },
                { "savedAWS", this.savedAWS.ToString() },
                { "SavedExternalAws", this.SavedExternalAws.ToString() },
                { "savedFTP", this.savedFTP.ToString() },
                { "localPath", this.localPath.ToString() },
                { "LocalSavedFolder", this.LocalSavedFolder.ToString() },
                { "AwsFolder", this.AwsFolder.ToString() },
                { "AWSPath", this.AWSPath.ToString() },
                { "AwsFolder", this.AwsFolder.ToString() },
                { "CustomFtpPath", this.CustomFtpPath.ToString() },
                { "TorbeRioServerPath", this.TorbeRioServerPath.ToString() },
                { "TorbeRioServerEmbededPath", this.TorbeRioServerEmbededPath.ToString() },
                { "TorbeRioServerID", this.TorbeRioServerID.ToString() },
                { "FTPScanID", this.FTPScanID.ToString() },
                { "FTPPath", this.FTPPath.ToString() },
                { "pair_scan1No", this.pair_scan1No.ToString() },
                { "pair_scan2No", this.pair_scan2No.ToString() },
                { "Owner", this.Owner.ToString() },
                { "brightnessLevel",this.brightnessLevel.ToString()},
                { "hueLevel",this.hueLevel.ToString()},
                { "saturationLevel",this.saturationLevel.ToString()},
                { "sharpenLevel",this.sharpenLevel.ToString()}

                };
            return item;
        }

        #region d360api
        /// <summary>
        /// Creates or updates rapnet videos pointing at RapnetLink. A pair scan handles both member
        /// scans, found by server ID: create both when member 1's video ID is "0", otherwise update
        /// both. A single scan updates when RapnetVideoID is non-zero, else creates. The first
        /// failure returns its result with ScanName set and nothing saved; full success sets Rapnet
        /// and UploadComplete, informs the API and saves without backup.
        /// </summary>
        public RapnetAPIResult updateScanToRapnet()
        {

            RapnetAPI RA = new RapnetAPI();
            RapnetAPIResult result;
            if (this.PairScan)
            {
                var scan1 = NewScansDB.GetScanByTorbeRioServerID(this.pair_scan1No.ToString());
                var scan2 = NewScansDB.GetScanByTorbeRioServerID(this.pair_scan2No.ToString());
                // int.Parse relies on the getters turning empty IDs into "0".
                if (int.Parse(RapnetPair1VideoID) == 0)
                {
                    RapnetAPIResult res1 = RA.CreateVideo(scan1, this.RapnetLink(ScanStorage.Aws));
                    result = res1;
                    result.ScanName = scan1.Name;
                    if (res1.Status == StatusEnum.Success)
                    {
                        RapnetPair1VideoID = res1.VideoID.ToString();
                    }
                    else
                    {
                        return result;
                    }
                    RapnetAPIResult res2 = RA.CreateVideo(scan2, this.RapnetLink(ScanStorage.Aws));
                    result = res2;
                    result.ScanName = scan2.Name;
                    if (res2.Status == StatusEnum.Success)
                    {
                        RapnetPair2VideoID = res2.VideoID.ToString();
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    RapnetAPIResult res1 = RA.UpdateVideo(scan1, this.RapnetLink(ScanStorage.Aws), int.Parse(RapnetPair1VideoID));
                    result = res1;
                    result.ScanName = scan1.Name;
                    if (res1.Status == StatusEnum.Success)
                    {
                        RapnetPair1VideoID = res1.VideoID.ToString();
                        Rapnet = true;
                    }
                    else
                    {
                        return result;
                    }
                    RapnetAPIResult res2 = RA.UpdateVideo(scan2, this.RapnetLink(ScanStorage.Aws), int.Parse(RapnetPair2VideoID));
                    result = res2;
                    result.ScanName = scan2.Name;
                    if (res2.Status == StatusEnum.Success)
                    {
                        RapnetPair2VideoID = res2.VideoID.ToString();
                    }
                    else
                    {
                        return result;
                    }
                }
            }
            else
            {
                if (int.Parse(RapnetVideoID) != 0)
                {
                    RapnetAPIResult res = RA.UpdateVideo(this, this.RapnetLink(ScanStorage.Aws), int.Parse(RapnetVideoID));
                    result = res;
                    result.ScanName = Name;
                    if (res.Status == StatusEnum.Success)
                    {
                        RapnetVideoID = res.VideoID.ToString();
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    RapnetAPIResult res = RA.CreateVideo(this, this.RapnetLink(ScanStorage.Aws));
                    result = res;
                    result.ScanName = Name;
                    if (res.Status == StatusEnum.Success)
                    {
                        RapnetVideoID = res.VideoID.ToString();
                    }
                    else
                    {
                        return result;
                    }
                }
            }
            Rapnet = true;
            RecStatus = RecordStatus.UploadComplete;
            Globals.TorberioAPI.UpdateScanDetails(this, ServiceType.AWS);
            AddUpdateScanInDB(false, false, "NewScan/updateScanToRapnet 6642");
            return result;
        }
        /// <summary>
        /// Deletes the rapnet video, or both member videos for a pair. ErrorCode 9003 is handled
        /// exactly like success: the ID resets to "0" and Rapnet clears. A single scan is saved and
        /// reported as deleted only on those outcomes; otherwise the service result comes back with
        /// ScanName. A pair always attempts both deletes, saves and informs the API, then returns
        /// success only when both succeeded, else res1.
        /// </summary>
        public RapnetAPIResult deleteScanFromRapnet()
        {

            RapnetAPI RA = new RapnetAPI();
            if(!PairScan)
            {
                RapnetAPIResult res = RA.DeleteVideo(int.Parse(RapnetVideoID), Globals.settings.RapnetIDNumber);
                if(res.Status==StatusEnum.Success)
                {
                    RapnetVideoID = "0";
                    Rapnet = false;
                    Globals.TorberioAPI.UpdateScanDetails(this, ServiceType.AWS);
                    AddUpdateScanInDB(false, false, "NewScan/deleteScanFromRapnet 6665");
                    Utils.LogInfo("Succufully Deleted " + Name + " From Rapnet");
                    return new RapnetAPIResult() { ErrorCode = 0, Message = "Succufully Deleted", Status = StatusEnum.Success, VideoID = 0,ScanName=Name };
                }else if(res.ErrorCode== 9003)
                {
                    
                    res.Status = StatusEnum.Success;
                    RapnetVideoID = "0";
                    Rapnet = false;
                    Globals.TorberioAPI.UpdateScanDetails(this, ServiceType.AWS);
                    AddUpdateScanInDB(false, false, "NewScan/deleteScanFromRapnet 6678");
                    Utils.LogInfo("Succufully Deleted " + Name + " From Rapnet");
                    return new RapnetAPIResult() { ErrorCode = 0, Message = "Succufully Deleted", Status = StatusEnum.Success, VideoID = 0 ,ScanName=Name};
                }
                res.ScanName = Name;
                return res;
            }
            else
            {
                RapnetAPIResult res1= RA.DeleteVideo(int.Parse(RapnetPair1VideoID), Globals.settings.RapnetIDNumber);
                if (res1.Status == StatusEnum.Success)
                {
                    RapnetPair1VideoID="0";
                    Rapnet = false;
                }else if (res1.ErrorCode == 9003)
                {
                    
                    res1.Status = StatusEnum.Success;
                    RapnetPair1VideoID = "0";
                    Rapnet = false;
                }
                else
                {
                    res1.ScanName = Name;
                }
                RapnetAPIResult res2 = RA.DeleteVideo(int.Parse(RapnetPair2VideoID), Globals.settings.RapnetIDNumber);
                if (res2.Status == StatusEnum.Success)
                {
                    RapnetPair2VideoID = "0";
                }else if(res2.ErrorCode == 9003)
                {
                    res2.Status = StatusEnum.Success;
                    RapnetPair2VideoID = "0";
                }
                AddUpdateScanInDB(false, false, "NewScan/deleteScanFromRapnet 6740");
                Rapnet = false;
                
                Globals.TorberioAPI.UpdateScanDetails(this, ServiceType.AWS);
                if (res1.Status==StatusEnum.Success && res2.Status == StatusEnum.Success) {
                    Utils.LogInfo("Succufully Deleted " + Name + " From Rapnet");
                    return new RapnetAPIResult() { ErrorCode = 0, Message = "Succufully Deleted", Status = StatusEnum.Success, VideoID = 0 ,ScanName=Name};
                }

                return res1;
            }
        }
        #endregion
    }
}
