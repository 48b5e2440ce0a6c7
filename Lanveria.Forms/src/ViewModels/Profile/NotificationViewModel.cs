/*
 * Shows two notification mute settings, private groups and patient cases, each as one of four
 * labels ("All", "Created by me", "Created by others", "Off") derived from two repository flags
 * per category. Choosing a label maps it to a flag pair and sends both categories to the channel
 * manager, passing the repository's current flags for the category not being changed. After each
 * attempt the label is rebuilt from the repository. The constructor builds both labels at start.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Profile;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

namespace Lanveria.Forms.ViewModels.Profile
{
    public class NotificationViewModel : BaseViewModel
    {
        AppConfigRepository _appConfigRepository;
        ChannelManager _channelManager;
        SecurityManager _securityManager;

        public string Title => "Notifications";

        /// <summary>
        /// Holds the label for private groups; the Update…Text methods write it first and then go
        /// through the property.
        /// </summary>
        private string _privateGroupsNotifications;
        public string PrivateGroupsNotifications
        {
            get => _privateGroupsNotifications;
            set
            {
                // Only a value that differs from the backing field starts a server update; the
                // change notification is raised either way so bindings refresh.
                if(_privateGroupsNotifications != value)
                {
                    UpdatePrivateGroupMuteSettings(value);
                }
                OnPropertyChanged(nameof(PrivateGroupsNotifications));
            }
        }

        private string _patientCasesNotifications;
        public string PatientCasesNotifications
        {
            get => _patientCasesNotifications;
            set
            {
                // The patient label is stored here before the server call finishes;
                // UpdateMutePatientGroupText later replaces it with the value rebuilt from the
                // repository.
                if(_patientCasesNotifications != value)
                {
                    UpdatePatientGroupMuteSettings(value);
                    _patientCasesNotifications = value;
                }
                OnPropertyChanged(nameof(PatientCasesNotifications));
            }
        }

        public bool IsValid => true;

        public NotificationViewModel(AppConfigRepository appConfigRepository,
            ChannelManager channelManager,
            SecurityManager securityManager)
        {
            _appConfigRepository = appConfigRepository;
            _channelManager = channelManager;
            _securityManager = securityManager;

            UpdateMutePrivateGroupText();
            UpdateMutePatientGroupText();
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        /// <summary>
        /// These four flags are read from the repository on every access and are not cached.
        /// </summary>
        public bool MutePrivateGroupsOpenedByMe => _appConfigRepository.GetMutePrivateGroupsOpenedByMe();

        public bool MutePrivateGroupsOpenedByOthers => _appConfigRepository.GetMutePrivateGroupsOpenedByOthers();

        public bool MutePatientsOpenedByMe => _appConfigRepository.GetMutePatientsOpenedByMe();

        public bool MutePatientsOpenedByOthers => _appConfigRepository.GetMutePatientsOpenedByOthers();

        private void UpdateMutePrivateGroupText()
        {
            // Opened-by-me muted and others not gives "Created by me"; both muted gives "All";
            // neither gives "Off".
            _privateGroupsNotifications = MutePrivateGroupsOpenedByMe && MutePrivateGroupsOpenedByOthers ? "All" :
                (MutePrivateGroupsOpenedByMe ? "Created by me" :
                (MutePrivateGroupsOpenedByOthers ? "Created by others" : "Off"));

            // The backing field already holds this value, so the setter skips the server update
            // and only raises the change notification.
            PrivateGroupsNotifications = _privateGroupsNotifications;
        }

        private void UpdateMutePatientGroupText()
        {
            _patientCasesNotifications = MutePatientsOpenedByMe && MutePatientsOpenedByOthers ? "All" :
                (MutePatientsOpenedByMe ? "Created by me" :
                (MutePatientsOpenedByOthers ? "Created by others" : "Off"));

            PatientCasesNotifications = _patientCasesNotifications;
        }

        /// <summary>
        /// The first flag is opened-by-me and the second opened-by-others, so "Created by others"
        /// becomes (false, true). "None" is treated like "Off", and any other string does nothing.
        /// </summary>
        async void UpdatePrivateGroupMuteSettings(string privateGroupMuteSetting)
        {
            switch (privateGroupMuteSetting)
            {
                case "Off": 
                    await SetPrivateGroupMuteSettings(false, false);
                    break;
                case "Created by others":
                    await SetPrivateGroupMuteSettings(false, true);
                    break;
                case "Created by me":
                    await SetPrivateGroupMuteSettings(true, false);
                    break;
                case "All":
                    await SetPrivateGroupMuteSettings(true, true);
                    break;
                case "None":
                    await SetPrivateGroupMuteSettings(false, false);
                    break;
            }
                
        }

        /// <summary>
        /// Uses the same label-to-flags mapping as the private group version;
        /// SetPatientGroupMuteSettings is async void, so this method returns before the server call
        /// completes.
        /// </summary>
        void UpdatePatientGroupMuteSettings(string patientGroupMuteSetting)
        {
            switch (patientGroupMuteSetting)
            {
                case "Off":
                    SetPatientGroupMuteSettings(false, false);
                    break;
                case "Created by others":
                    SetPatientGroupMuteSettings(false, true);
                    break;
                case "Created by me":
                    SetPatientGroupMuteSettings(true, false);
                    break;
                case "All":
                    SetPatientGroupMuteSettings(true, true);
                    break;
                case "None":
                    SetPatientGroupMuteSettings(false, false);
                    break;
            }
        }

        private async Task SetPrivateGroupMuteSettings(bool muteOpenedByMe, bool muteOpenedByOthers)
        {
            try
            {
                IsBusy = true;
                IsBusyTitle = "Updating server...";

                // The argument order is patients-by-me, patients-by-others, groups-by-me,
                // groups-by-others; passing the stored patient flags leaves that category as it is
                // while private groups change.
                var result = await _channelManager.SetMuteDefaults(null,
                    _appConfigRepository.GetMutePatientsOpenedByMe(),
                    _appConfigRepository.GetMutePatientsOpenedByOthers(),
                    muteOpenedByMe, muteOpenedByOthers);

                // Cleared before the error alert so it is not shown while busy; finally clears it
                // again on every path.
                IsBusy = false;

                if (!result)
                {
                    await ShowMessage("Error", "Could not update, please check connection and try again");
                }

                // The label is rebuilt from the repository flags whether or not the update
                // succeeded. An exception is logged, with no message shown to the user, and the
                // label is rebuilt too.
                UpdateMutePrivateGroupText();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                UpdateMutePrivateGroupText();
                return;
            }
            finally
            {
                IsBusy = false;
                IsBusyTitle = string.Empty;
            }
        }

        private async void SetPatientGroupMuteSettings(bool muteOpenedByMe, bool muteOpenedByOthers)
        {
            try
            {
                IsBusy = true;
                IsBusyTitle = "Updating server...";

                // Here the stored private group flags are passed through unchanged while the
                // patient pair takes the new values.
                var result = await _channelManager.SetMuteDefaults(null,
                    muteOpenedByMe, muteOpenedByOthers,
                    _appConfigRepository.GetMutePrivateGroupsOpenedByMe(),
                    _appConfigRepository.GetMutePrivateGroupsOpenedByOthers());

                IsBusy = false;

                if (!result)
                {
                    await ShowMessage("Error", "Could not update, please check connection and try again");
                }

                UpdateMutePatientGroupText();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                UpdateMutePatientGroupText();
                return;
            }
            finally
            {
                IsBusy = false;
                IsBusyTitle = string.Empty;
            }
        }

        #region Commands
        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(_ => GoBack());

        #endregion

        /// <summary>
        /// Exposes the injected security manager to bindings.
        /// </summary>
        public SecurityManager SecurityManager => _securityManager;
    }
}
