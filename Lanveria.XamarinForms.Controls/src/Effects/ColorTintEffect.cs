/*
 * Resolves to the platform tint effect by its registered name; EffectColor holds the tint.
 */
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Effects
{
    public class ColorTintEffect : RoutingEffect
    {
        public ColorTintEffect() : base(EffectNames.ColorTint)
        {
        }

        public Color EffectColor { get; set; }
    }
}
