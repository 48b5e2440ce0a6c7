using System.IO;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.Shared
{
    /// <summary>
    /// A file waiting to be sent, as the preview screen shows it, with the caption typed for it.
    /// </summary>
    public class SendMediaDataDisplayModel : BaseModel
    {
        public SendMediaDataDisplayModel(SendMediaDataModel sendMediaDataModel)
        {
            SendMediaDataModel = sendMediaDataModel;
        }

        public SendMediaDataModel SendMediaDataModel { get; }

        public ImageSource MediaImageSource => ImageSource.FromStream(() => new MemoryStream(SendMediaDataModel.MediaData));

        private string _caption;
        public string Caption
        {
            get => _caption;
            set
            {
                _caption = value;
                OnPropertyChanged(nameof(Caption));
            }
        }
    }
}
