/*
 * Shows a chat menu whose four constructors each load the compiled XAML layout, then bind it to a
 * ChatMenuViewModel built from their own arguments: a message with thread details, or a list of
 * menu items.
 */
using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels.Threads;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatMenuView
    {
        public ChatMenuView(MessageModel messageModel, bool isThreadMenu, string threadName, string carespaceName)
        {
            // Loads the XAML first so its bindings already exist when BindingContext is assigned
            // below.
            InitializeComponent();
            BindingContext = new ChatMenuViewModel(messageModel, isThreadMenu, threadName, carespaceName);
        }
        public ChatMenuView(List<ThreadMenuModel> menuItems, string Title = "")
        {
            InitializeComponent();
            // Omitting Title passes an empty string.
            BindingContext = new ChatMenuViewModel(menuItems, Title);
        }

        public ChatMenuView(List<ThreadMenuModel> menuItems, string Title, string carerspaceName, bool dropdownMenu)
        {
            InitializeComponent();
            BindingContext = new ChatMenuViewModel(menuItems, Title, carerspaceName, dropdownMenu);
        }
        public ChatMenuView(List<ThreadMenuModel> menuItems, MessageModel messageModel, string Title = "", string carespaceName = "")
        {
            InitializeComponent();
            // The trailing flag is always true here, whereas the four-argument overload takes its
            // flag from the caller.
            BindingContext = new ChatMenuViewModel(menuItems, messageModel, Title, carespaceName, true);
        }
    }
}
