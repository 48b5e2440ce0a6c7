/*
 * Displays an image in a grid, using a pinch-to-zoom container or, on UWP, a separate image view.
 * It receives its data through the ParentContext bindable property, whose change callback copies
 * each new non-null value into BindingContext on platforms other than UWP.
 */
using Lanveria.Forms.Controls.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
    public partial class ImageView : Grid
    {
        /// <summary>
        /// One-way object property with a null default; OnParentContextPropertyChanged runs
        /// whenever its value changes.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
            nameof(ParentContext), 
            typeof(object), 
            typeof(ImageView), 
            null, 
            defaultBindingMode: BindingMode.OneWay,
            null,
            OnParentContextPropertyChanged);

        public ImageView()
		{
            InitializeComponent();
            
            // Must follow InitializeComponent, because the named elements it toggles exist only
            // after the XAML loads.
            if (Device.RuntimePlatform == "UWP")
            {
                pinchToZoomContainer.IsVisible = false;
                uwpImageView.IsVisible = true;
            }
        }

        public object ParentContext
        {
            get { return GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null values are ignored, so clearing ParentContext leaves the last BindingContext in
            // place.
            if (newValue != oldValue && newValue != null)
            {
                if (Device.RuntimePlatform != "UWP")
                    (bindable as ImageView).BindingContext = newValue;
                else
                    (bindable as ImageView).ParentContext = newValue;
            }
        }
    }
}
