/*
 * Attaches the platform effect registered under the safe-area padding name.
 */
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Effects
{
    public class SafeAreaPaddingEffect : RoutingEffect
    {
        public SafeAreaPaddingEffect() : base(EffectNames.SafeAreaPadding)
        {
        }
    }
}
