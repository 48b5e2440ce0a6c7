/*
 * Lays out a platform check box and a label in a two-column grid. IsChecked is bound two-way
 * between this control and the inner check box, so a change on either side reaches the other. The
 * label's tap handler flips IsChecked only when IsInListView is false and the control is enabled.
 */
using Lanveria.XamarinForms.Controls.Stylesheets;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls
{
    /// <summary>
    /// A check box with its text. Outside a list a tap on the text toggles the box; inside a
    /// list the row's own selection does that.
    /// </summary>
    public class CheckboxControl : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckboxControl), false, BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CheckboxControl), null);

        /// <summary>
        /// Defaults to true, so label taps do nothing until a page outside a list sets this to
        /// false.
        /// </summary>
        public static readonly BindableProperty IsInListViewProperty =
            BindableProperty.Create(nameof(IsInListView), typeof(bool), typeof(CheckboxControl), true);

        public CheckboxControl()
        {
            var checkBox = new CheckBox { VerticalOptions = LayoutOptions.Center };
            // A dynamic resource follows later changes to the colour stored under this key in the
            // app resources.
            checkBox.SetDynamicResource(CheckBox.ColorProperty, Colors.PrimaryColor);
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(IsChecked), BindingMode.TwoWay, source: this));

            var label = new Label { VerticalTextAlignment = TextAlignment.Center, FontSize = FontSizes.Default };
            label.SetDynamicResource(Label.TextColorProperty, Colors.TextColor);
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

            var labelTap = new TapGestureRecognizer();
            labelTap.Tapped += (sender, e) =>
            {
                if (!IsInListView && IsEnabled)
                {
                    // The new value flows through the two-way binding into the check box and on to
                    // any page binding.
                    IsChecked = !IsChecked;
                }
            };
            label.GestureRecognizers.Add(labelTap);

            var grid = new Grid { ColumnSpacing = 5 };
            // The check box column sizes to its content, and the label takes the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.Children.Add(checkBox, 0, 0);
            grid.Children.Add(label, 1, 0);
            Content = grid;
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsInListView
        {
            get { return (bool)GetValue(IsInListViewProperty); }
            set { SetValue(IsInListViewProperty, value); }
        }
    }
}
