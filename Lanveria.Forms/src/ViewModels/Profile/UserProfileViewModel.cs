/*
 * Shows the signed-in user's directory profile and lets them edit and save it. The profile comes
 * from a JSON copy cached in the configuration repository or, when that is empty, from the
 * directory server, and is wrapped in a ProfileUserModel for binding. The Edit command first
 * switches on editing and, when pressed again, validates and saves. Saving may upload a compressed
 * thumbnail, sends the update, refreshes the cache and broadcasts "userprofileimageupdated". The
 * country code picker replies through a message keyed by this object's ToString().
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using static Lanveria.Forms.Constants;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.PatientCase.Popup;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Directory;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Profile
{
  public class UserProfileViewModel : BaseViewModel
  {
    #region Private fields

    private readonly DirectoryManager _directoryManager;
    private readonly SecurityContext _securityContext;
    private readonly AppConfigRepository _appConfigRepository;

    private ProfileUserModel _model;
    private bool _isEditable;

    #endregion

    #region Public properties

    public ProfileUserModel Model
    {
      get => _model;
      set
      {
        _model = value;
        OnPropertyChanged(nameof(Model));
      }
    }

    public bool IsEditable
    {
      get => _isEditable;
      set
      {
        _isEditable = value;
        OnPropertyChanged(nameof(IsEditable));
        // The border colour depends on IsEditable, so its notice is raised here too.
        OnPropertyChanged(nameof(ProfileBorderColor));
      }
    }

    public Color ProfileBorderColor
    {
      get
      {
        if (IsEditable)
        {
          return (Color)Application.Current.Resources["AccentColor"];
        }

        return (Color)Application.Current.Resources["BackgroundColor"];
      }
    }

    public string Title => "My Profile";

    #endregion

    #region Private properties

    private UserProfile UserProfile { get; set; }

    #endregion
    #region Commands

    public ICommand BackCommand => new AsyncCommand(_ => GoBack());

    public ICommand EditFullNameCommand => new AsyncCommand(_ => EditFullName());
    /// <summary>
    /// Command to toggle edit mode or save the edits.
    /// </summary>
    public ICommand EditCommand => new Command<string>(_ =>
    {
      OnEdit();
    });
    public ICommand CancelCommand => new Command<string>(_ =>
    {
      OnCancel();
    });

    public ICommand CountryCodeCommand => new AsyncCommand(_ => GoCountryCodes());

    #endregion

    #region UserProfileView ViewModel Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="UserProfileViewModel" /> class.
    /// </summary>
    /// <param name="directoryManager"></param>
    /// <param name="securityContext"></param>
    /// <param name="appConfigRepository"></param>
    public UserProfileViewModel(DirectoryManager directoryManager, SecurityContext securityContext, AppConfigRepository appConfigRepository)
    {

      // Subscribes under the same ToString() key that GoCountryCodes passes to CountryCodeView.
      SetupPageEvents();
      _directoryManager = directoryManager;

      _securityContext = securityContext;
      _appConfigRepository = appConfigRepository;
      // The fields above must be set first, because loading reads from all three.
      LoadDataFromServer();
    }

    #endregion
    #region UserProfile methods

    public override async Task InitializeAsync()
    {
      await base.InitializeAsync();
    }

    public override async Task UninitializeAsync()
    {
      await base.UninitializeAsync();
    }

    /// <summary>
    /// An empty cache means a server fetch, whose result is then cached. Otherwise the cached JSON
    /// is used, and if it cannot be deserialized the error is logged and Model keeps its earlier
    /// value.
    /// </summary>
    private async void LoadDataFromServer()
    {
      var userProfileString = _appConfigRepository.GetUserProfile();

      if (string.IsNullOrEmpty(userProfileString))
      {
        UserProfile = await _directoryManager.RetrieveProfileInfo(_securityContext.UserId, null);
        Model = new ProfileUserModel(UserProfile);
        _appConfigRepository.SetUserProfile(JsonConvert.SerializeObject(UserProfile));
      }
      else
      {
        try
        {
          UserProfile = JsonConvert.DeserializeObject<UserProfile>(userProfileString);
          Model = new ProfileUserModel(UserProfile);
        }
        catch (Exception e)
        {
          LogManager.Error(e.Message, e);
        }
      }
    }

    private async void OnEdit()
    {
      // While editing, an invalid model keeps edit mode on without saving, and a failed save also
      // stays in edit mode.
      if (IsEditable)
      {
        if (!Model.IsValid)
        {
          return;
        }
        if (await Save())
        {
          IsEditable = false;
        }
      }
      else IsEditable = true;
    }

    private async Task<bool> Save()
    {
      var imageChangedSuccessfully = false;
      var updated = false;

      try
      {
        IsBusy = true;

        // A thumbnail is uploaded only when a new image and its file path exist and compression
        // gives a non-empty result.
        if (Model.NewProfileImage.IsNotNull() && !Model.NewProfileImageFileLocation.IsNullOrEmpty())
        {
          var source = DependencyService.Get<IImageUtilsService>().CompressImage(Model.NewProfileImageFileLocation, 300, 300, 30);
          if (!source.IsNullOrEmpty())
          {
            // upload thumbnail to server
            imageChangedSuccessfully = await _directoryManager.UploadThumbnail(_securityContext.UserId, source);
          }
        }

        // The new profile takes its thumbnail URL from Model. After an upload the profile is
        // therefore fetched again to pick up the server's copy before it is cached.
        var newUserProfile = new UserProfile(Model.Email, Model.Title, Model.JobTitle, Model.Speciality,
           Model.FirstName, Model.LastName, MobileNumberValidation.FormatMobile(Model.CountryCode, Model.NationalNumber), Model.ProfileThumbnailUrl, string.Empty, Model.MobileVisible, Model.EmailVisible);
        var responseContext = await _directoryManager.UpdateProfile(UserProfile, newUserProfile);
        if (responseContext.Success)
        {
          updated = true;
          _appConfigRepository.SetUserProfile(JsonConvert.SerializeObject(newUserProfile));
          UserProfile = newUserProfile;
          if (imageChangedSuccessfully)
          {
            UserProfile = await _directoryManager.RetrieveProfileInfo(_securityContext.UserId, null);
            Model = new ProfileUserModel(UserProfile);
            _appConfigRepository.SetUserProfile(JsonConvert.SerializeObject(UserProfile));
          }

          // Sent after any successful update, whether or not the image changed.
          MessagingCenter.Send(this, "userprofileimageupdated");
        }
      }
      catch (Exception e)
      {
        // Any failure, including in the upload or fetch, is logged and reported as not updated.
        // The finally block clears IsBusy either way.
        LogManager.Error(e.Message, e);
        updated = false;
      }
      finally
      {
        IsBusy = false;
      }

      return updated;
    }

    private Task EditFullName()
    {
      // Outside edit mode the command does nothing and returns a completed task.
      if (IsEditable)
      {
        // navigation should be popups
        return PopupNavigation.Instance.PushAsync(new FullNamePopup(Model.Name, true), true);
      }

      return Task.CompletedTask;
    }

    private void OnCancel()
    {
      // Leaving edit mode and reloading from the cache replaces Model, so unsaved edits are thrown
      // away and only the last saved data is shown.
      Model.NewProfileImage = null;
      IsEditable = false;
      LoadDataFromServer();
    }

    private async Task GoCountryCodes()
    {
      await NavigationService.NavigateModallyToAsync(new CountryCodeView(this.ToString()), true);
    }

    [SuppressMessage("ReSharper", "AsyncVoidMethod")]
    public async void ShowCameraMessage()
    {
      await ShowAlertAsync("Camera",
        "Lanveria does not have access to your camera. To enable access, go to phone Settings and turn on Camera permission for Lanveria", "OK");
    }

    #endregion

    #region Page Subscriptions

    private void SetupPageEvents()
    {
      MessagingCenter.Subscribe<CountryCodeViewModel, CountryDialingCode>(this, ToString(), (sender, args) =>
      {
        // A null reply from the picker leaves the country code unchanged.
        if (args.IsNull())
        {
          return;
        }

        Model.CountryCode = args.DialingCode;
      });
    }

    #endregion
  }
}
