/*
 * Picks the cell layout for each chat list item from its MessageModel.MessageOrigin, mapping each
 * known origin to one of eight cell types and falling back to the plain message cell. The
 * templates are built once in the constructor, and the same instances are handed out on every
 * call. Before returning a template, selection stores the list container's BindingContext on it
 * under the cell's ParentContextProperty, so a created cell can reach the page-level context as
 * well as its own message.
 */
using Lanveria.Forms.Models;
using Lanveria.Forms.Views.Threads.Templates.UWP;
using Xamarin.Forms;

namespace Lanveria.Forms.Controls.Helpers
{
    public class ListViewChatDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// There is one template per cell type, shared by every selection, so a value set on one in
        /// OnSelectTemplate is overwritten the next time the same origin is selected.
        /// </summary>
        private readonly DataTemplate messagesTemplate;
        private readonly DataTemplate contactTemplate;
        private readonly DataTemplate formTemplate;
        private readonly DataTemplate imageTemplate;
        private readonly DataTemplate pdfTemplate;
        private readonly DataTemplate replyToTemplate;
        private readonly DataTemplate unreadTemplate;
        private readonly DataTemplate loadMoreMessagesTemplate;
        public ListViewChatDataTemplateSelector()
        {
            this.messagesTemplate = new DataTemplate(typeof(LMessageViewCell));
            this.contactTemplate = new DataTemplate(typeof(LContactViewCell));
            this.formTemplate = new DataTemplate(typeof(LFormViewCell));
            this.imageTemplate = new DataTemplate(typeof(LImageViewCell));
            this.pdfTemplate = new DataTemplate(typeof(LPDFViewCell));
            this.replyToTemplate = new DataTemplate(typeof(LReplyToViewCell));
            this.unreadTemplate = new DataTemplate(typeof(LUnreadViewCell));
            this.loadMoreMessagesTemplate = new DataTemplate(typeof(LLoadMoreMessagesViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items that are not a MessageModel, including null, get no template and null is
            // returned.
            var messageModel = item as MessageModel;
            if (messageModel == null)
                return null;

            // Origins are compared in turn, and each value matches at most one branch, so the
            // order of the checks does not change which template is chosen.
            if (messageModel.MessageOrigin == MessageOrigin.Message)
            {
                // Values set on a DataTemplate are applied to each cell it creates, so a cell made
                // from this template receives the container's BindingContext as its parent
                // context.
                this.messagesTemplate.SetValue(LMessageViewCell.ParentContextProperty, container.BindingContext);
                return this.messagesTemplate;
            }
            else if (messageModel.MessageOrigin == MessageOrigin.LoadEarlierMessages)
            {
                this.loadMoreMessagesTemplate.SetValue(LLoadMoreMessagesViewCell.ParentContextProperty, container.BindingContext);
                return this.loadMoreMessagesTemplate;
            }
            else if (messageModel.MessageOrigin == MessageOrigin.Unread)
            {
                this.unreadTemplate.SetValue(LUnreadViewCell.ParentContextProperty, container.BindingContext);
                return this.unreadTemplate;
            }
            else if (messageModel.MessageOrigin == MessageOrigin.Contact)
            {
                this.contactTemplate.SetValue(LContactViewCell.ParentContextProperty, container.BindingContext);
                return this.contactTemplate;
            }
            else if (messageModel.MessageOrigin == MessageOrigin.Image)
            {
                this.imageTemplate.SetValue(LImageViewCell.ParentContextProperty, container.BindingContext);
                return this.imageTemplate;
            }
            else if (messageModel.MessageOrigin == MessageOrigin.Interactive)
            {
                this.formTemplate.SetValue(LFormViewCell.ParentContextProperty, container.BindingContext);
                return this.formTemplate;
            }
            else if (messageModel.MessageOrigin == MessageOrigin.PDF)
            {
                this.pdfTemplate.SetValue(LPDFViewCell.ParentContextProperty, container.BindingContext);
                return this.pdfTemplate;
            }
            else if (messageModel.MessageOrigin == MessageOrigin.ReplyTo)
            {
                this.replyToTemplate.SetValue(LReplyToViewCell.ParentContextProperty, container.BindingContext);
                return this.replyToTemplate;
            }
            else
            {
                this.messagesTemplate.SetValue(LMessageViewCell.ParentContextProperty, container.BindingContext);
                return this.messagesTemplate;
            }
        }
    }
}
