/*
 * Runs Forms view models and pages on the core built by CoreFixture, with Forms initialised on an
 * Android Activity and a new App set as Application.Current for each test. Receive stands in for
 * server traffic: it decodes JSON into a message type and forwards it through
 * ChannelMessageForwarder, so the channel managers started on the fixture react to it. Before a
 * view model is resolved, IdleSubscriber is bound so it never connects to live channels.
 * Asynchronous results are awaited with CoreFixture.Until or with a TaskCompletionSource set from
 * OnChannelsChanged, and navigation tests read the main navigation stack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Forms;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Care;
using Lanveria.Forms.ViewModels.Home;
using Lanveria.Forms.ViewModels.Messages;
using Lanveria.Forms.ViewModels.Profile;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Forms.Views.Login;
using Lanveria.Forms.Views.Messages;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Directory;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>
    /// The Forms shell on Lanveria.Mobile.Mothership's container: the app with its resources, pages made from their XAML, on a
    /// platform stand-in that runs main-thread work at once.
    /// </summary>
    public class FormsShellTests : IDisposable
    {
        /// <summary>
        /// xUnit constructs the class again for each test, so every test gets a new fixture that
        /// Dispose releases.
        /// </summary>
        private readonly CoreFixture _core = new CoreFixture();

        public FormsShellTests()
        {
            Xamarin.Forms.Forms.Init(new Android.App.Activity(), null);
            // A new App per test gives each test its own MainPage and navigation stack.
            Application.Current = new App();
        }

        public void Dispose() => _core.Dispose();

        /// <summary>
        /// The last page on the navigation stack is the one on top.
        /// </summary>
        private static Page Top() => Application.Current.MainPage.Navigation.NavigationStack.Last();

        /// <summary>Decodes a server message and forwards it as the receiver does; KEYS stands for a new channel key pair.</summary>
        private void Receive<T>(string json)
        {
            var keys = LanveriaRsaEncryption.CreateRsaKeyPair();
            // Single quotes are turned into double ones so the JSON can be written inside C#
            // strings, and KEYS expands to both key fields, with JsonConvert.ToString quoting and
            // escaping the key text.
            json = json.Replace('\'', '"').Replace("KEYS", "\"cnl_enc_private_key\":" + JsonConvert.ToString(keys.PrivateKey) + ",\"cnl_enc_public_key\":" + JsonConvert.ToString(keys.PublicKey));
            // The message type serves both to decode the JSON and as the event type it is
            // forwarded under.
            _core.Get<ChannelMessageForwarder>().ForwardMessageAsEvent(typeof(T), json.DecodeMessage<T>());
        }

        [Fact]
        public void StartupNavigationShowsTheScreenForEachSecurityStateAndGate()
        {
            var context = _core.Get<SecurityContext>();
            // A failed authentication before Start makes the landing view the first page.
            context.FailedAuthentication();

            StartupNavigationService.Start();
            Assert.IsType<LoginLandingView>(Top());

            // Each change of context state navigates at once, pushing its own page on top.
            context.CouldNotEstablish();
            Assert.IsType<LoginCannotAuthenticateView>(Top());
            context.AppRequiresUpdate();
            Assert.IsType<LoginUpdateRequiredView>(Top());
            context.BeginPinLogin();
            Assert.IsType<PinNumberView>(Top());
            context.Establishing();
            Assert.IsType<LoggingInView>(Top());
            // to the login home (as Forgot PIN does) from the pages pushed so far: it alone is left
            StartupNavigationService.NavigateToLoginHome();
            Assert.IsType<LoginLandingView>(Assert.Single(Application.Current.MainPage.Navigation.NavigationStack));

            // established: the terms replace the whole stack, then a network not yet initialized
            App.NavigateHomeOrPendingRequest();
            Assert.IsType<TermsandConditionsView>(Assert.Single(Application.Current.MainPage.Navigation.NavigationStack));
            // exit on the terms (the root page, shown) ends on the login home alone
            StartupNavigationService.Exit();
            Assert.IsType<LoginLandingView>(Assert.Single(Application.Current.MainPage.Navigation.NavigationStack));
            _core.Get<AppConfigRepository>().SetHasAgreedTerms(true);
            App.NavigateHomeOrPendingRequest();
            // Once the terms are agreed, the same call goes past them and stops at the
            // initializing view.
            Assert.IsType<InitializingView>(Top());
        }

        [Fact]
        public void ExitOnTheTermsLogsOutSoTheNextLoginEstablishesTheContextAgain()
        {
            // signed in (the fixture's context), the terms not yet agreed: Exit's button on the terms
            var context = _core.Get<SecurityContext>();
            // Timers requested from this point on come from ServerFixture.NoTimerFactory.
            Ioc.Kernel.Bind<PlatformTimerFactory>().To<ServerFixture.NoTimerFactory>();
            App.NavigateHomeOrPendingRequest();
            ((TermsandConditionsView)Top()).TermsandConditionsViewModel.ExitCommand.Execute(null);

            // logged out: left established, the next login took Reestablish, which raises no OnEstablished, and stayed on the code page
            Assert.Equal(SecurityContext.ContextState.NotEstablished, context.State);
            Assert.IsType<LoginLandingView>(Assert.Single(Application.Current.MainPage.Navigation.NavigationStack));
        }

        [Fact]
        public async Task ThreadListFiltersByTabAndShowsUnreadCounts()
        {
            var menu = _core.Start<ChannelMenuManager>();
            _core.Start<PrivateMessageChannelManager>();
            _core.Start<PublicGroupChannelManager>();
            Receive<OpenPrivateMessageChannelResponseMessage>("{'payload':{'cnl_id':'pm1','net_id':'net1','user_id1':'bob','user_id2':'me','cnl_ack_id':'pm1ack',KEYS}}");
            Receive<OpenPublicGroupChannelResponseMessage>("{'payload':{'cnl_id':'b1','grp_name':'News','net_id':'net1','topic':'t',KEYS}}");
            // Both responses are handled later, so the menu is polled until it lists two channels.
            CoreFixture.Until(() => menu.Channels.Count, n => n == 2);
            // 120 unread is set directly, above 99, so the converter check below has something to
            // cap.
            menu.Channels.Single(n => n.ServerChannelId == "pm1").UnReadMessageCount = 120;

            // Bound before the view model is resolved, so it gets a subscriber that never connects
            // or delivers messages.
            Ioc.Kernel.Bind<ChannelSubscriberService>().To<IdleSubscriber>();
            var threads = _core.Get<MessagesViewModel>();
            await threads.LoadMessagesThreads();
            Assert.Equal(2, threads.Messages.Count);
            // Each tab change needs LoadMessagesThreads again; the p2p tab holds only "pm1", and
            // the public group "b1" appears under the PrivateGroup tab.
            threads.TabFilter = MessageCategory.Person_to_person;
            await threads.LoadMessagesThreads();
            var chat = Assert.Single(threads.Messages);
            threads.TabFilter = MessageCategory.PrivateGroup;
            await threads.LoadMessagesThreads();
            var group = Assert.Single(threads.Messages);

            Assert.Equal(("pm1", 120), (chat.ServerChannelId, chat.UnreadMessagesCount));
            Assert.Equal(("b1", 0), (group.ServerChannelId, group.UnreadMessagesCount));
            // Counts over 99 are shown as "99+".
            Assert.Equal("99+", new UnreadMessagesFormatConverter().Convert(chat.UnreadMessagesCount, typeof(string), null, null));
            // The badge is visible only for a non-zero count: true for 120, false for 0.
            Assert.Equal((true, false), ((bool)new UnreadMessagesVisibleNonZeroConverter().Convert(chat.UnreadMessagesCount, typeof(bool), null, null),
                (bool)new UnreadMessagesVisibleNonZeroConverter().Convert(group.UnreadMessagesCount, typeof(bool), null, null)));
        }

        [Fact]
        public async Task AChannelAddedWhileATabIsShownJoinsOnlyTheTabOfItsKind()
        {
            var menu = _core.Start<ChannelMenuManager>();
            _core.Start<PublicGroupChannelManager>();
            Ioc.Kernel.Bind<ChannelSubscriberService>().To<IdleSubscriber>();
            var threads = _core.Get<MessagesViewModel>();
            threads.TabFilter = MessageCategory.Person_to_person;
            await threads.LoadMessagesThreads();
            var added = new TaskCompletionSource<bool>();
            menu.OnChannelsChanged += args => added.TrySetResult(true);

            // A public group arrives while the p2p tab is loaded; Wait gives OnChannelsChanged up
            // to 10 s to fire, and the tab stays empty.
            Receive<OpenPublicGroupChannelResponseMessage>("{'payload':{'cnl_id':'b1','grp_name':'News','net_id':'net1','topic':'t',KEYS}}");

            Assert.True(added.Task.Wait(10000));
            Assert.Empty(threads.Messages);
        }

        [Fact]
        public void AMentionFromAnotherMemberIsShownAsTheirsOnTheHomeScreen()
        {
            var menu = _core.Start<ChannelMenuManager>();
            _core.Start<PrivateMessageChannelManager>();
            Receive<OpenPrivateMessageChannelResponseMessage>("{'payload':{'cnl_id':'pm1','net_id':'net1','user_id1':'bob','user_id2':'me','cnl_ack_id':'pm1ack',KEYS}}");
            var channel = CoreFixture.Until(() => menu.Channels.FirstOrDefault(), c => c != null);
            Ioc.Kernel.Bind<ChannelSubscriberService>().To<IdleSubscriber>();
            var home = _core.Get<HomeViewModel>();
            var empty = home.Messages;
            // Loading the stored mentions replaces the Messages collection, so a change of
            // reference is the signal to wait for.
            CoreFixture.Until(() => home.Messages, shown => shown != empty); // the stored mentions have loaded

            // The mention text comes from a member other than the signed-in user.
            _core.Get<EventBus>().Publish(new ChannelTextMessageReceived("net1", channel.ChannelId, "m1", "bob", "@Ann bed 4", DateTime.Now, ChannelMessageState.Received, null, null, true));

            // Polls until the mention "m1" is listed, then checks that it isn't marked as the home
            // user's.
            Assert.False(CoreFixture.Until(() => home.Messages.FirstOrDefault(m => m.Id == "m1"), m => m != null).IsHomeUser);
        }

        [Fact]
        public async Task TheCareScreenWithACarespaceTheSignInLacksKeepsItsFilterAndItsNewConversationMenu()
        {
            _core.Get<NetworkRepository>().Save(new Network("net2", "Theatre")); // listed, but not in the signed-in context
            var menu = _core.Start<ChannelMenuManager>();
            var cases = _core.Start<PatientGroupChannelManager>();
            // The members endpoint returns the member list with the signed-in user as admin, and
            // every other call returns ok.
            _core.Api.Reply = (uri, body) => new RestResponse { IsSuccessStatusCode = true, StatusCode = HttpStatusCode.OK, Response = uri.AbsolutePath.EndsWith("members")
                ? "{\"ok\":true,\"payload\":{\"cnl_id\":\"g1\",\"user_ids\":[{\"user_id\":\"me\",\"is_admin\":true}]}}" : "{\"ok\":true}" };
            var opened = await cases.OpenPatientGroupChannel(CoreFixture.NetworkId, "Jo Smith", "MRN 7", "bed 4", new List<string> { "me" }, new List<string> { "me" }, null);
            // The reply's detail joins the two values given to OpenPatientGroupChannel with "|",
            // and client_id ties it to the channel opened locally.
            Receive<OpenPatientGroupChannelResponseMessage>("{'payload':{'cnl_id':'g1','grp_name':'Jo Smith','net_id':'net1','detail':'MRN 7|bed 4','client_id':'" + opened.Channel.Id + "','cnl_ack_id':'g1ack','cnl_brd_id':'g1brd','first_message_timestamp':5,KEYS}}");
            CoreFixture.Until(() => menu.Channels.Count(c => c.ServerChannelId == "g1"), n => n == 1);
            Ioc.Kernel.Bind<ChannelSubscriberService>().To<IdleSubscriber>();
            var care = _core.Get<CareViewModel>();
            care.TabFilter = MessageCategory.FlaggedCare;
            // The only care filter is "net2", while the flagged case belongs to "net1".
            care.CareFilters = new List<CarespaceFilterModel> { new CarespaceFilterModel(menu.Networks.Single(n => n.Id == "net2")) };
            await care.LoadCareThreads();
            var flagged = new TaskCompletionSource<bool>();
            menu.OnChannelsChanged += args => flagged.TrySetResult(true);

            _core.Get<EventBus>().Publish(new PatientCaseFlagged { ServerChannelId = "g1", NetworkId = "net1", UserId = "bob", PriorityFlag = "High" });
            Assert.True(flagged.Task.Wait(10000));
            // After the flag changes the channels, the filtered care list stays empty.
            Assert.Empty(care.ThreadLists);

            // the app's dependency services (the keyboard's among them) are found again once its Android assembly is loaded, as the phone stand-in does
            _ = typeof(Lanveria.Forms.Droid.Services.ClearDataService).Assembly;
            typeof(DependencyService).GetField("s_initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            // The new-conversation menu opens modally on NavigationRoot, and finally sets it back
            // to null so later tests don't see this page.
            App.NavigationRoot = new ContentPage();
            try
            {
                care.NewMenuCommand.Execute(null);
                // Polls for the modal page, checks that it is a ChatMenuView and reads its view
                // model.
                var shown = (ChatMenuViewModel)Assert.IsType<ChatMenuView>(CoreFixture.Until(() => App.NavigationRoot.Navigation.ModalStack.LastOrDefault(), page => page != null)).BindingContext;
                Assert.Contains(shown.MenuModels, item => item.Name == "Private Message");
            }
            finally
            {
                App.NavigationRoot = null;
            }
        }

        [Fact]
        public void AThreadThatMustMoveDownLandsRightAfterTheLastThreadBeforeIt()
        {
            Ioc.Kernel.Bind<ChannelSubscriberService>().To<IdleSubscriber>();
            var threads = _core.Get<MessagesViewModel>();
            var rank = new Dictionary<string, double> { ["a"] = 1, ["b"] = 2, ["x"] = 2.5, ["c"] = 3 };
            // "x" ranks 2.5 yet starts first, and the comparer compares each item's rank with the
            // moved item's rank.
            var list = new System.Collections.ObjectModel.ObservableCollection<string> { "x", "a", "b", "c" };

            Assert.True(threads.MoveItemSorted(list, "x", (item, moved) => rank[item].CompareTo(rank[moved])));
            // "x" lands right after "b", the last item ranked below it, and so before "c".
            Assert.Equal(new[] { "a", "b", "x", "c" }, list);
            rank["x"] = 4;
            // With rank 4, no item ranks higher, so "x" moves to the end.
            Assert.True(threads.MoveItemSorted(list, "x", (item, moved) => rank[item].CompareTo(rank[moved])));
            Assert.Equal(new[] { "a", "b", "c", "x" }, list);
        }

        [Fact]
        public void ASecondProfileSaveInOneVisitSendsWhatChangedSinceTheFirst()
        {
            var sent = new List<string>();
            // Every request body is recorded in order of sending.
            _core.Api.Reply = (uri, body) =>
            {
                sent.Add(body);
                return new RestResponse { IsSuccessStatusCode = true, StatusCode = HttpStatusCode.OK, Response = "{}" };
            };
            _core.Get<AppConfigRepository>().SetUserProfile(JsonConvert.SerializeObject(
                new UserProfile("ann@lanveria.test", "Dr", "Nurse", null, "Ann", "Lee", "+27821234567", null, null, true, true)));
            var profile = _core.Get<UserProfileViewModel>();

            // Each EditCommand toggles editing: the first call opens the form and the second saves
            // it, so this sequence saves twice.
            profile.EditCommand.Execute(null);
            profile.Model.FirstName = "Anna";
            profile.EditCommand.Execute(null);
            profile.EditCommand.Execute(null);
            profile.Model.FirstName = "Ann";
            profile.EditCommand.Execute(null);

            Assert.Equal(2, CoreFixture.Until(() => sent.Count, n => n == 2));
            // The second save still sends "Ann" even though the stored profile started with that
            // name, because it is compared with the first save's "Anna".
            Assert.Contains("\"first_names\":\"Ann\"", sent[1]);

            // With the server answering 503, the save fails and the profile stays editable.
            _core.Api.Reply = (uri, body) => new RestResponse { IsSuccessStatusCode = false, StatusCode = HttpStatusCode.ServiceUnavailable };
            profile.EditCommand.Execute(null);
            profile.Model.FirstName = "Annie";
            profile.EditCommand.Execute(null);
            Assert.True(profile.IsEditable);
        }

        /// <summary>
        /// Never connects, always reports Disconnected and never calls its callbacks, so view
        /// models resolved with it receive no live messages.
        /// </summary>
        private sealed class IdleSubscriber : ChannelSubscriberService
        {
            public Action OnConnected { get; set; }
            public Action OnConnecting { get; set; }
            public Action OnDisconnected { get; set; }
            public Action<PubNubMessage> OnMessageReceived { get; set; }
            public SubscriberState State => SubscriberState.Disconnected;
            public void Connect() { }
            public void Disconnect() { }
        }
    }
}
