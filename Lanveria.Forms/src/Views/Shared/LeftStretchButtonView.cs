/*
 * Wraps one full-width button whose command and text follow this view's own Command and Text
 * bindable properties, so users of the view set them on the wrapper. Its colours come from dynamic
 * resources and change when those resources change.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Shared
{
    public class LeftStretchButtonView : ContentView
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LeftStretchButtonView));

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(LeftStretchButtonView));

        public LeftStretchButtonView()
        {
            var button = new Button { HorizontalOptions = LayoutOptions.FillAndExpand };
            button.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
            button.SetDynamicResource(Button.TextColorProperty, "BackgroundColor");
            // The source is this view, not the inherited binding context, so the inner button
            // follows Command and Text set on the wrapper even when the page's context differs.
            button.SetBinding(Button.CommandProperty, new Binding(nameof(Command), source: this));
            button.SetBinding(Button.TextProperty, new Binding(nameof(Text), source: this));

            Content = button;
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
