/*
 * Effect identifiers, each made of the resolution group name, a dot and the effect name, which the
 * platform registrations must match.
 */
namespace Lanveria.XamarinForms.Controls.Effects
{
    public static class EffectNames
    {
        public const string ResolutionGroupName = "Lanveria";

        public const string SafeAreaPadding = ResolutionGroupName + ".SafeAreaPaddingEffect";
        public const string LongPressed = ResolutionGroupName + ".LongPressedEffect";
        public const string ColorTint = ResolutionGroupName + ".ColorTintEffect";
    }
}
