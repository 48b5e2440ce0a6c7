/*
 * Drives an invite screen that sends someone a carespace invitation by email or by SMS. The
 * constructor fills the carespace list with only those networks where the security context grants
 * invite permission, preselects the configured home network, and subscribes to country-code picks
 * from a modal selector keyed by this instance's ToString(). Commands switch the form between
 * mobile and email entry, or fill the name, email or phone from the device contact picker. Invite
 * validates, asks for confirmation, submits through the API client, and closes the modal on
 * success. Dispose removes the message subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Profile
{
    public class InvitationViewModel : BaseViewModel
    {
        private readonly EventBus _systemEventBus;
        private readonly NetworkRepository _networkRepository;
        private readonly ApiClient _apiClient;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly SecurityContext _securityContext;
        private readonly ChannelMenuManager _channelMenuManager;

        /// <summary>
        /// Used by GetContact to turn the dialing code of a picked phone number into a known
        /// country entry; a code with no match leaves Model.CountryCode unchanged.
        /// </summary>
        public readonly List<CountryDialingCode> CountryCodes = CountryDialingCode.GetAll();

        public InvitationModel Model { get; set; }

        public string Title => "Invitations";

        public string Name { get; set; }

        /// <summary>
        /// Backing field for Carespaces; assign through the property so the single-item
        /// auto-selection and change notification run.
        /// </summary>
        public IList<CarespaceFilterModel> _carespaces;

        public IList<CarespaceFilterModel> Carespaces
        {
            get => _carespaces;
            // Model must already exist here because a one-item list writes Model.Carespace; a null
            // list or one with several items leaves the current selection as it was.
            set
            {
                _carespaces = value;

                //Set selected in the case there is only one carespace in the list
                if (value.IsNotNull() && value.Count() == 1)
                {
                    Model.Carespace = value.First();
                }

                OnPropertyChanged(nameof(Carespaces));
            }
        }

        /// <summary>
        /// Reads and writes Model.Carespace directly, so this, the Carespaces auto-selection and
        /// Invite all share one selection.
        /// </summary>
        public CarespaceFilterModel SelectedCarespace
        {
            get => Model.Carespace;
            set => Model.Carespace = value;
        }

        public InvitationViewModel(EventBus systemEventBus,
            NetworkRepository networkRepository,
            ApiClient apiClient,
            AppConfigRepository appConfigRepository,
            SecurityContext securityContext,
            ChannelMenuManager channelMenuManager
            ) : base(systemEventBus)
        {
            _systemEventBus = systemEventBus;
            _networkRepository = networkRepository;
            _apiClient = apiClient;
            _appConfigRepository = appConfigRepository;
            _securityContext = securityContext;

            // Created before Carespaces is assigned below, since that setter may write
            // Model.Carespace.
            Model = new InvitationModel();

            // Carespaces
            var allNetworks = _networkRepository.GetAll();
            // A network is kept only when the security context has an entry with the same
            // NetworkId holding an InviteNetwork permission with HasPermission true. For example,
            // three networks of which one lacks the flag give a two-item list sorted by Name.
            Carespaces = allNetworks
                .Where(c => securityContext.Networks.FirstOrDefault(nn => c.NetworkId == nn.NetworkId && nn.Permissions.Any(p => p.Permission == NetworkPermissions.InviteNetwork && p.HasPermission)) != null)
                .Select(x => new CarespaceFilterModel(x))
                .OrderBy(x => x.Name)
                .ToList();

            // Select the carespace that the user is in from app start
            try
            {
                // If the home network id is not among the filtered carespaces, the selection stays
                // as the setter left it (the single item, or none). Any exception is logged and
                // construction goes on.
                var selectedCarespace = Carespaces.FirstOrDefault(x => x.Id == appConfigRepository.GetHomeNetwork());

                if (selectedCarespace.IsNotNull())
                {
                    SelectedCarespace = selectedCarespace;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }

            // Registers the callback that receives the country chosen on the CountryCodeView
            // opened by GetCountryCodes.
            SetupPageEvents();
            _channelMenuManager = channelMenuManager;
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
        /// Only an Unknown status prompts the user; declining that prompt returns silently. Any
        /// other non-granted status skips the prompt and falls to the default branch, which offers
        /// to open the app settings.
        /// </summary>
        private async void GetContact()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.ContactsRead>();
            if (status == PermissionStatus.Unknown)
            {
                var unknownStatus = await Permissions.RequestAsync<Permissions.ContactsRead>();
                if (unknownStatus != PermissionStatus.Granted) return;
                status = unknownStatus;
            }

            switch (status)
            {
                case PermissionStatus.Granted:
                    ContactSelectorResult contactSelected = null;
                    var contactService = DependencyService.Get<IContactsService>();
                    // The entry mode chosen by ViaMobileCommand or ViaEmailCommand decides whether
                    // the picker returns an email or a phone number.
                    if (Model.DisplayEmailEntry)
                    {
                        contactSelected = await contactService.OpenContactPicker(LoadContactType.Email);
                        if (contactSelected != null)
                        {
                            // A name the user already typed is kept; only an empty name is taken
                            // from the contact.
                            if (string.IsNullOrEmpty(Model.Name))
                            {
                                Model.Name = contactSelected.Name;
                            }

                            Model.EmailAddress = contactSelected.Email;
                        }
                    }
                    else
                    {
                        contactSelected = await contactService.OpenContactPicker(LoadContactType.Phone);
                        if (contactSelected != null)
                        {
                            if (string.IsNullOrEmpty(Model.Name))
                            {
                                Model.Name = contactSelected.Name;
                            }

                            // The phone number is replaced only when a mobile number can be
                            // extracted, so an unusable contact number leaves the previous entry
                            // in place.
                            var mobilenumber = MobileNumberValidation.ExtractMobileNumber(contactSelected.PhoneNumber);
                            if (mobilenumber != null)
                            {

                                Model.PhoneNumber = mobilenumber;
                            }

                            var country = CountryCodes.FirstOrDefault(n => n.DialingCode == MobileNumberValidation.ExtractDialingCode(contactSelected.PhoneNumber)?.DialingCode);
                            if (country != null)
                            {
                                Model.CountryCode = country.DialingCode;
                            }
                        }
                    }

                    break;
                default:

                    // The final false argument is passed through to ShowConfirmationAlertAsync; a
                    // true result opens the device settings page for this app.
                    if (await ShowConfirmationAlertAsync("Share Contact", $"Lanveria does not have access to your contacts. To enable access, go to Settings and turn on Contacts for Lanveria", "Settings", "Cancel", false))
                    {
                        AppInfo.ShowSettingsUI();
                    }

                    break;
            }

        }

        /// <summary>
        /// Returns early without a message when the model is invalid or the user cancels. A failed
        /// result shows its Message and keeps the page open so the user can retry; success shows a
        /// notice and closes the modal.
        /// </summary>
        private async void Invite()
        {
            if (!Model.IsValid) { return; }

            var confirmation = await ShowConfirmationAlertAsync("Invite", $"Are you sure you want to invite {Model.Name} to the carespace {Model.Carespace.Name}?", "OK", "Cancel", false);
            if (!confirmation) { return; }

            try
            { 
                // The finally block below resets the busy state on every exit, including the early
                // returns after a failed result.
                IsBusy = true;
                IsBusyTitle = "Sending Invite";
                if (Model.DisplayEmailEntry)
                {
                    var result = await IssueEmailInvite(Model.Name, Model.EmailAddress, Model.Carespace.Id);
                    // Busy is cleared before either alert, so the message is not shown while the
                    // busy state is still set.
                    IsBusy = false;

                    if (!result.Success)
                    {
                        await ShowMessage("Failed", result.Message);
                        return;
                    }

                    await ShowMessage("Success", "Invite Sent");
                    await NavigationService.NavigateModallyBackAsync(true);
                }
                else
                {
                    var result = await IssueSmsInvite(Model.Name, Model.CountryCode, Model.PhoneNumber, Model.Carespace.Id);
                    IsBusy = false;

                    if (!result.Success)
                    {
                        await ShowMessage("Failed", result.Message);
                        return;
                    }

                    await ShowMessage("Success", "Invite Sent");
                    await NavigationService.NavigateModallyBackAsync(true);
                }
            }
            finally
            {
                IsBusy = false;
                IsBusyTitle = "";
            }
        }

        /// <summary>
        /// Wraps the network id, name and email in an EmailInvite and submits it with the current
        /// session's API token.
        /// </summary>
        public async Task<EmailInvite.SubmitResult> IssueEmailInvite(string name, string email, string networkId)
            => await new EmailInvite(networkId, name, email).Submit(_apiClient, "https://api.invite-backend.example/api/email_invite.generate_token", _securityContext.ApiToken);

        /// <summary>
        /// The dialing code and local number are first joined by FormatMobile, so the SmsInvite
        /// carries one formatted mobile string.
        /// </summary>
        public async Task<Mobile.Mothership.Domain.Registration.SmsInvite.SubmitResult> IssueSmsInvite(string name, string dialingCode, string mobile, string networkId)
            => await new SmsInvite(networkId, name, MobileNumberValidation.FormatMobile(dialingCode, mobile)).Submit(_apiClient, "https://api.invite-backend.example/api/sms_invite.generate_token", _securityContext.ApiToken);


        async Task GoCountryCodes()
        {
            // The key passed to the view is this instance's ToString(), which matches the
            // subscription made in SetupPageEvents, so the chosen country is sent back here.
            await Services.NavigationService.NavigateModallyToAsync(new CountryCodeView(this.ToString()));
        }

        /// <summary>
        /// Clears only the name, phone and email; the country code and selected carespace are kept.
        /// </summary>
        private void ResetValues()
        {
            Model.Name = string.Empty;
            Model.PhoneNumber = "";
            Model.EmailAddress = string.Empty;
        }

        #region Commands
        /// <summary>
        /// Expression-bodied command properties build a new Command on each read; the string
        /// parameter is ignored.
        /// </summary>
        public ICommand InviteCommand => new Command<string>((_) =>
        {
            Invite();
        });

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(_ => GoBack());

        /// <summary>
        /// Hiding the email entry also routes GetContact and Invite to their phone-number paths.
        /// </summary>
        public ICommand ViaMobileCommand => new Command<string>((_) =>
        {
            Model.IsViaMobile = true;
            Model.DisplayviaLabels = false;
            Model.DisplayPhoneNumberEntry = true;
            Model.DisplayEmailEntry = false;
        });

        /// <summary>
        /// Showing the email entry routes GetContact to the email picker and Invite to
        /// IssueEmailInvite.
        /// </summary>
        public ICommand ViaEmailCommand => new Command<string>((_) =>
        {
            Model.IsViaMobile = false;
            Model.DisplayviaLabels = false;
            Model.DisplayPhoneNumberEntry = false;
            Model.DisplayEmailEntry = true;
        });

        public ICommand CountryCodeCommand => new AsyncCommand(_ => GoCountryCodes());

        public ICommand GetContactCommand => new Command<string>(async (_) =>
        {
           GetContact();
        });
        #endregion

        /// <summary>
        /// Subscribed under the ToString() key; a null payload is ignored so the current country
        /// code stays.
        /// </summary>
        private void SetupPageEvents()
        {
            MessagingCenter.Subscribe<CountryCodeViewModel, CountryDialingCode>(this, this.ToString(), (sender, args) =>
            {
                if (args.IsNull())
                    return;

                Model.CountryCode = args.DialingCode;
            });
        }

        /// <summary>
        /// The disposed flag makes repeated calls no-ops; the unsubscribe must use the same
        /// ToString() key as the subscription or the callback stays registered.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                MessagingCenter.Unsubscribe<CountryCodeViewModel, CountryDialingCode>(this, this.ToString());
            }

            disposed = true;
        }
    }
}
