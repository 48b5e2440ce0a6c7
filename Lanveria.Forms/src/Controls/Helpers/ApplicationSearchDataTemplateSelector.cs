/*
 * Picks the list cell template for each search result from its SearchType string. One DataTemplate
 * per cell kind is built once in the constructor and reused for every item. Before a template is
 * returned, the container's BindingContext is stored on it under that cell's
 * ParentContextProperty, so cells created from it receive that context. Because the template
 * instance is shared, each call overwrites that value for all later cells of the same kind.
 */
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Views.Shared.Templates;
using Xamarin.Forms;

namespace Lanveria.Forms.Controls.Helpers
{
    public class ApplicationSearchDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate threadTemplate;
        readonly DataTemplate contactTemplate;
        readonly DataTemplate defaultTemplate;
        readonly DataTemplate carespaceTemplate;

        public ApplicationSearchDataTemplateSelector()
        {
            // Retain instances!
            threadTemplate = new DataTemplate(typeof(SearchThreadViewCell));
            contactTemplate = new DataTemplate(typeof(SearchContactViewCell));
            defaultTemplate = new DataTemplate(typeof(SearchDefaultViewCell));
            carespaceTemplate = new DataTemplate(typeof(SearchCarespaceViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var i = item as SearchApplicationModel;
            // Items that are not a SearchApplicationModel, null included, get no template.
            if (i == null)
            {
                return null;
            }

            // Matching is exact and case-sensitive. Four thread-like kinds share one cell, and any
            // other value, null included, falls to the default cell.
            switch (i.SearchType)
            {
                case "Carespace":
                    carespaceTemplate.SetValue(SearchCarespaceViewCell.ParentContextProperty, container.BindingContext);
                    return carespaceTemplate;
                case "Contact":
                    contactTemplate.SetValue(SearchContactViewCell.ParentContextProperty, container.BindingContext);
                    return contactTemplate;
                case "Private Groups":
                case "Public Groups":
                case "Patient Threads":
                case "Private Messages":
                    threadTemplate.SetValue(SearchThreadViewCell.ParentContextProperty, container.BindingContext);
                    return threadTemplate;
                default:
                    defaultTemplate.SetValue(SearchDefaultViewCell.ParentContextProperty, container.BindingContext);
                    return defaultTemplate;
            }
            
        }
    }
}
