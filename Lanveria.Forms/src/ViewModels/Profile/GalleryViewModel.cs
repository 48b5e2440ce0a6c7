/*
 * Lists media stored on the device in one of three modes, picked from the channel id and the
 * display-all flag. With no channel id it shows every gallery image, or a server-side tag filter
 * when search text is set. With a channel id and display-all it shows that channel's shared media,
 * and otherwise the channel's pinned items. LoadImages rebuilds the whole list at construction and
 * on every search text change. Tapping an image opens a viewer over the current list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Shared.Media;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.ViewModels.Profile
{
    /// <summary>
    /// The media kept on the device. Without a channel: every shared file, filtered by tag through
    /// the search text. With a channel: all its shared files (displayall) or only its pinned items.
    /// </summary>
    public class GalleryViewModel : BaseViewModel
    {
        private readonly string _channelId;
        private readonly bool _displayAll;
        private readonly SharedMediaRepository _sharedMediaRepository;
        private readonly PinnedMediaRepository _pinnedMediaRepository;
        private readonly ChannelPinnedMediaMessageRepository _channelPinnedMediaMessageRepository;
        private readonly NetworkUserManager _networkUserManager;
        private readonly MediaService _mediaService;
        private readonly ChannelDataView _channelDataView;

        public GalleryViewModel(string channelId, bool displayall, EventBus systemEventBus, SharedMediaRepository sharedMediaRepository, PinnedMediaRepository pinnedMediaRepository,
            ChannelPinnedMediaMessageRepository channelPinnedMediaMessageRepository, NetworkUserManager networkUserManager, MediaService mediaService, ChannelDataView channelDataView)
            : base(systemEventBus)
        {
            _channelId = channelId;
            _displayAll = displayall;
            _sharedMediaRepository = sharedMediaRepository;
            _pinnedMediaRepository = pinnedMediaRepository;
            _channelPinnedMediaMessageRepository = channelPinnedMediaMessageRepository;
            _networkUserManager = networkUserManager;
            _mediaService = mediaService;
            _channelDataView = channelDataView;
            LoadImages();
        }

        /// <summary>
        /// Example: channel id set and display-all false gives pinned mode; no channel id gives the
        /// full gallery whatever the flag.
        /// </summary>
        private bool ShowsPinned => !string.IsNullOrEmpty(_channelId) && !_displayAll;

        public string Title => ShowsPinned ? "Pinned Media" : "Gallery";

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                // Each change of the text reloads from the repositories, so filtering happens as
                // the user types.
                LoadImages();
            }
        }

        /// <summary>
        /// Starts as an empty collection so EmptyList can be read before the first load ends or if
        /// it fails.
        /// </summary>
        private ObservableCollection<ImageModel> _filteredImages = new ObservableCollection<ImageModel>();
        public ObservableCollection<ImageModel> FilteredImages
        {
            get => _filteredImages;
            set
            {
                _filteredImages = value;
                OnPropertyChanged(nameof(FilteredImages));
                OnPropertyChanged(nameof(EmptyList));
            }
        }

        /// <summary>
        /// The setter of FilteredImages raises the change for this property too, since it is
        /// derived from the list.
        /// </summary>
        public bool EmptyList => FilteredImages.Count == 0;

        public ImageModel SelectedImage
        {
            // Always null, so the same image can be tapped again and reach the setter.
            get => null;
            set
            {
                if (value.IsNotNull())
                {
                    ShowImageAsync(value);
                }
                OnPropertyChanged(nameof(SelectedImage));
            }
        }

        private void LoadImages()
        {
            try
            {
                List<ImageModel> images;
                if (ShowsPinned)
                {
                    // The network id may be null if the channel view has no such channel. It is
                    // passed to each pinned image model.
                    var networkId = _channelDataView.GetById(_channelId)?.NetworkId;
                    images = _pinnedMediaRepository.GetByChannelId(_channelId)
                        .Select(pinnedMedia => new ImageModel(_sharedMediaRepository, pinnedMedia, _channelPinnedMediaMessageRepository, _networkUserManager, _mediaService, networkId))
                        .ToList();
                }
                else
                {
                    IEnumerable<SharedMedia> sharedMedia;
                    // Non-blank search text takes precedence over the channel id: the filter query
                    // is given only the text, even for a channel's display-all view.
                    if (!string.IsNullOrWhiteSpace(SearchText))
                    {
                        sharedMedia = _sharedMediaRepository.GetGalleryImagesByFilter(SearchText);
                    }
                    else if (!string.IsNullOrEmpty(_channelId))
                    {
                        sharedMedia = _sharedMediaRepository.GetByChannelId(_channelId);
                    }
                    else
                    {
                        sharedMedia = _sharedMediaRepository.GetAllGalleryImagesDesc();
                    }
                    // A null result from the repository becomes an empty list.
                    images = (sharedMedia ?? Enumerable.Empty<SharedMedia>())
                        .Select(media => new ImageModel(media, _mediaService))
                        .ToList();
                }

                // Pinned items are filtered here on their display text, case-insensitively and by
                // substring; items with no display text are dropped.
                if (ShowsPinned && !string.IsNullOrWhiteSpace(SearchText))
                {
                    images = images.Where(x => x.DisplayText.IsNotNullOrEmpty() && x.DisplayText.ToLower().Contains(SearchText.ToLower())).ToList();
                }
                // The list is replaced as a whole so FilteredImages and EmptyList both notify.
                FilteredImages = new ObservableCollection<ImageModel>(images);
            }
            catch (Exception e)
            {
                // On error the previous list stays shown.
                LogManager.Error(e.Message, e);
            }
        }

        private async Task ShowImageAsync(ImageModel image)
        {
            // The viewer receives a copy of the current filtered list and the tapped image's id,
            // so it can step through the same items.
            await NavigationService.NavigateModallyToAsync(new ImageDisplayView(FilteredImages.ToList(), image.Id, Title, !ShowsPinned), true);
        }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());
    }
}
