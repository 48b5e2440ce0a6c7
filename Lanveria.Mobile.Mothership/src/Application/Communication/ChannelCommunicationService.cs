/*
 * Drives the connection lifecycle for channel messaging. Communication is turned on or off in
 * response to app initialization, security context events and a 20-second scheduler tick. Each
 * connect or disconnect request runs one at a time under a static semaphore. A connect pauses
 * publishing, initializes the active channels, fetches history, subscribes through the subscriber
 * service, fetches history again, then marks the channels ready and starts the internet monitor. A
 * pending disconnect cancels it between steps. State and CurrentActivity changes are published on
 * the event bus. While not disconnected, channel establishment and removal events add channels to
 * or remove them from the active set.
 */
using System;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Application;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;

namespace Lanveria.Mobile.Mothership.Application.Communication
{
  public class ChannelCommunicationService: SystemServiceBase
  {
    /// <summary>
    /// Requests handled by InitiateConnectionOperation; BackgroundFetch only acts while State is
    /// Disconnected.
    /// </summary>
    private enum ConnectionOperation
    {
      Connect,
      Disconnnect,
      BackgroundFetch
    }

    /// <summary>
    /// Static with a count of 1, so only one connection operation runs at a time across every
    /// instance of this class in the process.
    /// </summary>
    private static SemaphoreSlim _connectionOperationInProgress = new SemaphoreSlim(1, 1);

    private readonly EventBus _eventBus;
    private ChannelHistoryService _channelHistoryService;
    private ChannelSubscriberService _channelSubscriberService;
    private ActiveChannels _activeChannels;
    private InternetConnectionMonitor _internetConnectionMonitor;
    private readonly SecurityContext _securityContext;
    private readonly ChannelDataView _channelDataView;
    private readonly ChannelMessageReceiver _channelMessageReceiver;
    private readonly PubNubChannelTimeTokenRepository _pubNubChannelTimeTokenRepository;
    private readonly ChannelPublisherService _channelPublisherService;

    private ChannelCommunicationServiceStates _state;
    public ChannelCommunicationServiceStates State {
      get => _state;
      // Publishes only when the value actually changes; the event carries the old and new state.
      private set
      {
        var oldState = _state;
        _state = value;
        if (oldState != _state)
        {
          LogManager.Debug($"ChannelCommunicationServiceState changed from {oldState} to {_state}");
          _eventBus.Publish(new ChannelCommunicationServiceStateChanged(oldState, _state, _currentActivity, _currentActivity));
        }
      }
    }

    public enum Modes
    {
      Off,
      On
    }

    /// <summary>
    /// Records whether communication should be on; the 20-second handler only reconnects while this
    /// is On.
    /// </summary>
    public Modes Mode { get; private set; }

    private ChannelCommunicationServiceActivities _currentActivity;
    public ChannelCommunicationServiceActivities CurrentActivity
    {
      get => _currentActivity;
      // Publishes a change event with the state unchanged on both sides, so listeners can tell an
      // activity change from a state change.
      private set
      {
        var oldActivity = _currentActivity;
        _currentActivity = value;
        if (oldActivity != _currentActivity)
        {
          LogManager.Debug($"ChannelCommunicationServiceActivity changed from {oldActivity} to {_currentActivity}");
          _eventBus.Publish(new ChannelCommunicationServiceStateChanged(_state, _state, oldActivity, _currentActivity));
        }
      }
    }

    public ChannelCommunicationService(EventBus eventBus, ChannelHistoryService channelHistoryService, 
      ChannelSubscriberService channelSubscriberService, ActiveChannels activeChannels,
      InternetConnectionMonitor internetConnectionMonitor, SecurityContext securityContext, ChannelDataView channelDataView, 
      ChannelMessageReceiver channelMessageReceiver, PubNubChannelTimeTokenRepository pubNubChannelTimeTokenRepository, ChannelPublisherService channelPublisherService)
    {
      _eventBus = eventBus;
      _channelHistoryService = channelHistoryService;
      _channelSubscriberService = channelSubscriberService;
      _activeChannels = activeChannels;
      _internetConnectionMonitor = internetConnectionMonitor;
      _securityContext = securityContext;
      _channelDataView = channelDataView;
      _channelMessageReceiver = channelMessageReceiver;
      _pubNubChannelTimeTokenRepository = pubNubChannelTimeTokenRepository;
      _channelPublisherService = channelPublisherService;
      _currentActivity = ChannelCommunicationServiceActivities.Unspecified;
    }

