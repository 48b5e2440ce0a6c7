/*
 * Resolves the page's view model from the Ioc container with the given thread model, then binds to
 * it. Each list selection is passed to the view model and then cleared so the same row can be
 * chosen again. Errors while clearing are written to the log and sent to Sentry.
 */
using System;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.ViewModels.PatientCase;
using Lanveria.Mobile.Mothership.Application;
using PubNubMessaging.Core;
using Ninject.Parameters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Sentry;
using Sentry.Protocol;

namespace Lanveria.Forms.Views.PatientCase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCaseEventsView: ContentPage
    {
        PatientCaseEventsViewModel _viewModel;

        public PatientCaseEventsView(ThreadModel threadModel)
        {
            InitializeComponent();

            // The parameter name "threadModel" must match the view model's constructor parameter,
            // or Ninject cannot supply the argument.
            _viewModel = Ioc.Get <PatientCaseEventsViewModel>(new ConstructorArgument("threadModel", threadModel));

            BindingContext = _viewModel;
        }

        void caseEventsListView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            if (sender.IsNull())
                return;

            var item = (ListView)sender;
            // Clearing the selection below raises this handler again with a null item, which stops
            // here.
            if (item.SelectedItem.IsNull())
                return;

            _viewModel.OnSelectedItemAsync((ImageModel)item.SelectedItem);
            try
            {
                // A ListView does not raise ItemSelected when the already-selected row is tapped
                // again, so the selection is reset.
                item.SelectedItem = null;
            }
            catch (Exception ex)
            {
                LoggingMethod.WriteToLog(string.Format("DateTime {0} patient case events selected item {1}", DateTime.Now.ToString(), ex.ToString()),
                                         LoggingMethod.LevelInfo);
                SentrySdk.CaptureMessage(string.Format("DateTime {0} patient case events selected item {1}", DateTime.Now.ToString(), ex.ToString()), SentryLevel.Error);
            }
        }
	}
}
