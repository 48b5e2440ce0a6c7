/*
 * A Xamarin.Forms list cell built from compiled XAML, exposing a bindable ParentContext so markup
 * can hand each row an object from outside its own item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchContactViewCell : global::Xamarin.Forms.ViewCell
	{
		public SearchContactViewCell()
		{
			InitializeComponent();
		}

		public object ParentContext
		{
			get
			{
				return base.GetValue(ParentContextProperty);
			}
			set
			{
				base.SetValue(ParentContextProperty, value);
			}
		}

		/// <summary>
		/// Runs after the stored value changes; a non-null new value is written back through the
		/// setter, while null is stored without this extra step.
		/// </summary>
		private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (newValue != oldValue)
			{
				if(newValue != null)
				{
					(bindable as SearchContactViewCell).ParentContext = newValue;
				}
			}
		}

		/// <summary>
		/// Defaults to null and binds one way, source to cell.
		/// </summary>
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create("ParentContext", typeof(object), typeof(SearchContactViewCell), default(object), BindingMode.OneWay, null, OnParentContextPropertyChanged, null, null, null);
	}
}
