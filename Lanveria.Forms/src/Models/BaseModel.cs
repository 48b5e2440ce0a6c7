/*
 * Base of the form models: holds an Id and raises PropertyChanged for bindings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Lanveria.Forms.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get; set; }

        /// <summary>
        /// Without an argument, the calling property's name is passed in.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
