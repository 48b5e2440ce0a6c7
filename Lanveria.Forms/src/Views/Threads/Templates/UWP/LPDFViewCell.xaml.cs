/*
 * A Xamarin.Forms list cell built from compiled XAML that exposes a bindable ParentContext
 * property, so a template can receive an object from outside the cell's own BindingContext.
 */
using Lanveria.Forms.Models;
using Lanveria.XamarinForms.Controls.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Threads.Templates.UWP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LPDFViewCell : ViewCell
    {
        /// <summary>
        /// Defaults to null, binds one-way unless a binding says otherwise, and routes every change
        /// through OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(LPDFViewCell), null, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnParentContextPropertyChanged));

        public LPDFViewCell()
        {
            // Builds the cell's view tree from its XAML.
            InitializeComponent();
        }
        public object ParentContext
        {
            get { return (object)base.GetValue(LPDFViewCell.ParentContextProperty); }
            set { base.SetValue(LPDFViewCell.ParentContextProperty, (object)value); }
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Reference equality is used here, and a null value is skipped, so clearing the
            // property does not reach the assignment below.
            if (newValue == oldValue || newValue == null) return;
            (bindable as LPDFViewCell).ParentContext = newValue;
        }
    }
}
