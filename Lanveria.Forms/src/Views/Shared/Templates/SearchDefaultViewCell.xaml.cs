/*
 * Defines a list cell whose layout is compiled from XAML and which carries one bindable,
 * object-typed ParentContext property; its change callback writes each new non-null value back to
 * that same property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchDefaultViewCell : ViewCell
	{
		public SearchDefaultViewCell()
		{
			// Loads the controls declared in the matching XAML file.
			InitializeComponent();
		}

		/// <summary>
		/// No default value is given, so ParentContext reads null until it is set or bound.
		/// </summary>
		public static readonly BindableProperty ParentContextProperty =
			   BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(SearchDefaultViewCell), propertyChanged: OnParentContextPropertyChanged);

		public object ParentContext
		{
			get { return GetValue(ParentContextProperty); }
			set { SetValue(ParentContextProperty, value); }
		}

		static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// With object operands this compares references, so two equal boxed values still count
			// as different.
			if (newValue != oldValue)
			{
				if (newValue != null)
				{
					((SearchDefaultViewCell)bindable).ParentContext = newValue;
				}
			}
		}
	}
}
