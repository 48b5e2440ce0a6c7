/*
 * Draws a circular badge holding up to two initials taken from Text. Setting Text runs
 * OnTextChanged, which rewrites the inner label, while the frame's colour follows
 * AvatarBackgroundColor through a binding to this control.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls
{
    /// <summary>
    /// A round badge with the initials of the name in Text.
    /// </summary>
    public class AvatarControl : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(AvatarControl), null, propertyChanged: OnTextChanged);

        public static readonly BindableProperty AvatarBackgroundColorProperty =
            BindableProperty.Create(nameof(AvatarBackgroundColor), typeof(Color), typeof(AvatarControl), Color.Gray);

        /// <summary>
        /// Width and height of the frame; the corner radius is half of it, 20, which rounds the
        /// square into a circle.
        /// </summary>
        private const double AvatarSize = 40.0;

        private readonly Label _initialsLabel;

        public AvatarControl()
        {
            _initialsLabel = new Label
            {
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var frame = new Frame
            {
                Padding = 0,
                HasShadow = false,
                WidthRequest = AvatarSize,
                HeightRequest = AvatarSize,
                CornerRadius = (float)(AvatarSize / 2),
                Content = _initialsLabel
            };
            // Bound on the frame rather than on this view, so the colour fills the round frame
            // rather than the control's square bounds.
            frame.SetBinding(BackgroundColorProperty, new Binding(nameof(AvatarBackgroundColor), source: this));
            Content = frame;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color AvatarBackgroundColor
        {
            get { return (Color)GetValue(AvatarBackgroundColorProperty); }
            set { SetValue(AvatarBackgroundColorProperty, value); }
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (AvatarControl)bindable;
            // Splits on spaces only and drops empty entries, so null, empty or all-space Text
            // leaves the label empty.
            var words = ((string)newValue ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Takes the first letters of at most two words, upper-cased: "blue sky day" gives
            // "BS", and a single word gives one letter.
            control._initialsLabel.Text = string.Concat(words.Take(2).Select(word => char.ToUpperInvariant(word[0])));
        }
    }
}
