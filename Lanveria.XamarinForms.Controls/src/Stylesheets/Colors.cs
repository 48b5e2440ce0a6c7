/*
 * Resource dictionary that fills itself with twelve colors, each under a key equal to its
 * constant's name. Code passes the constants rather than spelling the keys: PinEntryControl uses
 * TextColor as a dynamic resource, and Controls reads colors from its own instance.
 */
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Stylesheets
{
    public class Colors : ResourceDictionary
    {
        public const string PrimaryColor = "PrimaryColor";
        public const string AccentColor = "AccentColor";
        public const string Accent2Color = "Accent2Color";
        public const string BackgroundColor = "BackgroundColor";
        public const string BackgroundLightColor = "BackgroundLightColor";
        public const string TextColor = "TextColor";
        public const string TextLightColor = "TextLightColor";
        public const string TextPlaceHolderColor = "TextPlaceHolderColor";
        public const string DividerColor = "DividerColor";
        public const string SuccessColor = "SuccessColor";
        public const string DangerColor = "DangerColor";
        public const string WarningColor = "WarningColor";

        /// <summary>
        /// Every instance builds its own Color values; each constant is added once, since a second
        /// Add under the same key would throw.
        /// </summary>
        public Colors()
        {
            Add(PrimaryColor, Color.FromHex("#4D96D8"));
            Add(AccentColor, Color.FromHex("#F6AF1B"));
            Add(Accent2Color, Color.FromHex("#1F4E79"));
            Add(BackgroundColor, Color.FromHex("#FFFFFF"));
            Add(BackgroundLightColor, Color.FromHex("#DCEDFB"));
            Add(TextColor, Color.FromHex("#333333"));
            Add(TextLightColor, Color.FromHex("#757575"));
            Add(TextPlaceHolderColor, Color.FromHex("#9E9E9E"));
            Add(DividerColor, Color.FromHex("#C7CBD1"));
            Add(SuccessColor, Color.FromHex("#43A047"));
            Add(DangerColor, Color.FromHex("#E53935"));
            Add(WarningColor, Color.FromHex("#FB8C00"));
        }
    }
}
