/*
 * Represents one contact for an email-management view: identity and contact fields, a selection
 * flag, and an edit-mode switch that drives two opposite visibility values. Instances are built
 * empty, from separate values, by copying another instance, or from a CasualCustomer. They can be
 * turned back into a CasualCustomer or into a dictionary for the database or for plain use. The
 * Contacts class builds a list of them by wrapping each CasualCustomer that
 * NewScansDB.GetContactsAsCasualCustomer returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace CyreRel.ViewModels
{
    public class ManageEmailsViewModel : INotifyPropertyChanged
    {
        #region Props
        private string _ID;
        private string _FirstName;
        private string _LastName;
        private string _Email;
        private string _CompanyName;
        private string _PhoneNumber;
        private string _Details;
        private bool _selected;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsSelected { get { return _selected; } set { _selected = value; NotifyPropertyChanged("IsSelected"); } }
        public string ID { get { return _ID; } set { _ID = value; NotifyPropertyChanged("ID"); } }
        public string FirstName { get { return _FirstName; } set { _FirstName = value; NotifyPropertyChanged("FirstName"); } }
        public string LastName { get { return _LastName; } set { _LastName = value; NotifyPropertyChanged("LastName"); } }
        public string Email { get { return _Email; } set { _Email = value; NotifyPropertyChanged("Email"); } }
        public string CompanyName { get { return _CompanyName; } set { _CompanyName = value; NotifyPropertyChanged("CompanyName"); } }
        public string PhoneNumber { get { return _PhoneNumber; } set { _PhoneNumber = value; NotifyPropertyChanged("PhoneNumber"); } }
        public string Details { get { return _Details; } set { _Details = value; NotifyPropertyChanged("Details"); } }

        public bool _editMode;
        /// <summary>
        /// Changing editMode also raises change for both visibility properties, because they are
        /// computed from it and have no setters of their own.
        /// </summary>
        public bool editMode { get { return _editMode; } set { _editMode = value; NotifyPropertyChanged("editMode"); NotifyPropertyChanged("EditModeVisibility"); NotifyPropertyChanged("EditBtnVisibility"); } }
        /// <summary>
        /// Visible while editing and Collapsed otherwise; EditBtnVisibility below always gives the
        /// opposite value.
        /// </summary>
        public Visibility EditModeVisibility { get
            {
                if (editMode)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        public Visibility EditBtnVisibility {
            get
            {

                if (editMode)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        #endregion
        #region Constructors
        public ManageEmailsViewModel()
        {

        }
        public ManageEmailsViewModel(string _ID, string _FirstName, string _LastName, string _Email, string _CompanyName, string _PhoneNumber, string _Details)
        {
            ID = _ID;
            FirstName = _FirstName;
            LastName = _LastName;
            Email = _Email;
            CompanyName = _CompanyName;
            PhoneNumber = _PhoneNumber;
            Details = _Details;
        }
        /// <summary>
        /// Copies the seven text fields only; IsSelected and editMode start false in the copy.
        /// </summary>
        public ManageEmailsViewModel(ManageEmailsViewModel model)
        {
            ID = model.ID;
            FirstName = model.FirstName;
            LastName = model.LastName;
            Email = model.Email;
            CompanyName = model.CompanyName;
            PhoneNumber = model.PhoneNumber;
            Details = model.Details;
        }
        /// <summary>
        /// Maps CasualCustomer.Id and Phone to ID and PhoneNumber; the other fields have matching
        /// names.
        /// </summary>
        public ManageEmailsViewModel(CasualCustomer casual)
        {
            ID = casual.Id;
            FirstName = casual.FirstName;
            LastName = casual.LastName;
            Email = casual.Email;
            CompanyName = casual.CompanyName;
            PhoneNumber = casual.Phone;
            Details = casual.Details;
        }
        #endregion

        #region To List
        /// <summary>
        /// Doubles each single quote and wraps the result in single quotes, so it's becomes
        /// 'it''s'. The value must be non-null, because Replace is called on it directly.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// With ForDB, keys are database column names and every value, ID included, is an escaped
        /// SQL literal. Otherwise keys are property names, ID is left bare, and the other values
        /// are wrapped in single quotes without doubling the quotes inside them. Every field must
        /// be non-null, because ToString is called on each one.
        /// </summary>
        public Dictionary<string, string> ToDictionary(bool ForDB = false)
        {
            Dictionary<string, string> returnDic = new Dictionary<string, string>();
            if (ForDB)
            {
                returnDic.Add("id", SqlQuote(ID.ToString()));
                returnDic.Add("first_name", SqlQuote(FirstName.ToString()));
                returnDic.Add("last_name", SqlQuote(LastName.ToString()));
                returnDic.Add("email", SqlQuote(Email.ToString()));
                returnDic.Add("company_name", SqlQuote(CompanyName.ToString()));
                returnDic.Add("phone_number", SqlQuote(PhoneNumber.ToString()));
                returnDic.Add("details", SqlQuote(Details.ToString()));
            }
            else
            {
                returnDic.Add("ID", ID.ToString());
                returnDic.Add("FirstName", "'" + FirstName.ToString() + "'");
                returnDic.Add("LastName", "'" + LastName.ToString() + "'");
                returnDic.Add("Email", "'" + Email.ToString() + "'");
                returnDic.Add("CompanyName", "'" + CompanyName.ToString() + "'");
                returnDic.Add("PhoneNumber", "'" + PhoneNumber.ToString() + "'");
                returnDic.Add("Details", "'" + Details.ToString() + "'");
            }
            return returnDic;
        }
        /// <summary>
        /// The reverse of the CasualCustomer constructor: ID goes to Id and PhoneNumber to Phone.
        /// IsSelected and editMode are not carried over.
        /// </summary>
        public CasualCustomer ToCasualCustomer()
        {
            CasualCustomer CC = new CasualCustomer
            {
                FirstName = FirstName,
                LastName = LastName,
                CompanyName = CompanyName,
                Details = Details,
                Email = Email,
                Id = ID,
                Phone = PhoneNumber,
            };
            return CC;
        }

        #endregion
    }

    /// <summary>
    /// Holds a list of contact view models loaded from NewScansDB when it is constructed.
    /// </summary>
    public class Contacts
    {
        private List<ManageEmailsViewModel> _Contacts;
        public List<ManageEmailsViewModel> contacts { get { return _Contacts; } set { _Contacts = value; } }
        public Contacts(bool FromDB)
        {
            // A new list is created on each construction, so it holds exactly the contacts
            // returned by that one call.
            contacts = new List<ManageEmailsViewModel>();
            NewScansDB.GetContactsAsCasualCustomer().ForEach(x =>
            {
                contacts.Add(new ManageEmailsViewModel(x));
            });
        }

    }
}
