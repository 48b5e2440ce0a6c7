using System.Windows.Input;

namespace Lanveria.Forms.Models
{
    /// <summary>
    /// The "load earlier messages" row at the top of a chat; Loading is true while the history
    /// is being fetched.
    /// </summary>
    public class LoadMessagesModel : MessageModel
    {
        public ICommand Command { get; set; }

        private bool _loading;
        public bool Loading
        {
            get => _loading;
            set
            {
                _loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }
    }
}
