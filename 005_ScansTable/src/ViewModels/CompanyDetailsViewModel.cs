/*
 * Holds the company and contact details shown in a settings view as bindable string properties,
 * each of whose setters stores the value and raises PropertyChanged with its own name. An instance
 * is filled from the global settings (pass true to the constructor) or as a field-by-field copy of
 * another instance. The equality operators compare all seven strings, so a caller can copy the
 * loaded state, let the user edit the copy, and compare the two to detect changes. ToDictionary
 * turns the current values into either pairs keyed by property name or pairs keyed by settings
 * column that hold quoted literals.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CyreRel;

namespace ScansTable.ViewModels {
    public class CompanyDetailsViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the setters pass their name
        /// explicitly, so the CallerMemberName default applies only when this is called with no
        /// argument.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        private string _CopmpanyName;
        public string CompanyName {
            get => _CopmpanyName;
            set {
                _CopmpanyName = value;
                NotifyPropertyChanged(nameof(CompanyName));
            }
        }

        private string _Email;
        public string Email {
            get => _Email;
            set {
                _Email = value;
                NotifyPropertyChanged(nameof(Email));
            }
        }

        private string _FirstName;
        public string FirstName {
            get => _FirstName;
            set {
                _FirstName = value;
                NotifyPropertyChanged(nameof(FirstName));
            }
        }

        private string _LastName;
        public string LastName {
            get => _LastName;
            set {
                _LastName = value;
                NotifyPropertyChanged(nameof(LastName));
            }
        }

        private string _PhoneNumber;
        public string PhoneNumber {
            get => _PhoneNumber;
            set {
                _PhoneNumber = value;
                NotifyPropertyChanged(nameof(PhoneNumber));
            }
        }

        private string _WebSite;
        public string WebSite {
            get => _WebSite;
            set {
                _WebSite = value;
                NotifyPropertyChanged(nameof(WebSite));
            }
        }

        private string _Logo;
        public string Logo {
            get => _Logo;
            set {
                _Logo = value;
                NotifyPropertyChanged(nameof(Logo));
            }
        }

        /// <summary>
        /// Evaluated on every read from the global settings: Collapsed when either the external FTP
        /// or the external cloud flag is on, and Visible only when both are off. Nothing in this
        /// class raises PropertyChanged for it.
        /// </summary>
        public System.Windows.Visibility IsExternal => Globals.settings.external_ftp || Globals.settings.ExternalCloud ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

        /// <summary>
        /// Compares all seven string fields with string.Compare, which treats two nulls as equal,
        /// so two instances built without settings compare equal.
        /// </summary>
        public static bool operator ==(CompanyDetailsViewModel modelA, CompanyDetailsViewModel modelB) {
            if (string.Compare(modelA.CompanyName, modelB.CompanyName) == 0 &&
                string.Compare(modelA.Email, modelB.Email) == 0 &&
                string.Compare(modelA.FirstName, modelB.FirstName) == 0 &&
                string.Compare(modelA.LastName, modelB.LastName) == 0 &&
                string.Compare(modelA.PhoneNumber, modelB.PhoneNumber) == 0 &&
                string.Compare(modelA.WebSite, modelB.WebSite) == 0 &&
                string.Compare(modelA.Logo, modelB.Logo) == 0) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(CompanyDetailsViewModel modelA, CompanyDetailsViewModel modelB) {
            if (modelA == modelB)
                return false;

            return true;
        }

        /// <summary>
        /// Copies each value through its setter; no handler can be attached during construction, so
        /// these assignments raise no PropertyChanged.
        /// </summary>
        public CompanyDetailsViewModel(CompanyDetailsViewModel model) {
            CompanyName = model.CompanyName;
            Email = model.Email;
            FirstName = model.FirstName;
            LastName = model.LastName;
            Logo = model.Logo;
            PhoneNumber = model.PhoneNumber;
            WebSite = model.WebSite;
        }

        /// <summary>
        /// With the default false every field stays null; with true each property is read from the
        /// matching global settings field.
        /// </summary>
        public CompanyDetailsViewModel(bool FromSettings = false) {
            if (FromSettings) {
                CompanyName = Globals.settings.company_name;
                Email = Globals.settings.email;
                FirstName = Globals.settings.first_name;
                LastName = Globals.settings.last_name;
                PhoneNumber = Globals.settings.phone_number;
                WebSite = Globals.settings.website;
                Logo = Globals.settings.company_logo;
            }
        }

        /// <summary>
        /// With ForDB each key is a settings column name and each value is wrapped in single quotes
        /// with any inner single quote doubled, so O'Brien becomes 'O''Brien'. A null value becomes
        /// '' because the null-conditional Replace yields null and string concatenation treats null
        /// as empty. Otherwise the keys are the property names and the values pass through
        /// unchanged, nulls included.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false) {

            Dictionary<string, string> doc = new Dictionary<string, string>();
            if (ForDB) {
                doc.Add("company_name", "'" + CompanyName?.Replace("'", "''") + "'");
                doc.Add("email", "'" + Email?.Replace("'", "''") + "'");
                doc.Add("first_name", "'" + FirstName?.Replace("'", "''") + "'");
                doc.Add("last_name", "'" + LastName?.Replace("'", "''") + "'");
                doc.Add("phone_number", "'" + PhoneNumber?.Replace("'", "''") + "'");
                doc.Add("website", "'" + WebSite?.Replace("'", "''") + "'");
                doc.Add("company_logo", "'" + Logo?.Replace("'", "''") + "'");
            } else {
                doc.Add("CompanyName", CompanyName);
                doc.Add("Email", Email);
                doc.Add("FirstName", FirstName);
                doc.Add("LastName", LastName);
                doc.Add("PhoneNumber", PhoneNumber);
                doc.Add("WebSite", WebSite);
                doc.Add("Logo", Logo);
            }

            return doc;
        }
    }
}
