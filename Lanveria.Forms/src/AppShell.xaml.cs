/*
 * Sets up the app's Xamarin.Forms shell: it registers the "login" route and opens the second tab
 * on construction. After each navigation that lands on "//messages", it takes a pending channel
 * request stored on App, clears it and opens that chat channel.
 */
using System;
using Xamarin.Forms;
using Lanveria.Forms.Views.Login;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Forms.ViewManagement;

namespace Lanveria.Forms
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            Routing.RegisterRoute("login", typeof(LoginHomeView));
            // Index 1 is the second section, so this throws if the current item has fewer than
            // two.
            CurrentItem.CurrentItem = CurrentItem.Items[1];
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnNavigated(ShellNavigatedEventArgs args)
        {
            base.OnNavigated(args);

            System.Console.WriteLine(string.Format("{0} {1}", args?.Source, args?.Previous?.Location));
            if (args?.Current?.Location.ToString() == "//messages" &&
                App.PendingNavigationRequest != null)
            {
                // Pending requests of any other type are left in place.
                var request = App.PendingNavigationRequest as ChannelNavigationRequest;

                if (request != null)
                {
                    string channelId = request.ChannelId;

                    LogManager.Debug("Pending navigation request exists in viewmodel locator startup... navigating to channel " + request.ChannelId);

                    // The request is cleared before navigating, so a later arrival at "//messages"
                    // does not replay it.
                    App.PendingNavigationRequest = null;
                    App.NavigateChatChannel(channelId, false);
                }
            }
        }
    }
}
