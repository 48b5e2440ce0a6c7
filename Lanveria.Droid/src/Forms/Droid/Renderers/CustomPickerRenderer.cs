/*
 * Android picker renderer that removes the native control's background, padding and margins. It
 * applies the element's text color when an element attaches and on each IsEnabled change.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Lanveria.XamarinForms.Controls.Renderers;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Lanveria.Forms.Droid.Renderers
{
    public class CustomPickerRenderer : PickerRenderer
	{
		public CustomPickerRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
		{
			base.OnElementChanged(e);
			if (Control != null)
			{
				Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
				Control.SetPadding(0, 0, 0, 0);
				// Copies the control's current layout params into margin params so the margins can
				// be zeroed. The same object is then set on both the renderer and the control.
				ViewGroup.MarginLayoutParams layoutParams =
				 new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
				layoutParams.SetMargins(0, 0, 0, 0);
				LayoutParameters = layoutParams;
				Control.LayoutParameters = layoutParams;
				Control.SetPadding(0, 0, 0, 0);
				// Clears padding on the renderer view itself as well as on the wrapped control.
				SetPadding(0, 0, 0, 0);
				SetColors();
			}
		}
		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			base.OnElementPropertyChanged(sender, args);
			if (args.PropertyName == "IsEnabled")
			{
				SetColors();
			}
		}

		/// <summary>
		/// Reads TextColor from the element; runs once a control exists and again after each
		/// IsEnabled change.
		/// </summary>
		private void SetColors()
		{
			Control.SetTextColor(Element.TextColor.ToAndroid());
		}
	}
}
