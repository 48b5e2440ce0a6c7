/*
 * Supplies the About screen with a fixed title and back and done commands, leaving lifecycle work
 * to the base view model.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.ViewModels;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.UI.Profile.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public string Title => "About";

        public AboutViewModel()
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
        /// Completes at once without doing anything, so DoneCommand has no effect.
        /// </summary>
        private Task Done()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each read of these properties builds a new AsyncCommand instance.
        /// </summary>
        public ICommand BackCommand => new AsyncCommand(_ => GoBack());
        public ICommand DoneCommand => new AsyncCommand(_ => Done());
    }
}
