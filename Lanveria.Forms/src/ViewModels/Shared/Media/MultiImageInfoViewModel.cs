/*
 * Holds the media items chosen for sending, each wrapped as a SendMediaDataDisplayModel for
 * binding, and on Done passes the list back through a caller-supplied callback before leaving. The
 * constructor's useBack flag decides whether leaving pops one modal page or returns to the home
 * page.
 */
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Resources;
using Lanveria.Forms.Services;
using Lanveria.XamarinForms.Controls.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Shared.Media
{
    public class MultiImageInfoViewModel : BaseViewModel
    {
        public string Title => "Send Message";
        private ObservableCollection<SendMediaDataDisplayModel> _sendMediaImages;
        public ObservableCollection<SendMediaDataDisplayModel> SendMediaImages
        {
            get => _sendMediaImages;
            set
            {
                _sendMediaImages = value;
                OnPropertyChanged(nameof(SendMediaImages));
            }
        }
        private readonly Action<List<SendMediaDataDisplayModel>> _onDone;
        /// <summary>
        /// The initial true is always overwritten by the constructor, whose parameter defaults to
        /// false, so callers go to the home page unless they pass true.
        /// </summary>
        private bool _useBack = true;
        public MultiImageInfoViewModel(List<SendMediaDataModel> sendMediaDataModels, Action<List<SendMediaDataDisplayModel>> onDone, bool useBack = false)
        {
            // Each SendMediaDataModel is wrapped one-to-one, keeping the input order.
            var displayModels = sendMediaDataModels.ConvertAll(x => new SendMediaDataDisplayModel(x)).ToList();
            SendMediaImages = new ObservableCollection<SendMediaDataDisplayModel>(displayModels);
            _onDone = onDone;
            _useBack = useBack;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        private Task Done()
        {
            // On Android the keyboard is hidden explicitly before the callback and navigation run.
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IKeyboardService>().HideKeyboard();
            }
            // The callback gets a new List of the same display items, taken before navigating; a
            // null callback is skipped.
            _onDone?.Invoke(SendMediaImages.ToList());
            if (_useBack)
            {
                return NavigationService.NavigateModallyBackAsync();
            }
            else
            {
                return NavigationService.NavigateModalToHomeAsync();
            }
        }

        public System.Windows.Input.ICommand BackCommand => new AsyncCommand(async (object _) => await GoBack());
        public ICommand DoneCommand => new AsyncCommand(async (object _) => await Done());
    }
}
