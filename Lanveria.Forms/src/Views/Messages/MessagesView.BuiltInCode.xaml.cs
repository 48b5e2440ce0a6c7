/*
 * Builds the message-thread list page in code: a navigation bar, four filter buttons, a thread
 * list with avatar, name, urgency dot, last message time from MessagesDateConvertor, subject and
 * unread badge, a loading or empty-list text, and a tab bar shown only outside iOS and Android.
 * Filter taps and list selections are forwarded to MessagesViewModel on the main thread.
 */
using System;
using System.Linq;
using Lanveria.XamarinForms.Controls;
using Lanveria.XamarinForms.Controls.Effects;
using Lanveria.Forms.ViewModels.Messages;
using Lanveria.Forms.Views.Patient;
using UI.MainTabs.ContactUs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.Forms.ViewTemplates;
using Lanveria.Forms.Views.UWP;

namespace Lanveria.Forms.Views.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesView : ContentPage
    {
        private MessagesView messagesView;
        private Button allbutton;
        private BoxView allboxview;
        private Button patientbutton;
        private BoxView patientboxview;
        private Button groupbutton;
        private BoxView groupboxview;
        private Button chatbutton;
        private BoxView chatboxview;
        private ListView messagesListView;
        private UWPTabNavigationTemplate UWPNav;

        public MessagesView()
        {
            // Each handler below casts BindingContext to MessagesViewModel, so replacing the
            // context with another type makes them throw.
            this.BindingContext = new MessagesViewModel();
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            messagesView = this;

            var grid = new Grid { RowSpacing = 0 };
            grid.Padding = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 49) : new Thickness(0);
            grid.Effects.Add(new SafeAreaPaddingEffect());
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });

            grid.Children.Add(new NavigationTemplate());

            var filterButtongrid = new Grid { Margin = new Thickness(0), Padding = new Thickness(0) };
            Grid.SetRow(filterButtongrid, 1);
            filterButtongrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            filterButtongrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            filterButtongrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            filterButtongrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            filterButtongrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            filterButtongrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


            Grid allGrid = new Grid() { Margin = new Thickness(0), Padding = new Thickness(0) };
            allbutton = new Button() { Style = (Style)Application.Current.Resources["HomeListHeaderButton"], Text = "All", };
            allbutton.Clicked += allbutton_Clicked;
            allGrid.Children.Add(allbutton);
            allboxview = new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.End };
            allGrid.Children.Add(allboxview);
            filterButtongrid.Children.Add(allGrid, 0, 0);


            var patientGrid = new Grid { Margin = new Thickness(0), Padding = new Thickness(0) };
            patientbutton = new Button { Style = (Style)Application.Current.Resources["HomeListHeaderButton"], Text = "Patient" };
            patientbutton.Clicked += patientbutton_Clicked;
            patientGrid.Children.Add(patientbutton);
            patientboxview = new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.End };
            patientGrid.Children.Add(patientboxview);
            filterButtongrid.Children.Add(patientGrid, 1, 0);


            var groupGrid = new Grid { Margin = new Thickness(0), Padding = new Thickness(0) };
            groupbutton = new Button { Style = (Style)Application.Current.Resources["HomeListHeaderButton"], Text = "Group" };
            groupbutton.Clicked += groupbutton_Clicked;
            groupGrid.Children.Add(groupbutton);
            groupboxview = new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.End };
            groupGrid.Children.Add(groupboxview);
            filterButtongrid.Children.Add(groupGrid, 2, 0);


            Grid chatGrid = new Grid { Margin = new Thickness(0), Padding = new Thickness(0) };
            chatbutton = new Button { Style = (Style)Application.Current.Resources["HomeListHeaderButton"], Text = "Private" };
            chatbutton.Clicked += chatbutton_Clicked;
            chatGrid.Children.Add(chatbutton);
            chatboxview = new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.End };
            chatGrid.Children.Add(chatboxview);
            filterButtongrid.Children.Add(chatGrid, 3, 0);


            messagesListView = new ListView();
            Grid.SetRow(messagesListView, 1);
            Grid.SetColumnSpan(messagesListView, 4);
            messagesListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Messages");
            messagesListView.Style = (Style)Application.Current.Resources["TabbedListViewStyle"];
            messagesListView.ItemTemplate = new DataTemplate(() =>
            {
                Grid gridc = new Grid()
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(10, 5),
                    RowSpacing = 2,
                };
                gridc.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                gridc.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
                gridc.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });

                gridc.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75, GridUnitType.Absolute) });
                gridc.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });
                gridc.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                gridc.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) });


                var avatarImage = new ContentView() { };
                avatarImage.BackgroundColor = Color.FromHex("#DCEDFB");

                var guest = new ContentView() { Style = (Style)Application.Current.Resources["AvatarImageStyle"], WidthRequest = 30, HeightRequest = 30, Content = new Image { Source = "ic_header_legend.png" }, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                guest.Effects.Add(new ColorTintEffect { EffectColor = Color.FromHex("#4D96D8") });

                var personIcon = new ContentView() { Style = (Style)Application.Current.Resources["AvatarImageStyle"], WidthRequest = 30, HeightRequest = 30, Content = new Image { Source = "ic_header_person.png" }, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                personIcon.Effects.Add(new ColorTintEffect { EffectColor = Color.FromHex("#4D96D8") });

                var contactIcon = new ContentView() { Style = (Style)Application.Current.Resources["AvatarImageStyle"], WidthRequest = 30, HeightRequest = 30, Content = new Image { Source = "ic_header_groups.png" }, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                contactIcon.Effects.Add(new ColorTintEffect { EffectColor = Color.FromHex("#4D96D8") });

                var providerIcon = new ContentView() { Style = (Style)Application.Current.Resources["AvatarImageStyle"], WidthRequest = 30, HeightRequest = 30, Content = new Image { Source = "ic_header_people.png" }, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                providerIcon.Effects.Add(new ColorTintEffect { EffectColor = Color.FromHex("#4D96D8") });

                var customerServiceIcon = new ContentView() { Style = (Style)Application.Current.Resources["AvatarImageStyle"], WidthRequest = 30, HeightRequest = 30, Content = new Image { Source = "ic_header_headphone.png" }, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
                customerServiceIcon.Effects.Add(new ColorTintEffect { EffectColor = Color.FromHex("#4D96D8") });

                var unreadCountlabel = new Label
                {
                    Text = "",
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    BackgroundColor = Color.Red,
                    TextColor = Color.White,
                    WidthRequest = 18,
                    HeightRequest = 18,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(-20, 10, 0, 0),
                    IsVisible = false,
                };
                var unreadCountView = new ContentView
                {
                    Content = unreadCountlabel,
                    IsVisible = false
                };

                avatarImage.SetBinding(ContentView.ContentProperty, new Binding("Recipient.Role", converter: new IconConverter(), converterParameter: new AvatarPhotoTwo { contact = guest, provider = providerIcon, csr = customerServiceIcon, patient = personIcon }));
                var titleLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["RecipientLabelName"],
                    

                    // Limits the display of the name (and capabilities) to one line-- excess chars truncated with ellipses
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                titleLabel.SetBinding(Label.TextProperty, new Binding("Recipient.Name", converter: new NameConverter()));

                var priorityIcon = new Image()
                {
                    WidthRequest = 16,
                    HeightRequest = 16,
                    Margin = new Thickness(0, 12, 0, -6),
                    Source = "ic_not_urgent_dot.png"
                };
                priorityIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("Thread.IsUrgentToGuest"));

                Label categoryLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 16,
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation

                };
                categoryLabel.SetBinding(Label.TextProperty, new Binding("Thread.Subject"));


                Label date = new Label
                {
                    FontSize = 12,
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                date.SetBinding(Label.TextProperty, new Binding("LastMessage.UtcTimeStamp", BindingMode.Default, new MessagesDateConvertor()));

                var spacerLabel = new Label()
                {
                    Text = " "
                };

                Grid.SetRow(avatarImage, 0);
                Grid.SetColumn(avatarImage, 0);

                Grid.SetRow(priorityIcon, 0);
                Grid.SetColumn(priorityIcon, 1);

                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 2);

                Grid.SetRow(date, 0);
                Grid.SetColumn(date, 3);

                Grid.SetRow(unreadCountView, 0);
                Grid.SetColumn(unreadCountView, 0);

                Grid.SetRow(categoryLabel, 1);
                Grid.SetColumn(categoryLabel, 1);
                Grid.SetColumnSpan(categoryLabel, 3);

                Grid.SetRow(spacerLabel, 2);
                Grid.SetColumn(spacerLabel, 1);

                unreadCountView.SetBinding(ContentView.ContentProperty, new Binding(".", converter: new UnreadMessagesFormatConverter()));
                unreadCountlabel.SetBinding(Label.IsVisibleProperty, new Binding(".", converter: new UnreadMessagesVisibleNonZeroConverter()));
                unreadCountView.SetBinding(ContentView.IsVisibleProperty, new Binding(".", converter: new UnreadMessagesVisibleNonZeroConverter()));

                gridc.Children.Add(avatarImage);
                gridc.Children.Add(priorityIcon);

                gridc.Children.Add(titleLabel);
                gridc.Children.Add(date);
                gridc.Children.Add(unreadCountView);
                gridc.Children.Add(categoryLabel);
                gridc.Children.Add(spacerLabel);
                return new ViewCell { View = gridc };
            });

            messagesListView.ItemSelected += messagesListView_ItemSelected;

            filterButtongrid.Children.Add(messagesListView);


            var loadingLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(loadingLabel, 1);
            Grid.SetColumnSpan(loadingLabel, 4);

            loadingLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowLoadingMessages");
            loadingLabel.SetBinding(Label.TextProperty, "EmptyListDisplayText");

            filterButtongrid.Children.Add(loadingLabel);

            var emptyListShellFilter = new ShellFilterActiveTemplate
            {
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRowSpan(emptyListShellFilter, 2);
            Grid.SetColumnSpan(emptyListShellFilter, 4);

            filterButtongrid.Children.Add(emptyListShellFilter);

            grid.Children.Add(filterButtongrid);

            UWPNav = new UWPTabNavigationTemplate
            {
                IsVisible = Device.RuntimePlatform != Device.iOS && Device.RuntimePlatform != Device.Android,
            };
            Grid.SetRow(UWPNav, 2);

            grid.Children.Add(UWPNav);

            Content = grid;
        }

        /// <summary>
        /// Each filter handler passes its FilterTypes value as an int to ToggleFilter.
        /// </summary>
        private void allbutton_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                ((MessagesViewModel)BindingContext).ToggleFilter((int)MessagesViewModel.FilterTypes.All);
            });
        }


        private void patientbutton_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                ((MessagesViewModel)BindingContext).ToggleFilter((int)MessagesViewModel.FilterTypes.Patient);
            });
        }


        private void groupbutton_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                ((MessagesViewModel)BindingContext).ToggleFilter((int)MessagesViewModel.FilterTypes.Group);
            });
        }


        private void chatbutton_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                ((MessagesViewModel)BindingContext).ToggleFilter((int)MessagesViewModel.FilterTypes.Chat);
            });
        }

        private void messagesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with null; this check ignores
            // that second event.
            if(e.SelectedItem != null)
            {
                // The loading toggle wraps the awaited selection, and the list selection is
                // cleared afterwards so the same thread can be picked again; if
                // ToggleSelectedMessage throws, the later steps do not run.
                Device.BeginInvokeOnMainThread(async () => {
                    ((MessagesViewModel)BindingContext).ToggleLoadingMessages();
                    await((MessagesViewModel)BindingContext).ToggleSelectedMessage(e.SelectedItem);
                    ((ListView)sender).SelectedItem = null;
                    ((MessagesViewModel)BindingContext).ToggleLoadingMessages();
                });
            }
        }
    }
}
