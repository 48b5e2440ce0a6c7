/*
 * Sets up the view model for a screen that shows one issued checklist as a web page. The
 * constructor stores the thread, adds a bearer Authorization header built from the given token,
 * and sets WebUrl from the item's IssuedChecklistId. The setters raise change notifications, so
 * bound views see the new values. BackCommand calls the base GoBack.
 */
using Lanveria.Forms.Models;
using Lanveria.Mobile.Mothership.Domain.Checklists;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class ChecklistDisplayViewModel : BaseViewModel
    {
        private ThreadModel _thread;
        private ChecklistDataItem _checklistDataItem;
        private string _checklistJWT;
        private string _webUrl;

        /// <summary>
        /// A fixed heading string; it has no setter and raises no change notification.
        /// </summary>
        public string Title { get { return "Select a Form"; } }

        public ThreadModel Thread
        {
            get { return _thread; }
            set
            {
                _thread = value;
                OnPropertyChanged(nameof(Thread));
            }
        }
        public System.Collections.Generic.Dictionary<string, string> CustomHeaders
        {
            get { return _customHeaders; }
            set
            {
                _customHeaders = value;
                OnPropertyChanged(nameof(CustomHeaders));
            }
        }

        public string WebUrl
        {
            get { return _webUrl; }
            set
            {
                _webUrl = value;
                OnPropertyChanged(nameof(WebUrl));
            }
        }

        //Standard private variables
        private System.Collections.Generic.Dictionary<string, string> _customHeaders = new System.Collections.Generic.Dictionary<string, string>();
        public ChecklistDisplayViewModel(ThreadModel threadModel, ChecklistDataItem checklistDataItem, string checklistJWT) : base()
        {
            Thread = threadModel;
            _checklistDataItem = checklistDataItem;
            _checklistJWT = checklistJWT;

            // The header dictionary already exists because its field initializer runs before the
            // constructor body. The key is added once per instance, so Add does not hit a
            // duplicate key.
            CustomHeaders.Add("Authorization", "Bearer " + _checklistJWT);
            string url;
            // Every status, including any unlisted one, gives the checklist path followed by the
            // id; for example, id 42 gives ".../checklist/42".
            switch (checklistDataItem.Status)
            {
                case "new":
                    url = "https://web.checklists.example/checklist/" + checklistDataItem.IssuedChecklistId;
                    break;
                case "open":
                    url = "https://web.checklists.example/checklist/" + checklistDataItem.IssuedChecklistId;
                    break;
                default:
                    url = "https://web.checklists.example/checklist/" + checklistDataItem.IssuedChecklistId;
                    break;
            }
            WebUrl = url;
        }

        #region Standard Implementation
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        public ICommand BackCommand
        {
            get
            {
                // Each read of the property builds a new AsyncCommand.
                return new Lanveria.XamarinForms.Controls.Helpers.AsyncCommand((o) => GoBack());
            }
        }
        #endregion
    }
}
