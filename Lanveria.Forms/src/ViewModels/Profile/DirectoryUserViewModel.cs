/*
 * Backs the page for one directory member, offering back, phone call, email and private-message
 * commands. A private message needs a carespace. If the member has exactly one, OpenChannelToUser
 * runs at once. Otherwise a carespace selector opens modally, and a channel opens only when
 * exactly one carespace comes back, either through the selector's callback or through the
 * "selectedcarespace" message. That subscription is made in the constructor and removed in
 * Dispose. OpenChannelToUser asks the channel manager for a channel and opens the chat view, or
 * shows an error if no channel was returned.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;
using System.Linq;
using Lanveria.Forms.Models;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Threads;
using System;
using Lanveria.Forms.Helpers;

namespace Lanveria.Forms.ViewModels.Profile
{
    public class DirectoryUserViewModel : BaseViewModel
    {
        readonly SecurityContext _securityContext;
        readonly PrivateMessageChannelManager _privateMessageChannelManager;

        DirectoryUserModel _directoryUserModel;

        public DirectoryUserModel Model
        {
            get
            {
                return _directoryUserModel;
            }
            set
            {
                // The setter raises change notification even when the same model is assigned
                // again.
                _directoryUserModel = value;
                OnPropertyChanged(nameof(Model));
            }
        }

        public string Title
        {
            get
            {
                return "Directory Member";
            }
        }

        /// <summary>
        /// Model is set before the dependencies and the subscription in SetupPageEvents. The
        /// subscription stays active until Dispose(true) runs.
        /// </summary>
        public DirectoryUserViewModel(SecurityContext securityContext, PrivateMessageChannelManager privateMessageChannelManager, DirectoryUserModel directoryUserModel)
        {
            Model = directoryUserModel;
            _securityContext = securityContext;
            _privateMessageChannelManager = privateMessageChannelManager;

            SetupPageEvents();
        }

        public async override Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public async override Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        async Task Email()
        {
            // When the address is null or empty, nothing happens and no message is shown.
            if (Model.EmailAddress.IsNotNullOrEmpty()) await DeviceInteractionHelper.SendEmail("Lanveria", "", Model.EmailAddress);
        }

        async Task Phone()
        {
            // The call is placed without being awaited, and nothing happens when the number is
            // null or empty.
            if (Model.PhoneNumber.IsNotNullOrEmpty()) DeviceInteractionHelper.PlacePhoneCall(Model.PhoneNumber);
        }

        async Task PrivateMessage()
        {
            // Exactly one carespace skips the selector. With zero or three carespaces, for
            // example, the selector is shown instead.
            if (Model.Carespaces.Count == 1) await OpenChannelToUser(Model, Model.Carespaces.FirstOrDefault());

            else
            {
                await NavigationService.NavigateModallyToAsync(new CarespaceSelectorView(Model.Carespaces.ToList<CarespaceFilterModel>(),false,true,async (carespaces) => {

                    // The chat opens only for a single selection. Picking none, or two carespaces,
                    // just closes the selector with no channel.
                    if (carespaces.Count == 1) await OpenChannelToUser(Model, carespaces.FirstOrDefault());
                }), true);
            }

        }

        async Task OpenChannelToUser(DirectoryUserModel user, CarespaceFilterModel carespaceFilterModel) 
        {
            // The channel is identified by the carespace Id, the signed-in user's Id and the
            // member's Id, in that order.
            var privateMessageChannel = await _privateMessageChannelManager.OpenPrivateMessageChannel(carespaceFilterModel.Id, this._securityContext.UserId, user.Id);

            // A null channel is the only failure checked here, and it shows a retry message rather
            // than throwing.
            if (privateMessageChannel != null)
            {
                await NavigationService.NavigateModallyOffHomeStackAsync(new ChatView(new ThreadModel(privateMessageChannel,carespaceFilterModel, user.Name), false), true);
            }
            else
            {
               await BaseViewModel.ShowMessage("Error", "Could not create thread. Please check connection and try again.");
            }
        }

        /// <summary>
        /// These properties are expression-bodied, so every read creates a new AsyncCommand
        /// instance.
        /// </summary>
        public ICommand BackCommand => new AsyncCommand((_) => GoBack());
        public ICommand CallNumberCommand => new AsyncCommand((_) => Phone());
        public ICommand EmailCommand => new AsyncCommand((_) => Email());
        public ICommand PrivateMessageCommand => new AsyncCommand((_) => PrivateMessage());

        void SetupPageEvents()
        {
            MessagingCenter.Subscribe<CarespaceSelectorViewModel, System.Collections.Generic.List<CarespaceFilterModel>>(this, "selectedcarespace", async (sender, args) =>
            {
                var networkIds = args;
                // This follows the same single-selection rule as the callback in PrivateMessage,
                // always for the current Model.
                if (networkIds.Count == 1) await OpenChannelToUser(this.Model, networkIds.FirstOrDefault());
            });
        }

        void RemovePageEvents()
        {
            MessagingCenter.Unsubscribe<CarespaceSelectorViewModel, System.Collections.Generic.List<CarespaceFilterModel>>(this, "selectedcarespace");
        }
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing after the first.
            if (disposed) return;
            if (disposing)
            {
                RemovePageEvents();
            }

            disposed = true;
        }
    }
}
