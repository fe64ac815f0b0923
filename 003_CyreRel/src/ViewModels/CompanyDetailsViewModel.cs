/*
 * Holds the company contact details shown on a settings form. These are a name, email, contact
 * first and last names, phone, web site and a logo string, and each raises PropertyChanged when
 * set. An instance starts empty, copies another instance, or reads the matching Globals.settings
 * fields. The == operator compares all seven strings, so a caller can detect edits against a saved
 * copy. ToDictionary exports the values either under display names or under settings names as
 * single-quoted SQL literals with embedded quotes doubled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace CyreRel.ViewModels
{
    public class CompanyDetailsViewModel : INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// The event handler for property changed events. This event is triggered when a property changes and it used to update the UI
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass explicit property names, and nothing is raised when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion Events

        #region Private Members

        /// <summary>
        /// Backs CompanyName.
        /// </summary>
        private string _CopmpanyName;
        private string _Email;
        private string _FirstName;
        private string _LastName;
        private string _PhoneNumber;
        private string _WebSite;
        private string _Logo;
        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Like every setter here, it raises the event even when the new value equals the old one.
        /// </summary>
        public string CompanyName
        {
            get
            {
                return _CopmpanyName;
            }
            set
            {
                _CopmpanyName = value;
                NotifyPropertyChanged("CompanyName");
            }
        }

        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                _Email = value;
                NotifyPropertyChanged("Email");
            }
        }

        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
                NotifyPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
                NotifyPropertyChanged("LastName");
            }
        }

        public string PhoneNumber
        {
            get
            {
                return _PhoneNumber;
            }
            set
            {
                _PhoneNumber = value;
                NotifyPropertyChanged("PhoneNumber");
            }
        }

        public string WebSite
        {
            get
            {
                return _WebSite;
            }
            set
            {
                _WebSite = value;
                NotifyPropertyChanged("WebSite");
            }
        }
        /// <summary>
        /// The logo is kept as a string and is compared and exported exactly like the text fields.
        /// </summary>
        public string Logo
        {
            get
            {
                return _Logo;
            }
            set
            {
                _Logo = value;
                NotifyPropertyChanged("Logo");
            }
        }



        #endregion Public Members
        #region Public methods & operators
        /// <summary>
        /// String.Compare is culture-sensitive and case-sensitive, and it treats null as less than
        /// any string. So null against "" is unequal, two nulls are equal, and "ACME" against
        /// "acme" is unequal. All seven fields must match for true.
        /// </summary>
        public static bool operator ==(CompanyDetailsViewModel modelA, CompanyDetailsViewModel modelB)
        {
            if (String.Compare(modelA.CompanyName, modelB.CompanyName) == 0 &&
                String.Compare(modelA.Email, modelB.Email) == 0 &&
                String.Compare(modelA.FirstName, modelB.FirstName) == 0 &&
                String.Compare(modelA.LastName, modelB.LastName) == 0 &&
                String.Compare(modelA.PhoneNumber, modelB.PhoneNumber) == 0 &&
                String.Compare(modelA.WebSite, modelB.WebSite) == 0 &&
                String.Compare(modelA.Logo, modelB.Logo) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Defined as the negation of ==, so the two operators always agree.
        /// </summary>
        public static bool operator !=(CompanyDetailsViewModel modelA, CompanyDetailsViewModel modelB)
        {
            if (modelA == modelB)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion Public methods & operators
        #region Constructors
        /// <summary>
        /// Copies all seven fields through their setters. No handler can be attached during
        /// construction, so the notifications reach nobody.
        /// </summary>
        public CompanyDetailsViewModel(CompanyDetailsViewModel model)
        {
            this.CompanyName = model.CompanyName;
            this.Email = model.Email;
            this.FirstName = model.FirstName;
            this.LastName = model.LastName;
            this.Logo = model.Logo;
            this.PhoneNumber = model.PhoneNumber;
            this.WebSite = model.WebSite;
        }

        /// <summary>
        /// Settings values are taken as stored, including null. Unlike some other view models, null
        /// is not replaced with "".
        /// </summary>
        public CompanyDetailsViewModel(bool FromSettings = false)
        {
            if (FromSettings)
            {
                this.CompanyName = Globals.settings.company_name;
                this.Email = Globals.settings.email;
                this.FirstName = Globals.settings.first_name;
                this.LastName = Globals.settings.last_name;
                this.PhoneNumber = Globals.settings.phone_number;
                this.WebSite = Globals.settings.website;
                this.Logo = Globals.settings.company_logo;
            }
        }

        #endregion Constructors
        #region Export datas
        /// <summary>
        /// With ForDB true, keys are the settings column names and each value is quoted with its
        /// quotes doubled. For example, Acme's becomes 'Acme''s', and a null value becomes ''. With
        /// ForDB false, a null value stays null in the dictionary under its display key.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();

            if (ForDB)
            {
                settings.Add("company_name", "'" + EscapeSqlLiteral(CompanyName) + "'");
                settings.Add("email", "'" + EscapeSqlLiteral(Email) + "'");
                settings.Add("first_name", "'" + EscapeSqlLiteral(FirstName) + "'");
                settings.Add("last_name", "'" + EscapeSqlLiteral(LastName) + "'");
                settings.Add("phone_number", "'" + EscapeSqlLiteral(PhoneNumber) + "'");
                settings.Add("website", "'" + EscapeSqlLiteral(WebSite) + "'");
                settings.Add("company_logo", "'" + EscapeSqlLiteral(Logo) + "'");
            }
            else
            {
                settings.Add("CompanyName", CompanyName);
                settings.Add("Email", Email);
                settings.Add("FirstName", FirstName);
                settings.Add("LastName", LastName);
                settings.Add("PhoneNumber", PhoneNumber);
                settings.Add("WebSite", WebSite);
                settings.Add("Logo", Logo);
            }

            return settings;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside one SQL string literal, for example
        /// "a'b" becomes "a''b". Null is returned unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion Export datas
    }
}
