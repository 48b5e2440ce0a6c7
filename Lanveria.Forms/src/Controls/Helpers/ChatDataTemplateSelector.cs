/*
 * Chooses the cell layout for each chat list item from its MessageModel.MessageOrigin and gives
 * the chosen template the list's binding context as the cell's ParentContext. The eight
 * DataTemplates are created once in the constructor and reused for every item, so each selection
 * only updates the ParentContext value stored on a shared template before returning it. Items that
 * are not a MessageModel get no template, and any origin without its own branch falls back to the
 * plain message cell.
 */
using Lanveria.Forms.Models;
using Lanveria.Forms.Views.Threads.Templates;
using Xamarin.Forms;

namespace Lanveria.Forms.Controls.Helpers
{
    public class ChatDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Built once in the constructor and returned for every matching item, so a value set on
        /// one of these templates applies to every cell later created from it.
        /// </summary>
        readonly DataTemplate messagesTemplate;
        readonly DataTemplate contactTemplate;
        readonly DataTemplate formTemplate;
        readonly DataTemplate imageTemplate;
        readonly DataTemplate pdfTemplate;
        readonly DataTemplate replyToTemplate;
        readonly DataTemplate unreadTemplate;
        readonly DataTemplate loadMoreMessagesTemplate;

        public ChatDataTemplateSelector()
        {
            messagesTemplate = new DataTemplate(typeof(MessageViewCell));
            contactTemplate = new DataTemplate(typeof(ContactViewCell));
            formTemplate = new DataTemplate(typeof(FormViewCell));
            imageTemplate = new DataTemplate(typeof(ImageViewCell));
            pdfTemplate = new DataTemplate(typeof(PDFViewCell));
            replyToTemplate = new DataTemplate(typeof(ReplyToViewCell));
            unreadTemplate = new DataTemplate(typeof(UnreadViewCell));
            loadMoreMessagesTemplate = new DataTemplate(typeof(LoadMoreMessagesViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Anything other than a MessageModel yields null, which leaves the list with no
            // template for that item.
            if (item is not MessageModel message)
            {
                return null;
            }

            if (message.MessageOrigin == MessageOrigin.Message)
            {
                // Stores the list's binding context on the template so the cell it creates
                // receives it as ParentContext; because the template is shared, this value is
                // overwritten on each selection with the current container's context.
                messagesTemplate.SetValue(MessageViewCell.ParentContextProperty, container.BindingContext);

                return messagesTemplate;
            }
            else if (message.MessageOrigin == MessageOrigin.LoadEarlierMessages)
            {
                loadMoreMessagesTemplate.SetValue(LoadMoreMessagesViewCell.ParentContextProperty, container.BindingContext);
                return loadMoreMessagesTemplate;
            }
            else if (message.MessageOrigin == MessageOrigin.Unread)
            {
                unreadTemplate.SetValue(UnreadViewCell.ParentContextProperty, container.BindingContext);
                return unreadTemplate;
            }
            else if (message.MessageOrigin == MessageOrigin.Contact)
            {
                contactTemplate.SetValue(ContactViewCell.ParentContextProperty, container.BindingContext);
                return contactTemplate;
            }
            else if (message.MessageOrigin == MessageOrigin.Image)
            {
                imageTemplate.SetValue(ImageViewCell.ParentContextProperty, container.BindingContext);
                return imageTemplate;
            }
            else if (message.MessageOrigin == MessageOrigin.Interactive)
            {
                formTemplate.SetValue(FormViewCell.ParentContextProperty, container.BindingContext);
                return formTemplate;
            }
            else if (message.MessageOrigin == MessageOrigin.PDF)
            {
                pdfTemplate.SetValue(PDFViewCell.ParentContextProperty, container.BindingContext);
                return pdfTemplate;
            }
            else if (message.MessageOrigin == MessageOrigin.ReplyTo)
            {
                replyToTemplate.SetValue(ReplyToViewCell.ParentContextProperty, container.BindingContext);

                return replyToTemplate;
            }
            else
            {
                // Any origin not tested above is shown with the plain message cell, exactly as for
                // MessageOrigin.Message.
                messagesTemplate.SetValue(MessageViewCell.ParentContextProperty, container.BindingContext);

                return messagesTemplate;
            }
        }
    }
}
