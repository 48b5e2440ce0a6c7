/*
 * Shows a Xamarin.Forms page whose binding context is a SendMediaChannelSelectorViewModel built
 * for the given media. Each constructor loads the XAML first, then resolves the view model through
 * Ninject, passing the media list as its constructor argument.
 */
using System.Collections.Generic;

using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Media;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendMediaChannelSelectorView : ContentPage
    {
        #region Constructors

        public SendMediaChannelSelectorView(byte[] readMedia, string filename, MimeType mimeType)
        {
            InitializeComponent();

            // A single file is wrapped in a one-item list so the view model always receives a
            // list.
            List<SendMediaDataModel> mediaList = new List<SendMediaDataModel>
            {
                new SendMediaDataModel(readMedia, filename, mimeType)
            };            

            // Ninject matches "mediaList" by parameter name, so it must equal the view model's
            // constructor parameter.
            BindingContext = Ioc.Get<SendMediaChannelSelectorViewModel>(new Ninject.Parameters.ConstructorArgument("mediaList", mediaList));
        }

        /// <summary>
        /// The caller's list is passed to the view model as given.
        /// </summary>
        public SendMediaChannelSelectorView(List<SendMediaDataModel> mediaList)
        {
            InitializeComponent();                        
            BindingContext = Ioc.Get<SendMediaChannelSelectorViewModel>(new Ninject.Parameters.ConstructorArgument("mediaList", mediaList));
        }

        #endregion


    }
}
