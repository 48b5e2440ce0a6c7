/*
 * Lists the user's carespaces, built from the channel menu manager's networks and sorted by name,
 * and lets the user mark one as the home network from a long-press menu. The constructor flags the
 * carespace whose Id matches the home network stored in AppConfigRepository. A long press opens a
 * modal menu offering either the set or the clear action, bound to SetFavouriteCommand or
 * ClearFavouriteCommand, with the pressed carespace as the command object. Those commands first
 * await GoBack. They then write the new home network to the repository, publish HomeNetworkChanged
 * on the event bus and update the Favourite flags in place so the list shows the change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Lanveria.XamarinForms.Controls.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Profile;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Threads;
using Lanveria.Forms.UI.Profile.Views;
using Lanveria.Forms.Views;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using IKeyboardService = Lanveria.Forms.Services.IKeyboardService;

namespace Lanveria.Forms.ViewModels.Profile
{
    public class CarespaceViewModel : BaseViewModel
    {
        #region Private Fields

        private readonly ChannelMenuManager _channelMenuManager;
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;

    #endregion

    #region Public Properties
        public string Title => "Carespaces";

        #region On properties (property change event)

        /// <summary>
        /// Backing list for the view. The commands change the Favourite flags on its items in place
        /// rather than replacing items, then raise a change for Carespaces.
        /// </summary>
        ObservableCollection<CarespaceFilterModel> _carespaces;

        public ObservableCollection<CarespaceFilterModel> Carespaces
        {
            get { return _carespaces; }
            set
            {
                _carespaces = value;
                OnPropertyChanged(nameof(Carespaces));
            }
        }

        /// <summary>
        /// The getter always returns null, so a tapped row never stays selected. Raising the change
        /// after each set makes the list redraw with no selection.
        /// </summary>
        public CarespaceFilterModel SelectedCarespace
        {
            get { return null; }
            set
            {
                if (value.IsNotNull())
                {
                    
                }

                // Ensure the deselect is correctly rendered
                OnPropertyChanged(nameof(SelectedCarespace));
            }
        }

        #endregion

        #endregion

        #region Constructor

        public CarespaceViewModel(ChannelMenuManager channelMenuManager, EventBus eventBus, AppConfigRepository appConfigRepository)
        {
            _channelMenuManager = channelMenuManager;
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;

            // ConvertAll then OrderBy gives a list sorted by Name; networks named North and East
            // become East, North. Only this snapshot is kept, so networks added to the manager
            // later do not appear until a new view model is built.
            _carespaces = new ObservableCollection<CarespaceFilterModel>(_channelMenuManager.Networks
                .ConvertAll(x => new CarespaceFilterModel(x)).OrderBy(x => x.Name).ToList());

            // FirstOrDefault picks the first carespace whose Id equals the stored home network, so
            // at most one item is flagged here. If none matches, no item is flagged.
            var homeNetwork = _carespaces.FirstOrDefault(x => x.Id == _appConfigRepository.GetHomeNetwork());
            if (homeNetwork != null)
            {
                homeNetwork.Favourite = true;
                OnPropertyChanged("Carespaces");
            }
        }

        #endregion

        #region Lifetime Events

        #region Asynchronous calls

        /// <summary>
        /// Only forwards to the base class; the list is already built in the constructor.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Completes at once, so DoneCommand runs no further work.
        /// </summary>
        Task Done()
        {
            return Task.CompletedTask;
        }

        #endregion

        #region Command Events

        public ICommand BackCommand
        {
            get { return new AsyncCommand(_ => GoBack()); }
        }

        public ICommand DoneCommand
        {
            get { return new AsyncCommand(_ => Done()); }
        }

        public ICommand LongPressCommand
        {
            get
            {
                // Builds exactly one menu entry from the pressed carespace's current Favourite
                // flag. A favourite offers only the clear action; any other carespace offers only
                // the set action. The entry carries the carespace as CommandObject so the chosen
                // command knows which item to act on.
                return new Command<CarespaceFilterModel>(
                    async (args) =>
                    {
                        var menuItems = new List<ThreadMenuModel>();

                        if (args.Favourite)
                        {
                            menuItems.Add(new ThreadMenuModel
                            {
                                MenuIcon = "\uF758",
                                Name = "Clear as favourite",
                                Command = ClearFavouriteCommand,
                                CommandObject = args
                            });
                        }
                        else
                        {
                            menuItems.Add(new ThreadMenuModel
                            {
                                MenuIcon = "\uF2D1",
                                Name = "Set as favourite",
                                Command = SetFavouriteCommand,
                                CommandObject = args
                            });
                        }

                        if (menuItems.Count > 0)
                        {
                            // On Android the soft keyboard is hidden before the modal menu is
                            // pushed.
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                DependencyService.Get<IKeyboardService>().HideKeyboard();
                            }

                            // Shows the entries modally in ChatMenuView with a caption.
                            await NavigationService.NavigateModallyToAsync(new ChatMenuView(menuItems, "Carespace "));
                        }
                    });
            }
        }

        public ICommand SetFavouriteCommand
        {
            get
            {
                return new Command<object>(
                    async (obj) =>
                    {
                        // GoBack is awaited before any state change, so the navigation step
                        // finishes before the repository and flags are touched.
                        await GoBack();
                        var carespace = (CarespaceFilterModel) obj;
                        if (carespace.IsNotNull())
                        {
                            // Persists the Id first, then publishes HomeNetworkChanged so other
                            // listeners learn of the change.
                            _appConfigRepository.SetHomeNetwork(carespace.Id);
                            _eventBus.Publish<HomeNetworkChanged>(new HomeNetworkChanged());

                            // Clears the first flagged item, then flags the item with the same Id,
                            // so one favourite is shown. If the pressed carespace was already the
                            // favourite, it is cleared and set again and ends flagged.
                            var fav = Carespaces.FirstOrDefault(x => x.Favourite == true);
                            if (fav.IsNotNull())
                            {
                                fav.Favourite = false;
                            }

                            var newFav = Carespaces.FirstOrDefault(x => x.Id == carespace.Id);
                            if (newFav.IsNotNull())
                            {
                                newFav.Favourite = true;
                            }

                            OnPropertyChanged("Carespaces");
                        }
                    });
            }
        }

        public ICommand ClearFavouriteCommand
        {
            get
            {
                return new Command<object>(
                    async (obj) =>
                    {
                        await GoBack();
                        var carespace = (CarespaceFilterModel) obj;
                        if (carespace.IsNotNull())
                        {
                            // Overwrites the stored home network with string.Empty instead of
                            // picking another carespace. It then publishes the same
                            // HomeNetworkChanged event as the set path.
                            _appConfigRepository.SetHomeNetwork(string.Empty);
                            _eventBus.Publish<HomeNetworkChanged>(new HomeNetworkChanged());

                            // Only the first flagged item is cleared, and no item is newly
                            // flagged.
                            var fav = Carespaces.FirstOrDefault(x => x.Favourite == true);
                            if (fav.IsNotNull())
                            {
                                fav.Favourite = false;
                            }

                            OnPropertyChanged("Carespaces");
                        }
                    });
            }
        }

        
        #endregion
    }
}
