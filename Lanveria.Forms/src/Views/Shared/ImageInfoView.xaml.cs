/*
 * Displays an image as a Xamarin.Forms page whose XAML bindings are served by an
 * ImageInfoViewModel. Each constructor loads the compiled layout, then hands its arguments
 * unchanged to the matching ImageInfoViewModel constructor and sets that model as the binding
 * context. The page holds no logic or state of its own.
 */
using System;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.ViewModels.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageInfoView : ContentPage
    {
        #region Constructors

        public ImageInfoView(ImageInfoTypes imageInfoTypes, ImageSource imageSource, string mimeType)
        {
            // The layout must be loaded before the binding context is assigned, so the XAML
            // elements already exist when the bindings resolve against the model.
            InitializeComponent();
            this.BindingContext = new ImageInfoViewModel(imageInfoTypes, imageSource, mimeType);
        }

        /// <summary>
        /// Takes the image from an ImageModel and, unlike the overload below, passes no completion
        /// callback.
        /// </summary>
        public ImageInfoView(ImageInfoTypes imageInfoTypes, ImageModel imageModel)
        {
            InitializeComponent();
            this.BindingContext = new ImageInfoViewModel(imageInfoTypes, imageModel);
        }

        /// <summary>
        /// The onDone callback and useBack flag pass straight to the view model; useBack is false
        /// unless the caller sets it.
        /// </summary>
        public ImageInfoView(ImageInfoTypes imageInfoTypes, ImageModel imageModel, Action<string> onDone, bool useBack = false)
        {
            InitializeComponent();
            this.BindingContext = new ImageInfoViewModel(imageInfoTypes, imageModel, onDone, useBack);
        }

        public ImageInfoView(ImageInfoTypes imageInfoTypes, byte[] bytes, string mimeType)
        {
            InitializeComponent();
            this.BindingContext = new ImageInfoViewModel(imageInfoTypes, bytes, mimeType);
        }

        /// <summary>
        /// Only this overload gets no MIME type, leaving the view model to work from the URL alone.
        /// </summary>
        public ImageInfoView(ImageInfoTypes imageInfoTypes, string imageUrl)
        {
            InitializeComponent();
            this.BindingContext = new ImageInfoViewModel(imageInfoTypes, imageUrl);
        }

        public ImageInfoView(ImageInfoTypes imageInfoTypes, ImageSource imageSource, string mimeType, Action<string> onDone, bool useBack = false)
        {
            InitializeComponent();
            this.BindingContext = new ImageInfoViewModel(imageInfoTypes, imageSource, mimeType, onDone, useBack);
        }

        public ImageInfoView(ImageInfoTypes imageInfoTypes, byte[] bytes, string mimeType, Action<string> onDone, bool useBack = false)
        {
            InitializeComponent();
            this.BindingContext = new ImageInfoViewModel(imageInfoTypes, bytes, mimeType, onDone, useBack);
        }

        /// <summary>
        /// Extends the byte-array overload with a caption string.
        /// </summary>
        public ImageInfoView(ImageInfoTypes imageInfoTypes, byte[] bytes, string mimeType, string caption, Action<string> onDone, bool useBack = false)
        {
            InitializeComponent();
            this.BindingContext = new ImageInfoViewModel(imageInfoTypes, bytes, mimeType, caption, onDone, useBack);
        }
        #endregion
    }
}
