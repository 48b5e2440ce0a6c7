/*
 * Adds a bindable CurrentState of any value type T to BaseViewModel; every assignment raises a
 * change notification, even when the value is unchanged.
 */
namespace Lanveria.Forms.ViewModels
{
    public abstract class BaseStateAwareViewModel<T> : BaseViewModel where T : struct
    {
        /// <summary>
        ///     Gets or sets the current state.
        /// </summary>
        public T CurrentState
        {
            get { return currentState; }
            set
            {
                currentState = value;
                OnPropertyChanged();
            }
        }

        #region Fields

        private T currentState;

        #endregion
    }
}
