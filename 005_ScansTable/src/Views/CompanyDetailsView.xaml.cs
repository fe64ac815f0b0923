/*
 * Company contact details and logo editor that keeps the live model bound to the form and a
 * snapshot of the last saved values. Each edit calls CheckDiff, which compares the two and toggles
 * Save, Cancel and Update Scans. Cancel copies the snapshot back into the model. Save writes the
 * model into Globals.settings, stores the logo file under the local data folder, persists the
 * settings and refreshes the snapshot. Update Scans pushes the saved details into every scan still
 * waiting to upload.
 */
using CyreRel;
using ScansTable.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for CompanyDetailsView.xaml
    /// </summary>
    public partial class CompanyDetailsView : UserControl
    {
        #region Private Memmber
        /// <summary>
        /// Snapshot of the last saved values; Cancel restores from it and CheckDiff compares
        /// against it.
        /// </summary>
        CompanyDetailsViewModel OldDatamodel;
        CompanyDetailsViewModel model = new CompanyDetailsViewModel(true);

        /// <summary>
        /// Result of the last CheckDiff.
        /// </summary>
        bool change = false;
        /// <summary>
        /// Set when a logo is picked or removed and cleared by Cancel or a failed pick.
        /// </summary>
        bool NewLogo = false;
        #endregion

        #region Constructor
        public CompanyDetailsView()
        {
            InitializeComponent();
            DataContext = model;
            // The snapshot is built from the model after it is bound, so the form opens with no
            // pending change.
            OldDatamodel = new CompanyDetailsViewModel(model);
            // Remove Logo starts enabled only when a logo path is already stored.
            if (String.IsNullOrEmpty(model.Logo))
                this.btnRemoveLogo.IsEnabled = false;
            else
                this.btnRemoveLogo.IsEnabled = true;
            Dispatcher.ShutdownStarted += Dispatcher_ShutdownStarted;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Compares the snapshot with the live model through the != operator and mirrors the result
        /// into Globals.SettingsChange.
        /// </summary>
        void CheckDiff()
        {
            change = OldDatamodel != model;

            // Update Scans is enabled only when nothing is unsaved, so scans are rewritten from
            // saved details and not from half-edited ones.
            this.btnUpdateScans.IsEnabled = !change;
            btnCancel.IsEnabled = btnSave.IsEnabled = Globals.SettingsChange = change;
        }
        #endregion

        #region Control Events
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckDiff();
        }


        /// <summary>
        /// Copies the seven snapshot fields back into the model, then recomputes the button states.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.Email = OldDatamodel.Email;
            model.FirstName = OldDatamodel.FirstName;
            model.LastName = OldDatamodel.LastName;
            model.Logo = OldDatamodel.Logo;
            model.PhoneNumber = OldDatamodel.PhoneNumber;
            model.WebSite = OldDatamodel.WebSite;
            model.CompanyName = OldDatamodel.CompanyName;
            NewLogo = false;
            CheckDiff();
        }

        /// <summary>
        /// The "Updating" window is shown modeless and closed after the work, so it stays up while
        /// settings and logo files are written.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            var conf = new Confirm(ConfirmMessageType.Message)
            {
                Header = "Updating...",
                TopMessage = "Updateing Settings"
            };
            conf.Show();
            Globals.settings.company_name = model.CompanyName;
            Globals.settings.email = model.Email;
            Globals.settings.first_name = model.FirstName;
            Globals.settings.last_name = model.LastName;
            Globals.settings.phone_number = model.PhoneNumber;
            Globals.settings.website = model.WebSite;
            // A non-empty Logo means a logo is kept; an empty one means it was removed.
            if (model.Logo != "")
            {
                OldDatamodel.Logo = model.Logo;

                // Collection and pending finalizers run before the logo files are copied or
                // deleted.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // The copy is skipped when the path is already the stored logo. For example
                // "C:\img\Brand.PNG" is copied, overwriting, to local_path + "\data\logo.png",
                // because the extension is taken from the lowercased path.
                if (System.IO.File.Exists(model.Logo) && model.Logo != Globals.settings.company_logo)
                {
                    if (System.IO.File.Exists(Globals.settings.company_logo))
                    {
                        Globals.settings.company_logo = "";
                    }

                    System.IO.File.Copy(model.Logo, Globals.local_path + "\\data\\logo" + System.IO.Path.GetExtension(model.Logo.ToLower()), true);
                    Globals.settings.company_logo = Globals.local_path + "\\data\\logo" + System.IO.Path.GetExtension(model.Logo.ToLower());
                }
            }
            else {
                // Any exception from deleting the stored logo file is caught and discarded.
                OldDatamodel.Logo = model.Logo;
                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    if (System.IO.File.Exists(Globals.settings.company_logo))
                    {
                        System.IO.File.Delete(Globals.settings.company_logo);
                    }
                    Globals.settings.company_logo = "";
                }
                catch { }
            }

            // Settings are persisted before the snapshot is updated, so the following CheckDiff
            // reports no change and disables Save and Cancel.
            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());
            OldDatamodel.CompanyName = model.CompanyName;
            OldDatamodel.Email = model.Email;
            OldDatamodel.FirstName = model.FirstName;
            OldDatamodel.LastName = model.LastName;
            OldDatamodel.PhoneNumber = model.PhoneNumber;
            OldDatamodel.WebSite = model.WebSite;
            CheckDiff();
            conf.Close();
            new Confirm(ConfirmMessageType.OkButton)
            {
                Header = "Information",
                TopMessage = "Changes Saved Successfully"
            }.ShowDialog();
        }

        /// <summary>
        /// Opens a file picker; on OK the chosen path becomes the logo and Remove Logo is enabled.
        /// </summary>
        private void btnGetLogo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
                {
                    if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return;
                    // Logo is cleared before the new path is assigned, so picking the same path
                    // still goes through a change from empty.
                    model.Logo = "";
                    model.Logo = dialog.FileName;
                    this.btnRemoveLogo.IsEnabled = true;
                    NewLogo = true;
                    CheckDiff();

                }
            }
            catch
            {
                // Any exception while showing or reading the dialog only clears NewLogo.
                NewLogo = false;
            }
        }

        /// <summary>
        /// Clears the logo path; the file itself is deleted only when Save runs with an empty Logo.
        /// </summary>
        private void btnRemoveLogo_Click(object sender, RoutedEventArgs e)
        {
            model.Logo = "";
            btnRemoveLogo.IsEnabled = false;
            NewLogo = true;
            CheckDiff();
        }

        /// <summary>
        /// The button is disabled for the whole run and re-enabled at the end, whichever answer is
        /// given.
        /// </summary>
        private void btnUpdateScans_Click(object sender, RoutedEventArgs e)
        {
            btnUpdateScans.IsEnabled = false;

            Confirm conf;
            var confirmWindow = new Confirm(ConfirmMessageType.YesNoButtons)
            {
                Header = "Warning",
                TopMessage =
                        "Are you sure you would like" + Environment.NewLine +
                        "to update all existing scans with" + Environment.NewLine +
                        "the current company details?"
            };

            conf = new Confirm(ConfirmMessageType.Message)
            {
                Header = "Information",
                TopMessage = "Updating Scans"
            };

            // Modal Yes/No prompt; the "Updating Scans" window is shown only when Value is true.
            confirmWindow.ShowDialog();

            if (confirmWindow.Value)
            {
                conf.Show();
                // Only scans with status WaitToUpload are changed. Each gets the model's details,
                // with ContactName built as first + " " + last, for example "Ann" and "Lee" become
                // "Ann Lee".
                NewScansDB.GetScans(null, false, true).Where(y => y.RecStatus == RecordStatus.WaitToUpload).ToList().ForEach(x =>
                {
                    x.CompanyName = model.CompanyName;
                    x.Email = model.Email;
                    x.ContactName = model.FirstName + " " + model.LastName;
                    x.Phone = model.PhoneNumber;
                    x.WebSite = model.WebSite;
                    // When a saved logo exists, it is copied into the scan's folder under its own
                    // file name, for example "logo.png". The folder is created first if missing.
                    if (!string.IsNullOrEmpty(Globals.settings.company_logo))
                    {

                        if (!System.IO.Directory.Exists(x.LocalScanFolder))
                        {
                            System.IO.Directory.CreateDirectory(x.LocalScanFolder);
                        }
                        System.IO.File.Copy(Globals.settings.company_logo, x.LocalScanFolder + "/" + System.IO.Path.GetFileName(Globals.settings.company_logo), true);
                    }
                    // The status moves to OnUploadingMonthForAws, then the record is written back.
                    x.RecStatus = RecordStatus.OnUploadingMonthForAws;
                    x.AddUpdateScanInDB(false, false, null);
                });
                conf.Close();
            }


            btnUpdateScans.IsEnabled = true;
        }

        #endregion

        #region Window Events
        private void Dispatcher_ShutdownStarted(object sender, EventArgs e)
        {

        }

        private void window_Closing(object sender, CancelEventArgs e)
        {

        }
        #endregion

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
