/*
 * Shows a page for one message, binding its compiled XAML to a view model built around that
 * message.
 */
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Forms.Models;
using Lanveria.Mobile.Mothership.Application;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForwardMessageView {
        public ForwardMessageView(MessageModel messageModel) {
            InitializeComponent();
            
            // Ninject matches ConstructorArgument by parameter name, so "messageModel" must match
            // the view model's constructor parameter.
            BindingContext = Ioc.Get<ForwardMessageViewModel>(new Ninject.Parameters.ConstructorArgument("messageModel", messageModel));
        }
    }
}
