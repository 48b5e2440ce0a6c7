using Lanveria.Forms.Droid.Renderers;
using Lanveria.Forms.Droid.Services;
using Lanveria.XamarinForms.Controls.Renderers;
using Xamarin.Forms;

// The platform services Lanveria.Forms fetches through DependencyService, and the renderers with the Forms controls they draw.
[assembly: Dependency(typeof(ClearDataService))]
[assembly: Dependency(typeof(ContactsService))]
[assembly: Dependency(typeof(FileSelectorService))]
[assembly: Dependency(typeof(ImageCropperWrapper))]
[assembly: Dependency(typeof(ImageUtilsService))]
[assembly: Dependency(typeof(KeyboardService))]
[assembly: Dependency(typeof(LocalNotificationService))]
[assembly: Dependency(typeof(OSInfoService))]
[assembly: ExportRenderer(typeof(ExtendedButtonControl), typeof(CustomButtonRenderer))]
[assembly: ExportRenderer(typeof(ExtendedEditorControl), typeof(CustomEditorRenderer))]
[assembly: ExportRenderer(typeof(ExtendedEntryControl), typeof(CustomEntryRenderer))]
[assembly: ExportRenderer(typeof(Entry), typeof(CustomOTPEntryRenderer), new[] { typeof(VisualMarker.MaterialVisual) })]
[assembly: ExportRenderer(typeof(PDFCustomView), typeof(CustomPDFViewRenderer))]
[assembly: ExportRenderer(typeof(Picker), typeof(CustomPickerRenderer))]
[assembly: ExportRenderer(typeof(Slider), typeof(CustomSliderRenderer))]
[assembly: ExportRenderer(typeof(ExtendedWebViewControl), typeof(CustomWebViewRenderer))]
