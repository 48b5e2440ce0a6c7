/*
 * Backs a modal that shows one image with a single text field, whose title, placeholder and tag
 * list depend on the ImageInfoTypes value. Constructors accept a ready ImageSource, raw bytes, a
 * URL or an ImageModel. Only the ImageModel path keeps the model and calls LoadTags, which also
 * sets the repositories AddTag later uses. AddTag links the typed text to the shared media,
 * creating the media tag first when none with that title exists. Done runs AddTag in Tag mode,
 * hands Tag to the callback, then closes one modal level or returns to home.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Shared
{
    /// <summary>
    /// Shows one image with a text entry: a caption for a file about to be sent (New), the title
    /// of a pin (Pin), or the tags of a shared media file (Tag). Done hands the text to onDone.
    /// </summary>
    public class ImageInfoViewModel : BaseViewModel
    {
        private readonly ImageInfoTypes _imageInfoType;
        private readonly Action<string> _onDone;
        /// <summary>
        /// This default of true applies only to constructors without a useBack argument. The
        /// overloads that take onDone default useBack to false, which sends Done back to home
        /// instead.
        /// </summary>
        private readonly bool _useBack = true;
        private readonly ImageModel _imageModel;
        private MediaTagRepository _mediaTagRepository;
        private TaggedMediaRepository _taggedMediaRepository;

        public ImageInfoViewModel(ImageInfoTypes imageInfoTypes, ImageSource imageSource, string mimeType)
        {
            _imageInfoType = imageInfoTypes;
            Image = imageSource;
            MimeType = mimeType;
        }

        public ImageInfoViewModel(ImageInfoTypes imageInfoTypes, ImageModel imageModel)
        {
            _imageInfoType = imageInfoTypes;
            _imageModel = imageModel;
            // A set ImageSource wins over the model's Image.
            Image = imageModel.ImageSource ?? imageModel.Image;
            // MimeType stays null when the model has no shared media.
            MimeType = imageModel.SharedMedia?.MimeType;
            LoadTags();
        }

        /// <summary>
        /// This chains to the ImageModel constructor, so LoadTags has already run before the
        /// callback is stored.
        /// </summary>
        public ImageInfoViewModel(ImageInfoTypes imageInfoTypes, ImageModel imageModel, Action<string> onDone, bool useBack = false)
            : this(imageInfoTypes, imageModel)
        {
            _onDone = onDone;
            _useBack = useBack;
        }

        public ImageInfoViewModel(ImageInfoTypes imageInfoTypes, byte[] bytes, string mimeType)
            : this(imageInfoTypes, ImageSourceHelper.GetImageSourceFromByteArray(bytes), mimeType)
        {
        }

        public ImageInfoViewModel(ImageInfoTypes imageInfoTypes, string imageUrl)
            : this(imageInfoTypes, ImageSource.FromUri(new Uri(imageUrl)), null)
        {
        }

        public ImageInfoViewModel(ImageInfoTypes imageInfoTypes, ImageSource imageSource, string mimeType, Action<string> onDone, bool useBack = false)
            : this(imageInfoTypes, imageSource, mimeType)
        {
            _onDone = onDone;
            _useBack = useBack;
        }

        public ImageInfoViewModel(ImageInfoTypes imageInfoTypes, byte[] bytes, string mimeType, Action<string> onDone, bool useBack = false)
            : this(imageInfoTypes, ImageSourceHelper.GetImageSourceFromByteArray(bytes), mimeType, onDone, useBack)
        {
        }

        public ImageInfoViewModel(ImageInfoTypes imageInfoTypes, byte[] bytes, string mimeType, string caption, Action<string> onDone, bool useBack = false)
            : this(imageInfoTypes, bytes, mimeType, onDone, useBack)
        {
            // Tag is set after the chained constructors, so the text field starts filled with the
            // caption.
            Tag = caption;
        }

        public string MimeType { get; }

        public string Title
        {
            get
            {
                switch (_imageInfoType)
                {
                    case ImageInfoTypes.Tag:
                        return "Tag Media";
                    case ImageInfoTypes.Pin:
                        return "Pin Media";
                    default:
                        return "Send Message";
                }
            }
        }

        public string PlaceholderText
        {
            get
            {
                switch (_imageInfoType)
                {
                    case ImageInfoTypes.Tag:
                        return "Tag";
                    case ImageInfoTypes.Pin:
                        return "Pin title";
                    default:
                        return "Caption";
                }
            }
        }

        public bool DisplayTags => _imageInfoType == ImageInfoTypes.Tag;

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

        private string _tag;
        public string Tag
        {
            get => _tag;
            set
            {
                _tag = value;
                OnPropertyChanged(nameof(Tag));
                OnPropertyChanged(nameof(CanAddTag));
            }
        }

        public bool CanAddTag => !string.IsNullOrWhiteSpace(Tag);

        private ObservableCollection<TagModel> _tags = new ObservableCollection<TagModel>();
        public ObservableCollection<TagModel> Tags
        {
            get => _tags;
            set
            {
                _tags = value;
                OnPropertyChanged(nameof(Tags));
            }
        }

        private void LoadTags()
        {
            // Tags load only in Tag mode with shared media present. Otherwise the repositories are
            // never fetched and Tags stays empty.
            if (!DisplayTags || _imageModel?.SharedMedia == null)
            {
                return;
            }
            _mediaTagRepository = Ioc.Get<MediaTagRepository>();
            _taggedMediaRepository = Ioc.Get<TaggedMediaRepository>();
            // Each link from the media to a tag id is resolved to its tag, and ids with no stored
            // tag are skipped. The sequence is enumerated once, by the collection constructor.
            var tags = _taggedMediaRepository.Get(_imageModel.SharedMedia.Id)
                .Select(taggedMedia => _mediaTagRepository.Get(taggedMedia.MediaTagId))
                .Where(mediaTag => mediaTag != null)
                .Select(mediaTag => new TagModel(mediaTag.Title));
            Tags = new ObservableCollection<TagModel>(tags);
        }

        private void AddTag()
        {
            if (!CanAddTag || _imageModel?.SharedMedia == null)
            {
                return;
            }
            var title = Tag.Trim();
            // Titles are compared after trimming and case-sensitively, so " cardio " duplicates
            // "cardio" but "Cardio" does not. A duplicate only clears the entry.
            if (Tags.Any(x => x.Tag == title))
            {
                Tag = string.Empty;
                return;
            }
            // Tags are looked up by title, so reusing a title links the existing tag instead of
            // creating a second one.
            var mediaTag = _mediaTagRepository.Get(title);
            if (mediaTag == null)
            {
                mediaTag = new MediaTag(title);
                try
                {
                    _mediaTagRepository.Save(mediaTag);
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message, e);
                    // When saving the new tag fails, nothing is linked, and Tag keeps the text so
                    // the user can retry.
                    return;
                }
            }
            // The link save sits outside the try, so its exceptions reach the caller.
            _taggedMediaRepository.Save(new TaggedMedia(_imageModel.SharedMedia.Id, mediaTag.Id));
            Tags.Add(new TagModel(title));
            Tag = string.Empty;
        }

        private Task Done()
        {
            // In Tag mode AddTag runs first, so the callback receives whatever Tag holds
            // afterwards. After a successful add, that is the empty string.
            if (_imageInfoType == ImageInfoTypes.Tag)
            {
                AddTag();
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                DependencyService.Get<IKeyboardService>().HideKeyboard();
            }
            _onDone?.Invoke(Tag);
            // With _useBack set, only this modal closes. Otherwise the whole modal stack returns
            // to home.
            if (_useBack)
            {
                return NavigationService.NavigateModallyBackAsync();
            }
            return NavigationService.NavigateModalToHomeAsync();
        }

        public ICommand BackCommand => new AsyncCommand(async (object _) => await GoBack());
        public ICommand DoneCommand => new AsyncCommand(async (object _) => await Done());
        public ICommand AddTagCommand => new Command(AddTag);
    }
}
