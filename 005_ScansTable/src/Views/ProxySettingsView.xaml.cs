/*
 * Edits proxy settings against two view model instances: one bound as DataContext and edited by
 * the user, the other kept as the last saved snapshot. Every edit handler calls CheckDiff, which
 * compares the two and turns Save, Cancel and Globals.SettingsChange on or off together. Cancel
 * copies the snapshot back into the bound model, while Save writes the model into
 * Globals.settings, persists it through NewScansDB and then copies the model into the snapshot.
 * Validate checks the entered fields and probes connectivity, and its outcome alone decides
 * whether Save and Cancel are enabled.
 */
using CyreRel;
using ScansTable.ViewModels;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for ProxySettingsView.xaml
    /// </summary>
    public partial class ProxySettingsView : UserControl
    {
        private ProxySettingsViewModel model = new ProxySettingsViewModel(true);
        /// <summary>
        /// Snapshot of the last saved values, built the same way as model and changed only by
        /// btnSave_Click.
        /// </summary>
        private ProxySettingsViewModel OldDatamodel = new ProxySettingsViewModel(true);
        private bool change;

        public ProxySettingsView()
        {
            InitializeComponent();

            this.DataContext = model;
            // The password control is filled by hand rather than through DataContext, and
            // tbProxyPassword_Changed copies it back into the model.
            tbProxyPassword.Password = model.ProxyPassword;
            tbProxyPasswordMessage.Text = "* Leave user name and password empty" + Environment.NewLine + "if no authentication is needed.";
        }

        private void CheckDiff()
        {
            // Relies on the view model's != result, so what counts as a change depends on that
            // type's comparison.
            change = (OldDatamodel != model);
            btnCancel.IsEnabled = btnSave.IsEnabled = Globals.SettingsChange = change;

        }

        /// <summary>
        /// Sets Save and Cancel directly without touching Globals.SettingsChange; btnValidate_Click
        /// uses it so a validation result overrides the diff state.
        /// </summary>
        private void enableSaveCancelBtn(bool value)
        {
            btnCancel.IsEnabled= btnSave.IsEnabled = value;
        }
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckDiff();
        }

        private void textBox_TextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckDiff();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.HTTPPort = OldDatamodel.HTTPPort;
            model.HTTPSPort = OldDatamodel.HTTPSPort;
            model.NTLANManagerAuthentication = OldDatamodel.NTLANManagerAuthentication;
            model.ProxyDomain = OldDatamodel.ProxyDomain;
            model.ProxyIP = OldDatamodel.ProxyIP;
            model.ProxyPassword = OldDatamodel.ProxyPassword;
            model.ProxyUserName = OldDatamodel.ProxyUserName;
            model.ProxyEnable = OldDatamodel.ProxyEnable;
            // Pushes the restored password into the password control, which does not follow the
            // model by itself here.
            tbProxyPassword.Password = model.ProxyPassword;
            CheckDiff();
        }

        /// <summary>
        /// The snapshot takes the model's values only after persisting, so the final CheckDiff sees
        /// no difference and disables Save and Cancel.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // A port field that does not hold an integer keeps its previously stored value.
            Globals.settings.HTTPProxy = int.TryParse(model.HTTPPort, out int httpPort) ? httpPort : Globals.settings.HTTPProxy;
            Globals.settings.HTTPSProxy = int.TryParse(model.HTTPSPort, out int httpsPort) ? httpsPort : Globals.settings.HTTPSProxy;
            Globals.settings.PasswordProxy = model.ProxyPassword;
            Globals.settings.ProxyIP = model.ProxyIP;
            Globals.settings.ProxyDomain = model.ProxyDomain;
            Globals.settings.ProxyEnable = model.ProxyEnable;
            Globals.settings.UsernameProxy = model.ProxyUserName;
            Globals.settings.ProxyEnableDomain=model.NTLANManagerAuthentication ;
            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());

            OldDatamodel.HTTPPort = model.HTTPPort;
            OldDatamodel.HTTPSPort = model.HTTPSPort;
            OldDatamodel.NTLANManagerAuthentication = model.NTLANManagerAuthentication;
            OldDatamodel.ProxyDomain = model.ProxyDomain;
            OldDatamodel.ProxyIP = model.ProxyIP;
            OldDatamodel.ProxyPassword = model.ProxyPassword;
            OldDatamodel.ProxyUserName = model.ProxyUserName;
            OldDatamodel.ProxyEnable = model.ProxyEnable;
            CheckDiff();

            Confirm confirm = new Confirm(ConfirmMessageType.OkButton) { Header = "Information", TopMessage = "Changes Saved Successfully" };
            confirm.ShowDialog();
        }

        private void btnValidate_Click(object sender, RoutedEventArgs e)
        {
            bool ok = true;
            Confirm confirm = new Confirm(ConfirmMessageType.Message) { Header = "Validating...", TopMessage = "Validating... please wait." };
            confirm.Show();
            var sb = new StringBuilder();
            {
                if (ProxyCb.IsChecked == true)
                {
                    int p = 0;
                    // Both ports are parsed into p, preferring HTTP: with HTTP 8080 and HTTPS 8443
                    // the first test parses 8443, then the else-if parses 8080; with HTTP "abc"
                    // and HTTPS 8443, the failed HTTP parse sets p to 0, so HTTPS is parsed again
                    // to get 8443. Only when neither parses is an error shown.
                    if (!int.TryParse(tbProxyHTTPSPort.Text, out p) && !int.TryParse(tbProxyHTTPPort.Text, out p))
                    {
                        ok = false;
                        confirm.Close();
                        new Confirm(ConfirmMessageType.OkButton) { Header = "Validating...", TopMessage = "You must provide a port number" }.ShowDialog();
                    }
                    else if (!int.TryParse(tbProxyHTTPPort.Text, out p))
                    {
                        int.TryParse(tbProxyHTTPSPort.Text, out p);
                    }

                    // Each failed check closes the wait message and shows its own dialog, so
                    // several problems can produce several dialogs in a row.
                    if (string.IsNullOrWhiteSpace(tbProxyIP.Text))
                    {
                        ok = false;
                        confirm.Close();
                        new Confirm(ConfirmMessageType.OkButton) { Header = "Validating...", TopMessage = "Proxy IP must contain value" }.ShowDialog();
                    }

                    if (NTLANManagerAuthenticationCb.IsChecked == true && string.IsNullOrWhiteSpace(tbDomain.Text))
                    {
                        ok = false;
                        confirm.Close();
                        new Confirm(ConfirmMessageType.OkButton) { Header = "Validating...", TopMessage = "Domain Can't be empty" }.ShowDialog();
                    }

                    if (ok)
                    {
                        // The single chosen port is passed for both HTTP and HTTPS, and the domain
                        // is sent only when NTLM authentication is ticked.
                        ok = Utils.CheckInternet(ProxyCb.IsChecked == true, tbProxyIP.Text, p, p, tbProxyUserName.Text, tbProxyPassword.Password, NTLANManagerAuthenticationCb.IsChecked == true ? tbDomain.Text : null);
                        if (!ok)
                        {
                            confirm.Close();
                            new Confirm(ConfirmMessageType.OkButton) { Header = "Validating...", TopMessage = "Validation of Proxy Settings Failed" }.ShowDialog();
                        }
                        else
                            confirm.Close();
                    }
                }
                else
                {
                    // With the proxy unticked, only a direct connection check is made.
                    ok = Utils.CheckInternet();
                    confirm.Close();
                }
            }

            // Save and Cancel follow the validation result here rather than CheckDiff, so a
            // passing check enables them even with no edits.
            enableSaveCancelBtn(ok);


        }

        private void ProxyCb_Changed(object sender, RoutedEventArgs e)
        {
            CheckDiff();
            
        }

        private void ProxyCb_unChanged(object sender, RoutedEventArgs e)
        {
            CheckDiff();
        }

        private void tbProxyPassword_Changed(object sender, RoutedEventArgs e)
        {
            // Copies the password into the model before the diff check so the comparison sees the
            // new value.
            model.ProxyPassword = tbProxyPassword.Password;
            CheckDiff();
        }
    }
}
