using System;
using System.Net.Mail;
using BelriDor.Models.Settings;
using NLog;

namespace BelriDor.Base
{
    /// <summary>
    /// Sends mail through the SMTP server of the settings (SettingsCommon.SmtpHost, SmtpPort).
    /// </summary>
    public static class EmailHelper
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The mail goes from the BelriDor client to the given address, with the file attached
        /// when a path is given. False when it could not be sent.
        /// </summary>
        public static bool SendMailFeedBack(string to, string subject, string body, string attachmentPath)
        {
            var settings = SettingsManager.Instance.GetSettings<SettingsCommon>();
            try
            {
                using (var message = new MailMessage(new MailAddress(to, "BelriDor client"), new MailAddress(to)))
                using (var client = new SmtpClient(settings.SmtpHost, settings.SmtpPort))
                {
                    message.Subject = subject;
                    message.Body = body;
                    if (attachmentPath != null)
                        message.Attachments.Add(new Attachment(attachmentPath));
                    client.Send(message);
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Sending mail to {0}", to);
                return false;
            }
        }
    }
}
