/*
 * Bindable element implementing IGestureRecognizer that holds a command and a parameter, both
 * settable through bindings in XAML; the CLR properties read and write the bindable store.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.Controls.Helpers
{
    public class PressedGestureRecognizer : Element, IGestureRecognizer
    {
        /// <summary>
        /// Defaults to null until it is set or bound.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            propertyName: "Command",
            returnType: typeof(ICommand),
            declaringType: typeof(PressedGestureRecognizer),
            defaultValue: default(ICommand));

        /// <summary>
        /// Binds two-way by default, so a parameter changed on this side is pushed back to its
        /// binding source.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            propertyName: "CommandParameter",
            returnType: typeof(object),
            declaringType: typeof(PressedGestureRecognizer),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
    }
}
