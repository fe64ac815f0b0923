/*
 * Holds one contact row of an email-management grid, and also runs that grid's right-click actions
 * and a popup of scans. Each instance keeps contact fields that raise PropertyChanged, so bound
 * cells refresh. Three constructors fill these fields from raw strings, from another instance or
 * from a CasualCustomer. Only the parameterless constructor creates CloseTablePopupCommand. A
 * right-click on a cell builds a context menu whose handlers read TempContact, captured at
 * right-click time, to either email that contact or load the contact's scans into ContactScans and
 * open the popup. ToDBDictionary turns the fields into quoted column values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScansTable.Commands;
using CyreRel;

namespace ScansTable.ViewModels
{
    /// <summary>
    /// Instances act both as grid rows, built with field values, and as the hosting view model,
    /// built without arguments. That is why the popup members and commands sit next to the contact
    /// data.
    /// </summary>
    public class ManageEmailsViewModel : INotifyPropertyChanged
    {
        //Properties
        private string _ID, _FirstName, _LastName, _Email, _CompanyName, _PhoneNumber, _Details;
        private bool _selected;

        //Properties
        #region Main Propeties
        public bool _editMode;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Setters here pass names as
        /// strings, so a mistyped name refreshes no binding.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Not copied by the copy constructor and not written by ToDBDictionary, so selection is
        /// view-only state.
        /// </summary>
        public bool IsSelected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public string ID
        {
            get { return _ID; }
            set
            {
                _ID = value;
                NotifyPropertyChanged("ID");
            }
        }

        public string FirstName
        {
            get { return _FirstName; }
            set
            {
                _FirstName = value;
                NotifyPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get { return _LastName; }
            set
            {
                _LastName = value;
                NotifyPropertyChanged("LastName");
            }
        }

        public string Email
        {
            get { return _Email; }
            set
            {
                _Email = value;
                NotifyPropertyChanged("Email");
            }
        }

        public string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                _CompanyName = value;
                NotifyPropertyChanged("CompanyName");
            }
        }

        public string PhoneNumber
        {
            get { return _PhoneNumber; }
            set
            {
                _PhoneNumber = value;
                NotifyPropertyChanged("PhoneNumber");
            }
        }

        public string Details
        {
            get { return _Details; }
            set
            {
                _Details = value;
                NotifyPropertyChanged("Details");
            }
        }


        #endregion

        #region  Binning Properteis
        /// <summary>
        /// Also announces EditModeVisibility and EditBtnVisibility, because those getters are
        /// computed from this flag and have no setters of their own to notify.
        /// </summary>
        public bool editMode
        {
            get { return _editMode; }
            set
            {
                _editMode = value;
                NotifyPropertyChanged("editMode");
                NotifyPropertyChanged("EditModeVisibility");
                NotifyPropertyChanged("EditBtnVisibility");
            }
        }

        /// <summary>
        /// Visible only while editing. EditBtnVisibility is always its inverse: editMode true gives
        /// Visible here and Collapsed there.
        /// </summary>
        public Visibility EditModeVisibility
        {
            get
            {
                if (editMode == false)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public Visibility EditBtnVisibility
        {
            get
            {
                if (editMode == false)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        #endregion


        /// <summary>
        /// Goes through the public setters, so each assignment raises PropertyChanged.
        /// CloseTablePopupCommand stays null on instances built this way.
        /// </summary>
        public ManageEmailsViewModel(string _ID, string _FirstName, string _LastName, string _Email, string _CompanyName, string _PhoneNumber, string _Details)
        {
            this.ID = _ID;
            this.FirstName = _FirstName;
            this.LastName = _LastName;
            this.Email = _Email;
            this.CompanyName = _CompanyName;
            this.PhoneNumber = _PhoneNumber;
            this.Details = _Details;
        }


        /// <summary>
        /// Copies the seven contact fields only. IsSelected, editMode, ContactScans and the popup
        /// flag start at their defaults. A null model throws.
        /// </summary>
        public ManageEmailsViewModel(ManageEmailsViewModel model)
        {
            this.ID = model.ID;
            this.FirstName = model.FirstName;
            this.LastName = model.LastName;
            this.Email = model.Email;
            this.CompanyName = model.CompanyName;
            this.PhoneNumber = model.PhoneNumber;
            this.Details = model.Details;
        }

        /// <summary>
        /// Maps CasualCustomer.Id to ID and Phone to PhoneNumber. The other five names match one to
        /// one.
        /// </summary>
        public ManageEmailsViewModel(CasualCustomer casual)
        {
            this.ID = casual.Id;
            this.FirstName = casual.FirstName;
            this.LastName = casual.LastName;
            this.Email = casual.Email;
            this.CompanyName = casual.CompanyName;
            this.PhoneNumber = casual.Phone;
            this.Details = casual.Details;
        }

        /// <summary>
        /// Leaves every contact field null, so ToDBDictionary throws until all seven are set. This
        /// is the only constructor that creates CloseTablePopupCommand.
        /// </summary>
        public ManageEmailsViewModel()
        {
            CloseTablePopupCommand = new RelayCommand(CloseTablePopup);
        }

        private MainScansTable _ContactScans;
        public MainScansTable ContactScans
        {
            get => _ContactScans;
            set
            {
                // Skips the notification when the same table instance is assigned again.
                if (_ContactScans != value)
                {
                    _ContactScans = value;
                    NotifyPropertyChanged(nameof(ContactScans));
                }
            }
        }



        //Commands

        public event PropertyChangedEventHandler PropertyChanged;

        #region RightClickCommand
        private ICommand _rightClickCommand;
        /// <summary>
        /// Created on first read and reused on every later read.
        /// </summary>
        public ICommand RightClickCommand
        {
            get
            {
                if (_rightClickCommand == null)
                {
                    _rightClickCommand = new RelayCommand(ExecuteRightClickCommand);
                }
                return _rightClickCommand;
            }
        }

        /// <summary>
        /// Contact whose cell was last right-clicked. Both menu handlers read it, so
        /// ExecuteRightClickCommand must have set it before either Click fires.
        /// </summary>
        private ManageEmailsViewModel TempContact;

        /// <summary>
        /// Acts only when the parameter is a DataGridCell, and only when the CustomWelcomeEmail
        /// feature check passes. Otherwise the cell keeps whatever ContextMenu it already had.
        /// </summary>
        private void ExecuteRightClickCommand(object parameter)
        {
            DataGridCell TmpCell = parameter as DataGridCell;

            if (TmpCell != null)
            {
                if (Globals.TorberioAPI.GetFeatures(Features.CustomWelcomeEmail, false))
                {
                    // The cell's DataContext is expected to be the row's own
                    // ManageEmailsViewModel. The cast throws if it is any other type.
                    TempContact = (ManageEmailsViewModel)TmpCell.DataContext;

                    TmpCell.ContextMenu = null;

                    // A new menu is built on each right-click, so handlers attached on earlier
                    // clicks stay on the discarded items and do not pile up.
                    TmpCell.ContextMenu = new ContextMenu();

                    MenuItem sendEmailMenuItem = new MenuItem
                    {
                        Header = "Send Welcome Email"
                    };

                    MenuItem ShowScansByUserMenuItem = new MenuItem
                    {
                        Header = "Show Contact's Scans"
                    };

                    sendEmailMenuItem.Click += SendEmailMenuItem_Click;
                    ShowScansByUserMenuItem.Click += ShowScansByUserMenuItem_Click;
                    TmpCell.ContextMenu.Items.Add(sendEmailMenuItem);
                    TmpCell.ContextMenu.Items.Add(ShowScansByUserMenuItem);
                }
            }
        }

        /// <summary>
        /// Looks up an owner uid from the contact's email, then keeps scans whose Owner equals it.
        /// string.Compare here is case-sensitive, and a null uid matches only scans whose Owner is
        /// also null.
        /// </summary>
        private void ShowScansByUserMenuItem_Click(object sender, EventArgs e)
        {
            string OwnerUid = Globals.TorberioAPI.GetOwnerUids(TempContact.Email);

            NewScansDB.GetScans(null, false, true);
            List<NewScan> scans = NewScansDB.GetScans(null, false, true).Where(x => string.Compare(OwnerUid, x.Owner) == 0).ToList();
            
            // With at least one match, a new MainScansTable is shown in the popup. With none, a
            // modal OK dialog names the uid and the popup state is left unchanged.
            if (scans.Count > 0)
            {
                Utils.LogInfo("ManageEmailView/ShowScansByUserMenuItem_Click: number of user Scans=|" + scans.Count.ToString() + "| For userId=|" + OwnerUid + "|");
                
                ContactScans = new MainScansTable(scans, false);
                IsTablePopupVisible = true;
            }
            else
            {
                // Header is blanked so only the message naming the uid shows.
                Confirm fem = new Confirm(ConfirmMessageType.OkButton);

                fem.Header = "";
                fem.TopMessage = "No Scans In Table for Uid:" + OwnerUid;
                fem.ShowDialog();
            }

        }

        /// <summary>
        /// Company name and email are HTML-encoded before going into the HTML body, so characters
        /// such as &lt; or &amp; display as text rather than markup.
        /// </summary>
        private void SendEmailMenuItem_Click(object sender, EventArgs e)
        {
            string body = "Dear " + WebUtility.HtmlEncode(TempContact.CompanyName) + ",<br/>" +
                          "<br/>" +
                          "Welcome to your GalroDor online page, an instant online inventory with visual 360° results.<br/>" +
                          "Easily share selected stones via Email, Facebook and WhatsApp.<br/>" +
                          "Brand your online page with your own company logo and details for a personal customer experience on any mobile or web platform." +
                          "<br/><br/>" +
                          "To login into your page go to: https://up.scanportal.example/scanstable/login <br/>" +
                          "Your login credentials are:<br/>" +
                          "User name: " + WebUtility.HtmlEncode(TempContact.Email) + "<br/>" +
                          "Password: " + WebUtility.HtmlEncode(TempContact.Email) + "<br/><br/>" +
                          "GalroDor - Sell Your diamonds Faster<br/>" +
                          "www.scanportal.example";

            // Send failures are logged and swallowed, so the user sees no on-screen error.
            try
            {
                // A null Email throws at ToString here, inside the try, so it is logged like any
                // send failure.
                Mail.Send(body, TempContact.Email.ToString(), "donotreplay@scanportal.example", "Your GalroDor online page", true);
                Utils.LogInfo("ManageEmailsViewModel/SendEmailMenuItem_Click: Email Sending To |" + TempContact.Email + "|");
            }
            catch (Exception ex)
            {
                Utils.LogInfo("ManageEmailsViewModel/SendEmailMenuItem_Click", "Exception", "Unable send Welcome email |=>\n" + ex);
            }
        }

        private bool CanExecuteRightClickCommand(object parameter)
        {
            return true;
        }
        #endregion


        #region To Table popup

        private bool _isTablePopupVisible;
        /// <summary>
        /// Set true by ShowScansByUserMenuItem_Click and false by CloseTablePopupCommand. It
        /// notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsTablePopupVisible
        {
            get { return _isTablePopupVisible; }
            set
            {
                _isTablePopupVisible = value;
                NotifyPropertyChanged("IsTablePopupVisible");
            }
        }

        public ICommand CloseTablePopupCommand { get; }

        private void CloseTablePopup(object parameter)
        {
            IsTablePopupVisible = false;
        }
        #endregion


        /// <summary>
        /// Wraps each field in single quotes and doubles any embedded quote, so O'Neil becomes
        /// 'O''Neil' for use inside a SQL string literal. Any null field throws a
        /// NullReferenceException at its ToString call.
        /// </summary>
        public Dictionary<string, string> ToDBDictionary()
        {
            Dictionary<string, string> tmpDictionary = new Dictionary<string, string>
            {
                { "id", "'" + ID.ToString().Replace("'", "''") + "'" },
                { "first_name", "'" + FirstName.ToString().Replace("'", "''") + "'" },
                { "last_name", "'" + LastName.ToString().Replace("'", "''") + "'" },
                { "email", "'" + Email.ToString().Replace("'", "''") + "'" },
                { "company_name", "'" + CompanyName.ToString().Replace("'", "''") + "'" },
                { "phone_number", "'" + PhoneNumber.ToString().Replace("'", "''") + "'" },
                { "details", "'" + Details.ToString().Replace("'", "''") + "'" }
            };

            return tmpDictionary;
        }

    }
}
