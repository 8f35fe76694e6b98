using System;
using System.Net;
using System.Net.Mail;
using MELVELIX.Service;

namespace MELVELIX.Utilities
{
    /// <summary>
    /// Sends mails straight through the SMTP server of the config texts (smtpServer, smtpPort,
    /// smtpUser, smtpPasswort, smtpSender, smtpSSL), unlike OutlookMail, which only prepares a
    /// mail for the user.
    /// </summary>
    public class BDEMailClient
    {
        /// <summary>
        /// Sends an HTML mail with one attachment; false when sending failed (the error is logged).
        /// </summary>
        public bool sendMail(string to, string subject, string htmlBody, string attachment)
        {
            try
            {
                using (var message = new MailMessage(TableTxt.GetTxt("config", "smtpSender").txt_name, to, subject, htmlBody) { IsBodyHtml = true })
                using (var client = new SmtpClient(TableTxt.GetTxt("config", "smtpServer").txt_name, int.TryParse(TableTxt.GetTxt("config", "smtpPort").txt_name, out int port) ? port : 25))
                {
                    if (!string.IsNullOrEmpty(attachment)) message.Attachments.Add(new Attachment(attachment));
                    client.EnableSsl = TableTxt.GetTxt("config", "smtpSSL").txt_name.ToLower() == "ja";
                    client.Credentials = new NetworkCredential(TableTxt.GetTxt("config", "smtpUser").txt_name, TableTxt.GetTxt("config", "smtpPasswort").txt_name);
                    client.Send(message);
                }
                return true;
            }
            catch (Exception ex)
            {
                Utils.LogText("BDEMailClient.sendMail()", ex);
                return false;
            }
        }
    }
}
