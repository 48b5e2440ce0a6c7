// Stand-in for Xamarin.Essentials' EmailAttachment: a file attached to an e-mail.
namespace Xamarin.Essentials
{
    public class EmailAttachment
    {
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
