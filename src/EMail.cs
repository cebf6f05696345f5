/*
 * Sends plain-text mail through an SMTP server on a thread-pool thread. Callers return at once and
 * never see delivery errors, which are only logged. The host and password are static fields, read
 * when each message is sent.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Threading;

public class EMail
{
    #region Public fields

    public static string SmtpHost = "smtp.gmail.com";

    public static string SmtpPassword;

    #endregion

    #region Public methods

    public static void SendSupport(string message, string mail)
    {
        // Empty or null support messages are dropped without sending.
        if (string.IsNullOrEmpty(message) == false)
        {
            string text = string.Format("Support Mail - {0} Message - {1}", mail, message);
            Send(text, "slots.support@mail.example", "Support");
        }
    }

    public static void Send(string message)
    {
        Send(message, "slots.support@mail.example", "MultiSlot application rate");
    }

    public static void Send(string message, string toMail, string subject)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            try
            {
                using (MailMessage mail = new MailMessage())
                {
                    mail.From = new MailAddress("slots.support@mail.example");

                    mail.To.Add(toMail);
                    mail.Subject = subject;
                    mail.Body = message;
                    // Connects on port 587 with SSL enabled and authenticates as the sender
                    // address.
                    using (SmtpClient client = new SmtpClient(SmtpHost)
                    {
                        Port = 587,
                        Credentials = new NetworkCredential("slots.support@mail.example", SmtpPassword),
                        EnableSsl = true
                    })
                    {
                        client.Send(mail);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from building or sending the message, such as one caused by an
                // invalid recipient, is logged here and dropped.
                Logger.LogError("Failed to send mail: " + e.Message, "MAIL");
            }
        });
    }

    #endregion
}
