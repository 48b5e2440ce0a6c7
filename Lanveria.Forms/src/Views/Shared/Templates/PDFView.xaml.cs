/*
 * A grid template that shows one of two PDF viewer children depending on the platform. On
 * platforms other than UWP, it also passes a bound ParentContext value on as its own
 * BindingContext, so the mobile viewer binds against that value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.XamarinForms.Controls.Renderers;

namespace Lanveria.Forms.Views.Shared.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFView : Grid
    {
        public PDFView()
        {
            InitializeComponent();

            // Only one viewer is made visible: UWP gets pdfViewUWP, and every other platform gets
            // pdfViewMobile.
            if (Device.RuntimePlatform == "UWP")
            {
                pdfViewUWP.IsVisible = true;
            }
            else {
                pdfViewMobile.IsVisible = true;
            }
        }

        public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create("ParentContext", typeof(object), typeof(PDFView), null, Xamarin.Forms.BindingMode.OneWay, propertyChanged: OnParentContextPropertyChanged);

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null values and the same reference are ignored, so clearing ParentContext leaves the
            // last BindingContext in place.
            if (newValue != oldValue && newValue != null)
            {
                if (Device.RuntimePlatform != "UWP")
                    ((PDFView)bindable).BindingContext = newValue;
                else {
                    ((PDFView)bindable).ParentContext = newValue;
                }
            }
        }
    }
}
