/*
 * Cell view whose layout comes from its compiled XAML and which carries a bindable ParentContext
 * value of any type, stored through ParentContextProperty and read or written by the ParentContext
 * wrapper.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Lanveria.Forms.Views.Shared.Templates.SendMediaChannelSelector {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendMediaChannelSelectorThreadTypeViewCell : global::Xamarin.Forms.ViewCell {
        /// <summary>
        /// Registers ParentContext with a null default and hooks OnParentContextPropertyChanged to
        /// run after each change.
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty ParentContextProperty = Xamarin.Forms.BindableProperty.Create("ParentContext", typeof(object), typeof(global::Lanveria.Forms.Views.Shared.Templates.SendMediaChannelSelector.SendMediaChannelSelectorThreadTypeViewCell), ((object)(null)), propertyChanged: OnParentContextPropertyChanged);
        public SendMediaChannelSelectorThreadTypeViewCell() {
            // Builds the cell's content from the XAML.
            InitializeComponent();
        }
        public object ParentContext {
            get {
                return ((object)(GetValue(ParentContextProperty)));
            }
            set {
                SetValue(ParentContextProperty, value);
            }
        }
        private static void OnParentContextPropertyChanged(Xamarin.Forms.BindableObject bindable, object oldValue, object newValue) {
            // The != here compares object references, so a new value is written back only when it
            // is a different, non-null object; clearing to null skips the write.
            if ((newValue != oldValue) && (newValue != null)) {
                (bindable as SendMediaChannelSelectorThreadTypeViewCell).ParentContext = newValue;
            }
        }
    }
}
