// Stand-in for Xamarin.CommunityToolkit's TouchEffect: attached touch properties; a tap shrinks the view and runs the command.
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    public static class TouchEffect
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(TouchEffect), null, propertyChanged: OnTouchPropertyChanged);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(TouchEffect), null);

        /// <summary>
        /// This stub stores the long-press command but never runs it, unlike the toolkit, where a
        /// long press triggers it.
        /// </summary>
        public static readonly BindableProperty LongPressCommandProperty =
            BindableProperty.CreateAttached("LongPressCommand", typeof(ICommand), typeof(TouchEffect), null);

        public static readonly BindableProperty LongPressCommandParameterProperty =
            BindableProperty.CreateAttached("LongPressCommandParameter", typeof(object), typeof(TouchEffect), null);

        public static readonly BindableProperty PressedScaleProperty =
            BindableProperty.CreateAttached("PressedScale", typeof(double), typeof(TouchEffect), 1.0);

        public static readonly BindableProperty AnimationEasingProperty =
            BindableProperty.CreateAttached("AnimationEasing", typeof(Easing), typeof(TouchEffect), null);

        private static readonly BindableProperty TapRecognizerProperty =
            BindableProperty.CreateAttached("TapRecognizer", typeof(TapGestureRecognizer), typeof(TouchEffect), null);

        public static ICommand GetCommand(BindableObject bindable) => (ICommand)bindable.GetValue(CommandProperty);

        public static void SetCommand(BindableObject bindable, ICommand value) => bindable.SetValue(CommandProperty, value);

        public static object GetCommandParameter(BindableObject bindable) => bindable.GetValue(CommandParameterProperty);

        public static void SetCommandParameter(BindableObject bindable, object value) => bindable.SetValue(CommandParameterProperty, value);

        public static ICommand GetLongPressCommand(BindableObject bindable) => (ICommand)bindable.GetValue(LongPressCommandProperty);

        public static void SetLongPressCommand(BindableObject bindable, ICommand value) => bindable.SetValue(LongPressCommandProperty, value);

        public static object GetLongPressCommandParameter(BindableObject bindable) => bindable.GetValue(LongPressCommandParameterProperty);

        public static void SetLongPressCommandParameter(BindableObject bindable, object value) => bindable.SetValue(LongPressCommandParameterProperty, value);

        public static double GetPressedScale(BindableObject bindable) => (double)bindable.GetValue(PressedScaleProperty);

        public static void SetPressedScale(BindableObject bindable, double value) => bindable.SetValue(PressedScaleProperty, value);

        public static Easing GetAnimationEasing(BindableObject bindable) => (Easing)bindable.GetValue(AnimationEasingProperty);

        public static void SetAnimationEasing(BindableObject bindable, Easing value) => bindable.SetValue(AnimationEasingProperty, value);

        // A view with a command gets one tap recognizer; the tap reads the command at that moment.
        private static void OnTouchPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as View;
            if (view == null || view.GetValue(TapRecognizerProperty) != null)
            {
                return;
            }

            var tap = new TapGestureRecognizer();
            tap.Tapped += async (sender, e) =>
            {
                var scale = GetPressedScale(view);
                if (scale != 1.0)
                {
                    var easing = GetAnimationEasing(view) ?? Easing.Linear;
                    // Here the shrink plays only after a completed tap, 100 ms down and 100 ms
                    // back, before the command runs. In the toolkit, the view is scaled while the
                    // finger is pressed.
                    await view.ScaleTo(scale, 100, easing);
                    await view.ScaleTo(1.0, 100, easing);
                }

                var command = GetCommand(view);
                var parameter = GetCommandParameter(view);
                if (command != null && command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
            };
            view.SetValue(TapRecognizerProperty, tap);
            view.GestureRecognizers.Add(tap);
        }
    }
}
