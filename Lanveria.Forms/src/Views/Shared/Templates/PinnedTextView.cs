/*
 * Template view that shows the DisplayText of its binding context in a label padded by 10 that
 * wraps at word boundaries. It exposes a bindable ParentContext that this view stores but does not
 * read.
 */
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Shared.Templates
{
    public class PinnedTextView : ContentView
    {
        public PinnedTextView()
        {
            var view = new Label { Padding = new Thickness(10), LineBreakMode = LineBreakMode.WordWrap };
            view.SetBinding(Label.TextProperty, "DisplayText");
            Content = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(PinnedTextView));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
