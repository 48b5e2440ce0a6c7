/*
 * Backs a menu of ThreadMenuModel items for a message or thread. All constructors funnel into the
 * five-argument one. Choosing an item runs its command with its CommandObject and then clears the
 * selection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Lanveria.Forms.Models;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class ChatMenuViewModel : BaseViewModel
    {
        private ThreadMenuModel _selectedMenuItem;

        /// <summary>
        /// This overload starts with no items. The isThreadMenu value lands in a parameter the main
        /// constructor does not read.
        /// </summary>
        public ChatMenuViewModel(MessageModel messageModel, bool isThreadMenu, string threadName, string carespaceName)
            : this(new List<ThreadMenuModel>(), messageModel, threadName, carespaceName, isThreadMenu)
        {
        }

        public ChatMenuViewModel(List<ThreadMenuModel> menuItems, string title)
            : this(menuItems, null, title, string.Empty, false)
        {
        }

        public ChatMenuViewModel(List<ThreadMenuModel> menuItems, string title, string carespaceName, bool dropdownMenu)
            : this(menuItems, null, title, carespaceName, dropdownMenu)
        {
        }

        public ChatMenuViewModel(List<ThreadMenuModel> menuItems, MessageModel messageModel, string title, string carespaceName, bool dropdownMenu)
        {
            MenuModels = new ObservableCollection<ThreadMenuModel>(menuItems);
            MessageModel = messageModel;
            ThreadName = title;
            CarespaceName = carespaceName;
        }

        public ObservableCollection<ThreadMenuModel> MenuModels { get; }

        public MessageModel MessageModel { get; }

        public string ThreadName { get; }

        public string CarespaceName { get; }

        public ThreadMenuModel SelectedMenuItem
        {
            get => _selectedMenuItem;
            set
            {
                _selectedMenuItem = value;
                OnPropertyChanged(nameof(SelectedMenuItem));

                // The command runs before the reset. Setting null re-enters this setter, raises
                // the change and stops here, so the same item can be picked again.
                if (value == null)
                    return;

                value.Command?.Execute(value.CommandObject);
                SelectedMenuItem = null;
            }
        }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());
    }
}
