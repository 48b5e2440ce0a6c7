// Stand-in for the phone's private app storage: the folder $HOME/.lanveria/ that the stand-ins keep their files in.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    internal static class PhoneHome
    {
        public static string Directory
        {
            get
            {
                var home = Environment.GetEnvironmentVariable("HOME");
                if (string.IsNullOrEmpty(home))
                {
                    home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                }

                return Path.Combine(home, ".lanveria");
            }
        }
    }
}
