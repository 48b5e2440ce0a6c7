using Xamarin.Forms;
using Lanveria.XamarinForms.Controls;
using Lanveria.XamarinForms.Controls.Effects;
using Lanveria.XamarinForms.Controls.Renderers;

namespace Lanveria.Forms.Views.Profile {

    public partial class InvitationView : ContentPage {

        private void InitializeComponent() {
            this.ControlTemplate = GetResource<ControlTemplate>("FullScreenLoadingTemplate");

            var rootGrid = new Grid();
            rootGrid.Effects.Add(new SafeAreaPaddingEffect());
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header with back button and title
            var headerGrid = new Grid();
            headerGrid.Style = GetResource<Style>("ModalHeaderGridStyle");
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var backButton = new Button();
            backButton.SetBinding(Button.CommandProperty, "BackCommand");
            backButton.Style = GetResource<Style>("BackButtonStyle");
            headerGrid.Children.Add(backButton);

            var titleLabel = new Label();
            Grid.SetColumn(titleLabel, 1);
            titleLabel.Style = GetResource<Style>("ModalHeaderTitleStyle");
            titleLabel.SetBinding(Label.TextProperty, "Title");
            headerGrid.Children.Add(titleLabel);

            rootGrid.Children.Add(headerGrid);

            // Content
            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);
            contentGrid.Style = GetResource<Style>("ModalContentGridStyle");
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var questionLabel = new Label();
            questionLabel.LineBreakMode = LineBreakMode.WordWrap;
            questionLabel.Style = GetResource<Style>("LargeLabelStyle");
            questionLabel.Text = "How would you like to invite your colleague?";
            contentGrid.Children.Add(questionLabel);

            // Channel choice
            var optionsGrid = new Grid();
            Grid.SetRow(optionsGrid, 1);
            optionsGrid.Padding = new Thickness(0, 10, 0, 0);
            optionsGrid.ColumnDefinitions.Add(new ColumnDefinition());
            optionsGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var viaMobileButton = new ExtendedButtonControl();
            viaMobileButton.SetBinding(VisualElement.BackgroundColorProperty, "Model.MobileBackgroundColor");
            viaMobileButton.SetBinding(Button.CommandProperty, "ViaMobileCommand");
            viaMobileButton.ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5);
            viaMobileButton.SetValue(ExtendedButtonControl.IsLeftAlignedProperty, true);
            viaMobileButton.Style = GetResource<Style>("ImageSourceButtonStyle");
            viaMobileButton.Text = "via Mobile";
            viaMobileButton.ImageSource = CreateGlyphSource("\uF369", "Accent2Color");
            optionsGrid.Children.Add(viaMobileButton);

