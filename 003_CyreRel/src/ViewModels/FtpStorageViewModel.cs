/*
 * Holds FTP connection settings for binding: host, credentials, remote path, public URL,
 * certificate fingerprint, port and protocol, and each setter raises PropertyChanged. An instance
 * is filled from Globals.settings or copied from another instance, so an edited copy can be
 * compared with the original through the overloaded == and != operators. ToDictionary then turns
 * the values into either property-named plain strings or settings column names mapped to
 * SQL-quoted literals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CyreRel.ViewModels
{
    class FtpStorageViewModel : INotifyPropertyChanged
    {
        #region Props
        private string _Host;
        private string _UserName;
        private string _Password;
        private string _Path;
        private string _PublicUrl;
        private string _CertFingerprint;

        /// <summary>
        /// Port is kept as text and starts as "21" even when nothing is loaded from settings.
        /// </summary>
        private string _Port = "21";
        private FTPProtocol _Protocol;

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string Host { get{ return _Host; } set { _Host = value; NotifyPropertyChanged("Host"); } }
        public string UserName { get { return _UserName; } set { _UserName = value; NotifyPropertyChanged("UserName"); } }
        public string Password { get { return _Password; } set { _Password = value; NotifyPropertyChanged("Password"); } }
        public string Path { get { return _Path; } set { _Path = value; NotifyPropertyChanged("Path"); } }
        public string PublicUrl { get { return _PublicUrl; } set { _PublicUrl = value; NotifyPropertyChanged("PublicUrl"); } }
        public string CertFingerprint { get { return _CertFingerprint; } set { _CertFingerprint = value; NotifyPropertyChanged("CertFingerprint"); } }
        public string Port { get { return _Port; } set { _Port = value; NotifyPropertyChanged("Port"); } }
        public FTPProtocol Protocol { get { return _Protocol; } set { _Protocol = value; NotifyPropertyChanged("Protocol"); } }
        /// <summary>
        /// Exposes the protocol as its numeric enum value, for example for a selectable index.
        /// Setting 1 stores whichever FTPProtocol value is 1 and raises change for both Protocol
        /// and ProtocolIndex.
        /// </summary>
        public int ProtocolIndex { get { return (int)_Protocol; } set { Protocol = ((FTPProtocol)value); NotifyPropertyChanged("Protocol"); NotifyPropertyChanged("ProtocolIndex"); } }
        #endregion

        #region Constructor

        /// <summary>
        /// Copies every property through its setter. No handler can be attached to the new object
        /// yet, so these notifications reach no one.
        /// </summary>
        public FtpStorageViewModel(FtpStorageViewModel model)
        {
            Host = model.Host;
            Password = model.Password;
            Path = model.Path;
            Port = model.Port;
            Protocol = model.Protocol;
            UserName = model.UserName;
            PublicUrl = model.PublicUrl;
            CertFingerprint = model.CertFingerprint;
        }

        /// <summary>
        /// With false, every string except Port stays null and Protocol keeps its default value.
        /// With true, null or empty settings strings are stored as "".
        /// </summary>
        public FtpStorageViewModel(bool FromSettings)
        {
            if (FromSettings)
            {
                Host = string.IsNullOrEmpty(Globals.settings.ftp_address) ? "" : Globals.settings.ftp_address;
                UserName = string.IsNullOrEmpty(Globals.settings.ftp_username) ? "" : Globals.settings.ftp_username;
                Password = string.IsNullOrEmpty(Globals.settings.ftp_password) ? "" : Globals.settings.ftp_password;
                Path = string.IsNullOrEmpty(Globals.settings.ftp_Path) ? "" : Globals.settings.ftp_Path;
                PublicUrl = string.IsNullOrEmpty(Globals.settings.ftp_PublicURL) ? "" : Globals.settings.ftp_PublicURL;
                CertFingerprint = string.IsNullOrEmpty(Globals.settings.sslFingerprint) ? "" : Globals.settings.sslFingerprint;
                Port = Globals.settings.ftp_Port.ToString();
                // If ftp_protocol does not name an FTPProtocol member, or is null, TryParse fails
                // and sets protocol to default(FTPProtocol), the value 0.
                Enum.TryParse(Globals.settings.ftp_protocol, out FTPProtocol protocol);
                Protocol = protocol;
            }
        }
        #endregion

        #region Operator overloads
        /// <summary>
        /// Equal when all seven strings match under String.Compare's culture-sensitive comparison
        /// and the protocols match. Both operands and all their string properties must be non-null,
        /// since each one is dereferenced with ToString.
        /// </summary>
        public static bool operator ==(FtpStorageViewModel modelA, FtpStorageViewModel modelB)
        {
            if (String.Compare(modelA.Host.ToString(), modelB.Host.ToString()) == 0 && 
                String.Compare(modelA.UserName.ToString(), modelB.UserName.ToString()) == 0 && 
                String.Compare(modelA.Password.ToString(), modelB.Password.ToString()) == 0 && 
                String.Compare(modelA.Path.ToString(), modelB.Path.ToString()) == 0 &&
                String.Compare(modelA.PublicUrl.ToString(), modelB.PublicUrl.ToString()) == 0 &&
                String.Compare(modelA.CertFingerprint.ToString(), modelB.CertFingerprint.ToString()) == 0 &&
                String.Compare(modelA.Port.ToString(), modelB.Port.ToString()) == 0 && 
                modelA.Protocol == modelB.Protocol)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Defined as the negation of the overloaded ==, so the same non-null requirements apply.
        /// </summary>
        public static bool operator !=(FtpStorageViewModel modelA, FtpStorageViewModel modelB)
        {
            if (modelA == modelB)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region To List
        /// <summary>
        /// Wraps a value in single quotes and doubles any quote inside it, so O'Hara becomes
        /// 'O''Hara'; null becomes ''.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// With ForDB, keys are settings column names and values are ready-to-use SQL literals;
        /// otherwise keys are property names and values are raw. Both forms hold the same eight
        /// entries.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> returnDic = new Dictionary<string, string>();
            if (ForDB)
            {
                returnDic.Add("ftp_address", SqlQuote(Host));
                returnDic.Add("ftp_username", SqlQuote(UserName));
                returnDic.Add("ftp_password", SqlQuote(Password));
                returnDic.Add("ftp_Path", SqlQuote(Path));
                returnDic.Add("ftp_PublicUrl", SqlQuote(PublicUrl));
                returnDic.Add("sslFingerprint", SqlQuote(CertFingerprint));
                returnDic.Add("ftp_Port", SqlQuote(Port));
                // Protocol is quoted without escaping because the name of an enum member cannot
                // contain a quote character.
                returnDic.Add("ftp_protocol", "'" + Protocol.ToString() + "'");
            }
            else
            {
                returnDic.Add("Host", Host);
                returnDic.Add("UserName", UserName);
                returnDic.Add("Password", Password);
                returnDic.Add("Path", Path);
                returnDic.Add("PublicUrl", PublicUrl);
                returnDic.Add("CertFingerprint", CertFingerprint);
                returnDic.Add("Port", Port);
                returnDic.Add("Protocol", Protocol.ToString());
            }
            return returnDic;
        }
        #endregion
    }
}
