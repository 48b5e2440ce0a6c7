// Stand-in for Xamarin.Essentials' Email: prints the e-mail the phone's mail app would open.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Email
    {
        public static Task ComposeAsync(string subject, string body, params string[] to)
        {
            return ComposeAsync(new EmailMessage { Subject = subject, Body = body, To = to.ToList() });
        }

        public static Task ComposeAsync(EmailMessage message)
        {
            var to = string.Join(", ", message.To ?? Enumerable.Empty<string>());
            var attachments = string.Join(", ", (message.Attachments ?? Enumerable.Empty<EmailAttachment>()).Select(a => a.FullPath));
            Console.WriteLine($"[email] to: {to} subject: {message.Subject} body: {message.Body} attachments: {attachments}");
            return Task.CompletedTask;
        }
    }
}
