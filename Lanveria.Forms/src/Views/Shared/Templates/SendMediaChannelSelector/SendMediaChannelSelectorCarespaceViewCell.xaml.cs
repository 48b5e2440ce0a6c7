/*
 * A Xamarin.Forms list cell with a compiled XAML layout that exposes a one-way bindable object
 * property, ParentContext, whose change callback writes each new non-null value back onto the
 * cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared.Templates.SendMediaChannelSelector {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class SendMediaChannelSelectorCarespaceViewCell : ViewCell {
        public SendMediaChannelSelectorCarespaceViewCell () {
            // Builds the layout declared in the paired XAML file.
            InitializeComponent ();
        }

        /// <summary>
        /// Defaults to null and registers OnParentContextPropertyChanged as the change callback.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create
            (nameof (ParentContext), typeof (object), typeof (SendMediaChannelSelectorCarespaceViewCell), default (object), BindingMode.OneWay, null, OnParentContextPropertyChanged);
        public object ParentContext {
            get => GetValue (ParentContextProperty);
            set => SetValue (ParentContextProperty, value);
        }

        static void OnParentContextPropertyChanged (BindableObject bindable, object oldValue, object newValue) {
            // Null and reference-identical values are skipped, so clearing the binding leaves the
            // cell untouched.
            if (newValue != oldValue && newValue != null) {
                ((SendMediaChannelSelectorCarespaceViewCell)bindable).ParentContext = newValue;
            }
        }
    }
}
