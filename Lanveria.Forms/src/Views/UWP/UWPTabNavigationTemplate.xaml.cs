/*
 * Provides a four-button tab bar that swaps the current tab page on the navigation stack and
 * highlights the active tab. Each click handler passes a page held by App to NavigateToTabAsync.
 * The accent colour is a static shared by all instances and is reloaded from application resources
 * on each construction.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.UWP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UWPTabNavigationTemplate : ContentView
    {
        static Color accentColor;

        public UWPTabNavigationTemplate()
        {
            InitializeComponent();
            accentColor = (Color)Application.Current.Resources["AccentColor"];
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            NavigateToTabAsync(App.HomeView);
        }
        void Button_Clicked_1(object sender, EventArgs e)
        {
            NavigateToTabAsync(App.MessagesView);
        }
        void Button_Clicked_2(object sender, EventArgs e)
        {
            NavigateToTabAsync(App.CareView);
        }
        void Button_Clicked_3(object sender, EventArgs e)
        {
            NavigateToTabAsync(App.ProfileView);
        }

        /// <summary>
        /// Skips pages already on the stack. Otherwise it pushes without animation and then drops
        /// the page at index 1, so [Root, Home] becomes [Root, Home, Messages] and then [Root,
        /// Messages].
        /// </summary>
        async Task NavigateToTabAsync(Page tabPage)
        {
            if (Navigation.NavigationStack.Contains(tabPage))
                return;
            await Navigation.PushAsync(tabPage, false);

            Page pageToRemove = Navigation.NavigationStack[1];
            Navigation.RemovePage(pageToRemove);
        }

        /// <summary>
        /// Resets every button to black first, so only the button matching the name gets the accent
        /// colour, with Cases selecting careButton. An unmatched name leaves all four black.
        /// </summary>
        public void SetButtonColors(string from)
        {
            homeButton.TextColor = Color.Black;
            messagesButton.TextColor = Color.Black;
            careButton.TextColor = Color.Black;
            profileButton.TextColor = Color.Black;

            if (from == "Home")
            {
                homeButton.TextColor = accentColor;
            }
            if (from == "Messages")
            {
                messagesButton.TextColor = accentColor;
            }
            if (from == "Cases")
            {
                careButton.TextColor = accentColor;
            }
            if (from == "Profile")
            {
                profileButton.TextColor = accentColor;
            }
        }
    }
}
