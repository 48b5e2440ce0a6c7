/*
 * Backs a profile picture page with a fixed title and two commands. BackCommand navigates back
 * through the base class, while DoneCommand completes at once without any other work. Initialize
 * and uninitialize only defer to the base view model.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Contracts;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.Mothership.Domain.Security;

namespace Lanveria.Forms.ViewModels.Profile
{
    public class ProfilePictureViewModel : BaseViewModel
    {
        public string Title => "Profile Picture";

        public ProfilePictureViewModel()
        {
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
        /// Returns an already completed task, so DoneCommand finishes immediately and the page
        /// stays open.
        /// </summary>
        private Task Done()
        {
            return Task.CompletedTask;
        }

        #region Commands
        /// <summary>
        /// Each read builds a new AsyncCommand; its parameter is ignored.
        /// </summary>
        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(_ => Done());

       #endregion

    }
}
