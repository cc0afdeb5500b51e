using System;
using Keysight.STF.Remote;
using System.Net.Mail;

namespace Keysight.STF.Core
{
    /// <summary>
    /// EMailManager object to keep track email information.
    /// </summary>
    public class EMailManager
    {
        // email information
        private MailMessage m_EmailInfo;
        // flag indicator for sending email
        private bool m_EnabledEmail;
        private String m_SMTPServer;
        #region Public Properties
        /// <summary>
        /// Gets and sets the email information.
        /// </summary>
        public EmailInfo EmailInformation
        {
            // Returns an empty EmailInfo unless both a message and a server are set. To is rebuilt
            // as the addresses separated by ",", the form the setter takes.
            get
            {
                EmailInfo info = new EmailInfo();
                // this is to initialize email only if the object is not null
                if (m_EmailInfo != null && !String.IsNullOrEmpty(m_SMTPServer))
                {
                    info.Body = m_EmailInfo.Body;
                    info.From = m_EmailInfo.From.Address;
                    info.Server = m_SMTPServer;
                    info.Subject = m_EmailInfo.Subject;
                    info.To = String.Empty;
                    foreach (MailAddress toMail in m_EmailInfo.To)
                    {
                        info.To += (toMail.Address + ",");
                    }
                    info.To = info.To.TrimEnd(',');
                }
                return info;
            }
            set 
            {
                // MailMessage parses From and To here, so bad or empty addresses throw in the
                // setter and the previous message is kept.
                m_EmailInfo = new MailMessage(value.From, value.To );
                m_EmailInfo.Body = value.Body;
                m_EmailInfo.Subject = value.Subject;
                m_SMTPServer = value.Server;
            }
        }

        public bool EnabledEmail
        {
            get { return m_EnabledEmail; }
            set { m_EnabledEmail = value; }
        }
        #endregion

        public void SendEmail()
        {
            if (EnabledEmail)
            {
                // Sends synchronously with the current Windows credentials; SmtpClient errors
                // reach the caller. If e-mail is enabled before any EmailInformation is set, the
                // message is null.
                using (SmtpClient clnt = new SmtpClient(m_SMTPServer))
                {
                    clnt.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
                    clnt.Send(m_EmailInfo);
                }
            }
        }

    }
}
