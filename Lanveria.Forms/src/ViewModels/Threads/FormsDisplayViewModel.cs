/*
 * Holds a thread and a web address, both fixed at construction, plus a command that navigates
 * back.
 */
using System.Windows.Input;
using Lanveria.Forms.Models;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class FormsDisplayViewModel : BaseViewModel
    {
        public FormsDisplayViewModel(ThreadModel thread, string url)
        {
            Thread = thread;
            WebUrl = url;
        }

        public ThreadModel Thread { get; }

        public string WebUrl { get; }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());
    }
}
