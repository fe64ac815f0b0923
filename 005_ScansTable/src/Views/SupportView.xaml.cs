/*
 * Support screen that prefills contact fields from the saved settings, opens remote-support
 * download and support web pages, sends a log through Mail.SendErrorNotApi, and sends a typed
 * contact message. The contact path checks the fields in a fixed order and builds an HTML-style
 * body from the user's details plus OS version and machine name. It then awaits Mail.Send and
 * reports the outcome in a Confirm dialog on the UI thread.
 */
namespace ScansTable.Views
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Input;
    using CyreRel;
    using CyreRel.Properties;
    using Color = System.Windows.Media.Color;

    /// <summary>
    ///     Interaction logic for SupportView.xaml
    /// </summary>
    public partial class SupportView : UserControl
    {
        private Task sending;

        private Timer CheckSendingMsg;
        public SupportView()
        {
            this.InitializeComponent();
            this.tbEmail.Text = Globals.settings.email;
            // First and last name are joined with a space, so with both empty the box holds " ",
            // which the whitespace check in btSendEmail_Click treats as missing.
            this.tbName.Text = $"{Globals.settings.first_name} {Globals.settings.last_name}";
            this.tbPhone.Text = Globals.settings.phone_number;
            this.tbTo.Text = "support@vendor.example";
            // The recipient box only displays an address; the send calls pass
            // Resources.supportMailAddress rather than this box's text.
            this.tbTo.IsEnabled = false;
        }

        private void lbAnyDesk_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            Process.Start("https://downloads.vendor.example/AnyDesk.exe");
        }

        private void lbTeamViewer_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Process.Start("https://get.teamviewer.com/examplesupport");
        }

        private void SupportTab_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Process.Start("http://www.vendor.example/support");
        }

        private void SendLog_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Sends the log with an empty first argument and shows no dialog, unlike the
            // mouse-button overload of this handler.
            Mail.SendErrorNotApi("", CyreRel.Properties.Resources.supportMailAddress);
        }


        private void tbMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void tbMouseLeave(object sender, MouseEventArgs e)
        {

        }

     

        /// <summary>
        /// Checks run in order: email, name and message must be non-blank, then the email must pass
        /// Utils.IsValidEmail. The first failure shows its text in tbErrorMessage and returns.
        /// Subject and phone are not checked and may be empty.
        /// </summary>
        private async void btSendEmail_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.tbEmail.Text))
            {

                this.tbErrorMessage.Text = "You must enter a valid email address";
                this.tbErrorMessage.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            if (string.IsNullOrWhiteSpace(this.tbName.Text))
            {
                this.tbErrorMessage.Text = "You must enter a contact name";
                this.tbErrorMessage.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            if (string.IsNullOrWhiteSpace(this.tbMessage.Text))
            {
                this.tbErrorMessage.Text = "You must enter a message";
                this.tbErrorMessage.Visibility = System.Windows.Visibility.Visible;
                return;
            }



            if (!Utils.IsValidEmail(tbEmail.Text))
            {
                this.tbErrorMessage.Text = "Email address is invalid!";
                this.tbErrorMessage.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            else
            {
                // The error text is hidden only once every check has passed, so a message from an
                // earlier attempt stays visible until then.
                tbErrorMessage.Visibility = System.Windows.Visibility.Collapsed;
            }



            // Each field goes on its own line followed by a <BR/> tag, and an <HR/> rule separates
            // the user's entries from the OS version and machine name.
            StringBuilder msgBody = new StringBuilder();
            msgBody.AppendLine("Contact Name: "+ tbName.Text);
            msgBody.AppendLine("<BR/>");
            msgBody.AppendLine("Contact email: " + tbEmail.Text);
            msgBody.AppendLine("<BR/>");
            msgBody.AppendLine("Contact Phone: " + tbPhone.Text);
            msgBody.AppendLine("<BR/>");
            msgBody.AppendLine("Subject: " + tbSubject.Text);
            msgBody.AppendLine("<BR/>");
            msgBody.AppendLine("Message: " + tbMessage.Text);
            msgBody.AppendLine("<BR/>");
            msgBody.AppendLine("<HR/>");
            msgBody.AppendLine("<BR/>");
            msgBody.AppendLine("Enveiroment: " + Environment.OSVersion.ToString());
            msgBody.AppendLine("<BR/>");
            msgBody.AppendLine("MachineName: " + Environment.MachineName);
            // The third argument is Globals.settings.email, not the edited tbEmail, so a changed
            // address reaches the message only through the body text.
            sending = Mail.Send(msgBody.ToString(), CyreRel.Properties.Resources.supportMailAddress, Globals.settings.email, $"GalroDor Contact", false);
            // WhenAll over the single task faults if sending faults. ContinueWith runs on either
            // outcome and, through the captured synchronization context, on the UI thread, so the
            // dialog and text boxes can be used there.
            await Task.WhenAll(new List<Task>{sending}).ContinueWith((t) =>
            {
                Confirm cf = new Confirm(ConfirmMessageType.OkButton)
                {
                    Header = "Information",
                    TopMessage = $"Error while sending the message{Environment.NewLine}Please Check your internet connection and try again."
                };
                // t.IsFaulted picks the text: a failed send shows the connection hint, otherwise
                // the sent confirmation.
                if (t.IsFaulted)
                {
                    cf.TopMessage = $"Error while sending the message{Environment.NewLine}Please Check your internet connection and try again.";
                }
                else
                {
                    cf.TopMessage = $"Message sent to GalroDor.{Environment.NewLine}We will contact you shortly.";
                }

                cf.ShowDialog();
                // Subject and message are cleared after either outcome, once ShowDialog returns;
                // name, email and phone stay filled.
                this.tbSubject.Text = "";
                this.tbMessage.Text = "";
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void SendLog_Click(object sender, MouseButtonEventArgs e)
        {
            Mail.SendErrorNotApi("", CyreRel.Properties.Resources.supportMailAddress);
            // The success dialog is shown as soon as SendErrorNotApi returns.
            Confirm cf = new Confirm(ConfirmMessageType.OkButton)
            {
                Header = "Success",
                TopMessage = "E-mail sent successfully."
            };
            cf.ShowDialog();
        }
    }
}
