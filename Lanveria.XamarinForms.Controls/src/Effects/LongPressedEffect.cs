/*
 * Declares attached properties that store a long-press command, a tap command and their parameter
 * on any view, with static Get and Set accessors. The constructor routes to the platform effect by
 * name.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Effects
{
    /// <summary>
    /// The platform effect reads the attached commands from the element it is attached to:
    /// Command on a long press, TapCommand on a short tap, both with CommandParameter.
    /// </summary>
    public class LongPressedEffect : RoutingEffect
    {
        /// <summary>
        /// Attached values live on the target view rather than on the effect, so each view carries
        /// its own command; the Get and Set pairs let XAML set them as attributes.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongPressedEffect), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongPressedEffect), null);

        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.CreateAttached("TapCommand", typeof(ICommand), typeof(LongPressedEffect), null);

        public LongPressedEffect() : base(EffectNames.LongPressed)
        {
        }

        public static ICommand GetCommand(BindableObject view)
        {
            // Returns null when nothing was set, since every one of these properties defaults to
            // null.
            return (ICommand)view.GetValue(CommandProperty);
        }

        public static void SetCommand(BindableObject view, ICommand value)
        {
            view.SetValue(CommandProperty, value);
        }

        public static object GetCommandParameter(BindableObject view)
        {
            return view.GetValue(CommandParameterProperty);
        }

        public static void SetCommandParameter(BindableObject view, object value)
        {
            view.SetValue(CommandParameterProperty, value);
        }

        public static ICommand GetTapCommand(BindableObject view)
        {
            return (ICommand)view.GetValue(TapCommandProperty);
        }

        public static void SetTapCommand(BindableObject view, ICommand value)
        {
            view.SetValue(TapCommandProperty, value);
        }
    }
}
