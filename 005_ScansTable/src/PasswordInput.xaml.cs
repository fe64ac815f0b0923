using CyreRel;
using System.Configuration;
using System.Windows;

namespace ScansTable
{
    /// <summary>
    /// Asks for the admin password and compares it with the appSettings value "adminPassword".
    /// An empty or missing value admits nobody.
    /// </summary>
    public partial class PasswordInput : Window
    {
        public PasswordInput()
        {
            InitializeComponent();
            PasswordPB.Focus();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            string adminPassword = ConfigurationManager.AppSettings["adminPassword"];
            if (!string.IsNullOrEmpty(adminPassword) && PasswordPB.Password == adminPassword)
            {
                DialogResult = true;
                return;
            }
            Utils.LogInfo("PasswordInput/OkBtn_Click: wrong admin password");
            ErrorTB.Text = "*Wrong password";
            PasswordPB.Clear();
        }
    }
}
