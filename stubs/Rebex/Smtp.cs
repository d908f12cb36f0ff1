// Stand-in for the paid Rebex library's Smtp and SmtpExtensions, handing the work on to MailKit's SmtpClient.
using System;
using MimeKit;
using SmtpClient = MailKit.Net.Smtp.SmtpClient;

namespace Rebex.Net
{
    /// <summary>The SMTP extensions a session may use, as flags; MailKit picks them from the server's reply.</summary>
    [Flags]
    public enum SmtpExtensions : long
    {
    }

    public sealed class Smtp : MailSession<SmtpClient>
    {
        public Smtp() : base(new SmtpClient())
        {
        }

        public SmtpExtensions EnabledExtensions { get; set; }

        /// <summary>Sends a plain-text message from one address to one address.</summary>
        public void Send(string from, string to, string subject, string body)
        {
            var message = new MimeMessage();
            message.From.Add(MailboxAddress.Parse(from));
            message.To.Add(MailboxAddress.Parse(to));
            message.Subject = subject;
            message.Body = new TextPart("plain") { Text = body };
            Client.Send(message);
        }
    }
}
