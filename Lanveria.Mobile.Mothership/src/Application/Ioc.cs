/*
 * Holds one lazily built Ninject container for the whole app and the start and stop actions of its
 * long-lived services. The first read of Kernel builds the container and binds every service and
 * repository; each system service bound through BindSingletonSystemService also records a start
 * and a stop action in two static lists. StartPersistentServices runs the start actions in binding
 * order, and StopPersistentServices runs the stop actions before clearing network data and ending
 * the session. ClearDown disposes the container and builds a fresh one with the same bindings and
 * newly filled lists. InitializeLoginDependentFeatures uses the container directly, so it needs
 * one to exist already.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ninject;
using Ninject.Infrastructure.Language;
using Ninject.Parameters;
using Ninject.Syntax;
using Lanveria.Mobile.Mothership.Application.Communication;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.PushNotifications;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Channels;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Communication.V2;
using Lanveria.Mobile.Mothership.Infrastructure.Config;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Events;
using Lanveria.Mobile.Mothership.Infrastructure.Images;
using Lanveria.Mobile.Mothership.Infrastructure.Initialization;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Networks;
using Lanveria.Mobile.Mothership.Infrastructure.NetworkUsers;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using Lanveria.Mobile.Mothership.Infrastructure.Serialization;
using Lanveria.Mobile.Mothership.Views.Users;

namespace Lanveria.Mobile.Mothership.Application
{
    /// <summary>
    /// All members are static, so every caller in the process shares one container, one DBOpen flag
    /// and one pair of start/stop lists.
    /// </summary>
    public static class Ioc
    {
        /// <summary>
        /// Null before the first Kernel read and right after ClearDown disposes it; otherwise the
        /// container that every Get and Bind call goes through.
        /// </summary>
        private static StandardKernel _privateKernel;

        /// <summary>
        /// Set to true only by SetDBOpen and reset to false by ClearDown; nothing in this class
        /// reads it.
        /// </summary>
        public static bool DBOpen { get; private set; } = false;

        public static StandardKernel Kernel
        {
            // Builds the container on first access. If building failed partway, the field already
            // holds the partly bound kernel, so later reads return that kernel instead of trying
            // again.
            get { return _privateKernel ?? InitializeContainer(); }
        }

        /// <summary>
        /// Disposes the current container and builds a new one through the Kernel getter. Stop is
        /// not called on any service here; that is done separately by StopPersistentServices.
        /// </summary>
        public static StandardKernel ClearDown()
        {
            if (_privateKernel != null)
            {
                _privateKernel.Dispose();
                _privateKernel = null;
            }

            DBOpen = false;
            return Kernel;
        }

        private static StandardKernel InitializeContainer()
        {
            try
            {
                // Assigned before any binding, so the Kernel reads inside
                // BindSingletonSystemService return this instance and do not start building a
                // second container.
                _privateKernel = new StandardKernel();
                // The action lists are static and outlive ClearDown; without clearing them, every
                // rebuild would append another start and stop action for each service, so each
                // would start twice.
                ServiceStartDelegates.Clear();
                ServiceStopDelegates.Clear();

                // StartPersistentServices runs start actions in the order of these calls, so
                // ChannelCommunicationService starts first and MediaService last.
                BindSingletonSystemService<ChannelCommunicationService>();
                BindSingletonSystemService<ChannelPublisherService, PubnubChannelPublisherService>();
                BindSingletonSystemService<ChannelManager>();
                BindSingletonSystemService<EventBus, SystemEventBus>();
                BindSingletonSystemService<SecurityManager, LanveriaSecurityManager>();
                BindSingletonSystemService<AppConfigManager>();
                BindSingletonSystemService<PrivateMessageChannelManager>();
                BindSingletonSystemService<PrivateGroupChannelManager>();
                BindSingletonSystemService<PatientGroupChannelManager>();
                BindSingletonSystemService<PublicGroupChannelManager>();
                BindSingletonSystemService<BotManager>();
                BindSingletonSystemService<SystemScheduler>();
                BindSingletonSystemService<PushNotificationManager>();
                BindSingletonSystemService<ServerChannelManager>();
                BindSingletonSystemService<DebugManager>();
                BindSingletonSystemService<ChannelMenuManager>();
                BindSingletonSystemService<NetworkManager>();
                BindSingletonSystemService<NetworkUserManager>();
                BindSingletonSystemService<MediaService>();

                // These singletons register no start or stop action, so StartPersistentServices
                // and StopPersistentServices never touch them.
                _privateKernel.Bind<NetworkRepository>().To<InMemoryNetworkRepository>().InSingletonScope();
                _privateKernel.Bind<AppConfigRepository>().To<CachedAppConfigRepository>().InSingletonScope();
                _privateKernel.Bind<ActiveChannels>().To<ActiveChannels>().InSingletonScope();
                _privateKernel.Bind<SecurityContext>().To<SecurityContext>().InSingletonScope();
                _privateKernel.Bind<ChannelMessageReceiver>().To<ChannelMessageReceiver>().InSingletonScope();
                // With no scope given, Ninject uses its default transient scope, so each resolve
                // creates a new repository instance.
                _privateKernel.Bind<EventRepository>().To<EventSqlRepository>();
                _privateKernel.Bind<NetworkUserRepository>().To<CachedNetworkUserSqlRepository>();
                _privateKernel.Bind<StreamListenerRepository>().To<StreamListenerSqlRepository>();
                _privateKernel.Bind<ChannelTextMessageRepository>().To<ChannelTextMessageSqlRepository>();
                _privateKernel.Bind<ChannelMediaMessageRepository>().To<ChannelMediaMessageSqlRepository>();
                _privateKernel.Bind<ChannelInteractiveMessageRepository>().To<ChannelInteractiveMessageSqlRepository>();
                _privateKernel.Bind<ChannelContactSharingMessageRepository>()
                    .To<ChannelContactSharingMessageSqlRepository>();
                _privateKernel.Bind<SyncChannelRepository>().To<SyncChannelSqlRepository>();
                _privateKernel.Bind<PrivateUserChannelRepository>().To<PrivateUserChannelSqlRepository>();
                _privateKernel.Bind<MessageOutboxRepository>().To<MessageOutboxSqlRepository>();
                _privateKernel.Bind<PrivateMessageChannelRepository>().To<PrivateMessageChannelSqlRepository>();
                _privateKernel.Bind<PubNubChannelTimeTokenRepository>().To<PubNubChannelTimeTokenSqlRepository>();
                _privateKernel.Bind<PrivateGroupChannelRepository>().To<PrivateGroupChannelSqlRepository>();
                _privateKernel.Bind<PatientGroupChannelRepository>().To<PatientGroupChannelSqlRepository>();
                _privateKernel.Bind<PublicGroupChannelRepository>().To<PublicGroupChannelSqlRepository>();
                _privateKernel.Bind<SharedMediaRepository>().To<SharedMediaSqlRepository>();
                _privateKernel.Bind<PrivateGroupChannelMemberRepository>()
                    .To<PrivateGroupChannelMemberSqlRepository>();
                _privateKernel.Bind<PatientGroupChannelMemberRepository>()
                    .To<PatientGroupChannelMemberSqlRepository>();
                _privateKernel.Bind<PushNotificationRegistrationRepository>().To<PushNotificationRegistrationSqlRepository>();
                _privateKernel.Bind<CachedFileRepository>().To<LocalCachedFileRepository>();
                _privateKernel.Bind<PinnedMediaRepository>().To<PinnedMediaSqlRepository>();
                _privateKernel.Bind<ChannelPinnedMediaMessageRepository>().To<ChannelPinnedMediaMessageSqlRepository>();
                _privateKernel.Bind<ChannelPinnedMediaRemovedMessageRepository>().To<ChannelPinnedMediaRemovedMessageSqlRepository>();
                _privateKernel.Bind<TaggedMediaRepository>().To<TaggedMediaSqlRepository>();
                _privateKernel.Bind<MediaTagRepository>().To<MediaTagSqlRepository>();
                _privateKernel.Bind<NetworkTerminationRepository>().To<NetworkTerminationSqlRepository>();
                _privateKernel.Bind<DefaultPatientGroupMemberRepository>()
                    .To<DefaultPatientGroupMemberSqlRepository>();
                _privateKernel.Bind<NetworkBrandingRepository>()
                    .To<NetworkBrandingSqlRepository>();
                _privateKernel.Bind<ChannelMessageRecipientRepository>()
                    .To<ChannelMessageRecipientSqlRepository>();

                // Data views are also transient: each request gets a new instance.
                _privateKernel.Bind<ChannelDataView>().To<ChannelSqlDataView>();
                _privateKernel.Bind<PrivateMessageChannelDataView>().To<PrivateMessageChannelSqlDataView>();
                _privateKernel.Bind<PrivateGroupChannelDataView>().To<PrivateGroupChannelSqlDataView>();
                _privateKernel.Bind<PatientGroupChannelDataView>().To<PatientGroupChannelSqlDataView>();
                _privateKernel.Bind<ChannelMessageDataView>().To<ChannelMessageSqlDataView>();
                _privateKernel.Bind<NetworkUserDataView>().To<NetworkUserSqlDataView>();
                _privateKernel.Bind<ChannelMessageSharedMediaDataView>().To<ChannelMessageSharedSqlMediaDataView>();

                _privateKernel.Bind<Encryption>().To<LanveriaEncryption>();
                _privateKernel.Bind<EventRecordFactory>().To<LanveriaEventRecordFactory>();
                _privateKernel.Bind<ISerializer>().To<EventSerializer>();
                _privateKernel.Bind<TimeTokenProvider>().To<PubnubTimeTokenProvider>();
                _privateKernel.Bind<CTRSymmetricCipher>().To<DefaultCTRSymmetricCipher>();

                return _privateKernel;
            }
            catch (Exception e)
            {
                // On failure the error is logged and this call returns null, so the first Kernel
                // read that triggered the build also gets null.
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public static void SetDBOpen()
        {
            DBOpen = true;
        }

        /// <summary>
        /// Rebind swaps out any existing ChannelHistoryService binding, so calling this again, for
        /// example after a second login, leaves one binding and not two.
        /// </summary>
        public static void InitializeLoginDependentFeatures(SecurityContext context)
        {
            _privateKernel.Rebind<ChannelHistoryService>().To<PubnubChannelHistoryService>();
        }

        /// <summary>
        /// Each action resolves its service through Kernel when it runs, not when it is added, so
        /// it acts on whichever container exists at that moment.
        /// </summary>
        private static readonly List<Action> ServiceStartDelegates = new List<Action>();
        private static readonly List<Action> ServiceStopDelegates = new List<Action>();

        public static void BindSingletonSystemService<T>() where T : SystemService
        {
            // Binds the service type to itself, so resolving T constructs T.
            BindSingletonSystemService<T, T>();
        }

        public static void BindSingletonSystemService<T, Y>() where T : SystemService where Y : T
        {
            Kernel.Bind<T>().To<Y>().InSingletonScope();
            // Because the binding is singleton-scoped, the start and stop actions reach the same
            // instance; the first start is also what constructs it.
            ServiceStartDelegates.Add(() => Kernel.Get<T>().Start());
            ServiceStopDelegates.Add(() => Kernel.Get<T>().Stop());
        }

        public static void StartPersistentServices()
        {
            try
            {
                var metrics = Metrics.StartLocalRecording("Starting persistent services");
                // Each start runs inside its own try, so one service that throws is logged and the
                // services after it still start.
                ServiceStartDelegates.ForEach(n =>
                {
                    try
                    {
                        n();
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(e.Message, e);
                    }
                });
                metrics.Stop();
            }
            catch (Exception e)
            {
                // The outer catch covers the metrics recording calls; exceptions from individual
                // services are already caught inside the loop.
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Runs the action once, measures its wall-clock time with a Stopwatch and logs the
        /// delegate's Target together with the elapsed milliseconds.
        /// </summary>
        private static void Time(Action n)
        {
            var sw = new Stopwatch();
            sw.Start();
            n();
            sw.Stop();
            LogManager.Debug($"{n.Target} took {sw.ElapsedMilliseconds} milliseconds to start");
        }


        public static void StopPersistentServices()
        {
            try
            {
                // Unlike the start loop, there is no try around each stop. The first Stop that
                // throws skips every later stop, the repository clear and the session termination,
                // and goes straight to the catch.
                ServiceStopDelegates.ForEach(n => n());
                // Runs after every service has stopped, so no service still in use reads network
                // data while it is cleared.
                Kernel.Get<NetworkRepository>().Clear();
                Kernel.Get<SecurityContext>().TerminateSession();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public static object Get(Type typeOfObject, Dictionary<string, object> parameters)
        {
            // Each dictionary entry becomes a constructor argument matched by parameter name; for
            // example {"channelId": 5} becomes ConstructorArgument("channelId", 5). Resolution
            // errors are not caught here and reach the caller.
            return parameters != null
                ? Kernel.Get(typeOfObject,
                    parameters.Select(n => new ConstructorArgument(n.Key, n.Value)).ToArray())
                : Kernel.Get(typeOfObject);
        }

        public static T Get<T>(params IParameter[] parameters)
        {
            try
            {
                // Any resolution failure is logged and turned into default(T): null for reference
                // types, zero or the empty value for value types.
                return Kernel.Get<T>(parameters);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return default(T);
            }
        }

        public static void BindSingletonIfNotExisting<T1, T2>()
            where T2 : T1
        {
            // Any binding already on T1, including one made in InitializeContainer, is kept as it
            // is, and T2 is then never bound.
            if (Kernel.GetBindings(typeof(T1)).Any())
            {
                return;
            }
            
            Kernel.Bind<T1>().To<T2>().InSingletonScope();
        }

        public static bool ReleaseObject(object instance)
        {
            bool result = false;
            try
            {
                // Release reports whether Ninject was tracking the instance. An exception is
                // logged and also yields false, so false does not tell a caller which of the two
                // happened.
                result = Kernel.Release(instance);
                
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

            return result;
        }
    }
}
