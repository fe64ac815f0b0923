/*
 * FTP storage settings editor with a bound model, a saved snapshot and a connection test. The
 * ValueChange overloads, for several event types, and the protocol combo all call CheckDiff, which
 * first copies the PasswordBox value into the model. The connection test runs Utils.CheckFtp on a
 * worker task; its result updates the label, Globals.settings.ftp_connectionCheck and the Save and
 * Cancel buttons. Save writes every field into Globals.settings, persists them and replaces the
 * snapshot with a copy of the model.
 */
using CyreRel;
using ScansTable.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for FtpStorageView.xaml
    /// </summary>
    public partial class FtpStorageView : UserControl
    {
        FtpStorageViewModel model = new FtpStorageViewModel(true);
        FtpStorageViewModel OldDatamodel = new FtpStorageViewModel(true);

        public FtpStorageView()
        {
            InitializeComponent();
            DataContext = this.model;
            // PasswordBox.Password is not a bindable dependency property, so the password is moved
            // between box and model by hand here, in CheckDiff and in Cancel.
            tbPassword.Password = model.Password;

        }
        bool change = false;
        #region Private Methods
        void CheckDiff()
        {
            // The password is pulled in before the comparison, so password edits count as changes.
            model.Password = tbPassword.Password;
            change = OldDatamodel != model;
            btnCancel.IsEnabled = btnSave.IsEnabled = Globals.SettingsChange = change;
        }
        #endregion
        #region Control Events
        private void ValueChange(object sender, SelectionChangedEventArgs e)
        {
            CheckDiff();
        }
        private void ValueChange(object sender, TextChangedEventArgs e)
        {
            CheckDiff();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.CertFingerprint = OldDatamodel.CertFingerprint;
            model.Host = OldDatamodel.Host;
            model.Password = OldDatamodel.Password;
            tbPassword.Password = OldDatamodel.Password;
            model.Path = OldDatamodel.Path;
            model.Port = OldDatamodel.Port;
            model.Protocol = OldDatamodel.Protocol;
            // The combo index is set from the enum's numeric value, so the combo items must follow
            // the enum order.
            cbProtocol.SelectedIndex = (int)OldDatamodel.Protocol;

            model.PublicUrl = OldDatamodel.PublicUrl;
            model.UserName = OldDatamodel.UserName;
            CheckDiff();
        }

        private void ValueChange(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            CheckDiff();
        }

        /// <summary>
        /// An empty user name stops the test with a message and leaves the button enabled.
        /// </summary>
        private async void btnCheckConnection_Click(object sender, RoutedEventArgs e)
        {
            lblCheckResult.Visibility = Visibility.Hidden;
            if (tbUserName.Text == "")
            {
                tbUserNameError.Text = "Please enter user name";
                return;
            }
            btnCheckConnection.IsEnabled = false;
            lblCheckResult.Foreground = Brushes.Black;
            lblCheckResult.Text = "Checking...";
            lblCheckResult.Visibility = Visibility.Visible;
            try
            {
                // Any exception from the test counts as a failed connection. The await resumes on
                // the UI thread, so the result handler can touch controls.
                connectionCheck = await this.bgk_DoWork();
            }
            catch (Exception)
            {
                connectionCheck = false;
            }
            bgk_RunWorkerCompleted(connectionCheck);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Globals.settings.ftp_address = model.Host;
            Globals.settings.ftp_password = model.Password;
            Globals.settings.ftp_Path = model.Path;
            // Port must parse as an int, or Save throws before anything is persisted.
            Globals.settings.ftp_Port = int.Parse(model.Port);
            // The protocol is stored as its enum name.
            Globals.settings.ftp_protocol = model.Protocol.ToString();
            Globals.settings.ftp_username = model.UserName;
            Globals.settings.ftp_PublicURL = model.PublicUrl;
            Globals.settings.sslFingerprint = model.CertFingerprint;
            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());
            // The snapshot becomes a copy of the model, so CheckDiff then disables Save and Cancel
            // until the next edit.
            OldDatamodel = new FtpStorageViewModel(model);
            CheckDiff();
            new Confirm(ConfirmMessageType.OkButton)
            {
                Header = "Information",
                TopMessage = "Changes Saved Successfully"
            }.ShowDialog();

        }
        #endregion
        #region Background Tasak
        /// <summary>
        /// Success marks the FTP check and sysChecks.HasFtpAccess true and enables Save and Cancel.
        /// Failure sets only ftp_connectionCheck false and disables Save and Cancel.
        /// </summary>
        void bgk_RunWorkerCompleted(bool Result)
        {
            if (Result)
            {
                lblCheckResult.Foreground = Brushes.Green;
                lblCheckResult.Text = "connection success";
                Globals.settings.ftp_connectionCheck = true;
                Globals.sysChecks.HasFtpAccess = true;
                btnCheckConnection.IsEnabled = true;
                btnSave.IsEnabled = true;
                btnCancel.IsEnabled = true;
                lblCheckResult.Visibility = Visibility.Visible;
                return;
            } else
            {
                lblCheckResult.Foreground = Brushes.Red;
                lblCheckResult.Text = "FTP connection failed!";
                btnCheckConnection.IsEnabled = true;
                Globals.settings.ftp_connectionCheck = false;
                btnSave.IsEnabled = false;
                btnCancel.IsEnabled = false;
                lblCheckResult.Visibility = Visibility.Visible;
            }
        }
        bool connectionCheck;
        /// <summary>
        /// The fingerprint is read from the text box on the UI thread, before the task starts, and
        /// only when the protocol name contains "FTPS"; otherwise an empty string is passed.
        /// </summary>
        Task<bool> bgk_DoWork()
        {
            string CertFigetporint = "";
            if (model.Protocol.ToString().Contains("FTPS"))
            {
                CertFigetporint = tbCertFingerprint.Text;
            }
            return  Task.Run(() =>
            {
                // The model's properties are read on the worker thread, and Port is parsed there,
                // so a bad port faults the task and surfaces as a failure.
                connectionCheck = Utils.CheckFtp(model.Protocol.ToString(), CertFigetporint, model.Host, model.UserName, model.Password, model.Path, int.Parse(model.Port));
                return connectionCheck;

            });

        }
        #endregion


        private void cbProtocol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The fingerprint panel is hidden for the first protocol entry and shown for any
            // other.
            if(cbProtocol.SelectedIndex==0)
            {
                FingerprintPanel.Visibility = Visibility.Collapsed;


            }
            else
            {
                FingerprintPanel.Visibility = Visibility.Visible;
            }
            CheckDiff();
        }

        private void ValueChange(object sender, RoutedEventArgs e)
        {
            CheckDiff();
        }

        private void ValueChange(object sender, KeyEventArgs e)
        {
            CheckDiff();

        }

        /// <summary>
        /// Makes FTP the default external storage and persists settings through UpdateSettings. The
        /// FTP fields stay unsaved until Save.
        /// </summary>
        private void BtnDefault_Click(object sender, RoutedEventArgs e)
        {
            Globals.settings.default_External_Storage = ScanStorage.Ftp;
            NewScansDB.UpdateSettings(Globals.settings.ToDictionary());
            model.IsDefault = true;

        }
    }
}
