/*
 * Page showing the delivery report for one message; the constructor builds the XAML layout, then
 * gets its view model from the container with that message passed in.
 */
using Lanveria.Forms.Controls.Framework;
using Lanveria.Forms.Controls.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Mobile.Mothership.Application;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryReportView : BaseContentPage<DeliveryReportViewModel> {

        #region Constructor

        public DeliveryReportView(MessageModel messageModel) {
            InitializeComponent();
            // Ninject matches this argument by the name "messageModel", so renaming that view
            // model constructor parameter breaks the binding.
            BindingContext = Ioc.Get<DeliveryReportViewModel>(new Ninject.Parameters.ConstructorArgument("messageModel", messageModel));
        }
        #endregion
    }
}
