/*
 * XAML markup extension that treats Text as a key in the AppResource string table and returns the
 * matching string, or a visible placeholder when the key is missing.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Resources.Localization
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var _returnValue = string.Empty;

            // A null Text gives an empty string and skips the lookup.
            if (Text == null)
            {
                return _returnValue;
            }
            Assembly assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
            var _assemblyName = "Lanveria.Forms.Resources.Localization.AppResource";
            var resourceName = new ResourceManager(_assemblyName, assembly);
            // Any culture other than en-ZA is replaced by en-ZA, so both branches look up en-ZA
            // strings whatever the device culture is.
            if (CultureInfo.CurrentCulture.Name != "en-ZA")
            {
                _returnValue = resourceName.GetString(Text, CultureInfo.GetCultureInfo("en-ZA"));
            }
            else
                _returnValue = resourceName.GetString(Text, CultureInfo.CurrentCulture);

            // GetString returns null for a missing key.
            if (_returnValue == null)
            {
                _returnValue = "resource does not exist";
            }

            return _returnValue;
        }
    }
}
