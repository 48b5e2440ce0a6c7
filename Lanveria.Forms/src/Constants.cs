/*
 * Holds the app's version label as one public string constant.
 */
using System;
using Xamarin.Essentials;

namespace Lanveria.Forms
{
  
    public static class Constants
    {
        public const string Version = "Romanova v2221";
    }


}
