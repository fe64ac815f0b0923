/*
 * Holds the online website's status, plan, login details and guest link for binding, and turns
 * status and plan into green or light-gray brushes for indicator controls. Every setter raises
 * PropertyChanged for its own name. The status and plan setters also raise it for the brush
 * properties that depend on them, so bound indicators refresh. When FromServer is true, the
 * constructor reads status and plan synchronously from the API client on the globals, then fills
 * the links, user fields and guest link on a background task, whose setters raise PropertyChanged
 * from that task. Without FromServer, only the two loading placeholders are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace ScansTable.ViewModels
{
    class OnlineWebsiteViewModel : INotifyPropertyChanged
    {
        private string _MarketingWebsite;
        private string _LoginLink;
        private string _Username;
        private string _Password;
        private string _GuestLink;
        private webPlan _WebsitePlan;
        private webStatus _WebsiteStatus;


        public enum webStatus { Disabled, Enabled }
        public enum webPlan { Free, Premium }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string MarketingWebsite
        {
            get { return _MarketingWebsite; }
            set
            {
                _MarketingWebsite = value;
                NotifyPropertyChanged("MarketingWebsite");
            }
        }
        public string LoginLink
        {
            get { return _LoginLink; }
            set
            {
                _LoginLink = value;
                NotifyPropertyChanged("LoginLink");
            }
        }
        public string Username
        {
            get { return _Username; }
            set
            {
                _Username = value;
                NotifyPropertyChanged("Username");
            }
        }
        public string Password
        {
            get { return _Password; }
            set
            {
                _Password = value;
                NotifyPropertyChanged("Password");
            }
        }
        public string GuestLink
        {
            get { return _GuestLink; }
            set
            {
                _GuestLink = value;
                NotifyPropertyChanged("GuestLink");
            }
        }
        public webStatus WebsiteStatus
        {
            get { return _WebsiteStatus; }
            set
            {
                _WebsiteStatus = value;
                NotifyPropertyChanged("WebsiteStatus");
                NotifyPropertyChanged("webStatusDisableColor");
                NotifyPropertyChanged("webStatusEnableColor");
            }
        }
        public webPlan WebsitePlan
        {
            get { return _WebsitePlan; }
            set
            {
                _WebsitePlan = value;
                NotifyPropertyChanged("WebsitePlan");
                NotifyPropertyChanged("webPlanFreeColor");
                NotifyPropertyChanged("webPlanPremiumColor");
            }
        }


        /// <summary>
        /// Green when the status is Disabled and light gray otherwise; paired with
        /// webStatusEnableColor, exactly one of the two is green for any status value.
        /// </summary>
        public System.Windows.Media.Brush webStatusDisableColor
        {
            get
            {
                if (WebsiteStatus == webStatus.Disabled)
                    return System.Windows.Media.Brushes.Green;
                return System.Windows.Media.Brushes.LightGray;
            }
        }
        public System.Windows.Media.Brush webStatusEnableColor
        {
            get
            {
                if (WebsiteStatus == webStatus.Enabled)
                    return System.Windows.Media.Brushes.Green;
                return System.Windows.Media.Brushes.LightGray;
            }
        }

        /// <summary>
        /// Green only when the plan is Free and the status is Enabled, so a disabled website shows
        /// both plan brushes light gray whatever its plan.
        /// </summary>
        public System.Windows.Media.Brush webPlanFreeColor
        {
            get
            {
                if (WebsitePlan == webPlan.Free && WebsiteStatus == webStatus.Enabled)
                    return System.Windows.Media.Brushes.Green;
                return System.Windows.Media.Brushes.LightGray;
            }
        }
        public System.Windows.Media.Brush webPlanPremiumColor
        {
            get
            {
                if (WebsitePlan == webPlan.Premium && WebsiteStatus == webStatus.Enabled)
                    return System.Windows.Media.Brushes.Green;
                return System.Windows.Media.Brushes.LightGray;
            }
        }


        public OnlineWebsiteViewModel(bool FromServer = false)
        {
            // The placeholders go straight into the fields, bypassing the setters, so they are
            // simply the initial values a binding reads.
            _Username = "Loading information...";
            _Password = "Loading information...";

            if (FromServer)
            {
                // Status and plan are set here, before the task starts, so the guest-link checks
                // inside the task see them already decided.
                Dictionary<string, string> webData = CyreRel.Globals.DiacamAPI.GetWebsiteStatus();
                // Only the exact string "1" enables; a missing key, or a value such as "2" or
                // "true", gives Disabled.
                if (webData.ContainsKey("web_status"))
                    WebsiteStatus = (webData["web_status"] == "1") ? webStatus.Enabled : webStatus.Disabled;
                else
                    WebsiteStatus = webStatus.Disabled;

                // Only "0" means Free and any other present value gives Premium, while a missing
                // key falls back to Free.
                if (webData.ContainsKey("web_plan"))
                    WebsitePlan = (webData["web_plan"] == "0") ? webPlan.Free : webPlan.Premium;
                else
                    WebsitePlan = webPlan.Free;

                Task.Run(() => {

                    string hash = String.Empty;
                    // Encodes the company UID as UTF-8, with underscores replaced by spaces,
                    // hashes it with MD5 and joins the 16 bytes as 32 lowercase hex characters;
                    // only the first four are used, in the guest link.
                    using (MD5 md5 = MD5.Create()) { hash = string.Join("", md5.ComputeHash(Encoding.UTF8.GetBytes(CyreRel.Globals.settings.companyUid.Replace("_", " "))).Select(ba => ba.ToString("x2")).ToArray()); }

                    MarketingWebsite = "https://up.scanhost.example";
                    LoginLink = "https://up.scanhost.example/scanstable/login";
                    Dictionary<string, string> user = CyreRel.Globals.DiacamAPI.GetUser();
                    // Both Username and Password receive the email value; a reply without "email"
                    // puts the no-connection message into both.
                    if (user.ContainsKey("email"))
                    {
                        Username = user["email"];
                        Password = user["email"];
                    }
                    else
                        Username = Password = "No Internet Connection...";

                    // The checks run in order: a disabled status wins over the plan, and the Free
                    // plan wins over the web_guestlink flag. Only an enabled Premium site whose
                    // flag is not "0" gets a link, built from four hash characters, an underscore
                    // and the settings uuid.
                    if (WebsiteStatus == webStatus.Disabled) 
                        GuestLink = "This feature is not enabled";
                    else if (WebsitePlan == webPlan.Free)
                        GuestLink = "Not available in Basic plan";
                    else if (webData["web_guestlink"] == "0")
                        GuestLink = "This feature is not enabled";
                    else
                        GuestLink = "https://up.scanhost.example/?id=" + hash.Substring(0, 4) + "_" + CyreRel.Globals.settings.uuid.ToString();
                });
            }
        }

    }
}
