/*
 * A XAML-compiled view whose markup is built by InitializeComponent and which carries an arbitrary
 * object through a one-way bindable ParentContext property.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.Forms.Models;

namespace Lanveria.Forms.Views.Threads.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReplyToViewCell : ContentView
	{

		public ReplyToViewCell()
		{
			// Builds the elements declared in the companion XAML, so it must run before they are
			// used.
			InitializeComponent();
		}

		public object ParentContext
		{
			get { return (object)GetValue(ParentContextProperty); }
			set { SetValue(ParentContextProperty, value); }
		}

		/// <summary>
		/// Defaults to null, binds one-way, and calls OnParentContextPropertyChanged after each
		/// change.
		/// </summary>
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
		propertyName: "ParentContext",
		returnType: typeof(object),
		declaringType: typeof(ReplyToViewCell),
		defaultValue: null,
		defaultBindingMode: BindingMode.OneWay,
		validateValue: null,
		propertyChanged: OnParentContextPropertyChanged);

		static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			// Compares references, so a null value or the same instance is skipped.
			if ((newValue != oldValue) && (newValue != null))
			{
				if (bindable is ReplyToViewCell ctrl)
				{
					ctrl.ParentContext = newValue;
				}
			}
		}
	}
}
