/*
 * Builds a DataTemplate for a checklist row with the same layout as the loader's LoadDataTemplate:
 * an icon on the left spanning two rows, and NameDisplay above DisplayDate on the right. Resources
 * come from the page's own dictionary first, then from the application's.
 */
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.ViewModels;
using Lanveria.Forms.ViewModels.Threads;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads
{
    /// <summary>
    /// Page for select checklists forms.
    /// </summary>
    public partial class ChecklistsSelectorExpanderView : ContentPage
    {
        /// <summary>
        /// Builds the row template showing a checklist with its icon, name and date.
        /// </summary>
        private DataTemplate CreateChecklistTemplate()
        {
            // The factory runs once for each cell the list creates, so every row gets fresh Grid
            // and Label instances, and resource lookups happen at that point rather than when the
            // template is built.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(5, 0, 0, 10),
                    RowSpacing = 0
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var iconLabel = new Label
                {
                    FontFamily = (string)FindResource("MaterialFontFamily"),
                    Style = (Style)FindResource("LargeLabelStyle"),
                    Text = "\uF755",
                    TextColor = (Color)FindResource("AccentColor"),
                    VerticalOptions = LayoutOptions.Center
                };
                // Spans both rows so the glyph sits centred against the two text lines.
                Grid.SetRowSpan(iconLabel, 2);
                grid.Children.Add(iconLabel);

                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)FindResource("MediumLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                // Column 1 is the star column, so long names get all the width left after the
                // icon.
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, nameof(ChecklistSelectorModel.NameDisplay));
                grid.Children.Add(nameLabel);

                var dateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Style = (Style)FindResource("SmallLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(dateLabel, 1);
                Grid.SetColumn(dateLabel, 1);
                dateLabel.SetBinding(Label.TextProperty, nameof(ChecklistSelectorModel.DisplayDate));
                grid.Children.Add(dateLabel);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Unlike the nested loader's lookup, this one does not return null for a key missing from
        /// both dictionaries: the application indexer throws KeyNotFoundException instead. Once
        /// InitializeComponent has run, the page dictionary holds only expanderFrameStyle, so the
        /// keys used here resolve from the application.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
