// Stand-in for the WinSCP .NET assembly (WinSCPnet.dll, namespace WinSCP): the session settings
// that FtpService (003) fills in. Only FTP and FTPS are offered; the work is done by FluentFTP.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace WinSCP
{
    public enum Protocol
    {
        Ftp
    }

    public enum FtpSecure
    {
        None,
        Implicit,
        Explicit
    }

    public enum TransferMode
    {
        Binary
    }

    public sealed class SessionOptions
    {
        private string _tlsHostCertificateFingerprint;

        public Protocol Protocol { get; set; }
        public string HostName { get; set; }
        public int PortNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public FtpSecure FtpSecure { get; set; }

        /// <summary>
        /// SHA-256 or SHA-1 fingerprint of the server certificate, as hex bytes separated by ':'
        /// (e.g. "a1:b2:..."). A value of any other form is refused with ArgumentException.
        /// </summary>
        public string TlsHostCertificateFingerprint
        {
            get { return _tlsHostCertificateFingerprint; }
            set
            {
                if (value != null && ParseFingerprint(value) == null)
                {
                    throw new ArgumentException("TLS host certificate fingerprint \"" + value + "\" does not match pattern /((([0-9a-fA-F]{2}[:\\-]){31}[0-9a-fA-F]{2})|(([0-9a-fA-F]{2}[:\\-]){19}[0-9a-fA-F]{2}))/");
                }
                _tlsHostCertificateFingerprint = value;
            }
        }

        internal static byte[] ParseFingerprint(string fingerprint)
        {
            if (!Regex.IsMatch(fingerprint.Trim(), @"^([0-9a-fA-F]{2}[:\- ]){19}([0-9a-fA-F]{2}[:\- ]){0,12}[0-9a-fA-F]{2}$"))
            {
                return null;
            }
            byte[] bytes = fingerprint.Trim().Split(':', '-', ' ')
                .Select(b => byte.Parse(b, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
            return (bytes.Length == 20 || bytes.Length == 32) ? bytes : null;
        }
    }

    public sealed class TransferOptions
    {
        public TransferMode TransferMode { get; set; }
    }
}
