/*
 * Shows the saved contacts in a data grid where they can be filtered, added, edited and deleted,
 * and lets the user pick one contact as the owner of the scans passed in. Add and edit share one
 * embedded popup: Edit_Click or btnAdd_Click fills it, sets popupStatus and disables the grid, and
 * btnSaveNewContact_Click reads popupStatus (and EditModel for edits) to choose the save path.
 * Each completed save reloads the whole contact list from a new Contacts instance.
 * BtnAddToContact_Click sends the selected contact to the remote API, stamps the returned user id
 * on every scan in scanList and saves them, and then, like BtnSkip_Click, switches the main window
 * back to the scans table.
 */
using CyreRel;
using ScansTable.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace ScansTable.Views
{
    public partial class ManageEmailsView : UserControl, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Built from the clicked row's view model in Edit_Click; the edit branch of the save
        /// handler reads its ID and Email to find the record being changed.
        /// </summary>
        private ManageEmailsViewModel EditModel;
        /// <summary>
        /// Filtered result of the last non-empty search, bound to the grid until the search box is
        /// cleared.
        /// </summary>
        private List<ManageEmailsViewModel> sortList;
        /// <summary>
        /// Tells the shared popup's save button whether to insert or update; before any click it
        /// holds the enum default, add.
        /// </summary>
        private ManageEmailsView.Status popupStatus;
        /// <summary>
        /// Scans that BtnAddToContact_Click assigns an owner to; both constructors set it, so it is
        /// non-null after construction.
        /// </summary>
        private List<NewScan> scanList;
        /// <summary>
        /// Loaded by Contacts(true) and replaced with a fresh instance after every completed save,
        /// so edits made elsewhere are picked up.
        /// </summary>
        private Contacts contacts = new Contacts(true);

        /// <summary>
        /// An empty scan list means there is nothing to assign, so the check column, header, skip
        /// and add-to-contact controls are hidden and only contact management remains.
        /// </summary>
        public ManageEmailsView(List<NewScan> scans)
        {
            this.InitializeComponent();
            this.dgUsers.ItemsSource = (IEnumerable)this.contacts.contacts;
            if (scans.Count == 0)
            {
                this.CheckCol.Visibility = Visibility.Hidden;
                this.TopHeader.Visibility = Visibility.Hidden;
                this.btnSkip.Visibility = Visibility.Hidden;
                this.btnAddToContact.Visibility = Visibility.Hidden;
            }
            this.scanList = scans;
        }

        /// <summary>
        /// Wraps the single scan in a one-element list so BtnAddToContact_Click treats one scan and
        /// many scans the same way; no controls are hidden here.
        /// </summary>
        public ManageEmailsView(NewScan scan)
        {
            this.InitializeComponent();
            this.dgUsers.ItemsSource = (IEnumerable)this.contacts.contacts;
            this.scanList = new List<NewScan>();
            this.scanList.Add(scan);
        }

        private void chkWspSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Marks every contact in the full list, including rows hidden by an active search
            // filter.
            this.contacts.contacts.ForEach((Action<ManageEmailsViewModel>)(x => x.IsSelected = true));
        }

        private void chkWspSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            this.contacts.contacts.ForEach((Action<ManageEmailsViewModel>)(x => x.IsSelected = false));
            // Unchecking also removes any context menu attached to the grid.
            this.dgUsers.ContextMenu = (ContextMenu)null;
        }

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            this.popupStatus = ManageEmailsView.Status.edit;
            // The button's DataContext is the row's view model, which is how the clicked contact
            // is identified.
            this.EditModel = new ManageEmailsViewModel((ManageEmailsViewModel)((FrameworkElement)sender).DataContext);
            this.PopupHeader.Text = "Edit Contact";
            this.tbCompanyName.Text = this.EditModel.CompanyName;
            this.tbDetails.Text = this.EditModel.Details;
            this.tbFirstName.Text = this.EditModel.FirstName;
            this.tbEmailName.Text = this.EditModel.Email;
            this.tbLastName.Text = this.EditModel.LastName;
            this.tbPhoneNumber.Text = this.EditModel.PhoneNumber;
            // Disabling the grid while the popup is open stops another row's Edit or Delete from
            // replacing EditModel or popupStatus during an edit.
            this.dgUsers.IsEnabled = false;
            this.EmbedPopUp.IsOpen = true;
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            ManageEmailsViewModel dc = (ManageEmailsViewModel)((FrameworkElement)sender).DataContext;
            Confirm confirm = new Confirm(ConfirmMessageType.YesNoButtons)
            {
                Header = "Delete",
                TopMessage = "Delete " + dc.Email + " From Contacts?"
            };
            confirm.ShowDialog();
            // Choosing No, or closing the dialog, leaves both the database and the list unchanged.
            if (!confirm.Value)
                return;
            // The database row is removed first, then the in-memory entry; rebinding to the full
            // list also drops any active search filter from the grid.
            NewScansDB.DeleteContactById(dc.ID);
            this.contacts.contacts.Remove(dc);
            this.dgUsers.ItemsSource = (IEnumerable)this.contacts.contacts;
            this.dgUsers.Items.Refresh();
        }

        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty box restores the full list rather than running a match against an empty
            // string.
            if (SearchBox.Text.Length > 0)
            {
                string search = SearchBox.Text;
                {
                    // Case-insensitive substring match over six fields, for example "smi" matches
                    // a LastName of "Smith" or an email containing "smi".
                    this.sortList = this.contacts.contacts.Where(x => x.CompanyName.ToLower().Contains(search.ToLower()) || x.Details.ToLower().Contains(search.ToLower()) || x.Email.ToLower().Contains(search.ToLower()) || x.FirstName.ToLower().Contains(search.ToLower()) || x.LastName.ToLower().Contains(search.ToLower()) || x.PhoneNumber.ToLower().Contains(search.ToLower())).ToList();
                }

                this.dgUsers.ItemsSource = (IEnumerable)this.sortList;
                this.dgUsers.Items.Refresh();
            }
            else
            {
                this.dgUsers.ItemsSource = (IEnumerable)this.contacts.contacts;
                this.dgUsers.Items.Refresh();
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Add mode starts from blank fields and does not touch EditModel.
            this.popupStatus = ManageEmailsView.Status.add;
            this.PopupHeader.Text = "Add Contact";
            this.tbCompanyName.Text = "";
            this.tbDetails.Text = "";
            this.tbFirstName.Text = "";
            this.tbEmailName.Text = "";
            this.tbLastName.Text = "";
            this.tbPhoneNumber.Text = "";
            this.dgUsers.IsEnabled = false;
            this.EmbedPopUp.IsOpen = true;
        }

        private void btnSaveNewContact_Click(object sender, RoutedEventArgs e)
        {
            // Both add and edit must pass this email check before any database lookup.
            if (!Utils.IsValidEmail(this.tbEmailName.Text))
            {
                new Confirm(ConfirmMessageType.OkButton)
                {
                    Header = "Error",
                    TopMessage = "email not valid"
                }.ShowDialog();
                return;
            }
            else if (this.popupStatus == ManageEmailsView.Status.add)
            {
                // The lookup returns an id as text; a value of zero or more means the address is
                // already stored.
                int num = int.Parse(NewScansDB.GetIdOfContactsByEmail(this.tbEmailName.Text));
                if (!Utils.IsValidEmail(this.tbEmailName.Text))
                {
                    new Confirm(ConfirmMessageType.OkButton)
                    {
                        Header = "Error",
                        TopMessage = "email not valid"
                    }.ShowDialog();
                    return;
                }
                else if (num >= 0)
                {
                    new Confirm(ConfirmMessageType.OkButton)
                    {
                        Header = "Error",
                        TopMessage = "Email Address Already Exist"
                    }.ShowDialog();
                    return;
                }
                else
                {
                    // New id is one past the table's highest id, for example 41 gives "42".
                    string idfromdb = (NewScansDB.GetLastId("Contacts", "id") + 1).ToString();
                    // Single quotes become backticks in every field except the phone number.
                    ManageEmailsViewModel editModel = new ManageEmailsViewModel(idfromdb, this.tbFirstName.Text.Replace("'", "`"), this.tbLastName.Text.Replace("'", "`"), this.tbEmailName.Text.Replace("'", "`"), this.tbCompanyName.Text.Replace("'", "`"), this.tbPhoneNumber.Text, this.tbDetails.Text.Replace("'", "`"));
                    NewScansDB.AddToContact(editModel.ToDBDictionary());
                    this.contacts.contacts.Add(editModel);
                }
            }
            else
            {
                int num = int.Parse(NewScansDB.GetIdOfContactsByEmail(this.tbEmailName.Text));
                // A matching address is allowed only when it belongs to the contact being edited;
                // editing id 7, a match on 7 passes and a match on 9 is rejected.
                if (num >= 0 && num != int.Parse(this.EditModel.ID))
                {
                    new Confirm(ConfirmMessageType.OkButton)
                    {
                        Header = "Error",
                        TopMessage = "email in DB"
                    }.ShowDialog();
                    return;
                }

                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // The boxes are rewritten with the replaced text so the API dictionary and the
                // local record below receive the same values.
                this.tbFirstName.Text = this.tbFirstName.Text.Replace("'", "`");
                this.tbLastName.Text = this.tbLastName.Text.Replace("'", "`");
                this.tbCompanyName.Text = this.tbCompanyName.Text.Replace("'", "`");
                this.tbPhoneNumber.Text = this.tbPhoneNumber.Text.Replace("'", "`");
                this.tbDetails.Text = this.tbDetails.Text.Replace("'", "`");
                dictionary.Add("first_name", this.tbFirstName.Text);
                dictionary.Add("last_name", this.tbLastName.Text);
                dictionary.Add("company_name", this.tbCompanyName.Text);
                dictionary.Add("phone", this.tbPhoneNumber.Text);
                dictionary.Add("comments", this.tbDetails.Text);
                dictionary.Add("cloud_storage", Globals.settings.cloud_storage.ToString());
                dictionary.Add("external_ftp", Globals.settings.external_ftp.ToString());
                dictionary.Add("external_cloud", Globals.settings.ExternalCloud.ToString());
                // "email" carries the stored address that identifies the record; "new_email" is
                // sent only when the user changed it.
                dictionary.Add("email", this.EditModel.Email.Replace("'", "`"));
                if (this.EditModel.Email != this.tbEmailName.Text)
                    dictionary.Add("new_email", this.tbEmailName.Text.Replace("'", "`"));
                // A non-empty reply from the remote call counts as success, and only then is the
                // local record updated; on failure the popup stays open with its entered values.
                if (!string.IsNullOrEmpty(Globals.TorberioAPI.AddEditUserAsOwner(dictionary)))
                {
                    this.EditModel.Email = this.tbEmailName.Text.Replace("'", "`");
                    NewScansDB.EditCasualCustomer(new CasualCustomer()
                    {
                        Id = this.EditModel.ID,
                        FirstName = this.tbFirstName.Text.Replace("'", "`"),
                        LastName = this.tbLastName.Text,
                        Phone = this.tbPhoneNumber.Text,
                        Email = this.tbEmailName.Text.Replace("'", "`"),
                        CompanyName = this.tbCompanyName.Text.Replace("'", "`"),
                        Details = this.tbDetails.Text.Replace("'", "`")
                    });
                }
                else
                {
                    new Confirm(ConfirmMessageType.OkButton)
                    {
                        Header = "Error",
                        TopMessage = "Updating the contact failed"
                    }.ShowDialog();
                    return;
                }
            }
            // Reached only after a successful add or edit: fields are cleared, contacts reloaded,
            // the grid re-enabled and the popup closed; any search filter is not reapplied.
            this.tbCompanyName.Text = "";
            this.tbDetails.Text = "";
            this.tbFirstName.Text = "";
            this.tbEmailName.Text = "";
            this.tbLastName.Text = "";
            this.tbPhoneNumber.Text = "";
            this.contacts = new Contacts(true);
            this.dgUsers.ItemsSource = (IEnumerable)this.contacts.contacts;
            this.dgUsers.Items.Refresh();
            this.dgUsers.IsEnabled = true;
            this.EmbedPopUp.IsOpen = false;
        }

        /// <summary>
        /// Discards the popup input without writing to the database.
        /// </summary>
        private void btnCancelNewContact_Click(object sender, RoutedEventArgs e)
        {
            this.tbCompanyName.Text = "";
            this.tbDetails.Text = "";
            this.tbFirstName.Text = "";
            this.tbEmailName.Text = "";
            this.tbLastName.Text = "";
            this.tbPhoneNumber.Text = "";
            this.dgUsers.IsEnabled = true;
            this.EmbedPopUp.IsOpen = false;
        }

        private void MouseRightButtonDown_Click(object sender, MouseButtonEventArgs e)
        {
            // Only a pressed right button triggers the command.
            if (e.RightButton != MouseButtonState.Pressed)
                return;
            DataGrid dataGrid = (DataGrid)sender;
            ManageEmailsViewModel viewModel = (ManageEmailsViewModel)this.DataContext;
            // Hit-tests the point under the mouse and walks up the visual tree to the enclosing
            // cell, which is null when the click fell outside any cell.
            DependencyObject parent = VisualTreeHelper.HitTest(dataGrid, e.GetPosition(
                dataGrid)).VisualHit;
            while (parent != null && !(parent is DataGridCell))
                parent = VisualTreeHelper.GetParent(parent);
            DataGridCell dataGridCell = parent as DataGridCell;
            // The command belongs to the control's own DataContext and decides from the cell
            // whether it runs.
            if (!viewModel.RightClickCommand.CanExecute(dataGridCell))
                return;
            viewModel.RightClickCommand.Execute(dataGridCell);
        }

        private void BtnAddToContact_Click(object sender, RoutedEventArgs e)
        {
            Confirm confirm = null;
            try
            {
                // With no row selected this is null, and the next line throws into the catch while
                // confirm is still null.
                ManageEmailsViewModel selectedItem = this.dgUsers.SelectedItem as ManageEmailsViewModel;
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("first_name", !string.IsNullOrEmpty(selectedItem.FirstName) 
                    ? selectedItem.FirstName : "");
                parameters.Add("last_name", !string.IsNullOrEmpty(selectedItem.LastName) 
                    ? selectedItem.LastName : "");
                parameters.Add("email", selectedItem.Email);
                parameters.Add("company_name", selectedItem.CompanyName);
                parameters.Add("phone", !string.IsNullOrEmpty(selectedItem.PhoneNumber) 
                    ? selectedItem.PhoneNumber : "");
                parameters.Add("comments", !string.IsNullOrEmpty(selectedItem.Details) 
                    ? selectedItem.Details : "");
                parameters.Add("cloud_storage", Globals.settings.cloud_storage.ToString());
                parameters.Add("external_ftp", Globals.settings.external_ftp.ToString());
                parameters.Add("external_cloud", Globals.settings.ExternalCloud.ToString());
                // The returned id becomes the owner of every scan below.
                string userid = Globals.TorberioAPI.AddEditUserAsOwner(parameters);
                // This check runs after the remote call, so the contact has already been sent when
                // the message appears.
                if (this.scanList == null)
                {
                    new Confirm(ConfirmMessageType.OkButton)
                    {
                        Header = "Error",
                        TopMessage = "Error Scan Not Good."
                    }.Show();
                    return;
                }

                // Shown with Show rather than ShowDialog so the loop below runs while the message
                // is visible; it is closed once all scans are saved.
                confirm = new Confirm(ConfirmMessageType.Message)
                {
                    Header = "Processing...",
                    TopMessage = "Processing... Please wait."
                };
                confirm.Show();
                // For each scan the owner is set in memory, pushed to the server when the scan has
                // a server id, and then saved locally.
                this.scanList.ForEach((Action<NewScan>)(x =>
                {
                    x.Owner = userid;
                    if (!string.IsNullOrEmpty(x.TorbeRioServerID))
                        Globals.TorberioAPI.UpdateScanOwner(x.TorbeRioServerID, userid);
                    x.AddUpdateScanInDB(false, true, (string)null);
                }));
                confirm.Close();

                // Restores the main navigation state and returns the centre area to the scans
                // table, the same end state as BtnSkip_Click.
                Globals.MainModel.extMyScansExtend = true;
                Globals.MainModel.extMyScansEnabled = false;
                Globals.MainModel.extInMyScansEnabled = true;
                Globals.MainModel.extScanEnabled = true;
                Globals.MainModel.extSettingsEnabled = true;
                Globals.MainModel.extSupportEnabled = true;
                Globals.MainModel.extMyScansExtend = true;
                Globals.MainModel.CenterApp = (UserControl)new MainScansTable((List<NewScan>)null, true);
            }
            catch
            {
                // Before the processing window opens, the only failure is no selected row.
                confirm?.Close();
                // A null confirm means the failure happened before processing began.
                new Confirm(ConfirmMessageType.OkButton)
                {
                    Header = "Error",
                    TopMessage = confirm == null ? "Select a Row" : "There was a problem updating the owner of the scans."
                }.ShowDialog();
            }
        }

        /// <summary>
        /// Leaves the scans without a new owner and goes straight back to the scans table.
        /// </summary>
        private void BtnSkip_Click(object sender, RoutedEventArgs e)
        {
            Globals.MainModel.CenterApp = (UserControl)new MainScansTable((List<NewScan>)null, true);
            Globals.MainModel.extMyScansExtend = true;
            Globals.MainModel.extMyScansEnabled = false;
            Globals.MainModel.extInMyScansEnabled = true;
            Globals.MainModel.extScanEnabled = true;
            Globals.MainModel.extSettingsEnabled = true;
            Globals.MainModel.extSupportEnabled = true;
            Globals.MainModel.extMyScansExtend = true;
        }

        /// <summary>
        /// Puts the cursor in the search box as soon as the view appears.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) => this.SearchBox.Focus();

        /// <summary>
        /// Chooses the save path of the shared popup; add comes first and is therefore the default
        /// value.
        /// </summary>
        private enum Status
        {
            add,
            edit,
        }
    }
}
