/*
 * Drives a full-screen media viewer that pages through a list of ImageModel items opened either
 * from a gallery list or from chat media messages, and the constructor used fixes which of the
 * pin, unpin and delete controls start visible. Setting SelectedImageModel is the hub: it resets
 * pin state when the item changes, updates the subtitle from the sender, and starts loading the
 * item's media data. Pinning takes two steps: the pin command shows a text entry, and the shared
 * download-or-done command then saves a PinnedMedia record and sends a pin message instead of
 * sharing. Unpinning sends a removal message through ChannelManager and deletes the local record
 * only if that send succeeds. Sharing and saving to disk both ask the user to confirm before the
 * unencrypted bytes are retrieved.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Resources;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace Lanveria.Forms.ViewModels.Shared.Media
{
    public class ImageDisplayViewModel : BaseViewModel
    {
        /// <summary>
        /// Both constructors resolve these services from Ioc before calling LoadImages, because the
        /// SelectedImageModel setter reached from LoadImages already uses _mediaService and
        /// _sharedMediaRepository.
        /// </summary>
        private readonly MediaService _mediaService;
        private readonly SharedMediaRepository _sharedMediaRepository;
        private readonly ChannelManager _channelManager;
        private readonly PinnedMediaRepository _pinnedMediaRepository;
        public string Title => "Media";
        private string _subTitle;
        public string SubTitle
        {
            get => _subTitle;
            set
            {
                _subTitle = value;
                OnPropertyChanged(nameof(SubTitle));
            }
        }
        private ImageModel _selectedImageModel;
        public ImageModel SelectedImageModel
        {
            get => _selectedImageModel;
            set
            {
                // A null value is ignored entirely, so a LoadImages call whose id matches no item
                // leaves the previous selection and subtitle in place.
                if (value.IsNotNull())
                {
                    // Moving to a different item drops the pin created in this session, so a later
                    // UnPin falls back to the item's own PinnedMessage id; in the chat-view flow
                    // the pin button is shown again and unpin hidden.
                    if (value != _selectedImageModel)
                    {
                        _pinnedMedia = null;
                        if (fromChatView)
                        {
                            PinVisible = true;
                            UnPinVisible = false;
                        }
                    }
                    _selectedImageModel = value;
                    // At construction this runs inside LoadImages, before the constructor assigns
                    // its subTitle argument, so the argument wins for the first image; later
                    // selections replace it only when the sender name is non-empty.
                    if (value.IsNotNull() && value.SenderName.IsNotNullOrEmpty())
                    {
                        SubTitle = value.SenderName;
                    }
                    // The returned task is not awaited, so the change notification below fires
                    // before the media data has finished loading; the load starts again on every
                    // non-null set, including re-selecting the same item.
                    _selectedImageModel.LoadMediaDataAsync(_selectedImageModel.SharedMedia.Id, _mediaService, _sharedMediaRepository);
                    OnPropertyChanged(nameof(SelectedImageModel));
                }
            }
        }
        private string _pinText;
        public string PinText
        {
            get => _pinText;
            set
            {
                _pinText = value;
                OnPropertyChanged(nameof(PinText));
            }
        }
        /// <summary>
        /// Both visibility flags start true, but each constructor sets them: chat view shows pin
        /// only, gallery shows neither, and the other gallery case shows unpin only.
        /// </summary>
        private bool _pinVisible = true;
        public bool PinVisible
        {
            get => _pinVisible;
            set
            {
                _pinVisible = value;
                OnPropertyChanged(nameof(PinVisible));
            }
        }
        private bool _unpinVisible = true;
        public bool UnPinVisible
        {
            get => _unpinVisible;
            set
            {
                _unpinVisible = value;
                OnPropertyChanged(nameof(UnPinVisible));
            }
        }
        /// <summary>
        /// While true, the pin text entry replaces the image collection and the download-or-done
        /// button switches role; the setter also raises the two properties computed from this flag
        /// so bindings refresh them.
        /// </summary>
        private bool _pinEntryVisible;
        public bool PinEntryVisible
        {
            get => _pinEntryVisible;
            set
            {
                _pinEntryVisible = value;
                OnPropertyChanged(nameof(PinEntryVisible));
                OnPropertyChanged(nameof(CollectionViewVisible));
                OnPropertyChanged(nameof(DownloadOrDoneText));
            }
        }
        public bool CollectionViewVisible => !PinEntryVisible;
        /// <summary>
        /// Returns one of two fixed strings depending on PinEntryVisible; DownloadOrDone branches
        /// on the same flag.
        /// </summary>
        public string DownloadOrDoneText => PinEntryVisible ? "\uF12C" : "\uF497";

        private bool _deleteVisible = true;
        public bool DeleteVisible
        {
            get => _deleteVisible;
            set
            {
                _deleteVisible = value;
                OnPropertyChanged(nameof(DeleteVisible));
            }
        }

        private ObservableCollection<ImageModel> _imageModel;
        public ObservableCollection<ImageModel> Images
        {
            get => _imageModel;
            set
            {
                _imageModel = value;
                OnPropertyChanged(nameof(Images));
            }
        }
        private PinnedMedia _pinnedMedia;
        /// <summary>
        /// Set only by the chat-view constructor; it makes the SelectedImageModel setter re-show
        /// the pin button whenever the selection changes.
        /// </summary>
        private bool fromChatView = false;
        private bool loadingImages;

        /// <summary>
        /// From gallery constructor
        /// </summary>
        public ImageDisplayViewModel(List<ImageModel> images, string imageId, string subTitle = "", bool fromGallery = false)
        {
            _channelManager = Ioc.Get<ChannelManager>();
            _sharedMediaRepository = Ioc.Get<SharedMediaRepository>();
            _mediaService = Ioc.Get<MediaService>();
            _pinnedMediaRepository = Ioc.Get<PinnedMediaRepository>();
            LoadImages(images, imageId);
            SubTitle = subTitle;

            // These assignments run after LoadImages, so they overwrite whatever the initial
            // selection set: fromGallery false gives the unpin-only layout, true gives
            // delete-only.
            if (!fromGallery)
            {
                UnPinVisible = true;
                PinVisible = false;
                DeleteVisible = false;
            }
            else
            {
                UnPinVisible = false;
                PinVisible = false;
                DeleteVisible = true;
            }
        }
        /// <summary>
        /// From chat view constructor
        /// </summary>
        public ImageDisplayViewModel(IEnumerable<MediaMessageModel> messages, string currentMessageId, string channelId, string subTitle = "")
        {
            // Set first so the SelectedImageModel setter, reached through LoadImages, already
            // treats the initial selection as chat-view.
            fromChatView = true;
            _sharedMediaRepository = Ioc.Get<SharedMediaRepository>();
            _mediaService = Ioc.Get<MediaService>();
            _pinnedMediaRepository = Ioc.Get<PinnedMediaRepository>();
            _channelManager = Ioc.Get<ChannelManager>();
            LoadImages(messages, currentMessageId, channelId);
            SubTitle = subTitle;
            UnPinVisible = false;
            PinVisible = true;
            DeleteVisible = false;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        public void LoadImages(List<ImageModel> images, string imageId)
        {
            // With a null or empty list or id, Images and the selection are left unchanged, which
            // is null and nothing when called from a constructor.
            if (images.IsNullOrEmpty() || imageId.IsNullOrEmpty())
            {
                return;
            }
            Images = new ObservableCollection<ImageModel>(images);
            var clickedImage = Images.Where(x => x.Id == imageId).FirstOrDefault();
            Task.Delay(1000);
            SelectedImageModel = clickedImage;
        }
        public void LoadImages(IEnumerable<MediaMessageModel> messages, string currentMessageId, string channelId)
        {
            if (messages.IsNullOrEmpty() || currentMessageId.IsNullOrEmpty())
            {
                return;
            }
            loadingImages = true;
            var imageModels = new List<ImageModel>();
            // A failure while building models is logged and swallowed; Images then keeps its
            // previous value, which the null-conditional lookup below tolerates.
            try
            {
                foreach (var message in messages)
                {
                    var imageModel = new ImageModel(message, _sharedMediaRepository);
                    imageModels.Add(imageModel);
                }
                Images = new ObservableCollection<ImageModel>(imageModels);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
            // Chat items are matched by MessageId, not by Id as in the gallery overload.
            var clickedImage = Images?.Where(x => x.MessageId == currentMessageId).FirstOrDefault();
            SelectedImageModel = clickedImage;
        }

        private async Task Next()
        {
            // IndexAt returns a nullable position for the selected Id; null means the selection is
            // not in the list and nothing changes.
            var index = Images.IndexAt(x => x.Id == SelectedImageModel.Id);
            if (index != null)
            {
                // With 5 images, index 4 fails 4 < 4, so paging stops at the last item rather than
                // wrapping.
                if (index < Images.Count() - 1)
                {
                    SelectedImageModel = Images[(int)index + 1];
                }
            }
        }
        private async Task Previous()
        {
            var index = Images.IndexAt(x => x.Id == SelectedImageModel.Id);
            if (index != null)
            {
                // Index 0 is the first item, so paging back stops there.
                if (index != 0)
                {
                    SelectedImageModel = Images[(int)index - 1];
                }
            }
        }

        private Task Tag()
        {
            // Opens the info page modally in tag mode for the current image.
            return NavigationService.NavigateModallyToAsync(new ImageInfoView(ImageInfoTypes.Tag, SelectedImageModel));
        }
        private Task Pin()
        {
            // Only reveals the entry; nothing is saved until DownloadOrDoneCommand runs
            // DonePinning with PinText.
            PinEntryVisible = true;
            return Task.CompletedTask;
        }
        private async Task UnPin()
        {
            // Unpinning needs a record to look up: either the pin created in this session or the
            // PinnedMessage id carried by the selected item; with neither, the user is shown
            // instructions instead.
            if (_pinnedMedia.IsNull() && SelectedImageModel.PinnedMessage.Id.IsNullOrEmpty())
            {
                await ShowMessage("Unable to unpin", "Go to the top of the patient thread chat page and tap the 'Load earlier messages' button, then try again.");
                return;
            }
            var answer = await ShowConfirmationAlertAsync("Unpin?", "Are you sure you want to remove this pinned image from the group", "OK", "Cancel");
            if (answer)
            {
                // Marks that the pin came from the item itself rather than this session; after a
                // successful unpin in that case the viewer closes.
                var fromCaseEvents = false;
                PinnedMedia pinnedMedia;
                if (_pinnedMedia.IsNotNull())
                {
                    // The stored record is looked up again by message id; if none exists, the null
                    // is handled by UnpinImage's error path.
                    pinnedMedia = _pinnedMediaRepository.GetByMessageId(_pinnedMedia.MessageId);
                }
                else
                {
                    pinnedMedia = _pinnedMediaRepository.GetByMessageId(SelectedImageModel.PinnedMessage.Id);
                    fromCaseEvents = true;
                }
                var success = await UnpinImage(pinnedMedia);
                if (success)
                {
                    PinVisible = true;
                    UnPinVisible = false;
                    if (fromCaseEvents)
                    {
                        GoBack();
                    }
                }
            }

        }
        /// <summary>
        /// Returns false with an error message for null. The local record is deleted only after the
        /// channel message is sent successfully, so a failed send leaves the pin stored.
        /// </summary>
        public async Task<bool> UnpinImage(PinnedMedia pinnedMedia)
        {

            if (pinnedMedia.IsNull())
            {
                await ShowMessage("Error", "Unable to unpin media.");
                return false;
            }
            else
            {
                var success = await _channelManager.SendUnpinnedImageRemovedMessageAsync(pinnedMedia.ChannelId, pinnedMedia);
                if (success)
                {
                    _pinnedMediaRepository.Delete(pinnedMedia);
                    ShowToast("Successful");
                }
                else
                {
                    await ShowMessage("Error", "Unable to unpin media.");
                }
                return success;
            }
        }
        private void DeleteImage()
        {
            // Deletes the locally cached file for the selected item's media; Images and the
            // selection are left as they are.
            _mediaService.DeleteCachedMediaFile(SelectedImageModel.SharedMedia, false);
        }
        private async Task DownloadOrDone()
        {
            // One button serves two roles: while the pin entry is open it confirms the pin,
            // otherwise it shares the media.
            if (PinEntryVisible)
            {
                await DonePinning();
            }
            else
            {
                await Download();
            }
        }
        private async Task DonePinning()
        {
            try
            {
                // The new pin gets a fresh ShortGuid id and is tied to the message's thread and
                // shared media id, with PinText. It is saved locally before the message is sent,
                // and the buttons and entry switch only after both steps complete without
                // throwing.
                _pinnedMedia = new PinnedMedia(ShortGuid.NewGuid(), SelectedImageModel.MediaMessageModel.ThreadId, PinText, SelectedImageModel.MediaMessageModel.ChannelMediaMessageHelper.SharedMediaId);
                _pinnedMediaRepository.Save(_pinnedMedia);
                await _channelManager.SendPinnedMediaMessage(_pinnedMedia, SelectedImageModel.MediaMessageModel.ChannelMediaMessageHelper.SharedMedia(), SelectedImageModel.MediaMessageModel.ThreadId, PinText);
                PinVisible = false;
                UnPinVisible = true;
                PinEntryVisible = false;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                await ShowMessage("Error", "Unable to pin media.");
            }

        }
        private async Task Download()
        {
            // Media with this MIME type returns without any prompt.
            if (SelectedImageModel.SharedMedia.MimeType == "text/strings")
            {
                return;
            }
            // The parsed MIME type chooses "image" or "media item" in the prompt and supplies the
            // file extension later.
            var mime = Mime.FromMimeString(SelectedImageModel.SharedMedia.MimeType);
            var answer = await ShowConfirmationAlertAsync("Unprotect " + (mime.IsImage() ? "image" : "media item") + "?", "Are you sure you want to share this " + (mime.IsImage() ? "image" : "media item") + "? If you do, it will no longer be protected by Lanveria encryption.", "Yes, I'm Sure", "Cancel");
            if (!answer)
            {
                return;
            }
            // The retrieval is not awaited here; errors inside the callback are caught and logged,
            // not shown to the user.
            _mediaService.RetrieveUnencryptedMediaContent(SelectedImageModel.SharedMedia.Id,
                  async (filedata) =>
                  {
                      try
                      {
                          // The name is the tick count followed directly by the first extension
                          // registered for the MIME type, so ticks 123456 with extension X give
                          // 123456X; with no extensions, FirstOrDefault yields null and only the
                          // ticks remain.
                          var filenameGen = DateTime.Now.Ticks.ToString() + mime.Extensions.FirstOrDefault();
                          var tempFile = Path.Combine(FileSystem.CacheDirectory, filenameGen);
                          // The plain bytes are written to the app cache directory so the share
                          // request can refer to them as a file.
                          File.WriteAllBytes(tempFile, filedata);

                          var request = new ShareFileRequest
                          {
                              Title = SelectedImageModel.SharedMedia.Filename,
                              File = new ShareFile(tempFile)
                          };
                          await Share.RequestAsync(request);
                      }
                      catch (Exception e)
                      {
                          LogManager.Error(e.Message, e);
                      }
                  });
        }
        /// <summary>
        /// Applies the same guard and confirmation as Download, but passes the bytes to the
        /// platform IFileSelectorService with the generated name, the MIME info and the original
        /// filename.
        /// </summary>
        private async Task SaveToDisk()
        {
            if (SelectedImageModel.SharedMedia.MimeType == "text/strings")
            {
                return;
            }
            var mime = Mime.FromMimeString(SelectedImageModel.SharedMedia.MimeType);
            var answer = await ShowConfirmationAlertAsync("Unprotect " + (mime.IsImage() ? "image" : "media item") + "?", "Are you sure you want to share this " + (mime.IsImage() ? "image" : "media item") + "? If you do, it will no longer be protected by Lanveria encryption.", "Yes, I'm Sure", "Cancel");
            if (!answer)
            {
                return;
            }
            _mediaService.RetrieveUnencryptedMediaContent(SelectedImageModel.SharedMedia.Id,
                  async (filedata) =>
                  {
                      try
                      {
                          var filenameGen = DateTime.Now.Ticks.ToString() + mime.Extensions.FirstOrDefault();
                          var tempFile = Path.Combine(FileSystem.CacheDirectory, filenameGen);
                          await DependencyService.Get<IFileSelectorService>().SaveFileToDisk(filedata, filenameGen, mime, SelectedImageModel.SharedMedia.Filename);
                      }
                      catch (Exception e)
                      {
                          LogManager.Error(e.Message, e);
                      }
                  });
        }


        public async Task GoBackOrCancel()
        {
            // Back first closes an open pin entry without saving; only a second back leaves the
            // view.
            if (PinEntryVisible)
            {
                PinEntryVisible = false;
            }
            else
            {
                 await GoBack();
            }
        }
        /// <summary>
        /// Each command getter creates a new command instance every time it is read.
        /// </summary>
        public ICommand BackCommand => new AsyncCommand(async (object _) => await GoBackOrCancel());
        public ICommand TagCommand => new AsyncCommand(async (object _) => await Tag());
        public ICommand PinCommand => new AsyncCommand(async (object _) => await Pin());
        public ICommand UnPinCommand => new AsyncCommand(async (object _) => await UnPin());
        public ICommand DownloadOrDoneCommand => new AsyncCommand(async (object _) => await DownloadOrDone());
        public ICommand SaveToDiskCommand => new AsyncCommand(async (object _) => await SaveToDisk());
        public ICommand NextCommand => new AsyncCommand(async (object _) => await Next());
        public ICommand PreviousCommand => new AsyncCommand(async (object _) => await Previous());
        /// <summary>
        /// Both commands take a string parameter and ignore it.
        /// </summary>
        public ICommand DeleteImageCommand => new Xamarin.Forms.Command<string>(_ => DeleteImage());
        public ICommand SwipedCommand => new Xamarin.Forms.Command<string>(_ => {
        });
    }
}
