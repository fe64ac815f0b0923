using System;
using System.Configuration;
using System.Windows.Forms;
using CyreRel;

namespace cyreria
{
    /// <summary>
    /// Admin mode password (-admin). The input is compared with the appSettings value
    /// adminPassword; an empty or missing value admits nobody.
    /// </summary>
    public partial class PasswordForm : Form
    {
        public PasswordForm()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string adminPassword = ConfigurationManager.AppSettings.Get("adminPassword");
            if (!string.IsNullOrEmpty(adminPassword) && tbPassword.Text == adminPassword)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }
            Utils.LogInfo("PasswordForm/btnOK_Click: wrong admin password");
            lblError.Text = "Wrong password";
            tbPassword.Text = "";
        }
    }
}
