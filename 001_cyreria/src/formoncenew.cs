/*
 * Fills its text boxes from Globals.settings when the form loads, and writes them back only when
 * OK is clicked and the input passes validation. The values are then saved through
 * Utils.WriteUserSettings and the dialog returns OK. The designer's Cancel button, which is also
 * the form's CancelButton, closes with DialogResult.Cancel and leaves the settings untouched.
 */
using System;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    /// <summary>
    /// First-run registration: company and contact details are written to Globals.settings.
    /// OK continues the start; anything else ends it.
    /// </summary>
    public partial class formoncenew : Form
    {
        public formoncenew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each box starts with whatever the settings already hold, so values saved earlier
        /// reappear for editing.
        /// </summary>
        private void formoncenew_Load(object sender, EventArgs e)
        {
            tbCompany.Text = Globals.settings.company_name;
            tbFirstName.Text = Globals.settings.first_name;
            tbLastName.Text = Globals.settings.last_name;
            tbPhone.Text = Globals.settings.phone_number;
            tbEmail.Text = Globals.settings.email;
            tbWebsite.Text = Globals.settings.website;
        }

        private void btnAgree_Click(object sender, EventArgs e)
        {
            // A name made only of spaces fails this check, just like an empty one.
            if (string.IsNullOrWhiteSpace(tbCompany.Text))
            {
                lblError.Text = "Company name is mandatory";
                return;
            }
            // Email is optional. An empty box skips validation, but a box holding only a space is
            // not empty, so it still goes to Utils.IsValidEmail.
            if (!string.IsNullOrEmpty(tbEmail.Text) && !Utils.IsValidEmail(tbEmail.Text))
            {
                lblError.Text = "Email address is incorrect";
                return;
            }

            // Settings are assigned only after both checks pass, so a rejected click leaves
            // Globals.settings unchanged. The text is stored exactly as typed, without trimming.
            Globals.settings.company_name = tbCompany.Text;
            Globals.settings.first_name = tbFirstName.Text;
            Globals.settings.last_name = tbLastName.Text;
            Globals.settings.phone_number = tbPhone.Text;
            Globals.settings.email = tbEmail.Text;
            Globals.settings.website = tbWebsite.Text;
            Utils.WriteUserSettings();
            Utils.LogInfo("formoncenew/btnAgree_Click: user details saved");

            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
