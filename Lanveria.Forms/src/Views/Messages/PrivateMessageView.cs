using Lanveria.Forms.ViewModels.Messages;
using Lanveria.Mobile.Mothership.Application;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateMessageView : ContentPage
    {
        public PrivateMessageView()
        {
            InitializeComponent();
            BindingContext = Ioc.Get<PrivateMessageViewModel>();
        }
    }
}
