/*
 * Picks the cell for each entry in the forward-message list from its ForwardMessageDataType.
 * Carespace, channel type and channel entries get their own cells, and every other value falls to
 * a default cell. The four templates are built once and reused, and each selection stores the
 * container's binding context on the chosen template as ParentContext before returning it.
 */
using Xamarin.Forms;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Threads;

namespace Lanveria.Forms.Controls.Helpers
{
    public class ForwardMessageDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Shared instances, so a value set through SetValue applies to the cells each template
        /// creates after that call.
        /// </summary>
        readonly DataTemplate carespaceTemplate;
        readonly DataTemplate threadTypeTemplate;
        readonly DataTemplate threadTemplate;
        readonly DataTemplate defaultTemplate;

        public ForwardMessageDataTemplateSelector()
        {
            carespaceTemplate = new DataTemplate(typeof(ForwardMessageCarespaceViewCell));
            threadTypeTemplate = new DataTemplate(typeof(ForwardMessageThreadTypeViewCell));
            threadTemplate = new DataTemplate(typeof(ForwardMessageThreadCell));
            defaultTemplate = new DataTemplate(typeof(ForwardMessageDefaultViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items that are not a ForwardMessageModel get no template (null).
            if (item is not ForwardMessageModel fwdMessage)
            {
                return null;
            }

            switch (fwdMessage.ForwardMessageDataType)
            {
                case ForwardMessageDataType.Carespace:
                    carespaceTemplate.SetValue(ForwardMessageCarespaceViewCell.ParentContextProperty, container.BindingContext);

                    return carespaceTemplate;

                case ForwardMessageDataType.ChannelType:
                    threadTypeTemplate.SetValue(ForwardMessageThreadTypeViewCell.ParentContextProperty, container.BindingContext);

                    return threadTypeTemplate;

                case ForwardMessageDataType.Channel:
                    threadTemplate.SetValue(ForwardMessageThreadCell.ParentContextProperty, container.BindingContext);

                    return threadTemplate;

                // Any other data type, including values with no case here, is shown with the
                // default cell.
                default:
                    defaultTemplate.SetValue(ForwardMessageDefaultViewCell.ParentContextProperty, container.BindingContext);

                    return defaultTemplate;
            }
        }
    }
}
