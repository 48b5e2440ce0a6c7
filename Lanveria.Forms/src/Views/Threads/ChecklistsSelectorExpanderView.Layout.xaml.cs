/*
 * Constructs the whole page in code: a header row, then a content grid holding three framed
 * expanders for open, completed and new checklists. Each expander contains a divider and a
 * ListView bound to view-model properties. Each list takes its item template from its own
 * ChecklistItemTemplate loader.
 */
using Lanveria.Forms.ViewTemplates;
using Lanveria.XamarinForms.Controls.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads
{
    public partial class ChecklistsSelectorExpanderView : ContentPage
    {
        private Grid DisplayGrid;
        private Expander OpenExpander;
        private Expander CompletedExpander;
        private Expander NewExpander;

        public ChecklistsSelectorExpanderView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Page Resources are assigned before anything that looks up resources. The open and
        /// completed lists both write their selection two-way to SelectedIssuedChecklist, while the
        /// new list writes SelectedChecklist and uses the checkbox template with the default
        /// caching strategy. The open expander starts expanded, and the other two bind IsExpanded.
        /// </summary>
        private void InitializeComponent()
        {
            var expanderFrameStyle = new Style(typeof(Frame));
            expanderFrameStyle.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = true });
            expanderFrameStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 10f });
            expanderFrameStyle.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = GetResource<Color>("DividerColor") });
            Resources = new ResourceDictionary { { "expanderFrameStyle", expanderFrameStyle } };

            var rootGrid = new Grid();
            rootGrid.Effects.Add(new SafeAreaPaddingEffect());
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.Children.Add(new ModalHeaderTemplate());

            DisplayGrid = new Grid { RowSpacing = 10, Style = GetResource<Style>("ModalContentGridStyle") };
            Grid.SetRow(DisplayGrid, 1);
            DisplayGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            DisplayGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            DisplayGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Open checklists
            var openFrame = new Frame { Style = expanderFrameStyle };
            openFrame.SetBinding(IsVisibleProperty, "HasIssuedChecklist");
            OpenExpander = new Expander
            {
                Padding = new Thickness(20),
                BackgroundColor = Color.White,
                IsExpanded = true,
                Header = CreateExpanderHeader("Open Checklists")
            };
            var openList = new ListView(ListViewCachingStrategy.RecycleElement);
            openList.SetBinding(ListView.ItemsSourceProperty, "FilteredIssuedChecklists");
            openList.SetBinding(ListView.SelectedItemProperty, "SelectedIssuedChecklist", BindingMode.TwoWay);
            var openContent = CreateExpanderContent(openList);
            var openLoader = new ChecklistItemTemplate { root = this };
            var openTemplate = new DataTemplate(openLoader.LoadDataTemplate);
            openLoader.parentValues = new object[] { openTemplate, openList, openContent, OpenExpander, openFrame, DisplayGrid, rootGrid, this };
            openList.ItemTemplate = openTemplate;
            OpenExpander.Content = openContent;
            openFrame.Content = OpenExpander;
            DisplayGrid.Children.Add(openFrame);

            // Completed checklists
            var completedFrame = new Frame();
            Grid.SetRow(completedFrame, 1);
            completedFrame.SetBinding(IsVisibleProperty, "HasCompletedChecklist");
            completedFrame.Style = expanderFrameStyle;
            CompletedExpander = new Expander
            {
                Padding = new Thickness(20),
                BackgroundColor = Color.White
            };
            CompletedExpander.SetBinding(Expander.IsExpandedProperty, "CompletedExpanderOpen");
            CompletedExpander.Header = CreateExpanderHeader("Completed Checklists");
            var completedList = new ListView(ListViewCachingStrategy.RecycleElement);
            completedList.SetBinding(ListView.ItemsSourceProperty, "FilteredCompletedChecklists");
            completedList.SetBinding(ListView.SelectedItemProperty, "SelectedIssuedChecklist", BindingMode.TwoWay);
            var completedContent = CreateExpanderContent(completedList);
            var completedLoader = new ChecklistItemTemplate { root = this };
            var completedTemplate = new DataTemplate(completedLoader.LoadDataTemplate);
            completedLoader.parentValues = new object[] { completedTemplate, completedList, completedContent, CompletedExpander, completedFrame, DisplayGrid, rootGrid, this };
            completedList.ItemTemplate = completedTemplate;
            CompletedExpander.Content = completedContent;
            completedFrame.Content = CompletedExpander;
            DisplayGrid.Children.Add(completedFrame);

            // New checklists
            var newFrame = new Frame();
            Grid.SetRow(newFrame, 2);
            newFrame.Style = expanderFrameStyle;
            NewExpander = new Expander
            {
                Padding = new Thickness(20),
                BackgroundColor = Color.White
            };
            NewExpander.SetBinding(Expander.IsExpandedProperty, "NewExpanderOpen");
            NewExpander.Header = CreateExpanderHeader("Create Checklist");
            var newList = new ListView();
            newList.SetBinding(ListView.ItemsSourceProperty, "FilteredNewChecklists");
            newList.SetBinding(ListView.SelectedItemProperty, "SelectedChecklist");
            var newContent = CreateExpanderContent(newList);
            var newLoader = new ChecklistItemTemplate { root = this };
            var newTemplate = new DataTemplate(newLoader.LoadCheckboxDataTemplate);
            newLoader.parentValues = new object[] { newTemplate, newList, newContent, NewExpander, newFrame, DisplayGrid, rootGrid, this };
            newList.ItemTemplate = newTemplate;
            NewExpander.Content = newContent;
            newFrame.Content = NewExpander;
            DisplayGrid.Children.Add(newFrame);

            rootGrid.Children.Add(DisplayGrid);
            Content = rootGrid;
        }

        /// <summary>
        /// The title and the arrow share the single cell; End alignment pushes the arrow to the
        /// right edge.
        /// </summary>
        private static Grid CreateExpanderHeader(string title)
        {
            var header = new Grid();
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            header.Children.Add(new Label { Style = GetResource<Style>("MediumLabelStyle"), Text = title });

            var arrow = new Label
            {
                FontFamily = GetResource<string>("MaterialFontFamily"),
                FontSize = 25,
                HorizontalOptions = LayoutOptions.End,
                Text = "\uF415",
                TextColor = GetResource<Color>("Accent2Color"),
                VerticalOptions = LayoutOptions.Start
            };
            // The binding finds the nearest Expander ancestor at run time, so the header must sit
            // inside one for the glyph to switch.
            var expandedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsExpanded", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
                Value = "True"
            };
            expandedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uF374" });
            arrow.Triggers.Add(expandedTrigger);
            header.Children.Add(arrow);
            return header;
        }

        private static Grid CreateExpanderContent(ListView listView)
        {
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.Children.Add(new BoxView
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = GetResource<Color>("DividerColor"),
                HeightRequest = 1
            });
            Grid.SetRow(listView, 1);
            // Built-in row separators are turned off; the only rule drawn is the BoxView above the
            // list.
            listView.SeparatorVisibility = SeparatorVisibility.None;
            grid.Children.Add(listView);
            return grid;
        }

        /// <summary>
        /// Reads only application resources, because the method is static and cannot see the page
        /// dictionary. A missing key throws KeyNotFoundException, and a value of the wrong type
        /// throws InvalidCastException.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }
    }
}
