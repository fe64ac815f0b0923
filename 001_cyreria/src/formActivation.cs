/*
 * Activates a new user. The e-mail is checked locally, then the code and e-mail go to the
 * activation API, which returns a serial. The serial is used to fetch the user's fields. Those
 * fields become the global settings unless user settings were already loaded. An activation file
 * is then created and the dialog closes with OK. Each failure writes its message to lblError and
 * leaves the dialog open for another try.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    /// <summary>
    /// New user activation: e-mail and activation code are checked by the activation server.
    /// The dialog result is OK only when the server activates the user.
    /// </summary>
    public partial class formActivation : Form
    {
        public formActivation()
        {
            InitializeComponent();
            // The label stays hidden until ShowError first sets text.
            lblError.Visible = false;
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            if (!Utils.IsValidEmail(tbEmail.Text))
            {
                ShowError("*Email address is incorrect");
                return;
            }

            ShowError("Validating...");
            // Forces a repaint so "Validating..." appears before the server calls block the UI
            // thread.
            this.Update();

            var api = Globals.TorberioAPI;
            // An empty serial means the server did not accept the code and e-mail pair.
            var serial = api.ActiveUser(tbActivationCode.Text, tbEmail.Text);
            if (string.IsNullOrEmpty(serial))
            {
                ShowError("*Activation failed, check the activation code or call support");
                Utils.LogInfo("formActivation/btnActivate_Click: Activation failed!");
                return;
            }

            Dictionary<string, string> extraFields;
            Utils.LogInfo("formActivation/btnActivate_Click: Activation success!");
            try
            {
                extraFields = api.GetUser(serial);
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
                Utils.LogInfo("formActivation/btnActivate_Click", "ERROR!", ex.Message);
                return;
            }

            Utils.LogInfo("formActivation/btnActivate_Click: New user settings loaded: " + (extraFields != null).ToString());
            // When user settings were already loaded, the existing Globals.settings is kept and
            // the fetched fields are not used.
            if (Globals.sysChecks.LoadUserSettings == false)
            {
                Globals.settings = new CyreRel.Settings(extraFields, true);

                Globals.TorberioAPI.GetFeatures();
                NewScansDB.SaveData();
                NewScansDB.SetSettings(Globals.settings.ToDictionary(), true, false);
            }
            // Runs on both branches and marks whichever Globals.settings is current.
            Utils.CreateActivationFile();
            Globals.settings.ActivationFileCreated = true;
            Globals.TorberioAPI.UpdateIni();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // btnCancel has no DialogResult in the designer, so the result is set here.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void ShowError(string text)
        {
            lblError.Text = text;
            lblError.Visible = true;
        }

        private void linkSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(new ProcessStartInfo("https://www.vendor.example"));
        }
    }
}