    /// <summary>
    /// Idempotent through Started, so repeated calls do not attach the handlers twice.
    /// </summary>
    public override void Start()
    {
      if (Started)
      {
        return;
      }
      Started = true;
      LogManager.Debug("Starting ChannelCommunicationService");
      _securityContext.OnEstablished += SecurityContextOnOnEstablished;
      _securityContext.OnTerminated += SecurityContextOnOnTerminated;
      _eventBus.Subscribe<SystemScheduler20SecondsFired>(Handler);
      _eventBus.Subscribe<AppInitializationCompleted>(Handler);
      _eventBus.Subscribe<ChannelEstablished>(Handler);
      _eventBus.Subscribe<CommunicationChannelRemoved>(Handler);
    }

    /// <summary>
    /// Detaches every handler attached in Start before disconnecting, then clears Started so Start
    /// can run again.
    /// </summary>
    public override void Stop()
    {
      LogManager.Debug("Stopping ChannelCommunicationService");
      _securityContext.OnEstablished -= SecurityContextOnOnEstablished;
      _securityContext.OnTerminated -= SecurityContextOnOnTerminated;
      _eventBus.Unsubscribe<SystemScheduler20SecondsFired>(Handler);
      _eventBus.Unsubscribe<AppInitializationCompleted>(Handler);
      _eventBus.Unsubscribe<ChannelEstablished>(Handler);
      _eventBus.Unsubscribe<CommunicationChannelRemoved>(Handler);
      TurnCommunicationOff();
      Started = false;
    }

    private void Handler(AppInitializationCompleted appInitializationCompleted)
    {
      LogManager.Debug($"App Initialized, turning ChannelCommunicationService ON");
      TurnCommunicationOn();
    }

    private void SecurityContextOnOnTerminated(SecurityContext securityContext)
    {
      LogManager.Debug($"Security context terminated, turning ChannelCommunicationService OFF");
      TurnCommunicationOff();
    }

    /// <summary>
    /// Turns on only if the app is initialized and there is at least one network; a null Networks
    /// list counts as none. Exceptions are logged rather than passed back to whoever raised the
    /// event.
    /// </summary>
    private void SecurityContextOnOnEstablished(SecurityContext securityContext)
    {
      try
      {
        if (AppInitializationQuery.IsAppInitialized() && (securityContext.Networks?.Any() ?? false))
        {
          LogManager.Debug($"Security context established and app is initialized, turning ChannelCommunicationService ON");
          TurnCommunicationOn();
        }
      }
      catch (Exception e)
      {
        LogManager.Error(e.Message, e);
      }
    }

    /// <summary>
    /// Fetches channel history without subscribing. It returns quietly if the active channels fail
    /// to initialize, and logs any error.
    /// </summary>
    public async Task PerformBackgroundLoad()
    {
      try
      {
        if (!_activeChannels.Initialize())
        {
          return;
        }

        await _channelHistoryService.Fetch();
      }
      catch (Exception e)
      {
        LogManager.Error(e.Message, e);
      }
    }

    /// <summary>
    /// Sets Mode before requesting the connect. The returned task is not awaited, so this returns
    /// while the connect may still be waiting for the lock or running.
    /// </summary>
    public void TurnCommunicationOn()
    {
      Mode = Modes.On;
      InitiateConnectionOperation(ConnectionOperation.Connect);
    }

    /// <summary>
    /// Mode is set to Off first so that a scheduler tick arriving during the disconnect does not
    /// queue a reconnect.
    /// </summary>
    public async void TurnCommunicationOff()
    {
      Mode = Modes.Off;
      await InitiateConnectionOperation(ConnectionOperation.Disconnnect);
    }

    /// <summary>
    /// Example: State is Connected but the subscriber reports Disconnected. The first tick's
    /// Connect operation takes the teardown branch and sets State to Disconnected. The next tick's
    /// Connect then runs a full ApplyConnect.
    /// </summary>
    private void Handler(SystemScheduler20SecondsFired evt)
    {
      try
      {
        if (Mode == Modes.On)
        {
          if (_channelSubscriberService?.State == SubscriberState.Disconnected)
          {
            InitiateConnectionOperation(ConnectionOperation.Connect);
          }
        }
      }
      catch (Exception e)
      {
        LogManager.Error(e.Message, e);
      }
    }

    /// <summary>
    /// Replaced for each connect attempt while the lock is held; ApplyConnect checks it between
    /// steps.
    /// </summary>
    private CancellationTokenSource _connectCancellationToken;

