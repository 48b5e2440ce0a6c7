/*
 * Builds, in code, the list cell for an image message on the UWP path, with the same layout as the
 * rotated image cell. It is a ViewCell, so the grid goes into View and no rotation is applied. The
 * image is 200 units high with AspectFit, and the caption sits under it. Tap and long-press
 * commands are read from the object set as ParentContext.
 */
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Effects;

namespace Lanveria.Forms.Views.Threads.Templates.UWP
{
    public class LImageViewCell : ViewCell
    {
        public LImageViewCell()
        {
            var view = new Grid { Padding = new Thickness(10, 5) };
            view.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            view.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            view.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The fixed 20-unit column holds the state label beside the image stack; the header
            // stays in the first column of row 0.
            view.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
            var sender = new Label { FontAttributes = FontAttributes.Bold };
            sender.SetBinding(Label.TextProperty, "SenderName");
            var date = new Label { HorizontalOptions = LayoutOptions.End, FontSize = 11 };
            date.SetBinding(Label.TextProperty, "DisplayDate");
            view.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { sender, date } });
            // With AspectFit, the whole picture is scaled to fit the 200-unit height without
            // cropping.
            var image = new Image { HeightRequest = 200, Aspect = Aspect.AspectFit };
            image.SetBinding(Image.SourceProperty, "MediaImageSource");
            var caption = new Label { LineBreakMode = LineBreakMode.WordWrap };
            caption.SetBinding(Label.TextProperty, "MessageText");
            view.Children.Add(new StackLayout { Children = { image, caption } }, 0, 1);
            var state = new Label { FontSize = 11 };
            state.SetBinding(Label.TextProperty, "MessageState");
            state.SetBinding(Label.TextColorProperty, "MessageSentColor");
            state.SetBinding(VisualElement.IsVisibleProperty, "IsHomeUser");
            view.Children.Add(state, 1, 1);
            view.SetBinding(TouchEffect.CommandParameterProperty, ".");
            view.SetBinding(TouchEffect.LongPressCommandParameterProperty, ".");
            // The cell is the binding source, so MediaPressCommand comes from ParentContext and
            // receives the bound item through the "." parameter binding.
            view.SetBinding(TouchEffect.CommandProperty, new Binding("ParentContext.MediaPressCommand", source: this));
            view.SetBinding(TouchEffect.LongPressCommandProperty, new Binding("ParentContext.LongPressCommand", source: this));
            View = view;
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(LImageViewCell));

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
    }
}
