/*
 * Shows and edits the user's app settings: font size, system-message hiding, 12-hour clock, unread
 * counter, send-message key and login method. Each stored value is kept in a backing field, saved
 * through the configuration repository, Preferences or the security manager, and then read back so
 * the field matches what was stored. The constructor loads every value before subscribing to the
 * PIN screen's "setpinlogin" message, which confirms or undoes a switch to PIN login. Dispose
 * removes that subscription.
 */
#region Directives

using Lanveria.Mobile.Mothership.Domain.Security;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using static Lanveria.Forms.Constants;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.System;
using Lanveria.XamarinForms.Controls.Helpers;
using Ninject;
using Xamarin.Essentials;
using Xamarin.Forms;
#endregion

namespace Lanveria.Forms.ViewModels.Profile
{
  /// <summary>
  ///     Settings View Model
  /// </summary>
  /// <seealso cref="BaseViewModel" />
  public class SettingsViewModel : BaseViewModel
  {
    #region Private Fields

    private readonly AppConfigRepository _appConfigRepository;
    private readonly ChannelManager _channelManager;
    private readonly SecurityManager _securityManager;
    private bool _hideSystemMessages;
    private string _loginMethod;
    private string _orgloginMethod;

    private bool _display12HourClock;
    private bool _showUnreadCounter;
    private string _sendMessageMethod;
    private string _orgsendMessageMethod;
    #endregion

    #region Properties

    // UI Bindings
    public string Title => "Settings";

    public double FontAdjustment
    {
      get
      {
        return AppFontSize;
      }

      // Saves the size to Preferences, the view model's AppFontSize and the shared stylesheet,
      // then publishes FontSizeChanged. Change notices for this property and for
      // ResetButtonVisibility are raised even when nothing is saved.
      set
      {
        if (value.IsNotNull())
        {
          Preferences.Set(PreferenceNames.BaseFontsize.ToString(), value);
          AppFontSize = value;
          Lanveria.XamarinForms.Controls.Stylesheets.FontSizes.BaseAdjustmentSize = value;
          _eventBus.Publish(new FontSizeChanged());
        }

        OnPropertyChanged(nameof(FontAdjustment));
        OnPropertyChanged(nameof(ResetButtonVisibility));
      }
    }

    public bool ResetButtonVisibility
    {
      get
      {
        // The reset button is hidden only when the size is exactly 5.0, the value ResetFontSize
        // writes.
        if (FontAdjustment == 5.0d)
        {
          return false;
        }
        else
        {
          return true;
        }
      }
    }

    public bool HideSystemMessages
    {
      get
      {
        return _hideSystemMessages;
      }

      set
      {
        // SetHideSystemMessages saves the value and reads it back through UpdateSystemMessages.
        // That nested set finds the field already equal, so it only raises a change notice and
        // does not save again.
        if (_hideSystemMessages != value)
        {
           SetHideSystemMessages(value);
          _hideSystemMessages = value;
        }
        OnPropertyChanged(nameof(HideSystemMessages));
      }
    }

    public string LoginMethod
    {
      get
      {
        return _loginMethod;
      }

      set
      {
        // The setter does not await SetLoginMethod, so _loginMethod changes at once. For "Pin
        // Entry" the choice is settled later by the "setpinlogin" handler.
        if (_loginMethod != value)
        {
          SetLoginMethod(value);
          _loginMethod = value;
        }
        OnPropertyChanged(nameof(LoginMethod));
      }
    }

    public bool Display12HourClock
    {
      get
      {
        return _display12HourClock;
      }

      set
      {
        if (_display12HourClock != value)
        {
          SetDisplay12HourClock(value);
           _display12HourClock = value;
        }
        OnPropertyChanged(nameof(Display12HourClock));
      }
    }

    public bool ShowUnreadCounter
    {
      get
      {
        return _showUnreadCounter;
      }

      set
      {
        if (_showUnreadCounter != value)
        {
          SetShowUnreadCounter(value);
          _showUnreadCounter = value;
        }
        OnPropertyChanged(nameof(ShowUnreadCounter));
      }
    }

    public string SendMessageMethod
    {
      get
      {
        return _sendMessageMethod;
      }

      set
      {
        if (_sendMessageMethod != value)
        {
          SetSendMessageMethod(value);
          _sendMessageMethod = value;
        }
        OnPropertyChanged(nameof(SendMessageMethod));
      }
    }
    #endregion