    private async Task InitiateConnectionOperation(ConnectionOperation operation)
    {
      // The outer catch covers the cancel and the wait for the lock, where the inner finally must
      // not release a semaphore that was never acquired.
      try
      {
        LogManager.Debug($"Initiaing {operation} on ChannelCommunicationService");

        // Cancelling before waiting matters because a running connect holds the semaphore until it
        // finishes. Waiting first would let the whole connect complete before the disconnect could
        // run.
        if (operation == ConnectionOperation.Disconnnect)
        {
          _connectCancellationToken?.Cancel();
        }

        await _connectionOperationInProgress.WaitAsync();
        try
        {
          LogManager.Debug($"ChannelCommunicationService lock obtained for {operation}, CommunicationServiceState={State}, SubscriberServiceState={_channelSubscriberService?.State}");
          if (operation == ConnectionOperation.Connect && State != ChannelCommunicationServiceStates.Connected)
          {
            LogManager.Debug($"Executing connect operation");
            _connectCancellationToken = new CancellationTokenSource();
            State = ChannelCommunicationServiceStates.Connecting;
            var connected = await ApplyConnect();
            State = connected ? ChannelCommunicationServiceStates.Connected : ChannelCommunicationServiceStates.Disconnected;
          }

          // Also runs right after a successful connect in the branch above, so a subscriber that
          // has already dropped is torn down at once.
          if ((operation == ConnectionOperation.Connect) && State == ChannelCommunicationServiceStates.Connected)
          {
            // For example, if we lose network ping connectivity, keepalive, etc
            // In this case, we'll do a disconnect 
            if (_channelSubscriberService?.State == SubscriberState.Disconnected)
            {
              LogManager.Debug($"Subscriber reporting disconnected, executing unexpected disconnect");
              await ApplyDisconnect();
              State = ChannelCommunicationServiceStates.Disconnected;
            }
          }

          if ((operation == ConnectionOperation.Disconnnect) && State != ChannelCommunicationServiceStates.Disconnected)
          {
            LogManager.Debug($"Executing disconnect operation");
            await ApplyDisconnect();
            State = ChannelCommunicationServiceStates.Disconnected;
          }

          // The load is started without being awaited, so the lock is released while the fetch may
          // still be running.
          if ((operation == ConnectionOperation.BackgroundFetch) && State == ChannelCommunicationServiceStates.Disconnected)
          {
            LogManager.Debug($"Executing background load operation");
            PerformBackgroundLoad();
          }

          LogManager.Debug($"ChannelCommunicationService {operation} operation completed");
        }
        catch (Exception e)
        {
          LogManager.Error(e.Message, e);
        }
        finally
        {
          // Released in finally so a failing operation does not block every later one.
          _connectionOperationInProgress.Release();
        }
      }
      catch (Exception e)
      {
        LogManager.Error(e.Message, e);
      }
    }

    /// <summary>
    /// Returns false at the first failed or cancelled step. Before subscribing it simply returns;
    /// after subscribing it first calls ApplyDisconnect so no live subscription is left behind. The
    /// finally block resets the activity and resumes sending on every exit, including the early
    /// returns that follow PauseSending.
    /// </summary>
    private async Task<bool> ApplyConnect()
    {
      try
      {
        LogManager.Debug($"ChannelCommunicationService applying Connect operation");

        _channelPublisherService.PauseSending();

        // Failing to initialize the active channels aborts the connect before any history is
        // fetched.
        if (!_activeChannels.Initialize())
        {
          return false;
        }

        _activeChannels.PreloadingHistory();

        // First cancellation point: nothing has been subscribed yet, so returning is enough.
        if (_connectCancellationToken.IsCancellationRequested)
        {
          return false;
        }

        CurrentActivity = ChannelCommunicationServiceActivities.PreloadingHistory;
        // Pull the channels that we'll want to subscribe to as well as the messages in there
        if (!await _channelHistoryService.Fetch())
        {
          // Channels are marked not ready so they do not remain in the preloading stage after a
          // failed fetch.
          _activeChannels.NotReady();
          return false;
        }

        _activeChannels.Subscribing();

        // Sending resumes once the preload has succeeded, before subscription starts.
        _channelPublisherService.ResumeSending();

        if (_connectCancellationToken.IsCancellationRequested)
        {
          return false;
        }

        CurrentActivity = ChannelCommunicationServiceActivities.SubscribingToPubnub;
        // Subscribe to pubnub
        if (!await ConnectSubscriber())
        {
          return false;
        }

        // From here on a subscription exists, so cancellation and failure paths disconnect before
        // returning false.
        if (_connectCancellationToken.IsCancellationRequested)
        {
          await ApplyDisconnect();
          return false;
        }


        // Fetch new history
        CurrentActivity = ChannelCommunicationServiceActivities.PostloadingHistory;
        // Fetches again now that the subscription is live; a failure tears the subscription down.
        if (!await _channelHistoryService.Fetch())
        {
          await ApplyDisconnect();
          return false;
        }

        if (_connectCancellationToken.IsCancellationRequested)
        {
          await ApplyDisconnect();
          return false;
        }

        // Reached only when every step succeeded and no cancellation was seen.
        _activeChannels.Ready();
        _internetConnectionMonitor.Start();

        return true;
      }
      catch (Exception e)
      {
        LogManager.Error(e.Message, e);
      }
      finally
      {
        CurrentActivity = ChannelCommunicationServiceActivities.Unspecified;
        _channelPublisherService.ResumeSending();
      }
      return false;
    }

