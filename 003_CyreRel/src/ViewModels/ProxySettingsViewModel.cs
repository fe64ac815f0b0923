using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CyreRel.ViewModels
{
    /// <summary>
    ///     For binding proxy settings with
    ///     string types instead of the settings object's
    ///     objects with differnt types.
    /// </summary>
    internal class ProxySettingsViewModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _ProxyEnable;
        private bool _NTLANManagerAuthentication;
        private string _ProxyIP;
        private string _HTTPPort;
        private string _HTTPSPort;
        private string _ProxyUserName;
        private string _ProxyPassword;
        private string _ProxyDomain;


        public bool ProxyEnable
        {
            get { return _ProxyEnable; }
            set { _ProxyEnable = value; NotifyPropertyChanged("ProxyEnable"); }
        }
        public bool NTLANManagerAuthentication
        {
            get { return _NTLANManagerAuthentication; }
            set { _NTLANManagerAuthentication = value; NotifyPropertyChanged("NTLANManagerAuthentication"); }
        }

        /// <summary>
        ///     This is a string and not IPAddress (from System.Net namespace) object
        ///     because we need to use its string version when adding to the setting database
        /// </summary>
        public string ProxyIP
        {
            get { return _ProxyIP; }
            set { _ProxyIP = value; NotifyPropertyChanged("ProxyIP"); }
        }
        /// <summary>
        ///     This is a string and not Int32 because
        ///     we need to use its string version
        ///     when adding to the setting database
        /// </summary>
        public string HTTPPort
        {
            get { return _HTTPPort; }
            set { _HTTPPort = value; NotifyPropertyChanged("HTTPPort"); }
        }


        /// <summary>
        ///     This is a string and not Int32 because
        ///     we need to use its string version
        ///     when adding to the setting database
        /// </summary>
        public string HTTPSPort
        {
            get { return _HTTPSPort; }
            set { _HTTPSPort = value; NotifyPropertyChanged("HTTPSPort"); }
        }
        public string ProxyUserName
        {
            get { return _ProxyUserName; }
            set { _ProxyUserName = value; NotifyPropertyChanged("ProxyUserName"); }
        }
        public string ProxyPassword
        {
            get { return _ProxyPassword; }
            set { _ProxyPassword = value; NotifyPropertyChanged("ProxyPassword"); }
        }
        public string ProxyDomain
        {
            get { return _ProxyDomain; }
            set { _ProxyDomain = value; NotifyPropertyChanged("ProxyDomain"); }
        }


        /// <summary>
        ///     Enables the creation of a model from
        ///     another model.
        ///     This is used when we change the current model 
        ///     and we need the pervious one to compare perviously
        ///     when the user clicked on OK && CANCEL.
        /// </summary>
        /// <param name="model">
        ///     A previously created or declared ProxySettingsViewModel
        ///     that we will build a new one based upon it.
        /// </param>
        public ProxySettingsViewModel(ProxySettingsViewModel model)
        {
            // Strings are immutable and the flags are values, so this copy keeps its values when
            // the source is edited later. That is what lets it stand as the snapshot to compare
            // against. The setters raise PropertyChanged, but a new instance has no subscribers
            // yet.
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
        ///     Build a ProxySettingsViewModel
        ///     with specified parameteres
        /// </summary>
        /// <param name="FromSettings">
        ///     When building an object with no parameteres we expect it to 
        ///     be built with parameteres from the global Settings object's properties
        /// </param>
        public ProxySettingsViewModel(bool FromSettings = false)
        {
            // With FromSettings false, every string property stays null. Both == and ToDictionary
            // need them set before they are called.
            if (FromSettings)
            {
                this.ProxyEnable = Globals.settings.ProxyEnable;
                this.NTLANManagerAuthentication = Globals.settings.ProxyEnableDomain;
                // Null or empty settings become empty strings, so the later String.Compare and
                // ToString calls on these properties always have a value.
                this.ProxyIP = String.IsNullOrEmpty(Globals.settings.ProxyIP) ? "" : Globals.settings.ProxyIP;
                // The port settings are turned into text here, and comparison and storage use that
                // text as it is.
                this.HTTPPort = Globals.settings.HTTPProxy.ToString();
                this.HTTPSPort = Globals.settings.HTTPSProxy.ToString();
                this.ProxyUserName = String.IsNullOrEmpty(Globals.settings.UsernameProxy) ? "" : Globals.settings.UsernameProxy;
                this.ProxyPassword = String.IsNullOrEmpty(Globals.settings.PasswordProxy) ? "" : Globals.settings.PasswordProxy;
                this.ProxyDomain = String.IsNullOrEmpty(Globals.settings.ProxyDomain) ? "" : Globals.settings.ProxyDomain;
            }
        }

        /// <summary>
        ///     Compare two ProxySettingsViewModels
        /// </summary>
        /// <param name="modelA">
        /// </param>
        /// <param name="modelB">
        ///     model that we want to compare to modelA
        /// </param>
        /// <returns>
        ///     True:
        ///         i.e modelA is the same as modelB
        ///     False: 
        ///         i.e modelA and modelB hold some differences
        /// </returns>
        public static bool operator ==(ProxySettingsViewModel modelA, ProxySettingsViewModel modelB)
        {
            // Both operands and all their string properties must be non-null, because each one is
            // dereferenced. Ports compare as text, so "8080" and "08080" count as different. Since
            // == is overloaded for this type, test a model for null with ReferenceEquals or a cast
            // to object.
            if (modelA.ProxyEnable == modelB.ProxyEnable
                && modelA.NTLANManagerAuthentication == modelB.NTLANManagerAuthentication
                && String.Compare(modelA.ProxyIP.ToString(), modelB.ProxyIP.ToString()) == 0
                && String.Compare(modelA.HTTPPort.ToString(), modelB.HTTPPort.ToString()) == 0
                && String.Compare(modelA.HTTPSPort.ToString(), modelB.HTTPSPort.ToString()) == 0
                && String.Compare(modelA.ProxyUserName.ToString(), modelB.ProxyUserName.ToString()) == 0
                && String.Compare(modelA.ProxyPassword.ToString(), modelB.ProxyPassword.ToString()) == 0
                && String.Compare(modelA.ProxyDomain.ToString(), modelB.ProxyDomain.ToString()) == 0)
            {
                return true;
            }
            else
                return false;

        }


        public static bool operator !=(ProxySettingsViewModel modelA, ProxySettingsViewModel modelB)
        {
            // This uses the overloaded == above, so the same non-null rules apply.
            if (modelA == modelB)
                return false;
            else
                return true;
        }


        /// <summary>
        ///     Wraps a value in single quotes as an SQL literal,
        ///     doubling any single quotes it holds.
        /// </summary>
        private static string SqlQuote(string value)
        {
            // A null value gives an empty literal (''), and O'Brien becomes 'O''Brien'.
            return "\'" + (value ?? "").Replace("\'", "\'\'") + "\'";
        }

        /// <summary>
        ///     Build a dictionary with string keys and string values
        ///     that represent the ViewModel instance. The resulting dictionary,
        ///     supports 2 different ways of presenting the data and adding it
        ///     to the Settings and to the SQLite database.
        ///     The difference is that the first one
        ///     we build from the database so we need the 
        ///     resut to hold values with \' chars
        /// </summary>
        /// <param name="ForDB">
        ///     a bool flag that indicates
        ///     if the resulting dictionary
        ///     will be use to update the database
        /// </param>
        /// <returns>
        ///     Dictionary<string,string>
        /// </returns>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            var ret = new Dictionary<string, string>();
            // The DB keys follow the Settings property names (ProxyEnableDomain, HTTPProxy,
            // UsernameProxy and so on), which the FromSettings constructor reads. The other branch
            // uses this class's own property names. Keep each set of keys in step with whatever
            // reads it.
            if (ForDB == true)
            {
                // Flags come from bool.ToString, so the stored literal is always 'True' or 'False'
                // and needs no escaping.
                ret.Add("ProxyEnable", "\'" + this.ProxyEnable.ToString() + "\'");
                ret.Add("ProxyEnableDomain", "\'" + this.NTLANManagerAuthentication.ToString() + "\'");
                ret.Add("ProxyIP", SqlQuote(this.ProxyIP));
                ret.Add("HTTPProxy", SqlQuote(this.HTTPPort.ToString()));
                ret.Add("HTTPSProxy", SqlQuote(this.HTTPSPort.ToString()));
                ret.Add("UsernameProxy", SqlQuote(this.ProxyUserName.ToString()));
                ret.Add("PasswordProxy", SqlQuote(this.ProxyPassword.ToString()));
                ret.Add("ProxyDomain", SqlQuote(this.ProxyDomain.ToString()));
            }
            else
            {
                ret.Add("ProxyEnable", this.ProxyEnable.ToString());
                ret.Add("NTLANManagerAuthentication", this.NTLANManagerAuthentication.ToString());
                // ProxyIP is added as it is and may be null. The other strings must be non-null
                // because ToString is called on them.
                ret.Add("ProxyIP", this.ProxyIP);
                ret.Add("HTTPPort", this.HTTPPort.ToString());
                ret.Add("HTTPSPort", this.HTTPSPort.ToString());
                ret.Add("ProxyUserName", this.ProxyUserName.ToString());
                ret.Add("ProxyPassword", this.ProxyPassword.ToString());
                ret.Add("ProxyDomain", this.ProxyDomain.ToString());
            }

            return ret;
        }

    }
}
