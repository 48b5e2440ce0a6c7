/*
 * Drives the app through its screens as a user would, with each test getting a new Phone, its own
 * HOME folder and a server started on a free loopback port. The constructor sets HOME and
 * LANVERIA_SERVER before any phone starts, because the phone reads both, and Dispose stops the
 * current phone before the server. Tests script the phone with text commands such as "tap" and
 * "type" and assert on the screen text it returns, polling with Until wherever the app reacts
 * later. LogIn and LogInOther walk the email login flow and take the one-time code straight from
 * the server's state.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LanveriaDevice;
using Lanveria.Server;
using Xunit;
using Ioc = Lanveria.Mobile.Mothership.Application.Ioc;

namespace Lanveria.Tests
{
    /// <summary>The start as on a phone: the device in-process with its own HOME against the server replacement on a free port.</summary>
    public partial class DeviceTests : IDisposable
    {
        /// <summary>
        /// LogIn reads this account's code from the server state under the key "mail:" plus this
        /// address.
        /// </summary>
        private const string Email = "ada.mokoena@lanveria.test";
        private readonly LanveriaServer _server;
        /// <summary>
        /// Not readonly because the restart test replaces it with a new Phone, and Dispose must
        /// then stop whichever phone is current.
        /// </summary>
        private Phone _phone = new Phone();

        public DeviceTests()
        {
            // Resets the shared container before the phone starts, so bindings made by an earlier
            // test in the process don't carry over.
            Ioc.ClearDown();
            // A new folder per test instance keeps stored tokens and settings from reaching the
            // next test; the "N" format writes the GUID as 32 hex digits with no dashes.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"))).FullName);
            // Binding to port 0 makes the OS pick a free port, and the listener is stopped at once
            // so the server can then bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = LanveriaServer.Start($"http://127.0.0.1:{port}");
            // The phone finds the server through this variable, so it has to be set before any
            // _phone.Start.
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", _server.Url);
        }

        public void Dispose()
        {
            _phone.Stop();
            _server.Dispose();
            // Clearing the variable keeps a later test class from picking up this server's
            // address.
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", null);
        }

        /// <summary>Waits (up to 30 s) for the screen to show the text.</summary>
        private string Until(string text)
        {
            // The screen is checked once before any wait, so text already shown returns at once;
            // otherwise up to 60 waits of 0.5 s follow, each returning a fresh screen.
            var screen = _phone.Screen();
            for (var i = 0; i < 60 && !screen.Contains(text); i++)
            {
                screen = _phone.Run("wait 0.5");
            }
            // On failure the message carries the last screen, which shows what was displayed
            // instead of the text.
            Assert.True(screen.Contains(text), $"Not found: {text}\n{screen}");
            return screen;
        }

        private void LogIn()
        {
            // LogIn starts the phone itself, so a test that calls it must not call Start first.
            _phone.Start();
            _phone.Run("tap Log in");
            _phone.Run("tap via Email");
            _phone.Run($"type Entry_EmailAddress {Email}");
            _phone.Run("tap Log in");
            // The code is read only after the confirmation view appears, because by then the
            // request for it has reached the server.
            Until("LoginConfirmationCodeView");
            _phone.Run($"type entry {_server.State.LoginCodes["mail:" + Email].Code}");
            _phone.Run("tap Log In");
            Until("TermsandConditionsView");
            _phone.Run("tap Accept");
            // The flow counts as done once the line "tab: Chats *" is on screen; the other tests
            // use the same marker for being signed in.
            Until("tab: Chats *");
        }

        /// <summary>Logs another user in on a second phone, to the Messages tab.</summary>
        private OtherPhone LogInOther(string email)
        {
            // There is no Start call here: the second phone gets the server URL directly, and the
            // flow begins by waiting for its landing view.
            var other = new OtherPhone(_server.Url);
            other.Until("LoginLandingView");
            other.Run("tap Log in");
            other.Run("tap via Email");
            other.Run($"type Entry_EmailAddress {email}");
            other.Run("tap Log in");
            other.Until("LoginConfirmationCodeView");
            other.Run($"type entry {_server.State.LoginCodes["mail:" + email].Code}");
            other.Run("tap Log In");
            other.Until("TermsandConditionsView");
            other.Run("tap Accept");
            other.Until("tab: Chats *");
            return other;
        }

        [Fact]
        public void LaunchShowsTheLandingAndAnEmptyEmailIsRefused()
        {
            _phone.Start();
            Assert.Contains("== LoginLandingView", _phone.Screen());

            _phone.Run("tap Log in");
            _phone.Run("tap via Email");
            // With the email field left empty the button is disabled, so the tap leaves the screen
            // on LoginHomeView and the server issues no code.
            var screen = _phone.Run("tap Log in");

            Assert.Contains("== LoginHomeView", screen);
            Assert.Contains("label: Log in (disabled)", screen);
            Assert.Empty(_server.State.LoginCodes);
        }

        [Fact]
        public void TheRightCodeReachesTheMessagesTabAndARestartLogsInByItself()
        {
            LogIn();
            Assert.Contains("== MessagesView", _phone.Screen());

            _phone.Stop();
            // The new Phone shares the HOME folder, so what the first one stored lets it sign in
            // with no login steps, and Until waits for that sign-in to land on the messages tab.
            _phone = new Phone();
            _phone.Start();
            Assert.Contains("== MessagesView", Until("tab: Chats *"));
        }

        [Fact]
        public void LogOutFromTheProfileReturnsToTheLanding()
        {
            LogIn();
            _phone.Run("tap Profile");
            _phone.Run("tap Logout");
            _phone.Run("tap Yes");

            // Until is needed because the landing view appears only after the logout confirmation
            // has been handled.
            Assert.Contains("== LoginLandingView", Until("button: Register"));
        }
    }
}