    /// <summary>
    /// Turns the subscriber's callbacks into a task. The task completes with true on the first
    /// OnConnected or false on the first OnDisconnected, and ApplyConnect's await lasts until one
    /// of them fires. OnConnecting sets State to Connecting whenever the subscriber reports it.
    /// </summary>
    private Task<bool> ConnectSubscriber()
    {
      var tcs = new TaskCompletionSource<bool>();

      _channelSubscriberService.OnMessageReceived = (PubNubMessage message) =>
      {
        _channelMessageReceiver.ReceiveMessage(message);
      };

      _channelSubscriberService.OnConnected = () =>
      {
        // Both handlers are swapped before the task completes. A later drop then queues a
        // Disconnnect operation instead of completing the finished task a second time, which would
        // throw. A later reconnect sets State to Connected.
        _channelSubscriberService.OnDisconnected = OnSubscriberDisconnected;
        _channelSubscriberService.OnConnected = () =>
        {
          State = ChannelCommunicationServiceStates.Connected;
        };
        tcs.SetResult(true);
      };

      _channelSubscriberService.OnDisconnected = () =>
      {
        tcs.SetResult(false);
      };

      _channelSubscriberService.OnConnecting = () =>
      {
        State = ChannelCommunicationServiceStates.Connecting;
      };

      _channelSubscriberService.Connect();

      return tcs.Task;
    }

    /// <summary>
    /// Queued through the semaphore, so it runs after whatever operation currently holds the lock.
    /// </summary>
    private void OnSubscriberDisconnected()
    {
      InitiateConnectionOperation(ConnectionOperation.Disconnnect);
    }

    /// <summary>
    /// Does nothing when already Disconnected; otherwise it waits for the subscriber to disconnect,
    /// then clears the active channels. The result is always true.
    /// </summary>
    private async Task<bool> ApplyDisconnect()
    {
      if (State != ChannelCommunicationServiceStates.Disconnected)
      {
        await DisconnectSubscriber();
        _activeChannels.Clear();
      }
      return true;
    }

    /// <summary>
    /// Completes at once with true if the subscriber is already disconnected; otherwise the
    /// OnDisconnected callback completes it with false. Overwriting OnDisconnected here keeps this
    /// requested disconnect from reaching OnSubscriberDisconnected.
    /// </summary>
    private Task<bool> DisconnectSubscriber()
    {
      var tcs = new TaskCompletionSource<bool>();
      _channelSubscriberService.OnDisconnected = () =>
      {
        tcs.SetResult(false);
      };
      if (_channelSubscriberService.State == SubscriberState.Disconnected)
      {
        tcs.SetResult(true);
      }
      else
      {
        _channelSubscriberService.Disconnect();
      }
      return tcs.Task;
    }

    /// <summary>
    /// Ignored while Disconnected. The added channels are marked ready only if State is Connected
    /// once their history fetch returns. Exceptions are logged, since this async void handler has
    /// no caller to receive them.
    /// </summary>
    private async void Handler(ChannelEstablished channelEstablished)
    {
      try
      {
        if (State == ChannelCommunicationServiceStates.Disconnected)
        {
          return;
        }

        var channel = _channelDataView.GetByServerChannelId(channelEstablished.ServerChannelId);
        // An id with no matching channel in the data view is skipped.
        if (channel != null)
        {
          var additionalActiveChannels = _activeChannels.BootstrapChannel(channel);
          await _channelHistoryService.Fetch(additionalActiveChannels);
          if (State == ChannelCommunicationServiceStates.Connected)
          {
            additionalActiveChannels.ForEach(n => n.Ready());       
          }
        }

      }
      catch (Exception e)
      {
        LogManager.Error(e.Message, e);
      }
    }

    /// <summary>
    /// Ignored while Disconnected. Otherwise it drops every active channel with the removed id and
    /// deletes that channel's stored time token.
    /// </summary>
    private void Handler(CommunicationChannelRemoved communicationChannelRemoved)
    {
      try
      {
        if (State == ChannelCommunicationServiceStates.Disconnected)
        {
          return;
        }

        _activeChannels.RemoveAll(n => n.ServerChannelId == communicationChannelRemoved.ServerChannelId);
        _pubNubChannelTimeTokenRepository.Delete(communicationChannelRemoved.ServerChannelId);
      }
      catch (Exception e)
      {
        LogManager.Error(e.Message, e);
      }
    }
  }
}
