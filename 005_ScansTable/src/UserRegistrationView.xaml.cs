using CyreRel;
using System.Windows;

namespace ScansTable
{
    /// <summary>
    /// First-run user details: they go into Globals.settings and the settings table.
    /// </summary>
    public partial class UserRegistrationView : Window
    {
        public UserRegistrationView()
        {
            InitializeComponent();
            FirstNameTB.Text = Globals.settings.first_name;
            LastNameTB.Text = Globals.settings.last_name;
            CompanyNameTB.Text = Globals.settings.company_name;
            PhoneTB.Text = Globals.settings.phone_number;
            WebsiteTB.Text = Globals.settings.website;
        }

        private void RegisterBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the first name and company name are required, and whitespace alone counts as
            // empty. The other fields may be blank.
            if (string.IsNullOrWhiteSpace(FirstNameTB.Text) || string.IsNullOrWhiteSpace(CompanyNameTB.Text))
            {
                ErrorTB.Text = "*First name and company name are required";
                return;
            }
            Globals.settings.first_name = FirstNameTB.Text;
            Globals.settings.last_name = LastNameTB.Text;
            Globals.settings.company_name = CompanyNameTB.Text;
            Globals.settings.phone_number = PhoneTB.Text;
            Globals.settings.website = WebsiteTB.Text;
            // The table is filled from Globals.settings, so the fields must be copied into it
            // above first.
            NewScansDB.UpdateSettingsFromDictionary(Globals.settings.ToDictionary());
            Utils.WriteUserSettings();
            Utils.LogInfo("UserRegistrationView/RegisterBtn_Click: user details saved");
            // This closes the window and reports success to the caller. It throws unless the
            // window was shown with ShowDialog.
            DialogResult = true;
        }
    }
}
