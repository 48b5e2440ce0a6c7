/*
 * Builds the messages page at runtime by inflating the page's XAML into this instance, then
 * pulling each named element out of the resulting name scope into a field of the same name: four
 * filter buttons with their BoxViews, the message ListView, and a UWP tab navigation template.
 */
using System.Dynamic;
using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels.Messages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Lanveria.Forms.Views.Messages
{
    public partial class MessagesView : ContentPage
    {
        private void __InitComponentRuntime() {
            // This must run first, because the names looked up below exist only after the XAML
            // tree is built.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Lanveria.Forms.Views.Messages.MessagesView));
            // Looks up the page itself by its XAML name.
            messagesView = this.FindByName<global::Xamarin.Forms.ContentPage>("messagesView");
            allbutton = this.FindByName<global::Xamarin.Forms.Button>("allbutton");
            allboxview = this.FindByName<global::Xamarin.Forms.BoxView>("allboxview");
            patientbutton = this.FindByName<global::Xamarin.Forms.Button>("patientbutton");
            patientboxview = this.FindByName<global::Xamarin.Forms.BoxView>("patientboxview");
            groupbutton = this.FindByName<global::Xamarin.Forms.Button>("groupbutton");
            groupboxview = this.FindByName<global::Xamarin.Forms.BoxView>("groupboxview");
            chatbutton = this.FindByName<global::Xamarin.Forms.Button>("chatbutton");
            chatboxview = this.FindByName<global::Xamarin.Forms.BoxView>("chatboxview");
            messagesListView = this.FindByName<global::Xamarin.Forms.ListView>("messagesListView");
            // This lookup targets a project-specific control type rather than a built-in
            // Xamarin.Forms one.
            UWPNav = this.FindByName<global::Lanveria.Forms.Views.UWP.UWPTabNavigationTemplate>("UWPNav");
        }
    }
}
