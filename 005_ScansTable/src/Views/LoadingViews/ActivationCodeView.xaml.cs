/*
 * Runs the activation window. The user's email is checked locally, then the activation code and
 * email go through the shared API object, and the serial it returns is used to fetch the user's
 * fields. On success the code may build fresh settings, then writes the activation file and
 * updates the ini. Each failure is shown in ErrorTB, logged, and sets DialogResult to false.
 */
using CyreRel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ScansTable.Views.LoadingViews
{
    /// <summary>
    /// Interaction logic for ActivationCodeView.xaml
    /// </summary>
    public partial class ActivationCodeView : Window
    {
        public ActivationCodeView()
        {
            InitializeComponent();
            // The error text block starts hidden and is only shown once a message is written to
            // it.
            ErrorTB.Visibility = Visibility.Hidden;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the hyperlink's own navigation once the address has
            // been opened.
            e.Handled = true;
        }

        private void ActivateBtn_Click(object sender, RoutedEventArgs e)
        {
            // The email format is checked before any API call, so a malformed address never
            // reaches ActiveUser.
            if (!CyreRel.Utils.IsValidEmail(EmailTB.Text))
            {
                ErrorTB.Text = "*Email address is incorrect";
                ErrorTB.Visibility = Visibility.Visible;
                DialogResult = false;
                return;
            }
        
            ErrorTB.Text = "Validating...";
            ErrorTB.Visibility = Visibility.Visible;

            var api = Globals.TorberioAPI;
            var serial = api.ActiveUser(ActivCodeTB.Text, EmailTB.Text);
            // A null or empty serial counts as a rejected activation code.
            if (string.IsNullOrEmpty(serial))
            {
                ErrorTB.Text = "*Activation failed, check the activation code or call support";
                ErrorTB.Visibility = Visibility.Visible;
                Utils.LogInfo("App Start: Activation failed!");
                DialogResult = false;
                return;
            }
            else
            {
                Dictionary<string, string> extraFields = new Dictionary<string, string>();
                Utils.LogInfo("App Start: Activation success!");
                try
                {
                    // Only the two exception types below are caught; any other exception from
                    // GetUser leaves the handler.
                    extraFields = api.GetUser(serial);
                    // The result is set before the settings steps below, and those steps still run
                    // in this handler afterwards.
                    DialogResult = true;
                }
                catch (InternetConnectionException nex)
                {
                    ErrorTB.Text = nex.Message;
                    ErrorTB.Visibility = Visibility.Visible;
                    Utils.LogInfo("App Start", "ERROR!", nex.Message);
                    DialogResult = false;
                    return;
                }
                catch (GetUserException guex)
                {
                    ErrorTB.Text = guex.Message;
                    ErrorTB.Visibility = Visibility.Visible;
                    Utils.LogInfo("App Start", "ERROR!", guex.Message);
                    DialogResult = false;
                    return;
                }
                    
                Utils.LogInfo("App Start: New user settings loaded: " + (extraFields != null).ToString());
                // Fresh settings are built from the fetched fields only when the startup checks
                // report that user settings were not loaded; otherwise the existing
                // Globals.settings is kept.
                if (Globals.sysChecks.LoadUserSettings == false)
                {
                    Globals.settings = new Settings(extraFields, true);
                    
                    Globals.TorberioAPI.GetFeatures();
                    NewScansDB.SaveData();
                    NewScansDB.SetSettings(Globals.settings.ToDictionary(), true, false);
                }
                // These three steps run in either case, so the activation file exists and the flag
                // is recorded before the ini is updated.
                Utils.CreateActivationFile();
                Globals.settings.ActivationFileCreated = true;
                Globals.TorberioAPI.UpdateIni();
            }
        }
    }
}