            var viaEmailButton = new ExtendedButtonControl();
            Grid.SetColumn(viaEmailButton, 1);
            viaEmailButton.SetBinding(VisualElement.BackgroundColorProperty, "Model.EmailBackgroundColor");
            viaEmailButton.SetBinding(Button.CommandProperty, "ViaEmailCommand");
            viaEmailButton.ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5);
            viaEmailButton.SetValue(ExtendedButtonControl.IsLeftAlignedProperty, true);
            viaEmailButton.Style = GetResource<Style>("ImageSourceButtonStyle");
            viaEmailButton.Text = "via Email";
            viaEmailButton.ImageSource = CreateGlyphSource("\uF1EE", "Accent2Color");
            optionsGrid.Children.Add(viaEmailButton);

            contentGrid.Children.Add(optionsGrid);

            // Email entry
            var emailGrid = new Grid();
            Grid.SetRow(emailGrid, 2);
            emailGrid.SetBinding(VisualElement.IsVisibleProperty, "Model.DisplayEmailEntry");
            emailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            emailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            emailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            emailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            emailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var emailNameEntry = new EntryControl();
            Grid.SetColumnSpan(emailNameEntry, 2);
            emailNameEntry.SetValue(EntryControl.PlaceholderTextProperty, "Name");
            emailNameEntry.SetBinding(EntryControl.TextProperty, "Model.Name");
            emailGrid.Children.Add(emailNameEntry);

            var emailAddressEntry = new EntryControl();
            Grid.SetRow(emailAddressEntry, 1);
            emailAddressEntry.SetBinding(EntryControl.ErrorTextProperty, "Model.EmailAddressValidationText");
            emailAddressEntry.SetBinding(EntryControl.HasErrorProperty, "Model.IsNotValidEmailAddress");
            emailAddressEntry.SetValue(EntryControl.KeyboardProperty, Keyboard.Email);
            emailAddressEntry.SetValue(EntryControl.PlaceholderTextProperty, "Email address");
            emailAddressEntry.SetBinding(EntryControl.TextProperty, "Model.EmailAddress");
            emailGrid.Children.Add(emailAddressEntry);

            var emailContactsButton = new Button();
            Grid.SetRow(emailContactsButton, 1);
            Grid.SetColumn(emailContactsButton, 1);
            emailContactsButton.SetBinding(Button.CommandProperty, "GetContactCommand");
            emailContactsButton.IsVisible = Device.RuntimePlatform != Device.UWP;
            emailContactsButton.Style = GetResource<Style>("ContactsButtonStyle");
            emailGrid.Children.Add(emailContactsButton);

            var emailCarespacePicker = new PickerControl();
            Grid.SetRow(emailCarespacePicker, 2);
            Grid.SetColumnSpan(emailCarespacePicker, 2);
            emailCarespacePicker.ItemDisplayBinding = "Name";
            emailCarespacePicker.SetBinding(PickerControl.ItemsSourceProperty, "Carespaces");
            emailCarespacePicker.SetValue(PickerControl.PlaceholderTextProperty, "Carespace");
            emailCarespacePicker.SetBinding(PickerControl.SelectedItemProperty, "Model.Carespace");
            emailGrid.Children.Add(emailCarespacePicker);

            contentGrid.Children.Add(emailGrid);

            // Phone number entry
            var phoneGrid = new Grid();
            Grid.SetRow(phoneGrid, 2);
            phoneGrid.SetBinding(VisualElement.IsVisibleProperty, "Model.DisplayPhoneNumberEntry");
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            phoneGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            phoneGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var phoneNameEntry = new EntryControl();
            Grid.SetColumnSpan(phoneNameEntry, 2);
            phoneNameEntry.SetValue(EntryControl.PlaceholderTextProperty, "Name");
            phoneNameEntry.SetBinding(EntryControl.TextProperty, "Model.Name");
            phoneGrid.Children.Add(phoneNameEntry);

            var phoneNumberControl = new PhoneNumberControl();
            Grid.SetRow(phoneNumberControl, 1);
            phoneNumberControl.SetBinding(PhoneNumberControl.CountryCodeProperty, "Model.CountryCode");
            phoneNumberControl.SetBinding(PhoneNumberControl.ErrorTextProperty, "Model.PhoneNumberValidationText");
            phoneNumberControl.SetBinding(PhoneNumberControl.HasErrorProperty, "Model.IsNotValidPhoneNumber");
            phoneNumberControl.SetValue(PhoneNumberControl.PlaceholderTextProperty, "Phone number");
            phoneNumberControl.SetBinding(PhoneNumberControl.TextProperty, "Model.PhoneNumber");
            phoneGrid.Children.Add(phoneNumberControl);

            var phoneContactsButton = new Button();
            Grid.SetRow(phoneContactsButton, 1);
            Grid.SetColumn(phoneContactsButton, 1);
            phoneContactsButton.SetBinding(Button.CommandProperty, "GetContactCommand");
            phoneContactsButton.IsVisible = Device.RuntimePlatform != Device.UWP;
            phoneContactsButton.Style = GetResource<Style>("ContactsButtonStyle");
            phoneGrid.Children.Add(phoneContactsButton);

            var phoneCarespacePicker = new PickerControl();
            Grid.SetRow(phoneCarespacePicker, 2);
            Grid.SetColumnSpan(phoneCarespacePicker, 2);
            phoneCarespacePicker.ItemDisplayBinding = "Name";
            phoneCarespacePicker.SetBinding(PickerControl.ItemsSourceProperty, "Carespaces");
            phoneCarespacePicker.SetValue(PickerControl.PlaceholderTextProperty, "Carespace");
            phoneCarespacePicker.SetBinding(PickerControl.SelectedItemProperty, "SelectedCarespace", BindingMode.TwoWay);
            phoneGrid.Children.Add(phoneCarespacePicker);

            contentGrid.Children.Add(phoneGrid);

            // Invite button
            var inviteButton = new ExtendedButtonControl();
            Grid.SetRow(inviteButton, 3);
            inviteButton.SetBinding(Button.CommandProperty, "InviteCommand");
            inviteButton.ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5);
            inviteButton.SetBinding(VisualElement.IsEnabledProperty, "Model.IsValid");
            inviteButton.SetValue(ExtendedButtonControl.IsLeftAlignedProperty, true);
            inviteButton.SetBinding(VisualElement.IsVisibleProperty, "Model.NotDisplayviaLabels");
            inviteButton.Style = GetResource<Style>("OrangeImageSourceButtonStyle");
            inviteButton.Text = "Invite";
            inviteButton.TextColor = GetResource<Color>("BackgroundColor");
            inviteButton.ImageSource = CreateGlyphSource("\uF014", "BackgroundColor");
            contentGrid.Children.Add(inviteButton);

            rootGrid.Children.Add(contentGrid);

            this.Content = rootGrid;
        }

        private static FontImageSource CreateGlyphSource(string glyph, string colorKey) {
            var source = new FontImageSource();
            source.FontFamily = GetResource<string>("MaterialFontFamily");
            source.Glyph = glyph;
            source.Size = GetResource<double>("DefaultButtonFontImageSize");
            source.Color = GetResource<Color>(colorKey);
            return source;
        }

        private static T GetResource<T>(string key) {
            return (T)Application.Current.Resources[key];
        }
    }
}
