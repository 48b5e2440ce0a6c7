/*
 * Builds the login page in code, binding its entries, buttons and taps to command and
 * loginHomeModel paths on the page's binding context.
 */
namespace Lanveria.Forms.Views.Login {
	using Lanveria.XamarinForms.Controls;
	using Lanveria.XamarinForms.Controls.Effects;
	using Lanveria.XamarinForms.Controls.Renderers;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	public partial class LoginHomeView : ContentPage {
		
		private Label titlelabel;
		private EntryControl Entry_EmailAddress;
		private PhoneNumberControl Entry_PhoneNumber;
		
		private void InitializeComponent() {
			ControlTemplate = GetResource<ControlTemplate>("FullScreenLoadingTemplate");

			var backButton = new Button {
				Style = GetResource<Style>("LoginBackButtonStyle")
			};
			backButton.SetBinding(Button.CommandProperty, "BackCommand");

			var headerGrid = new Grid {
				Margin = new Thickness(15d),
				ColumnDefinitions = {
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			Grid.SetRow(headerGrid, 0);
			headerGrid.Children.Add(backButton);

			var appNameLabel = new Label {
				Margin = new Thickness(0d, 0d, 0d, 40d),
				FontFamily = GetResource<string>("RobotoBold"),
				FontSize = 46d,
				LineBreakMode = LineBreakMode.CharacterWrap,
				Text = "Lanveria™",
				TextColor = GetResource<Color>("PrimaryColor")
			};
			Grid.SetRow(appNameLabel, 0);

			var welcomeLabel = new Label {
				FontAttributes = FontAttributes.Bold,
				FontFamily = GetResource<string>("RobotoBold"),
				LineBreakMode = LineBreakMode.CharacterWrap,
				Style = GetResource<Style>("LargeLabelStyle"),
				Text = "Welcome back",
				TextColor = GetResource<Color>("AccentColor")
			};
			Grid.SetRow(welcomeLabel, 1);

			titlelabel = new Label {
				StyleId = "titlelabel",
				Margin = new Thickness(0d, 0d, 0d, 10d),
				BackgroundColor = GetResource<Color>("BackgroundColor"),
				LineBreakMode = LineBreakMode.WordWrap,
				Style = GetResource<Style>("MediumLabelStyle"),
				Text = "How would you like to Log In?",
				TextColor = GetResource<Color>("TextColor")
			};
			Grid.SetColumnSpan(titlelabel, 2);

			var viaMobileButton = new ExtendedButtonControl {
				ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5d),
				Style = GetResource<Style>("ImageSourceButtonStyle"),
				Text = "via Mobile",
				ImageSource = new FontImageSource {
					FontFamily = GetResource<string>("MaterialFontFamily"),
					Glyph = "\uF369",
					Size = GetResource<double>("DefaultButtonFontImageSize"),
					Color = GetResource<Color>("Accent2Color")
				}
			};
			Grid.SetRow(viaMobileButton, 1);
			viaMobileButton.SetBinding(VisualElement.BackgroundColorProperty, "loginHomeModel.MobileBackgroundColor");
			viaMobileButton.SetBinding(Button.CommandProperty, "ViaMobileCommand");
			viaMobileButton.SetValue(ExtendedButtonControl.IsLeftAlignedProperty, true);

			var viaEmailButton = new ExtendedButtonControl {
				ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5d),
				Style = GetResource<Style>("ImageSourceButtonStyle"),
				Text = "via Email",
				ImageSource = new FontImageSource {
					FontFamily = GetResource<string>("MaterialFontFamily"),
					Glyph = "\uF1EE",
					Size = GetResource<double>("DefaultButtonFontImageSize"),
					Color = GetResource<Color>("Accent2Color")
				}
			};
			Grid.SetRow(viaEmailButton, 1);
			Grid.SetColumn(viaEmailButton, 1);
			viaEmailButton.SetBinding(VisualElement.BackgroundColorProperty, "loginHomeModel.EmailBackgroundColor");
			viaEmailButton.SetBinding(Button.CommandProperty, "ViaEmailCommand");
			viaEmailButton.SetValue(ExtendedButtonControl.IsLeftAlignedProperty, true);

			var loginOptionsGrid = new Grid {
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				},
				ColumnDefinitions = {
					new ColumnDefinition(),
					new ColumnDefinition()
				}
			};
			loginOptionsGrid.Children.Add(titlelabel);
			loginOptionsGrid.Children.Add(viaMobileButton);
			loginOptionsGrid.Children.Add(viaEmailButton);

			Entry_EmailAddress = new EntryControl {
				StyleId = "Entry_EmailAddress"
			};
			Entry_EmailAddress.SetBinding(EntryControl.ErrorTextProperty, "loginHomeModel.EmailAddressValidationText");
			Entry_EmailAddress.SetBinding(EntryControl.HasErrorProperty, "loginHomeModel.IsNotValidEmailAddress");
			Entry_EmailAddress.SetBinding(VisualElement.IsVisibleProperty, "loginHomeModel.DisplayEmailEntry");
			Entry_EmailAddress.SetValue(EntryControl.KeyboardProperty, Keyboard.Email);
			Entry_EmailAddress.SetValue(EntryControl.PlaceholderTextProperty, "Email address");
			Entry_EmailAddress.SetBinding(EntryControl.ReturnCommandProperty, "LoginUserCommand");
			Entry_EmailAddress.SetValue(EntryControl.ReturnTypeProperty, ReturnType.Send);
			Entry_EmailAddress.SetBinding(EntryControl.TextProperty, "loginHomeModel.EmailAddress");

			Entry_PhoneNumber = new PhoneNumberControl {
				StyleId = "Entry_PhoneNumber"
			};
			Entry_PhoneNumber.SetBinding(PhoneNumberControl.CountryCodeProperty, "loginHomeModel.CountryCode");
			Entry_PhoneNumber.SetBinding(PhoneNumberControl.ErrorTextProperty, "loginHomeModel.PhoneNumberValidationText");
			Entry_PhoneNumber.SetBinding(PhoneNumberControl.HasErrorProperty, "loginHomeModel.IsNotValidPhoneNumber");
			Entry_PhoneNumber.SetBinding(VisualElement.IsVisibleProperty, "loginHomeModel.DisplayPhoneNumberEntry");
			Entry_PhoneNumber.SetValue(PhoneNumberControl.PlaceholderTextProperty, "Mobile number");
			Entry_PhoneNumber.SetBinding(PhoneNumberControl.ReturnCommandProperty, "LoginUserCommand");
			Entry_PhoneNumber.SetValue(PhoneNumberControl.ReturnTypeProperty, ReturnType.Send);
			Entry_PhoneNumber.SetBinding(PhoneNumberControl.TextProperty, "loginHomeModel.LineNumber");

			var loginLabel = new Label {
				Text = "Log in",
				TextColor = GetResource<Color>("BackgroundColor"),
				VerticalOptions = LayoutOptions.Center
			};

			var loginButtonContent = new StackLayout {
				Padding = GetResource<Thickness>("DefaultPadding"),
				HorizontalOptions = LayoutOptions.Center,
				Orientation = StackOrientation.Horizontal,
				Spacing = GetResource<double>("DefaultSpacing")
			};
			loginButtonContent.Children.Add(loginLabel);

			var loginTap = new TapGestureRecognizer();
			loginTap.SetBinding(TapGestureRecognizer.CommandProperty, "LoginUserCommand");

			var loginFrame = new Frame {
				Margin = new Thickness(0d),
				Style = GetResource<Style>("FrameIconButtonStyle"),
				Content = loginButtonContent
			};
			loginFrame.SetBinding(VisualElement.IsEnabledProperty, "loginHomeModel.IsValid");
			loginFrame.SetBinding(VisualElement.IsVisibleProperty, "loginHomeModel.DisplayLogin");
			loginFrame.GestureRecognizers.Add(loginTap);

			var loginStack = new StackLayout {
				Padding = new Thickness(0d, 10d, 0d, 0d),
				Spacing = 10d
			};
			Grid.SetRow(loginStack, 2);
			loginStack.Children.Add(loginOptionsGrid);
			loginStack.Children.Add(Entry_EmailAddress);
			loginStack.Children.Add(Entry_PhoneNumber);
			loginStack.Children.Add(loginFrame);

			var needHelpLabel = new Label {
				Style = GetResource<Style>("BodyLabelStyle"),
				Text = "Need Help?   ",
				TextColor = GetResource<Color>("PrimaryColor")
			};

			var helpTap = new TapGestureRecognizer();
			helpTap.SetBinding(TapGestureRecognizer.CommandProperty, "NeedHelpCommand");

			var goToHelpLabel = new Label {
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Start,
				Style = GetResource<Style>("BodyLabelStyle"),
				Text = "Go to Help",
				TextColor = GetResource<Color>("PrimaryColor")
			};
			goToHelpLabel.GestureRecognizers.Add(helpTap);

			var helpStack = new StackLayout {
				Padding = new Thickness(0d, 10d, 0d, 0d),
				Orientation = StackOrientation.Horizontal,
				Spacing = 1d,
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(helpStack, 3);
			helpStack.Children.Add(needHelpLabel);
			helpStack.Children.Add(goToHelpLabel);

			var newUserLabel = new Label {
				Style = GetResource<Style>("BodyLabelStyle"),
				Text = "New to Lanveria?   ",
				TextColor = GetResource<Color>("PrimaryColor")
			};

			var registerTap = new TapGestureRecognizer();
			registerTap.SetBinding(TapGestureRecognizer.CommandProperty, "NewUserCommand");

			var registerLabel = new Label {
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Start,
				Style = GetResource<Style>("BodyLabelStyle"),
				Text = "Register",
				TextColor = GetResource<Color>("PrimaryColor")
			};
			registerLabel.GestureRecognizers.Add(registerTap);

			var registerStack = new StackLayout {
				Padding = new Thickness(0d, 10d, 0d, 20d),
				Orientation = StackOrientation.Horizontal,
				Spacing = 1d,
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(registerStack, 4);
			registerStack.Children.Add(newUserLabel);
			registerStack.Children.Add(registerLabel);

			var contentGrid = new Grid {
				Style = GetResource<Style>("ModalContentGridStyle"),
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star },
					new RowDefinition { Height = GridLength.Auto }
				}
			};
			contentGrid.Children.Add(appNameLabel);
			contentGrid.Children.Add(welcomeLabel);
			contentGrid.Children.Add(loginStack);
			contentGrid.Children.Add(helpStack);
			contentGrid.Children.Add(registerStack);

			var scrollView = new ScrollView {
				Content = contentGrid
			};
			Grid.SetRow(scrollView, 1);

			var MainGrid = new Grid {
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star }
				}
			};
			MainGrid.Effects.Add(new SafeAreaPaddingEffect());
			MainGrid.Children.Add(headerGrid);
			MainGrid.Children.Add(scrollView);

			Content = MainGrid;
		}

		private static T GetResource<T>(string key) {
			// If the stored resource has a type other than T, this cast throws.
			return (T)Application.Current.Resources[key];
		}
	}
}
