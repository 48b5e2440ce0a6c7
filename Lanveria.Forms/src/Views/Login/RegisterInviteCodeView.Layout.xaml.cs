/*
 * Builds the invite-code registration page in code: a back button above a scrolling form with a
 * brand header, a mobile-or-email invite choice, the matching entry fields, an invite code entry,
 * a register button and help and log-in links. The controls bind to commands and to properties
 * under registerInviteCode.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Lanveria.Forms.ViewModels.Login;
using Lanveria.XamarinForms.Controls;
using Lanveria.XamarinForms.Controls.Effects;
using Lanveria.XamarinForms.Controls.Renderers;

namespace Lanveria.Forms.Views.Login
{
    public partial class RegisterInviteCodeView : ContentPage
    {

        private Label titlelabel;
        private PhoneNumberControl Entry_PhoneNumber;
        private EntryControl Entry_EmailAddress;

        public RegisterInviteCodeView(bool displayBackButton = true, bool escapee = false, string passengerGroup = null)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the application resource directly; an absent key or a value of another type
        /// throws.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            ControlTemplate = GetResource<ControlTemplate>("FullScreenLoadingTemplate");

            var rootGrid = new Grid();
            rootGrid.Effects.Add(new SafeAreaPaddingEffect());
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var backButton = new Button
            {
                Margin = new Thickness(15),
                HorizontalOptions = LayoutOptions.Start,
                Style = GetResource<Style>("LoginBackButtonStyle")
            };
            backButton.SetBinding(Button.CommandProperty, "BackCommand");
            rootGrid.Children.Add(backButton);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            var contentGrid = new Grid
            {
                Style = GetResource<Style>("ModalContentGridStyle")
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Brand header
            var brandLabel = new Label
            {
                FontFamily = GetResource<string>("RobotoBold"),
                FontSize = 46,
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.CharacterWrap,
                Text = "Lanveria™",
                TextColor = GetResource<Color>("PrimaryColor")
            };
            Grid.SetRow(brandLabel, 0);
            contentGrid.Children.Add(brandLabel);

            // Greeting
            var greetingStack = new StackLayout
            {
                Spacing = 1
            };
            Grid.SetRow(greetingStack, 1);

            var helloLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = GetResource<string>("RobotoBold"),
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.CharacterWrap,
                Style = GetResource<Style>("LargeLabelStyle"),
                Text = "Hello there!",
                TextColor = GetResource<Color>("AccentColor")
            };
            greetingStack.Children.Add(helloLabel);

            var joinLabel = new Label
            {
                Padding = new Thickness(0, 20, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontFamily = GetResource<string>("RobotoBold"),
                HorizontalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = GetResource<Style>("LargeLabelStyle"),
                Text = "Join the Lanveria Community",
                TextColor = GetResource<Color>("AccentColor")
            };
            greetingStack.Children.Add(joinLabel);
            contentGrid.Children.Add(greetingStack);

            // Form
            var formStack = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                Spacing = 10
            };
            Grid.SetRow(formStack, 2);

            var choiceGrid = new Grid();
            choiceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            choiceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            choiceGrid.ColumnDefinitions.Add(new ColumnDefinition());
            choiceGrid.ColumnDefinitions.Add(new ColumnDefinition());

            titlelabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                BackgroundColor = GetResource<Color>("BackgroundColor"),
                LineBreakMode = LineBreakMode.WordWrap,
                Style = GetResource<Style>("MediumLabelStyle"),
                Text = "How did you receive your invite?",
                TextColor = GetResource<Color>("TextColor")
            };
            Grid.SetColumnSpan(titlelabel, 2);
            choiceGrid.Children.Add(titlelabel);

            var viaMobileButton = new ExtendedButtonControl
            {
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5),
                HorizontalOptions = LayoutOptions.Center,
                Style = GetResource<Style>("ImageSourceButtonStyle"),
                Text = "via Mobile",
                ImageSource = new FontImageSource
                {
                    FontFamily = GetResource<string>("MaterialFontFamily"),
                    Glyph = "\uF369",
                    Size = GetResource<double>("DefaultButtonFontImageSize"),
                    Color = GetResource<Color>("Accent2Color")
                }
            };
            Grid.SetRow(viaMobileButton, 1);
            viaMobileButton.SetBinding(VisualElement.BackgroundColorProperty, "registerInviteCode.MobileBackgroundColor");
            viaMobileButton.SetBinding(Button.CommandProperty, "ViaMobileCommand");
            viaMobileButton.SetValue(ExtendedButtonControl.IsLeftAlignedProperty, true);
            choiceGrid.Children.Add(viaMobileButton);

            var viaEmailButton = new ExtendedButtonControl
            {
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5),
                HorizontalOptions = LayoutOptions.Center,
                Style = GetResource<Style>("ImageSourceButtonStyle"),
                Text = "via Email",
                ImageSource = new FontImageSource
                {
                    FontFamily = GetResource<string>("MaterialFontFamily"),
                    Glyph = "\uF1EE",
                    Size = GetResource<double>("DefaultButtonFontImageSize"),
                    Color = GetResource<Color>("Accent2Color")
                }
            };
            Grid.SetRow(viaEmailButton, 1);
            Grid.SetColumn(viaEmailButton, 1);
            viaEmailButton.SetBinding(VisualElement.BackgroundColorProperty, "registerInviteCode.EmailBackgroundColor");
            viaEmailButton.SetBinding(Button.CommandProperty, "ViaEmailCommand");
            viaEmailButton.SetValue(ExtendedButtonControl.IsLeftAlignedProperty, true);
            choiceGrid.Children.Add(viaEmailButton);
            formStack.Children.Add(choiceGrid);

            Entry_PhoneNumber = new PhoneNumberControl();
            Entry_PhoneNumber.SetBinding(PhoneNumberControl.CountryCodeProperty, "registerInviteCode.CountryCode");
            Entry_PhoneNumber.SetBinding(PhoneNumberControl.ErrorTextProperty, "registerInviteCode.PhoneNumberValidationText");
            Entry_PhoneNumber.SetBinding(PhoneNumberControl.HasErrorProperty, "registerInviteCode.IsNotValidPhoneNumber");
            Entry_PhoneNumber.SetBinding(VisualElement.IsTabStopProperty, "registerInviteCode.DisplayPhoneNumberEntry");
            Entry_PhoneNumber.SetBinding(VisualElement.IsVisibleProperty, "registerInviteCode.DisplayPhoneNumberEntry");
            Entry_PhoneNumber.SetValue(PhoneNumberControl.PlaceholderTextProperty, "Mobile number");
            Entry_PhoneNumber.SetValue(PhoneNumberControl.ReturnTypeProperty, ReturnType.Next);
            Entry_PhoneNumber.TabIndex = 1;
            Entry_PhoneNumber.SetBinding(PhoneNumberControl.TextProperty, "registerInviteCode.LineNumber");
            formStack.Children.Add(Entry_PhoneNumber);

            Entry_EmailAddress = new EntryControl();
            Entry_EmailAddress.SetBinding(EntryControl.ErrorTextProperty, "registerInviteCode.EmailAddressValidationText");
            Entry_EmailAddress.SetBinding(EntryControl.HasErrorProperty, "registerInviteCode.IsNotValidEmailAddress");
            Entry_EmailAddress.SetBinding(VisualElement.IsTabStopProperty, "registerInviteCode.DisplayEmailEntry");
            Entry_EmailAddress.SetBinding(VisualElement.IsVisibleProperty, "registerInviteCode.DisplayEmailEntry");
            Entry_EmailAddress.SetValue(EntryControl.KeyboardProperty, Keyboard.Email);
            Entry_EmailAddress.SetValue(EntryControl.PlaceholderTextProperty, "Email address");
            Entry_EmailAddress.SetValue(EntryControl.ReturnTypeProperty, ReturnType.Next);
            Entry_EmailAddress.TabIndex = 2;
            Entry_EmailAddress.SetBinding(EntryControl.TextProperty, "registerInviteCode.EmailAddress");
            formStack.Children.Add(Entry_EmailAddress);

            var inviteCodeEntry = new PinEntryControl();
            inviteCodeEntry.SetBinding(PinEntryControl.ErrorTextProperty, "registerInviteCode.TokenCodeValidationText");
            inviteCodeEntry.SetBinding(PinEntryControl.HasErrorProperty, "registerInviteCode.IsNotValidInviteCode");
            inviteCodeEntry.SetBinding(VisualElement.IsVisibleProperty, "registerInviteCode.DisplayInviteCodeEntry");
            inviteCodeEntry.TabIndex = 3;
            inviteCodeEntry.SetBinding(PinEntryControl.TextProperty, "registerInviteCode.InviteCode");
            formStack.Children.Add(inviteCodeEntry);

            var registerFrame = new Frame
            {
                Margin = new Thickness(0)
            };
            registerFrame.SetBinding(VisualElement.IsEnabledProperty, "registerInviteCode.IsValid");
            registerFrame.SetBinding(VisualElement.IsVisibleProperty, "registerInviteCode.DisplayRegister");
            registerFrame.Style = GetResource<Style>("FrameIconButtonStyle");
            var registerTap = new TapGestureRecognizer();
            registerTap.SetBinding(TapGestureRecognizer.CommandProperty, "NewUserRegisterCommand");
            registerFrame.GestureRecognizers.Add(registerTap);

            var registerStack = new StackLayout
            {
                Padding = GetResource<Thickness>("DefaultPadding"),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = GetResource<double>("DefaultSpacing")
            };
            var registerLabel = new Label
            {
                Text = "Register",
                TextColor = GetResource<Color>("BackgroundColor"),
                VerticalOptions = LayoutOptions.Center
            };
            registerStack.Children.Add(registerLabel);
            registerFrame.Content = registerStack;
            formStack.Children.Add(registerFrame);
            contentGrid.Children.Add(formStack);

            // Help link
            var helpStack = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 1,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(helpStack, 3);

            var needHelpLabel = new Label
            {
                Style = GetResource<Style>("BodyLabelStyle"),
                Text = "Need Help?   ",
                TextColor = GetResource<Color>("PrimaryColor")
            };
            helpStack.Children.Add(needHelpLabel);

            var goToHelpLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                Style = GetResource<Style>("BodyLabelStyle"),
                Text = "Go to Help",
                TextColor = GetResource<Color>("PrimaryColor")
            };
            var helpTap = new TapGestureRecognizer();
            helpTap.SetBinding(TapGestureRecognizer.CommandProperty, "NeedHelpCommand");
            goToHelpLabel.GestureRecognizers.Add(helpTap);
            helpStack.Children.Add(goToHelpLabel);
            contentGrid.Children.Add(helpStack);

            // Login link
            var loginStack = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 20),
                Orientation = StackOrientation.Horizontal,
                Spacing = 1,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(loginStack, 4);

            var alreadyRegisteredLabel = new Label
            {
                Style = GetResource<Style>("BodyLabelStyle"),
                Text = "Already registered?   ",
                TextColor = GetResource<Color>("PrimaryColor")
            };
            loginStack.Children.Add(alreadyRegisteredLabel);

            var logInLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                Style = GetResource<Style>("BodyLabelStyle"),
                Text = "Log In",
                TextColor = GetResource<Color>("PrimaryColor")
            };
            var logInTap = new TapGestureRecognizer();
            logInTap.SetBinding(TapGestureRecognizer.CommandProperty, "OldUserCommand");
            logInLabel.GestureRecognizers.Add(logInTap);
            loginStack.Children.Add(logInLabel);
            contentGrid.Children.Add(loginStack);

            scrollView.Content = contentGrid;
            rootGrid.Children.Add(scrollView);
            Content = rootGrid;
        }

    }

}
