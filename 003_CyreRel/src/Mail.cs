namespace CyreRel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Net.Mail;
    using System.Text;
    using System.Threading.Tasks;
    using SendGrid;
    using SendGrid.Helpers.Mail;

    /// <summary>
    /// Class is used to send emails (used for sending feedback/Contact Us reports)
    /// </summary>
    public class Mail
    {
        /// <summary>
        /// This method sends emails via the GalrodorApi,
        /// </summary>
        /// <param name="text">Content/Message of the email</param>
        /// <param name="to">Recepient of the email</param>
        /// <param name="from">Sender of the email</param>
        /// <param name="subject">Subject of the Email</param>
        /// <param name="WithBcc">Not used</param>
        /// <returns>Task return type</returns>
        public static Task Send(string text, string to, string from, string subject = "GalroDor Contact", bool WithBcc = false)
        {
            // Runs on the thread pool. The task completes when the API call returns, and any
            // exception it throws surfaces through the task rather than to the caller.
            return Task.Run(() => { Globals.TorberioAPI.SendMailApi(to, from, subject, text, "error"); });
        }

        /// <summary>
        /// Sends an error report with the user settings and the log file directly through SendGrid
        /// </summary>
        /// <param name="text">Error text</param>
        /// <param name="to">Recepient of the email</param>
        /// <returns>Task of the delivery, or null on failure</returns>
        public static Task SendErrorNotApi(string text, string to)
        {
            if (Globals.IsDeveloper)
            {
                // A completed task is returned instead of null, so callers may await it unchanged.
                Utils.LogInfo("Mail/SendError", "Developer", "Not Sending error log ☺☺☺☺");
                return Task.FromResult(0);
            }

            try
            {
                Utils.LogInfo("Mail/SendError", "INFO", "Sending error log");
                var myMessage = new SendGridMessage();
                myMessage.From = new EmailAddress(Properties.Resources.emailAddressToSendFrom);
                myMessage.AddTo(to);
                myMessage.Subject = string.Format("GalroDor Error - {0}", Globals.settings.company_name);
                var message = new StringBuilder("User Settings");
                // Every public property of the settings object is listed. A null value prints as
                // empty, since string formatting treats a null argument as an empty string.
                var descriptor = TypeDescriptor.GetProperties(Globals.settings);
                foreach (PropertyDescriptor property in descriptor)
                {
                    var name = property.Name;
                    object value = property.GetValue(Globals.settings);
                    message.AppendFormat("{0} = {1} <br/>", name, value);
                }

                message.AppendFormat("Software Version = {0} <br/>", Properties.Resources.version + Globals.subVersion);
                message.AppendFormat("Windows Version = {0} <br/>", Environment.OSVersion);
                message.AppendFormat("64Bit = {0} <br/>", Environment.Is64BitOperatingSystem.ToString());
                message.Append("<br/> <br/> Error: <br/>");
                message.Append(text);
                myMessage.HtmlContent = message.ToString();
                var transportWeb = new SendGridClient("SENDGRID_API_KEY");

                // If the LogFileName property was never set, this throws and the catch below
                // returns null.
                var logFileName = log4net.GlobalContext.Properties["LogFileName"].ToString();
                if (!string.IsNullOrEmpty(logFileName))
                {
                    using (var log = new System.IO.FileStream(logFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                    using (var content = new System.IO.MemoryStream())
                    {
                        log.CopyTo(content);
                        myMessage.AddAttachment(System.IO.Path.GetFileName(logFileName), Convert.ToBase64String(content.ToArray()));
                    }
                }
                else
                {
                    Utils.LogInfo("Unable to find Log file");
                }

                Utils.LogInfo("Mail/SendError", "INFO", "Sending to sendGrid");

                // Send the email.
                return transportWeb.SendEmailAsync(myMessage);
            }
            catch (Exception exp)
            {
                // Callers get null here, not a faulted task, and must check for it before
                // awaiting. Failures inside the delivery itself come back through the returned
                // task instead.
                Utils.ErrorHandler("Error sending an e-mail. Text is '" + text + "'. TO '" + to + "'", exp, false, true);
                return null;
            }
        }

        /// <summary>
        /// This Method is used to send scan emails via the GalrodorApi
        /// </summary>
        /// <param name="replyto">Reply to email address</param>
        /// <param name="to">Recepient of email</param>
        /// <param name="from">Sender of email</param>
        /// <param name="subject">Subject of email</param>
        /// <param name="body">Body of the message</param>
        /// <param name="attachmentList">List of attachment path strings</param>
        public static void SendScan(string replyto, string to, string from, string subject, string body, List<string> attachmentList)
        {
            // Fire-and-forget: the task is discarded, so the caller never learns whether sending
            // succeeded.
            _ = Task.Run(() => { Globals.TorberioAPI.SendMailApi(to, from, subject, body, "normal"); });
        }
    }
}
