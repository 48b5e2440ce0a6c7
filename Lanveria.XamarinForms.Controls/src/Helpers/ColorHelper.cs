using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Helpers
{
    public static class ColorHelper
    {
        /// <summary>
        /// The same text always gives the same hue, so a name keeps its colour across runs.
        /// </summary>
        public static Color StringToHslColor(this string text, double saturation, double lightness)
        {
            var hash = 0;
            foreach (var character in text ?? string.Empty)
            {
                hash = character + ((hash << 5) - hash);
            }

            var hue = ((hash % 360) + 360) % 360;
            return Color.FromHsla(hue / 360d, saturation, lightness);
        }
    }
}
