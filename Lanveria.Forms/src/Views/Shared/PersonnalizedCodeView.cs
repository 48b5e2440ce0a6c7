/*
 * Builds a header in code: a grid with an auto-width column holding a back button and a star
 * column holding a title label, each styled from dynamic resources. The button's command and the
 * label's text follow this view's BackCommand and Title properties, so a page sets those two
 * values on the view.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Shared
{
    public class PersonnalizedCodeView : ContentView
    {
        public static readonly BindableProperty BackCommandProperty =
            BindableProperty.Create(nameof(BackCommand), typeof(ICommand), typeof(PersonnalizedCodeView));

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(PersonnalizedCodeView));

        public PersonnalizedCodeView()
        {
            var backButton = new Button();
            backButton.SetDynamicResource(StyleProperty, "BackButtonStyle");
            // Source is this view, so the binding tracks BackCommand set on the view rather than
            // the binding context.
            backButton.SetBinding(Button.CommandProperty, new Binding(nameof(BackCommand), source: this));

            var titleLabel = new Label();
            titleLabel.SetDynamicResource(StyleProperty, "ModalHeaderTitleStyle");
            titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            // Column 1 is the star column, so the title takes the width left over after the back
            // button, which stays in the default column 0.
            Grid.SetColumn(titleLabel, 1);

            var headerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            headerGrid.SetDynamicResource(StyleProperty, "ModalHeaderGridStyle");
            headerGrid.Children.Add(backButton);
            headerGrid.Children.Add(titleLabel);

            Content = headerGrid;
        }

        public ICommand BackCommand
        {
            get { return (ICommand)GetValue(BackCommandProperty); }
            set { SetValue(BackCommandProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }
}
