/*
 * Base page that routes its navigation through the app's root navigator and calls its view model's
 * initialize step on first appearing and uninitialize step on first disappearing, each at most
 * once per page instance.
 */
using Lanveria.Forms.ViewModels;
using Xamarin.Forms;

namespace Lanveria.Forms.Controls.Framework
{
    public abstract class BaseContentPage<T> : ContentPage where T : BaseViewModel
    {
        private bool isAlreadyInitialized = false;
        private bool isAlreadyUninitialized = false;

        #region Properties

        protected virtual T ViewModel => BindingContext as T;

        #endregion

        #region Methods

        protected override void OnAppearing()
        {
            // Set before base.OnAppearing so that navigation from this page goes through the
            // root's proxy; a null NavigationRoot leaves Inner null.
            this.NavigationProxy.Inner = App.NavigationRoot?.NavigationProxy;

            base.OnAppearing();

            if (!this.isAlreadyInitialized)
            {
                this.ViewModel.InitializeAsync();
                this.isAlreadyInitialized = true;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (!this.isAlreadyUninitialized)
            {
                this.ViewModel.UninitializeAsync();
                this.isAlreadyUninitialized = true;
            }
        }

        #endregion
    }
}
