/*
 * A compiled-XAML Xamarin.Forms list cell with one bindable property that holds any object,
 * separate from the cell's own BindingContext.
 */
using Lanveria.Forms.Models.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared.Templates.SendMediaChannelSelector
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SendMediaChannelSelectorThreadViewCell : ViewCell
	{
		/// <summary>
		/// Typed as object with a null default and one-way binding, so a source can push in any
		/// context object.
		/// </summary>
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext",
			typeof(object),
			typeof(SendMediaChannelSelectorThreadViewCell), null, BindingMode.OneWay, null,
			OnParentContextPropertyChanged);

		public SendMediaChannelSelectorThreadViewCell()
		{
			InitializeComponent();
		}

		public object ParentContext
		{
			get => (object)GetValue(ParentContextProperty);
			set => SetValue(ParentContextProperty, value);
		}

		static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// Null values and unchanged values are skipped, so a null set leaves the property null
			// but triggers no further action.
			if (newValue != oldValue && newValue != null) ((SendMediaChannelSelectorThreadViewCell)bindable).ParentContext = newValue;
		}
	}
}
