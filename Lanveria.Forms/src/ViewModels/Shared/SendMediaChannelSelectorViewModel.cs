/*
 * Builds a grouped, searchable list of the channels the current media can be forwarded to, lets
 * the user toggle entries, and sends the media to every ticked channel. LoadDataFromStorage reads
 * the networks from the channel menu manager and rebuilds ThreadLists with a header per network
 * and a sub-header per channel kind, leaving out the thread the message came from. Setting
 * SearchText reruns that rebuild with the new filter. DoneCommand then either goes back when
 * nothing is ticked, or opens a caption view for one media item or a multi-item view otherwise.
 * The callback that view invokes does the sending and finally opens the chat of the last selected
 * channel.
 */
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Shared.Media;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Shared
{
    public class SendMediaChannelSelectorViewModel : BaseViewModel
    {
        private readonly ChannelManager _channelManager;
        private readonly EventBus _systemEventBus;
        private readonly ChannelMenuManager _channelMenuManager;
        /// <summary>
        /// Only its ThreadId is read, to leave the originating thread out of the list.
        /// </summary>
        private readonly MessageModel _messageModel;
        /// <summary>
        /// Looked up during the list build to check write access on public group channels.
        /// </summary>
        protected readonly ChannelDataView _channelDataView;

        /// <summary>
        /// Invoked with each message the channel manager hands back while a send runs, after
        /// _onSending.
        /// </summary>
        public Action<ChannelMediaMessage> OnSending;
        private readonly Action<ChannelMediaMessage> _onSending;

        /// <summary>
        /// These three are filled from the single media item in the one-item path; Filename is also
        /// rewritten per item in the multi-item path.
        /// </summary>
        public byte[] _readMedia { get; private set; }
        public MimeType _mimeType { get; private set; }
        public string Filename { get; private set; }
        public bool OriginatedExternally { get; set; } = false;

        private List<SendMediaChannelSelectorModel> _currentlySelectedParticipants;
        /// <summary>
        /// Holds its own copy of the constructor's list; its count decides between the single and
        /// multi-item send paths.
        /// </summary>
        private List<SendMediaDataModel> _mediaList = new List<SendMediaDataModel>();

        private ObservableCollection<SendMediaChannelSelectorModel> _threads;

        public string Title { get { return "Send message to"; } }

        private string _searchText { get; set; }
        /// <summary>
        /// Every assignment rebuilds the whole list from the channel menu manager, so typing
        /// reloads on each change.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                LoadDataFromStorage(_searchText);
            }
        }

        /// <summary>
        /// Matches the whole search text as a single case-insensitive substring of ChannelName,
        /// unlike LoadDataFromStorage, which splits on spaces; entries with an empty ChannelName,
        /// such as headers without one, are dropped while searching.
        /// </summary>
        public ObservableCollection<SendMediaChannelSelectorModel> FilteredThreads
        {
            get
            {
                if (!string.IsNullOrEmpty(SearchText))
                {
                    return new ObservableCollection<SendMediaChannelSelectorModel>(ThreadLists?.ToList().Where(s => !string.IsNullOrEmpty(s.ChannelName) && (s.ChannelName.ToLower().Contains(SearchText.ToLower()))));
                }

                return ThreadLists;
            }
        }

        /// <summary>
        /// The getter always returns null, so selection state lives in each model's IsSelected
        /// rather than here; every non-null assignment flips that entry, meaning a second tap
        /// unticks it.
        /// </summary>
        public SendMediaChannelSelectorModel SelectedThread
        {
            get
            {
                return null;
            }
            set
            {
                if (value.IsNotNull())
                {
                    OnSelectedThread(value);
                }

                OnPropertyChanged();
            }
        }

        public ObservableCollection<SendMediaChannelSelectorModel> ThreadLists
        {
            get
            {
                return _threads;
            }
            set
            {
                _threads = value;

                OnPropertyChanged(nameof(ThreadLists));
            }
        }

        /// <summary>
        /// Also true when a search matches nothing, not just while loading.
        /// </summary>
        public bool ShowLoading => ThreadLists.Count() == 0;

        /// <summary>
        /// A null media list leaves _mediaList empty; the unfiltered channel list is built
        /// synchronously before the constructor returns.
        /// </summary>
        public SendMediaChannelSelectorViewModel(
            EventBus systemEventBus,
            ChannelMenuManager channelMenuManager,
            ChannelManager channelManager,
            MessageModel messageModel,
            ChannelDataView channelDataView,
            List<SendMediaDataModel> mediaList
            )
        {
            _channelManager = channelManager;
            _systemEventBus = systemEventBus;
            _channelMenuManager = channelMenuManager;
            _messageModel = messageModel;
            _channelDataView = channelDataView;
            if (mediaList != null)
            {
                _mediaList.AddRange(mediaList);
            }
            LoadDataFromStorage();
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
            return ReturnSelectedThreads();
        }

        /// <summary>
        /// Splits the filter on spaces and keeps a channel only if its ChannelHeader contains every
        /// term, ignoring case. For "north ward", "North Ward Team" stays and "North Clinic" goes.
        /// A null or blank filter gives no terms, and All over no terms is true, so every channel
        /// is kept.
        /// </summary>
        public void LoadDataFromStorage(string filterText = null)
        {
            string[] filterFields = filterText?.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0];

            try
            {
                List<SendMediaChannelSelectorModel> items = new List<SendMediaChannelSelectorModel>();

                // A network header is added whenever the network has any channels, even if none of
                // them pass the filter, so a header can appear with nothing under it.
                foreach (var network in _channelMenuManager.Networks)
                {
                    var header = new SendMediaChannelSelectorModel(new CarespaceFilterModel(network));

                    if (network.Channels.Any())
                    {
                        items.Add(header);

                        //Send DataType Header
                        if (network.PrivateGroupChannels.Any(n => filterFields.All(f => n.ChannelHeader.ToLower().Contains(f.ToLower()))))
                        {
                            // The sub-header is added when any channel passes the filter, but the
                            // rows below also exclude the current thread, so a kind whose only
                            // match is that thread shows a bare sub-header.
                            SendMediaChannelSelectorModel dataType = new SendMediaChannelSelectorModel(SendMediaChannelSelectorDataType.ChannelType, "Private Groups");
                            items.Add(dataType);

                            var privateGroupChannels = network.PrivateGroupChannels.Where(n => filterFields.All(f => n.ChannelHeader.ToLower().Contains(f.ToLower())) && n.ChannelId != _messageModel.ThreadId).ToList();

                            privateGroupChannels.ForEach(n =>
                            {
                                items.Add(new SendMediaChannelSelectorModel(n));
                            });
                        }

                        if (network.PrivateMessageChannels.Any(n => filterFields.All(f => n.ChannelHeader.ToLower().Contains(f.ToLower()))))
                        {
                            SendMediaChannelSelectorModel dataType = new SendMediaChannelSelectorModel(SendMediaChannelSelectorDataType.ChannelType, "Private Messages");
                            items.Add(dataType);

                            var privateMessageChannels = network.PrivateMessageChannels.Where(n => filterFields.All(f => n.ChannelHeader.ToLower().Contains(f.ToLower())) && n.ChannelId != _messageModel.ThreadId).ToList();

                            privateMessageChannels.ForEach(n =>
                            {
                                items.Add(new SendMediaChannelSelectorModel(n));
                            });
                        }

                        if (network.PatientGroupChannels.Any(n => filterFields.All(f => n.ChannelHeader.ToLower().Contains(f.ToLower()))))
                        {
                            SendMediaChannelSelectorModel dataType = new SendMediaChannelSelectorModel(SendMediaChannelSelectorDataType.ChannelType, "Patient Cases");
                            items.Add(dataType);

                            var caseChannels = network.PatientGroupChannels.Where(n => filterFields.All(f => n.ChannelHeader.ToLower().Contains(f.ToLower())) && n.ChannelId != _messageModel.ThreadId).ToList();

                            caseChannels.ForEach(n =>
                            {
                                items.Add(new SendMediaChannelSelectorModel(n));
                            });
                        }

                        if (network.PublicGroupChannels.Any(n => filterFields.All(f => n.ChannelHeader.ToLower().Contains(f.ToLower()))))
                        {
                            SendMediaChannelSelectorModel dataType = new SendMediaChannelSelectorModel(SendMediaChannelSelectorDataType.ChannelType, "Public Groups");
                            items.Add(dataType);

                            var publicGroupChannels = network.PublicGroupChannels.Where(n => filterFields.All(f => n.ChannelHeader.ToLower().Contains(f.ToLower())) && n.ChannelId != _messageModel.ThreadId).ToList();

                            publicGroupChannels.ForEach(n =>
                            {
                                // Each public group is fetched from the data view and cast to
                                // PublicGroupChannel; only those the user can write to are listed,
                                // so this sub-header may also stand alone. A failed cast throws
                                // into the catch below.
                                if (((PublicGroupChannel)_channelDataView.GetById(n.ChannelId)).HasWriteAccess())
                                {
                                    items.Add(new SendMediaChannelSelectorModel(n));
                                }
                            });
                        }
                    }
                }

                // Replacing the collection raises the change notification; on an exception, the
                // previous ThreadLists stays as it was.
                ThreadLists = new ObservableCollection<SendMediaChannelSelectorModel>(items);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex, null, nameof(LoadDataFromStorage));
            }
        }

        private void OnSelectedThread(SendMediaChannelSelectorModel value)
        {
            value.IsSelected = !value.IsSelected;
        }

        /// <summary>
        /// Nothing is sent here directly: both branches open a modal view and hand it a local
        /// callback, and the sending happens only when that view calls back.
        /// </summary>
        private async Task ReturnSelectedThreads()
        {
            var selectedChannels = ThreadLists.Where(x => x.IsSelected).ToList();

            // With no entry ticked, Done just navigates back.
            if (selectedChannels.Count() == 0)
            {
                await GoBack();
                return;
            }

            // Exactly one media item goes through the single-caption view; zero or several use the
            // multi-item view below.
            if (_mediaList.Count == 1)
            {
                var sourceData = _mediaList.First();
                _mimeType = sourceData.MimeType;
                _readMedia = sourceData.MediaData;
                Filename = sourceData.Filename;


                var ImageUtils = DependencyService.Get<IImageUtilsService>();
                byte[] sourceMedia = _readMedia;
                byte[] thumbnail = null;

                // Only images get a thumbnail; other media are sent with a null thumbnail.
                if (_mimeType.IsImage())
                {
                    thumbnail = ImageUtils.Thumbnail(sourceMedia, false);
                }

                // async void, so its errors cannot reach the caller; the try/catch inside logs
                // them and the finally always clears the busy state.
                async void ActionToPerform(string caption)
                {
                    try
                    {
                        IsBusy = true;
                        IsBusyTitle = "Sending Media to selected threads";

                        // A missing file name is taken from the caption, cut to 30 characters. A
                        // 45-character caption gives its first 30; a shorter one is used whole.
                        // The value stays in Filename afterwards.
                        if (string.IsNullOrWhiteSpace(Filename))
                        {
                            if (!string.IsNullOrWhiteSpace(caption))
                            {
                                Filename = caption.Length > 30 ? caption.Substring(0, 30) : caption;
                            }
                        }

                        // Sends run one after another, each awaited before the next, with the same
                        // bytes, thumbnail and caption to every selected channel.
                        foreach (var item in selectedChannels)
                        {
                            await _channelManager.SendMediaMessage(item.ChannelId, sourceMedia, thumbnail, Filename, caption, _mimeType, (msg) => {
                                _onSending?.Invoke(msg);
                                OnSending?.Invoke(msg);
                            });
                        }

                        // After sending, the chat of the last ticked entry in list order is
                        // opened.
                        var lastchannel = selectedChannels.LastOrDefault();

                        if (lastchannel != null)
                        {
                            var networks = _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList();

                            // Matches on both network and channel id in the menu's channel list,
                            // to build the ThreadModel the chat view needs.
                            var channelMenuChannelModel = _channelMenuManager.Channels.Where(x => x.NetworkId == lastchannel.NetworkId && x.ChannelId == lastchannel.ChannelId).FirstOrDefault();

                            var threadModel = new ThreadModel(
                                channelMenuChannelModel,
                                networks.FirstOrDefault(y => y.Id == channelMenuChannelModel.NetworkId),
                                false,
                                CarespaceHelper.ThreadColor(networks, channelMenuChannelModel)
                            );


                            // The chat opens in patient mode when the thread's category is
                            // Patient.
                            await NavigationService.NavigateModallyOffHomeStackAsync(new ChatView(threadModel, threadModel.MessageCategory == MessageCategory.Patient));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error(ex.Message, ex, null, nameof(ReturnSelectedThreads));
                    }
                    finally
                    {
                        IsBusyTitle = string.Empty;
                        IsBusy = false;
                    }
                }

                try
                {
                    // The view receives the raw bytes and MIME string to preview, and it calls
                    // ActionToPerform with the caption the user enters.
                    await NavigationService.NavigateModallyToAsync(
                        new ImageInfoView(ImageInfoTypes.New, sourceMedia, _mimeType.MimeString, ActionToPerform),
                        true
                    );
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex, null, nameof(ReturnSelectedThreads));
                }
            }
            else
            {
                var ImageUtils = DependencyService.Get<IImageUtilsService>();
                SendMediaChannelSelectorModel lastchannel = null;
                // Receives one display model per media item, each carrying its own caption.
                async void ActionToPerform(List<SendMediaDataDisplayModel> sendMediaDataList)
                {
                    try
                    {
                        IsBusy = true;
                        IsBusyTitle = "Sending Media to selected threads";

                        foreach (var item in sendMediaDataList)
                        {
                            byte[] sourceMedia = item.SendMediaDataModel.MediaData;
                            byte[] thumbnail = null;
                            // Filename is overwritten for every item, so each item's name or
                            // caption fallback applies only to that item's sends.
                            Filename = item.SendMediaDataModel.Filename;

                            if (item.SendMediaDataModel.MimeType.IsImage())
                            {
                                thumbnail = ImageUtils.Thumbnail(sourceMedia, false);
                            }

                            if (string.IsNullOrWhiteSpace(Filename))
                            {
                                if (!string.IsNullOrWhiteSpace(item.Caption))
                                {
                                    Filename = item.Caption.Length > 30 ? item.Caption.Substring(0, 30) : item.Caption;
                                }
                            }

                            // Items are the outer loop and channels the inner one. With 2 items
                            // and 3 channels there are 6 sequential sends: item 1 to all three
                            // channels, then item 2.
                            foreach (var channel in selectedChannels)
                            {
                                await _channelManager.SendMediaMessage(channel.ChannelId, sourceMedia, thumbnail, Filename, item.Caption, item.SendMediaDataModel.MimeType, (msg) => {
                                    _onSending?.Invoke(msg);
                                    OnSending?.Invoke(msg);
                                });
                            }

                            // Set inside the loop, so an empty item list leaves it null and no
                            // chat is opened.
                            lastchannel = selectedChannels.LastOrDefault();

                            sourceMedia = null;
                            thumbnail = null;
                        }

                        if (lastchannel != null)
                        {
                            var networks = _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList();

                            var channelMenuChannelModel = _channelMenuManager.Channels.Where(x => x.NetworkId == lastchannel.NetworkId && x.ChannelId == lastchannel.ChannelId).FirstOrDefault();

                            var threadModel = new ThreadModel(
                                channelMenuChannelModel,
                                networks.FirstOrDefault(y => y.Id == channelMenuChannelModel.NetworkId),
                                false,
                                CarespaceHelper.ThreadColor(networks, channelMenuChannelModel)
                            );


                            await NavigationService.NavigateModallyOffHomeStackAsync(new ChatView(threadModel, threadModel.MessageCategory == MessageCategory.Patient));
                        }

                    }
                    catch (Exception ex)
                    {
                        LogManager.Error(ex.Message, ex, null, nameof(ReturnSelectedThreads));
                    }
                    finally
                    {
                        IsBusyTitle = string.Empty;
                        IsBusy = false;
                    }
                }

                try
                {
                    // The multi-item view gets the full media list and calls ActionToPerform with
                    // the captioned items.
                    await NavigationService.NavigateModallyToAsync(
                        new MultiImageInfoView(_mediaList, ActionToPerform),
                        true
                    );
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex, null, nameof(ReturnSelectedThreads));
                }
            }
        }

        /// <summary>
        /// Each read of these properties creates a new command instance.
        /// </summary>
        public ICommand BackCommand => new AsyncCommand(_ => GoBack());
        public ICommand DoneCommand => new AsyncCommand(_ => Done());
    }
}
