/*
 * Bindable progress state for an upgrade screen: a status text, a percentage, an error flag and
 * whether a retry is allowed. Each setter stores its value and raises a change for that property
 * only. Setters do not compare with the old value, so assigning the same value still notifies.
 */
namespace Lanveria.Forms.Models.Login
{
    public class UpgradeModel : BaseModel
    {
        #region Private attributes
        string _upgradingStatus;
        float _upgradingPercentage;

        /// <summary>
        /// These fields are public, and writing them directly skips the change notification that
        /// the properties raise.
        /// </summary>
        public bool _isInError;
        public bool _canRetry;
        #endregion

        #region Property
        public string UpgradingStatus
        {
            get => _upgradingStatus;
            set
            {
                _upgradingStatus = value;
                OnPropertyChanged(nameof(UpgradingStatus));
            }
        }

        /// <summary>
        /// No range is enforced on the percentage value.
        /// </summary>
        public float UpgradingPercentage
        {
            get => _upgradingPercentage;
            set
            {
                _upgradingPercentage = value;
                OnPropertyChanged(nameof(UpgradingPercentage));
            }
        }

        public bool IsInError
        {
            get => _isInError;
            set
            {
                _isInError = value;
                OnPropertyChanged(nameof(IsInError));
            }
        }

        public bool CanRetry
        {
            get => _canRetry;
            set
            {
                _canRetry = value;
                OnPropertyChanged(nameof(CanRetry));
            }
        }
        #endregion
    }
}
