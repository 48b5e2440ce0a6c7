/*
 * Chooses a cell template for a media item from its message type and stores the container's
 * binding context on that template as ParentContext, so the cell can reach it.
 */
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Views.Shared.Templates;
using Xamarin.Forms;

namespace Lanveria.Forms.Controls.Helpers
{
    public class MediaTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate imageTemplate;
        private readonly DataTemplate pdfTemplate;
        private readonly DataTemplate pinnedTextTemplate;

        /// <summary>
        /// The templates are built once, and the same instances are returned on every call.
        /// </summary>
        public MediaTemplateSelector()
        {
            imageTemplate = new DataTemplate(typeof(ImageView));
            pdfTemplate = new DataTemplate(typeof(PDFView));
            pinnedTextTemplate = new DataTemplate(typeof(PinnedTextView));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item is ImageModel imageModel))
            {
                return null;
            }

            if (imageModel.MessageType == MessageType.Image)
            {
                // The template is shared, so this replaces the context stored for earlier items
                // with the current container's context.
                imageTemplate.SetValue(ImageView.ParentContextProperty, container.BindingContext);
                return imageTemplate;
            }

            if (imageModel.MessageType == MessageType.PDF)
            {
                pdfTemplate.SetValue(PDFView.ParentContextProperty, container.BindingContext);
                return pdfTemplate;
            }

            // Any message type other than Image or PDF, including values added later, falls
            // through to the pinned-text view.
            pinnedTextTemplate.SetValue(PinnedTextView.ParentContextProperty, container.BindingContext);
            return pinnedTextTemplate;
        }
    }
}
