/*
 * Holds the FTP storage connection settings (host, credentials, path, public URL, certificate
 * fingerprint, port and protocol) as bindable properties for a settings view. The boolean
 * constructor loads them from the global settings, turning null or empty strings into empty
 * strings. The copy constructor duplicates an instance, so the equality operators can later tell
 * whether an edited copy differs from the loaded one. ToDictionary maps the values back either to
 * settings column names with quoted literals or to property names. IsDefault drives three computed
 * properties, and its setter raises notifications for each of them so bound controls refresh
 * together.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CyreRel;

namespace ScansTable.ViewModels {
    internal class FtpStorageViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private string _Host;
        public string Host {
            get => _Host;
            set {
                _Host = value;
                NotifyPropertyChanged(nameof(Host));
            }
        }

        private string _UserName;
        public string UserName {
            get => _UserName;
            set {
                _UserName = value;
                NotifyPropertyChanged(nameof(UserName));
            }
        }

        private string _Password;
        public string Password {
            get => _Password;
            set {
                _Password = value;
                NotifyPropertyChanged(nameof(Password));
            }
        }

        private string _Path;
        public string Path {
            get => _Path;
            set {
                _Path = value;
                NotifyPropertyChanged(nameof(Path));
            }
        }

        private string _PublicUrl;
        public string PublicUrl {
            get => _PublicUrl;
            set {
                _PublicUrl = value;
                NotifyPropertyChanged(nameof(PublicUrl));
            }
        }

        private string _CertFingerprint;
        public string CertFingerprint {
            get => _CertFingerprint;
            set {
                _CertFingerprint = value;
                NotifyPropertyChanged(nameof(CertFingerprint));
            }
        }

        /// <summary>
        /// Starts as "21" in text form; the FromSettings path overwrites it, and the other
        /// constructors keep it unless the copy source holds another value.
        /// </summary>
        private string _Port = "21";
        public string Port {
            get => _Port;
            set {
                _Port = value;
                NotifyPropertyChanged(nameof(Port));
            }
        }

        private FTPProtocol _Protocol;
        public FTPProtocol Protocol {
            get => _Protocol;
            set {
                _Protocol = value;
                NotifyPropertyChanged(nameof(Protocol));
            }
        }

        /// <summary>
        /// Setting IsDefault also notifies the three computed properties that read it, since they
        /// have no setters of their own to raise notifications.
        /// </summary>
        public bool _IsDefault;
        public bool IsDefault {
            get => _IsDefault;
            set {
                _IsDefault = value;
                NotifyPropertyChanged(nameof(IsDefault));
                NotifyPropertyChanged(nameof(IsDefaultVisibility));
                NotifyPropertyChanged(nameof(IsDefaultEnabled));
                NotifyPropertyChanged(nameof(IsDefaultText));
            }
        }

        /// <summary>
        /// Exposes the protocol as its enum integer value for index-based controls, so an index of
        /// 1 selects the member whose value is 1. The setter goes through Protocol, which already
        /// notifies, then notifies Protocol again and ProtocolIndex. Setting Protocol directly does
        /// not notify ProtocolIndex.
        /// </summary>
        public int ProtocolIndex {
            get {
                return (int)_Protocol;
            }
            set {
                Protocol = (FTPProtocol)value;
                NotifyPropertyChanged(nameof(Protocol));
                NotifyPropertyChanged(nameof(ProtocolIndex));
            }
        }

        /// <summary>
        /// Copies the connection fields through their setters. IsDefault is not copied, so the copy
        /// starts with it false.
        /// </summary>
        public FtpStorageViewModel(FtpStorageViewModel model) {
            Host = model.Host; Password = model.Password; Path = model.Path; Port = model.Port; Protocol = model.Protocol; UserName = model.UserName;
            PublicUrl = model.PublicUrl;
            CertFingerprint = model.CertFingerprint;
        }

        /// <summary>
        /// With false, every string stays null except Port, which keeps "21". With true, each
        /// string setting is read with null or empty turned into "", and Port comes from the
        /// numeric setting as text.
        /// </summary>
        public FtpStorageViewModel(bool FromSettings) {
            if (FromSettings) {
                Host = string.IsNullOrEmpty(Globals.settings.ftp_address) ? "" : Globals.settings.ftp_address;
                UserName = string.IsNullOrEmpty(Globals.settings.ftp_username) ? "" : Globals.settings.ftp_username;
                Password = string.IsNullOrEmpty(Globals.settings.ftp_password) ? "" : Globals.settings.ftp_password;
                Path = string.IsNullOrEmpty(Globals.settings.ftp_Path) ? "" : Globals.settings.ftp_Path;
                PublicUrl = string.IsNullOrEmpty(Globals.settings.ftp_PublicURL) ? "" : Globals.settings.ftp_PublicURL;
                CertFingerprint = string.IsNullOrEmpty(Globals.settings.sslFingerprint) ? "" : Globals.settings.sslFingerprint;
                Port = Globals.settings.ftp_Port.ToString();
                FTPProtocol OutFtpProtocol;
                // The text may be a member name or a number. On a parse failure TryParse leaves
                // the out value at the enum's zero value, and that is what Protocol receives
                // below.
                System.Enum.TryParse<FTPProtocol>(Globals.settings.ftp_protocol, out OutFtpProtocol);
                // True only when the saved default external storage is ScanStorage.Ftp.
                IsDefault = Globals.settings.default_External_Storage == ScanStorage.Ftp;
                Protocol = OutFtpProtocol;
            }
        }

        /// <summary>
        /// Compares the seven string fields with CompareTo and the protocol by value. IsDefault is
        /// not part of equality, so toggling it alone leaves two instances equal.
        /// </summary>
        public static bool operator ==(FtpStorageViewModel modelA, FtpStorageViewModel modelB) {
            if (modelA.Host.ToString().CompareTo(modelB.Host.ToString()) == 0 &&
                modelA.UserName.ToString().CompareTo(modelB.UserName.ToString()) == 0 &&
                modelA.Password.ToString().CompareTo(modelB.Password.ToString()) == 0 &&
                modelA.Path.ToString().CompareTo(modelB.Path.ToString()) == 0 &&
                modelA.PublicUrl.ToString().CompareTo(modelB.PublicUrl.ToString()) == 0 &&
                modelA.CertFingerprint.ToString().CompareTo(modelB.CertFingerprint.ToString()) == 0 &&
                modelA.Port.ToString().CompareTo(modelB.Port.ToString()) == 0 &&
                modelA.Protocol == modelB.Protocol) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(FtpStorageViewModel modelA, FtpStorageViewModel modelB) {
            if (modelA == modelB)
                return false;

            return true;
        }
        
        /// <summary>
        /// With ForDB the keys are settings column names and each string is wrapped in single
        /// quotes with inner quotes doubled, so it's becomes 'it''s'. Protocol is written as its
        /// quoted enum name. Otherwise the keys are the property names and the values are
        /// unchanged.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false) {

            Dictionary<string, string> doc = new Dictionary<string, string>();
            if (ForDB) {
                doc.Add("ftp_address", "'" + Host?.Replace("'", "''") + "'");
                doc.Add("ftp_username", "'" + UserName?.Replace("'", "''") + "'");
                doc.Add("ftp_password", "'" + Password?.Replace("'", "''") + "'");
                doc.Add("ftp_Path", "'" + Path?.Replace("'", "''") + "'");
                doc.Add("ftp_PublicUrl", "'" + PublicUrl?.Replace("'", "''") + "'");
                doc.Add("sslFingerprint", "'" + CertFingerprint?.Replace("'", "''") + "'");
                doc.Add("ftp_Port", "'" + Port?.Replace("'", "''") + "'");
                doc.Add("ftp_protocol", "'" + Protocol.ToString() + "'");
            } else {
                doc.Add("Host", Host);
                doc.Add("UserName", UserName);
                doc.Add("Password", Password);
                doc.Add("Path", Path);
                doc.Add("PublicUrl", PublicUrl);
                doc.Add("CertFingerprint", CertFingerprint);
                doc.Add("Port", Port);
                doc.Add("Protocol", Protocol.ToString());
            }

            return doc;
        }
        /// <summary>
        /// Read from the global external_ftp flag on every access; Visible only when that flag is
        /// on.
        /// </summary>
        public System.Windows.Visibility IsDefaultVisibility => (CyreRel.Globals.settings.external_ftp) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        /// <summary>
        /// Label text that follows IsDefault; it is refreshed through the notifications raised by
        /// the IsDefault setter.
        /// </summary>
        public string IsDefaultText => IsDefault ? "Default" : "Set Links As Default";
        /// <summary>
        /// The bound control is enabled only while this storage is not yet the default.
        /// </summary>
        public bool IsDefaultEnabled => IsDefault ? false : true;
    }
}
