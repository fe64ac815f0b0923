/*
 * Holds proxy settings for editing: an enable flag, a flag stored as the ProxyEnableDomain
 * setting, an address, HTTP and HTTPS ports as strings, a user name, password and domain, each
 * raising PropertyChanged on set. One constructor loads the values from the global settings; the
 * other copies another instance property by property. That lets an edited copy be checked against
 * the original with == and !=. ToDictionary flattens the values either into quoted SQL literals
 * keyed by the settings names or into plain strings keyed by the property names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ScansTable.ViewModels
{
    class ProxySettingsViewModel : INotifyPropertyChanged
    {
        private bool _ProxyEnable;
        private bool _NTLANManagerAuthentication;
        private string _ProxyIP;
        private string _HTTPPort;
        private string _HTTPSPort;
        private string _ProxyUserName;
        private string _ProxyPassword;
        private string _ProxyDomain;


        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public bool ProxyEnable
        {
            get { return _ProxyEnable; }
            set
            {
                _ProxyEnable = value;
                NotifyPropertyChanged("ProxyEnable");
            }
        }
        public bool NTLANManagerAuthentication
        {
            get { return _NTLANManagerAuthentication; }
            set
            {
                _NTLANManagerAuthentication = value;
                NotifyPropertyChanged("NTLANManagerAuthentication");
            }
        }
        public string ProxyIP
        {
            get { return _ProxyIP; }
            set
            {
                _ProxyIP = value;
                NotifyPropertyChanged("ProxyIP");
            }
        }
        public string HTTPPort
        {
            get { return _HTTPPort; }
            set
            {
                _HTTPPort = value;
                NotifyPropertyChanged("HTTPPort");
            }
        }
        public string HTTPSPort
        {
            get { return _HTTPSPort; }
            set
            {
                _HTTPSPort = value;
                NotifyPropertyChanged("HTTPSPort");
            }
        }
        public string ProxyUserName
        {
            get { return _ProxyUserName; }
            set
            {
                _ProxyUserName = value;
                NotifyPropertyChanged("ProxyUserName");
            }
        }

        public string ProxyPassword
        {
            get { return _ProxyPassword; }
            set
            {
                _ProxyPassword = value;
                NotifyPropertyChanged("ProxyPassword");
            }
        }

        public string ProxyDomain
        {
            get { return _ProxyDomain; }
            set
            {
                _ProxyDomain = value;
                NotifyPropertyChanged("ProxyDomain");
            }
        }

        /// <summary>
        /// Copies all eight values through the setters, so each raises PropertyChanged; model must
        /// be non-null.
        /// </summary>
        public ProxySettingsViewModel(ProxySettingsViewModel model)
        {
            this.HTTPPort = model.HTTPPort;
            this.HTTPSPort = model.HTTPSPort;
            this.ProxyPassword = model.ProxyPassword;
            this.ProxyIP = model.ProxyIP;
            this.ProxyDomain = model.ProxyDomain;
            this.ProxyEnable = model.ProxyEnable;
            this.ProxyUserName = model.ProxyUserName;
            this.NTLANManagerAuthentication = model.NTLANManagerAuthentication;

        }

        /// <summary>
        /// With FromSettings false, both flags stay false and every string property stays null.
        /// </summary>
        public ProxySettingsViewModel(bool FromSettings = false)
        {
            if (FromSettings)
            {
                this.ProxyEnable = CyreRel.Globals.settings.ProxyEnable;
                this.NTLANManagerAuthentication = CyreRel.Globals.settings.ProxyEnableDomain;
                // The null-or-empty checks turn a missing setting into "", so a model loaded here
                // has non-null strings for the address, user name, password and domain; the ports
                // come from ToString on the port settings.
                this.ProxyIP = string.IsNullOrEmpty(CyreRel.Globals.settings.ProxyIP) ? "" : CyreRel.Globals.settings.ProxyIP;
                this.HTTPPort = CyreRel.Globals.settings.HTTPProxy.ToString();
                this.HTTPSPort = CyreRel.Globals.settings.HTTPSProxy.ToString();
                this.ProxyUserName = string.IsNullOrEmpty(CyreRel.Globals.settings.UsernameProxy) ? "" : CyreRel.Globals.settings.UsernameProxy;
                this.ProxyPassword = string.IsNullOrEmpty(CyreRel.Globals.settings.PasswordProxy) ? "" : CyreRel.Globals.settings.PasswordProxy;
                this.ProxyDomain = string.IsNullOrEmpty(CyreRel.Globals.settings.ProxyDomain) ? "" : CyreRel.Globals.settings.ProxyDomain;
                
            }
            
        }


        /// <summary>
        /// The &amp;&amp; chain stops at the first mismatch, checking the two flags and then the
        /// six strings with String.Compare, which is case-sensitive and culture-aware. Both
        /// operands and all six strings must be non-null, since each string is dereferenced through
        /// ToString.
        /// </summary>
        public static bool operator ==(ProxySettingsViewModel modelA, ProxySettingsViewModel modelB)
        {
            if (modelA.ProxyEnable == modelB.ProxyEnable 
                && modelA.NTLANManagerAuthentication == modelB.NTLANManagerAuthentication 
                && String.Compare(modelA.ProxyIP.ToString(), modelB.ProxyIP.ToString()) == 0 
                && String.Compare(modelA.HTTPPort.ToString(), modelB.HTTPPort.ToString()) == 0
                && String.Compare(modelA.HTTPSPort.ToString(), modelB.HTTPSPort.ToString()) == 0 
                && String.Compare(modelA.ProxyUserName.ToString(), modelB.ProxyUserName.ToString()) == 0
                && String.Compare(modelA.ProxyPassword.ToString(), modelB.ProxyPassword.ToString()) == 0
                && String.Compare(modelA.ProxyDomain.ToString(), modelB.ProxyDomain.ToString()) == 0)
                return true;
            return false;
        }
        /// <summary>
        /// Defined as the negation of ==, so it has the same non-null requirements.
        /// </summary>
        public static bool operator !=(ProxySettingsViewModel modelA, ProxySettingsViewModel modelB)
        {
            if (modelA == modelB)
                return false;
            return true;
        }

        /// <summary>
        /// Wraps the value in single quotes and doubles any embedded quote, treating null as empty:
        /// O'Brien becomes 'O''Brien', and null becomes ''.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// With ForDB true, the keys follow the settings names used by the loading constructor,
        /// such as ProxyEnableDomain and HTTPProxy, and every value is a quoted literal. With ForDB
        /// false, the keys follow the property names and the values are unquoted.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (ForDB)
            {
                // The flags format as True or False and contain no quotes, so they are wrapped
                // directly, giving 'True' or 'False', instead of going through SqlQuote.
                dict.Add("ProxyEnable", "'" + this.ProxyEnable.ToString() + "'");
                dict.Add("ProxyEnableDomain", "'" + this.NTLANManagerAuthentication.ToString() + "'");
                dict.Add("ProxyIP", SqlQuote(this.ProxyIP));
                dict.Add("HTTPProxy", SqlQuote(this.HTTPPort));
                dict.Add("HTTPSProxy", SqlQuote(this.HTTPSPort));
                dict.Add("UsernameProxy", SqlQuote(this.ProxyUserName));
                dict.Add("PasswordProxy", SqlQuote(this.ProxyPassword));
                dict.Add("ProxyDomain", SqlQuote(this.ProxyDomain));
            }
            else
            {
                dict.Add("ProxyEnable", this.ProxyEnable.ToString());
                dict.Add("NTLANManagerAuthentication", this.NTLANManagerAuthentication.ToString());
                // ProxyIP is added as it is, so a null stays null; the other strings call
                // ToString, so each must be non-null on this path.
                dict.Add("ProxyIP", this.ProxyIP);
                dict.Add("HTTPPort", this.HTTPPort.ToString());
                dict.Add("HTTPSPort", this.HTTPSPort.ToString());
                dict.Add("ProxyUserName", this.ProxyUserName.ToString());
                dict.Add("ProxyPassword", this.ProxyPassword.ToString());
                dict.Add("ProxyDomain", this.ProxyDomain.ToString());
            }
            return dict;
        }
    }

    
}
