/*
 * Picks the cell template for each entry in the send-media channel selector list from its data
 * type. Carespaces, channel types and channels each get their own cell, and every other type gets
 * a default cell. Each call also stores the container's binding context on the chosen template as
 * ParentContext, so the cell can reach it. The templates are created once in the constructor and
 * reused on every call.
 */
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Views.Shared.Templates.SendMediaChannelSelector;
using Xamarin.Forms;

namespace Lanveria.Forms.Controls.Helpers
{
    public class SendMediaChannelSelectorDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The constructor replaces these null initializers, so each field holds one template for
        /// the selector's lifetime.
        /// </summary>
        private readonly DataTemplate carespaceTemplate = null;
        private readonly DataTemplate threadTypeTemplate = null;
        private readonly DataTemplate threadTemplate = null;
        private readonly DataTemplate defaultTemplate = null;

        public SendMediaChannelSelectorDataTemplateSelector()
        {
            this.carespaceTemplate = new DataTemplate(typeof(SendMediaChannelSelectorCarespaceViewCell));
            this.threadTypeTemplate = new DataTemplate(typeof(SendMediaChannelSelectorThreadTypeViewCell));
            this.threadTemplate = new DataTemplate(typeof(SendMediaChannelSelectorThreadViewCell));
            this.defaultTemplate = new DataTemplate(typeof(SendMediaChannelSelectorDefaultViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items of any other type return null, so no template is chosen for that entry.
            if (!(item is SendMediaChannelSelectorModel sectionModel))
            {
                return null;
            }

            switch (sectionModel.SendMediaChannelSelectorDataType)
            {
                case SendMediaChannelSelectorDataType.Carespace:
                    {
                        this.carespaceTemplate.SetValue(SendMediaChannelSelectorCarespaceViewCell.ParentContextProperty, container.BindingContext);
                        return this.carespaceTemplate;
                    }
                case SendMediaChannelSelectorDataType.ChannelType:
                    {
                        // ChannelType entries use the thread-type cell, and Channel entries below
                        // use the thread cell; the enum and view names differ but map one to one
                        // here.
                        this.threadTypeTemplate.SetValue(SendMediaChannelSelectorThreadTypeViewCell.ParentContextProperty, container.BindingContext);
                        return this.threadTypeTemplate;
                    }
                case SendMediaChannelSelectorDataType.Channel:
                    {
                        this.threadTemplate.SetValue(SendMediaChannelSelectorThreadViewCell.ParentContextProperty, container.BindingContext);
                        return this.threadTemplate;
                    }
                // Any data type not listed above, including enum values added later, falls through
                // to the default cell.
                default:
                    {
                        this.defaultTemplate.SetValue(SendMediaChannelSelectorDefaultViewCell.ParentContextProperty, container.BindingContext);
                        return this.defaultTemplate;
                    }
            }
        }
    }
}
