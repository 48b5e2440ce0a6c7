/*
 * Holds a startup screen's status text and its error and retry flags for data binding; each setter
 * stores the value and raises a change notification for that property alone. The two flag fields
 * are public, so assigning them directly bypasses the notification.
 */
namespace Lanveria.Forms.Models.Login
{
    public class InitializingModel : BaseModel
    {
        private string _InitializingStatus;
        public string InitializingStatus
        {
            get => _InitializingStatus;
            set
            {
                _InitializingStatus = value;
                OnPropertyChanged(nameof(InitializingStatus));
            }
        }

        public bool _isInError;
        public bool IsInError
        {
            get => _isInError;
            set
            {
                _isInError = value;
                OnPropertyChanged(nameof(IsInError));
            }
        }

        public bool _canRetry;
        public bool CanRetry
        {
            get => _canRetry;
            set
            {
                _canRetry = value;
                OnPropertyChanged(nameof(CanRetry));
            }
        }


    }
}