    #region Constructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="SettingsViewModel" /> class.
    /// </summary>
    /// <param name="systemEventBus">Domain Event Bus <see cref="EventBus" />.</param>
    /// <param name="appConfigRepository">System Configuration Repository. <see cref="AppConfigRepository" />.</param>
    /// <param name="channelManager">Channel Management Service <see cref="ChannelManager" />.</param>
    public SettingsViewModel(EventBus systemEventBus,
      AppConfigRepository appConfigRepository,
      ChannelManager channelManager,
      SecurityManager securityManager)
      : base(systemEventBus)
    {
      // These fields must be set before the load calls below, which read from them.
      _appConfigRepository = appConfigRepository;
      _channelManager = channelManager;
      _securityManager = securityManager;
      // Runs without being awaited, so LoginMethod may be filled in after the constructor returns.
      LoadAuthentication();
      UpdateSystemMessages();
      UpdateDisplay12HourClock();
      UpdateShowUnreadCounter();
      UpdateSendMessageMethod();
      SetupPageEvents();
    }

    #endregion
    #region Private Methods

    public override async Task InitializeAsync()
    {
      await base.InitializeAsync();
    }

    public override async Task UninitializeAsync()
    {
      await base.UninitializeAsync();
    }

    /// <summary>
    /// Writes the field first so the property setter finds no change. Example: stored true and
    /// field true, so the setter only raises a notice and SetHideSystemMessages is not called.
    /// UpdateDisplay12HourClock and UpdateShowUnreadCounter use the same pattern.
    /// </summary>
    private void UpdateSystemMessages()
    {
      _hideSystemMessages = _appConfigRepository.GetHideSystemMessages();
      HideSystemMessages = _appConfigRepository.GetHideSystemMessages();
    }

    private void UpdateDisplay12HourClock()
    {
      _display12HourClock = _appConfigRepository.GetDisplay12HourClock();
      Display12HourClock = _appConfigRepository.GetDisplay12HourClock();
    }

    private void UpdateShowUnreadCounter()
    {
      _showUnreadCounter = _appConfigRepository.GetShowUnreadMessageCount();
      ShowUnreadCounter = _appConfigRepository.GetShowUnreadMessageCount();
    }

    private async Task LoadAuthentication()
    {
      // _orgloginMethod records the method loaded here so it can be restored if PIN setup does not
      // succeed. An unlisted method leaves all three fields unchanged.
      switch (await _securityManager.GetAuthenticationMethodAsync())
      {
        case AuthenticationMethod.None:
          _loginMethod = "No Login(Less Secure)";
          LoginMethod = _loginMethod;
          _orgloginMethod = "No Login(Less Secure)";
          break;

        case AuthenticationMethod.PinEntry:
          _loginMethod = "Pin Entry";
          LoginMethod = "Pin Entry";
          _orgloginMethod = "Pin Entry";
          break;

        case AuthenticationMethod.Automatic:
          _loginMethod = "Automatic (Requires Internet)";
          LoginMethod = "Automatic (Requires Internet)";
          _orgloginMethod = "Automatic (Requires Internet)";
          break;
      }
    }

    /// <summary>
    /// Automatic and None are stored directly. "Pin Entry" only opens the PIN view and reports
    /// success, and the real outcome arrives through the "setpinlogin" message. Any other string
    /// returns false.
    /// </summary>
    private async Task<bool> SetLoginMethod(string loginMethod)
    {
      bool wasSuccessfull = false;
      switch (loginMethod)
      {
        case "Automatic (Requires Internet)":
          wasSuccessfull = await _securityManager.SetAuthenticationMethodAsync(AuthenticationMethod.Automatic, null);
          break;
        case "Pin Entry":          
            await NavigationService.NavigateModallyToAsync(new PinNumberView(true, allowNavigation: true), true);
          wasSuccessfull = true;
          break;
        case "No Login(Less Secure)":
          wasSuccessfull = await _securityManager.SetAuthenticationMethodAsync(AuthenticationMethod.None, null);
          break;
      }

      return wasSuccessfull;
    }

