/*
 * A list cell with a XAML layout that exposes a bindable ParentContext property, so a template can
 * hand it an outer object; each change runs a static handler that writes non-null new values back
 * through the property.
 */
using Lanveria.Forms.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads.Templates.UWP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LReplyToViewCell : ViewCell
    {
        /// <summary>
        /// Defaults to null, binds one-way, and routes every value change to
        /// OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(
                "ParentContext",
                typeof(object),
                typeof(LReplyToViewCell),
                null,
                BindingMode.OneWay,
                null,
                propertyChanged: OnParentContextPropertyChanged);


        public LReplyToViewCell()
        {
            // Builds the layout from the compiled XAML.
            InitializeComponent();
        }

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        private static void OnParentContextPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            // Uses reference equality, and null values stop here, so the handler never passes null
            // on.
            if (newValue == oldValue || newValue == null)
            {
                return;
            }

            if (bindable is LReplyToViewCell replyToViewCell)
            {
                // Sets the value again through the instance setter.
                replyToViewCell.ParentContext = newValue;
            }
        }
    }
}
