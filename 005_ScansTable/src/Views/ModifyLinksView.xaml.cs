/*
 * Edits how scan link paths are prefixed: by scan name, by company name, by free text, or with no
 * prefix. The control binds to model and keeps OldDatamodel as the last saved snapshot. The change
 * handlers call CheckDiff, which compares the two and enables Save and Cancel when they differ.
 * Cancel copies the snapshot back into model. Save writes the options to Globals.settings,
 * rewrites and stores the DiaCamServerPath of each scan GetScans returns, stores the settings,
 * then takes a new snapshot.
 */
using CyreRel;
using ScansTable.ViewModels;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for ModifyLinksView.xaml
    /// </summary>
    public partial class ModifyLinksView : UserControl
    {
        /// <summary>
        /// model is the bound, edited state. OldDatamodel is the snapshot it is compared with, and
        /// it is replaced only after a save.
        /// </summary>
        ModifyLinksViewModel model = new ModifyLinksViewModel(true);
        ModifyLinksViewModel OldDatamodel = new ModifyLinksViewModel(true);
        bool change = false;
        public ModifyLinksView()
        {
            InitializeComponent();
            DataContext = model;
        }
        /// <summary>
        /// Recomputes whether there is anything to save. The result enables both buttons and sets
        /// Globals.SettingsChange. Free text chosen with no text disables both buttons and leaves
        /// the rest as it was.
        /// </summary>
        private void CheckDiff()
        {
            if(model.FreeTextScanOption && string.IsNullOrEmpty(model.FreeText))
            {
                btnCancel.IsEnabled = btnSave.IsEnabled = false;
                return;
            }
            // The comparison uses ModifyLinksViewModel's != operator, which defines which fields
            // count as a change.
            change = (OldDatamodel != model) ;
            Globals.SettingsChange = btnCancel.IsEnabled = btnSave.IsEnabled = change;
        }
        private void ValueChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckDiff();
        }
        private void ValueChanged(object sender, TextChangedEventArgs e)
        {
            CheckDiff();
        }

        /// <summary>
        /// Restores the prefix options and the free text from the snapshot, then rechecks so the
        /// buttons reflect whether anything still differs.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.CompanyNameScanOption = OldDatamodel.CompanyNameScanOption;
            model.FreeTextScanOption = OldDatamodel.FreeTextScanOption;
            model.ScanNameScanOption = OldDatamodel.ScanNameScanOption;
            model.FreeText = OldDatamodel.FreeText;
            model.FreeTextScanOption = OldDatamodel.FreeTextScanOption;
            CheckDiff();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Shown without blocking, so the message stays up while the scans below are rewritten.
            // It is closed after the settings are stored.
            var newWin = new Confirm(ConfirmMessageType.Message) { Header = "Information", TopMessage = "Updating Scans" };
            newWin.Show();
            Globals.settings.ModifyScanLinkOption = model.Modify;
            Globals.settings.ScanNameScanOption = model.ScanNameScanOption;
            Globals.settings.CompanyNameScanOption = model.CompanyNameScanOption;
            Globals.settings.FreeText = model.FreeTextScanOption;
            Globals.settings.FreeTextScanOption = model.FreeText;
            NewScansDB.GetScans(null, false,true).ForEach(scan =>
            {
                // Digest
                string awsFolderDigest = "";
                using (MD5 md5 = MD5.Create())
                {
                    // x2 formats each of the 16 hash bytes as two lowercase hex digits, giving 32
                    // characters, so Substring(0, 4) always has enough input.
                    awsFolderDigest = string.Join("", md5.ComputeHash(Encoding.UTF8.GetBytes(scan.AwsFolder)).Select(ba => ba.ToString("x2")));
                }

                var id = scan.DiaCamServerID;

                // Each path ends in four digest characters, an underscore and the server ID; for a
                // digest starting 3f9c and ID 17, the tail is 3f9c_17. Scan name wins over company
                // name, which wins over free text. With none of these set, the tail follows
                // AWS_SHORT_URL directly.
                if (model.ScanNameScanOption)
                {
                    scan.DiaCamServerPath = Globals.AWS_SHORT_URL + $"{Utils.FixSpecialChars(scan.Name)}/{awsFolderDigest.Substring(0, 4) + "_" + id}";
                }
                else if (model.CompanyNameScanOption)
                {
                    scan.DiaCamServerPath = Globals.AWS_SHORT_URL + $"{Utils.FixSpecialChars(Globals.settings.company_name)}/{awsFolderDigest.Substring(0, 4) + "_" + id}";
                }
                else if (model.FreeTextScanOption)
                {
                    scan.DiaCamServerPath = Globals.AWS_SHORT_URL + $"{Utils.FixSpecialChars(model.FreeText)}/{awsFolderDigest.Substring(0, 4) + "_" + id}";
                }
                else
                {
                    scan.DiaCamServerPath = Globals.AWS_SHORT_URL + $"{awsFolderDigest.Substring(0, 4) + "_" + id}";
                }
                scan.AddUpdateScanInDB(false, false, null);
            });

            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());
            // The copy constructor takes a fresh snapshot from model, so the next CheckDiff
            // compares against the state just saved.
            OldDatamodel = new ModifyLinksViewModel(model);
            CheckDiff();
            newWin.Close();
            var newWin2 = new Confirm(ConfirmMessageType.OkButton) { Header = "Information", TopMessage = "Changes Saved Successfully" };
            newWin2.ShowDialog();
        }

        /// <summary>
        /// Turning the modify option off clears all three prefix options.
        /// </summary>
        private void ModifyUnChecked(object sender, RoutedEventArgs e)
        {
            model.FreeTextScanOption = false;
            model.CompanyNameScanOption = false;
            model.ScanNameScanOption = false;
            CheckDiff();
        }

        /// <summary>
        /// If the REMOTE_SCAN feature is not available, an error dialog is shown and CheckDiff is
        /// skipped. Otherwise, when no prefix option is chosen yet, the scan-name option becomes
        /// the default.
        /// </summary>
        private void ModifyChecked(object sender, RoutedEventArgs e)
        {
            if (!Globals.DiacamAPI.GetFeatures(Features.REMOTE_SCAN, false))
            {
                new Confirm(ConfirmMessageType.OkButton) { Header = "Error", TopMessage = "To enable this feature please contact GalroDor Support." }.ShowDialog();
                return;
            }
            if (!model.CompanyNameScanOption && !model.FreeTextScanOption && !model.ScanNameScanOption)
            {
                model.ScanNameScanOption = true;
            }
            CheckDiff();
        }

        private void ValueChanged(object sender, RoutedEventArgs e)
        {

        }

        private void ScanNameCb_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The three prefix check boxes act as a radio group: checking one unchecks the other two.
        /// </summary>
        private void ScanNameCb_Checked(object sender, RoutedEventArgs e)
        {
            CompanyNameCb.IsChecked = false;
            FreeTextCb.IsChecked = false;
            CheckDiff();
        }

        private void CompanyNameCb_Checked(object sender, RoutedEventArgs e)
        {
            ScanNameCb.IsChecked = false;
            FreeTextCb.IsChecked = false;
            CheckDiff();
        }

        private void FreeTextCb_Checked(object sender, RoutedEventArgs e)
        {
            CompanyNameCb.IsChecked = false;
            ScanNameCb.IsChecked = false;
            CheckDiff();
        }
    }
}