    /// <summary>
    /// "Send Button" stores 1 and "Enter Key" stores 0. Any other string stores nothing, but the
    /// stored value is still read back.
    /// </summary>
    private void SetSendMessageMethod(string sendMessageMethod)
    {
      switch (sendMessageMethod)
      {
        case "Send Button":
          _appConfigRepository.SetSendMessageMethod(1);
          break;

        case "Enter Key":
          _appConfigRepository.SetSendMessageMethod(0);
          break;
      }

      UpdateSendMessageMethod();
    }

    private void UpdateSendMessageMethod()
    {
      // Turns the stored integer back into display text. Values matching neither case leave the
      // fields unchanged.
      var sendMessageMethodEnum = (SendMessageMethod)_appConfigRepository.GetSendMessageMethod();

      switch (sendMessageMethodEnum)
      {
        case Lanveria.Forms.Models.Enum.SendMessageMethod.ButtonPress:
          _sendMessageMethod = "Send Button";
          SendMessageMethod = _sendMessageMethod;
          _orgsendMessageMethod = "Send Button";
          break;
        case 0:
          _sendMessageMethod = "Enter Key";
          SendMessageMethod = _sendMessageMethod;
          _orgsendMessageMethod = "Enter Key";
          break;
      }
    }

    /// <summary>
    /// The tap commands call this directly, so the property setter is skipped. UpdateSystemMessages
    /// still syncs the field and raises the change notice.
    /// </summary>
    private void SetHideSystemMessages(bool onoff)
    {
      _appConfigRepository.SetHideSystemMessages(onoff);
      UpdateSystemMessages();
    }

    private void SetDisplay12HourClock(bool onoff)
    {
      _appConfigRepository.SetDisplay12HourClock(onoff);
      UpdateDisplay12HourClock();

      // Published after the value is read back, so listeners see the stored setting.
      _eventBus.Publish(new Display12HourClockChanged());
    }

    private void SetShowUnreadCounter(bool onoff)
    {
      _appConfigRepository.SetShowUnreadMessageCount(onoff);
      UpdateShowUnreadCounter();
    }

    private async Task GoToPinEntry()
    {
      await NavigationService.NavigateModallyToAsync(new PinNumberView(false), true);
    }

    private Task ResetFontSize()
    {
      FontAdjustment = 5.0d;
      return Task.CompletedTask;
    }
    #endregion

    #region Command Methods

    /// <summary>
    /// Each read of these command properties builds a new command object.
    /// </summary>
    public ICommand BackCommand => new AsyncCommand(async _ => await GoBack());

    public ICommand PinEntryCommand => new AsyncCommand(async _ => await GoToPinEntry());

    public ICommand ResetFontSizeCommand => new AsyncCommand(async _ => await ResetFontSize());

    public ICommand SystemMessagesTapCommand => new Command<string>(_ =>
    {
        SetHideSystemMessages(!HideSystemMessages);
    });

    public ICommand Display12HourClockTapCommand => new Command<string>(_ =>
    {
      SetDisplay12HourClock(!Display12HourClock);
    });

    public ICommand ShowUnreadCounterTapCommand => new Command<string>(_ =>
    {
      SetShowUnreadCounter(!ShowUnreadCounter);
    });
    #endregion

    #region Subscriptions and Disposal

    private void SetupPageEvents()
    {
      // A true result makes "Pin Entry" the new value to fall back on. A false result puts back
      // _orgloginMethod, and because _loginMethod still holds "Pin Entry" the setter runs
      // SetLoginMethod again. Example: loaded "No Login(Less Secure)", user picks Pin Entry and
      // the PIN view sends false, so None is stored again.
      MessagingCenter.Subscribe<PinNumberViewModel, bool>(this, "setpinlogin", (sender, args) =>
      {
        if(args)
        {
          _orgloginMethod = "Pin Entry";
          LoginMethod = "Pin Entry";
        }
        else
        {
          LoginMethod = _orgloginMethod;
        }
      });
    }
    
    protected override void Dispose(bool disposing)
    {
      // Repeated Dispose calls stop here. The unsubscribe runs only when called with disposing
      // true.
      if (disposed)
      {
        return;
      }

      if (disposing)
      {
        MessagingCenter.Unsubscribe<PinNumberViewModel, bool>(this, "setpinlogin");
      }

      base.Dispose(disposing);
      disposed = true;
    }

    #endregion
  }
}
