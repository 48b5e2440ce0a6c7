/*
 * Each constructor sets SharedMedia where it can and derives MessageType from its MIME type, which
 * decides whether full content goes to ImageArray or PdfBytes and whether ImageSource is built.
 * Thumbnails and full content arrive through MediaService callbacks and are set on the main
 * thread, where the change-raising setters let bound views update. Constructors that take a
 * MediaService start the thumbnail fetch themselves; the chat constructor reuses the message's
 * existing image. Full content is fetched only when LoadMediaDataAsync is called.
 */
using System;
using System.Threading.Tasks;
using Lanveria.Forms.Helpers;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.Media;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.Shared
{
    /// <summary>
    /// One item of a media list (gallery, case events, image viewer): a pinned item, an image
    /// message of a chat, or a shared media file. The thumbnail fills Image; the full content
    /// fills ImageArray, ImageSource and PdfBytes once LoadMediaDataAsync has run.
    /// </summary>
    public class ImageModel : BaseModel
    {
        /// <summary>
        /// Items with this MIME type have no file behind them, so both fetch paths return before
        /// calling MediaService.
        /// </summary>
        private const string PinnedTextMimeType = "text/strings";

        /// <summary>
        /// A pinned item of a channel, with the pin message that carries its title, sender and time.
        /// </summary>
        public ImageModel(SharedMediaRepository sharedMediaRepository, PinnedMedia pinnedMedia, ChannelPinnedMediaMessageRepository channelPinnedMediaMessageRepository, NetworkUserManager networkUserManager, MediaService mediaService, string networkId)
        {
            Id = pinnedMedia.MessageId;
            MessageId = pinnedMedia.MessageId;
            // May be null; then Date and SenderName keep their defaults.
            PinnedMessage = channelPinnedMediaMessageRepository.Get(pinnedMedia.MessageId);
            SharedMedia = sharedMediaRepository.Get(pinnedMedia.SharedMediaId);
            DisplayText = pinnedMedia.Title;
            // No shared media row gives a null MIME type, which MessageTypeOf maps to Text.
            MessageType = MessageTypeOf(SharedMedia?.MimeType);
            if (PinnedMessage != null)
            {
                Date = PinnedMessage.TimeSent;
                SenderName = networkUserManager.GetUserHandle(networkId, PinnedMessage.SenderUserId);
            }
            // Runs last because it reads SharedMedia; Image is filled later by the callback.
            LoadThumb(mediaService);
        }

        /// <summary>
        /// An image message of a chat.
        /// </summary>
        public ImageModel(MediaMessageModel mediaMessageModel, SharedMediaRepository sharedMediaRepository)
        {
            MediaMessageModel = mediaMessageModel;
            Id = mediaMessageModel.Id;
            MessageId = mediaMessageModel.Id;
            Date = mediaMessageModel.Date;
            SenderName = mediaMessageModel.SenderName;
            SharedMedia = sharedMediaRepository.Get(mediaMessageModel.ChannelMediaMessageHelper.SharedMediaId);
            DisplayText = mediaMessageModel.ChannelMediaMessageHelper.Caption;
            MessageType = MessageTypeOf(SharedMedia?.MimeType);
            // No thumbnail fetch here: the message model's own image source is reused.
            Image = mediaMessageModel.MediaImageSource;
        }

        /// <summary>
        /// A shared media file of the gallery.
        /// </summary>
        public ImageModel(SharedMedia sharedMedia, MediaService mediaService)
        {
            SharedMedia = sharedMedia;
            // MessageId and Date are not set on this path.
            Id = sharedMedia.Id.ToString();
            DisplayText = sharedMedia.Caption;
            MessageType = MessageTypeOf(sharedMedia.MimeType);
            LoadThumb(mediaService);
        }

        public string MessageId { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Groups items by month: every date in one month gives the same month name and four-digit
        /// year.
        /// </summary>
        public string HeaderDisplay => Date.ToString("MMMM yyyy");

        public ChannelPinnedMediaMessage PinnedMessage { get; set; }

        public string SenderName { get; set; }

        public SharedMedia SharedMedia { get; set; }

        public MediaMessageModel MediaMessageModel { get; set; }

        public MessageType MessageType { get; set; }

        public string DisplayText { get; set; }

        private ImageSource _image;
        public ImageSource Image
        {
            get => _image;
            set
            {
                _image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        private byte[] _imageArray;
        public byte[] ImageArray
        {
            get => _imageArray;
            set
            {
                _imageArray = value;
                OnPropertyChanged(nameof(ImageArray));
                // ImageSource is computed from ImageArray, so its change is raised too.
                OnPropertyChanged(nameof(ImageSource));
            }
        }

        /// <summary>
        /// Null for PDFs and text, so only images get a source.
        /// </summary>
        public ImageSource ImageSource => MessageType == MessageType.Image ? ImageSourceHelper.GetImageSourceFromByteArray(ImageArray) : null;

        private byte[] _pdfBytes;
        public byte[] PdfBytes
        {
            get => _pdfBytes;
            set
            {
                _pdfBytes = value;
                OnPropertyChanged(nameof(PdfBytes));
            }
        }

        /// <summary>
        /// Reads the shared media row again and fetches its decrypted content; images go to
        /// ImageArray, PDFs to PdfBytes. A pinned text has no file to fetch.
        /// </summary>
        public Task LoadMediaDataAsync(int sharedMediaId, MediaService mediaService, SharedMediaRepository sharedMediaRepository)
        {
            // A missing row keeps the SharedMedia already held.
            SharedMedia = sharedMediaRepository.Get(sharedMediaId) ?? SharedMedia;
            if (SharedMedia == null || SharedMedia.MimeType == PinnedTextMimeType)
            {
                return Task.CompletedTask;
            }

            // Bridges the callback API to a Task that completes after the data is stored, so code
            // awaiting it sees the new property values.
            var loaded = new TaskCompletionSource<bool>();
            mediaService.RetrieveUnencryptedMediaContent(sharedMediaId, data =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Every type other than PDF, text included, stores into ImageArray;
                    // ImageSource stays null for non-images.
                    if (MessageType == MessageType.PDF)
                    {
                        PdfBytes = data;
                    }
                    else
                    {
                        ImageArray = data;
                    }
                    // True only when data arrived; TrySetResult ignores a second callback instead
                    // of throwing.
                    loaded.TrySetResult(data != null);
                });
            });
            return loaded.Task;
        }

        private void LoadThumb(MediaService mediaService)
        {
            if (SharedMedia == null || SharedMedia.MimeType == PinnedTextMimeType)
            {
                return;
            }
            mediaService.RetrieveUnencryptedThumb(SharedMedia.Id, data =>
            {
                // Null data leaves Image unchanged; the assignment is posted to the main thread
                // because the setter raises PropertyChanged for bound views.
                if (data != null)
                {
                    Device.BeginInvokeOnMainThread(() => Image = ImageSourceHelper.GetImageSourceFromByteArray(data));
                }
            });
        }

        private static MessageType MessageTypeOf(string mimeType)
        {
            // Image is tested before PDF; a null or unmatched MIME type falls through to Text.
            var mime = mimeType == null ? null : Mime.FromMimeString(mimeType);
            if (mime != null && mime.IsImage())
            {
                return MessageType.Image;
            }
            if (mime != null && mime.IsPDF())
            {
                return MessageType.PDF;
            }
            return MessageType.Text;
        }
    }
}
