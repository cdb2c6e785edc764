/*
 * Sends templated notification mails: each public method loads a stored email template by a fixed
 * name, substitutes the caller's link for every {{ActivationLink}} placeholder in its body, and
 * passes the result with the recipient to SendMail. SendMail reads the sender address, port, host
 * and password from application settings on every call, then builds an HTML message and sends it
 * over SSL. All methods share one context and the emailTemplate field, which each call overwrites.
 * Every failure, from a missing template to a rejected send, surfaces only as a false return.
 */
using EvneVan.Web.Models;
using System;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace EvneVan.Web.Query
{
    public class Email
    {
        /// <summary>
        /// Holds the template from the last lookup. Each lookup loads an untracked copy, so the
        /// link written into one mail's body never reaches a later lookup.
        /// </summary>
        private EmailTemplate emailTemplate = new EmailTemplate();
        /// <summary>
        /// One context serves every template lookup made through this instance.
        /// </summary>
        private ApplicationContext ApplicationContext = new ApplicationContext();

        /// <summary>
        /// Returns true only when the template is found and SendMail reports success; any exception
        /// raised on the way is caught and yields false.
        /// </summary>
        public bool SendCompanyActivationEmail(string UserEmail, string ActivationLink)
        {
            try
            {
                // FirstOrDefault returns null when no template has this name, so the next line
                // throws and the catch returns false; if several rows share the name, the first
                // one the database yields is used.
                emailTemplate = ApplicationContext.EmailTemplates.AsNoTracking().Where(x => x.Name == "AccountCreation").FirstOrDefault();
                String Body = emailTemplate.Body;
                // String.Replace swaps every occurrence and is case-sensitive, so a body "Go to
                // {{ActivationLink}} or {{ActivationLink}}" with link "abc" becomes "Go to abc or
                // abc"; a null link removes the placeholders.
                Body = Body.Replace("{{ActivationLink}}", ActivationLink);
                emailTemplate.Body = Body;
                return SendMail(emailTemplate,UserEmail);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Same load, replace and send steps as SendCompanyActivationEmail, differing only in the
        /// template name looked up.
        /// </summary>
        public bool SendAdminActivationEmail(string UserEmail, string ActivationLink)
        {
            try
            {
                emailTemplate = ApplicationContext.EmailTemplates.AsNoTracking().Where(x => x.Name == "CreateAdminAccount").FirstOrDefault();
                String Body = emailTemplate.Body;
                Body = Body.Replace("{{ActivationLink}}", ActivationLink);
                emailTemplate.Body = Body;
                return SendMail(emailTemplate, UserEmail);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// This and the four methods after it repeat the same sequence, each with its own template
        /// name.
        /// </summary>
        public bool SendProductRegistrationEmail(string UserEmail, string ActivationLink)
        {
            try
            {
                emailTemplate = ApplicationContext.EmailTemplates.AsNoTracking().Where(x => x.Name == "ProductRegistration").FirstOrDefault();
                String Body = emailTemplate.Body;
                Body = Body.Replace("{{ActivationLink}}", ActivationLink);
                emailTemplate.Body = Body;
                return SendMail(emailTemplate, UserEmail);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool ForgottenPassword(string UserEmail, string ActivationLink)
        {
            try
            {
                emailTemplate = ApplicationContext.EmailTemplates.AsNoTracking().Where(x => x.Name == "ForgottenPassword").FirstOrDefault();
                String Body = emailTemplate.Body;
                Body = Body.Replace("{{ActivationLink}}", ActivationLink);
                emailTemplate.Body = Body;
                return SendMail(emailTemplate, UserEmail);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool SendProductExpirationEmail(string UserEmail, string ActivationLink)
        {
            try
            {
                emailTemplate = ApplicationContext.EmailTemplates.AsNoTracking().Where(x => x.Name == "ProductExpiration").FirstOrDefault();
                String Body = emailTemplate.Body;
                Body = Body.Replace("{{ActivationLink}}", ActivationLink);
                emailTemplate.Body = Body;
                return SendMail(emailTemplate, UserEmail);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool SendProductSucessEmail(string UserEmail, string ActivationLink)
        {
            try
            {
                emailTemplate = ApplicationContext.EmailTemplates.AsNoTracking().Where(x => x.Name == "ProductSuccess").FirstOrDefault();
                string Body = emailTemplate.Body;
                Body = Body.Replace("{{ActivationLink}}", ActivationLink);
                emailTemplate.Body = Body;
                return SendMail(emailTemplate, UserEmail);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool SendProductFaluireEmail(string UserEmail, string ActivationLink)
        {
            try
            {
                emailTemplate = ApplicationContext.EmailTemplates.AsNoTracking().Where(x => x.Name == "ProductFailure").FirstOrDefault();
                string Body = emailTemplate.Body;
                Body = Body.Replace("{{ActivationLink}}", ActivationLink);
                emailTemplate.Body = Body;
                return SendMail(emailTemplate, UserEmail);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true once the SMTP client's Send completes; a missing setting (ToString on
        /// null), a non-numeric port, a malformed recipient address or any send error is caught and
        /// returns false.
        /// </summary>
        bool SendMail(EmailTemplate message,string UserEmail)
        {
            try
            {
                string EmailAddress = System.Configuration.ConfigurationManager.AppSettings["EmailAddress"].ToString();
                // int.Parse needs the setting to hold a plain integer such as 587; a value like
                // "25a" throws and ends in false.
                int Port = int.Parse(System.Configuration.ConfigurationManager.AppSettings["EmailPort"].ToString());
                string Smtp = System.Configuration.ConfigurationManager.AppSettings["EmailSmtp"].ToString();
                string Password = System.Configuration.ConfigurationManager.AppSettings["EmailPassword"].ToString();

                System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage();
                msg.From = new System.Net.Mail.MailAddress(EmailAddress, "Northwind Product Registry");
                msg.To.Add(new System.Net.Mail.MailAddress(UserEmail));
                // The subject is taken from the template as stored; only the body has had the link
                // substituted.
                msg.Subject = message.Subject;
                msg.IsBodyHtml = true;
                // The stored body is HTML-decoded before sending as HTML, so markup saved in
                // encoded form, such as &lt;p&gt;, reaches the recipient as real tags.
                msg.Body = System.Web.HttpUtility.HtmlDecode(message.Body);

                System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(Smtp, Port);
                // The sender address also serves as the SMTP login name.
                System.Net.NetworkCredential NetworkCredential = new System.Net.NetworkCredential(EmailAddress,Password);
                smtpClient.Credentials = NetworkCredential;
                smtpClient.EnableSsl = true;

                // Both using blocks dispose the message and the client after Send, whether it
                // succeeds or throws, so the connection is released before the catch runs.
                using (msg) using (smtpClient) smtpClient.Send(msg);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
