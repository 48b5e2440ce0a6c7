using System;
using System.Linq;
using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels;
using PubNubMessaging.Core;
using Sentry;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesView : ContentPage
    {       
        private bool isBusyScrolling = false;
        ViewModels.Messages.MessagesViewModel _messagesViewModel = Mobile.Mothership.Application.Ioc.Get<ViewModels.Messages.MessagesViewModel>();
        public MessagesView()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.UWP)
            {
                NavigationPage.SetHasBackButton(this, false);
                NavigationPage.SetHasNavigationBar(this, false);
                UWPNav.SetButtonColors("Messages");
            }
            else
            {
                Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
                Shell.SetNavBarIsVisible(this, false);
            }

            BindingContext = _messagesViewModel;
            SetButtonStyle("All");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            _messagesViewModel.RefreshList = (() =>
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                     // Trick to refresh
                    messagesListView.HasUnevenRows = !messagesListView.HasUnevenRows;
                    messagesListView.HasUnevenRows = !messagesListView.HasUnevenRows;
                }
            });
            
            _messagesViewModel.OnPropertyChangedAll();
            if (Device.RuntimePlatform == Device.UWP)
            {
                this.InvalidateMeasure();
                _messagesViewModel.ScrollToTop = (() =>
                {
                    if (isBusyScrolling)
                    {
                        return;
                    }
                    if (!Navigation.NavigationStack.Contains(App.MessagesView))
                    {
                        return;
                    }
                    isBusyScrolling = true;

                    if (_messagesViewModel.Messages.Count > 2)
                    {
                        messagesListView.ScrollTo(_messagesViewModel.Messages.First(), ScrollToPosition.Start, false);
                    }

                    isBusyScrolling = false;
                });
            }
            _messagesViewModel.RefreshList();
            
            if (_messagesViewModel.Messages.Count() == 0)
            {
                await _messagesViewModel.LoadMessagesThreads();
            }
            _messagesViewModel.CheckToShowReviewToastAsync();
        }


        void SetButtonStyle(string filter)
        {
            ResetButtonText();
            if (filter == "All")
            {
                allbutton.TextColor = Color.Orange;
                allboxview.BackgroundColor = Color.Orange;
            }
            else if (filter == "Group")
            {
                groupbutton.TextColor = Color.Orange;
                groupboxview.BackgroundColor = Color.Orange;
            }
            else if (filter == "Private")
            {
                chatbutton.TextColor = Color.Orange;
                chatboxview.BackgroundColor = Color.Orange;
            }
            else if (filter == "Patient")
            {
                patientbutton.TextColor = Color.Orange;
                patientboxview.BackgroundColor = Color.Orange;
            }
        }

        void ResetButtonText()
        {
            allbutton.TextColor = Color.LightGray;
            allboxview.BackgroundColor = Color.Transparent;
            chatbutton.TextColor = Color.LightGray;
            chatboxview.BackgroundColor = Color.Transparent;
            patientbutton.TextColor = Color.LightGray;
            patientboxview.BackgroundColor = Color.Transparent;
            groupbutton.TextColor = Color.LightGray;
            groupboxview.BackgroundColor = Color.Transparent;
        }

        private void allbutton_Clicked(object sender, EventArgs e)
        {
            SetButtonStyle((sender as Button).Text);
            _messagesViewModel.TabFilter = MessageCategory.All;
            _messagesViewModel.LoadMessagesThreads();
        }

        private void chatbutton_Clicked(object sender, EventArgs e)
        {
            SetButtonStyle((sender as Button).Text);
            _messagesViewModel.TabFilter = MessageCategory.Person_to_person;
            _messagesViewModel.LoadMessagesThreads();
        }

        private void groupbutton_Clicked(object sender, EventArgs e)
        {
            SetButtonStyle((sender as Button).Text);
            _messagesViewModel.TabFilter = MessageCategory.PrivateGroup;
            _messagesViewModel.LoadMessagesThreads();
        }

        private void patientbutton_Clicked(object sender, EventArgs e)
        {
            SetButtonStyle((sender as Button).Text);
            _messagesViewModel.TabFilter = MessageCategory.Patient;
            _messagesViewModel.LoadMessagesThreads();
        }

        private void messagesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (sender.IsNull())
            {
                return;
            }
            var item = (ListView)sender;
            if (item.SelectedItem.IsNull())
            {
                return;
            }
            _messagesViewModel.OnSelectedMessage((ThreadModel)item.SelectedItem);
            try
            {
                ((ListView)sender).SelectedItem = null;
            }
            catch (Exception ex)
            {
                LoggingMethod.WriteToLog(string.Format("DateTime {0} messageview selected item {1}", DateTime.Now.ToString(), ex.ToString()), LoggingMethod.LevelInfo);
                SentrySdk.CaptureMessage(string.Format("DateTime {0} messageview selected item {1}", DateTime.Now.ToString(), ex.ToString()), SentryLevel.Error);
            }
        }
    }
}
