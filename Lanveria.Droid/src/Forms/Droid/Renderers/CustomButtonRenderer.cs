/*
 * Android renderer for a Material button whose Forms element is an ExtendedButtonControl. When an
 * element attaches, it moves the text to bottom-center unless IsLeftAligned is set. On each
 * IsEnabled change it reapplies the text color and switches the background between the element's
 * BackgroundColor and one fixed color.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Material.Android;
using Xamarin.Forms.Platform.Android;
using Lanveria.XamarinForms.Controls.Renderers;

namespace Lanveria.Forms.Droid.Renderers
{
	public class CustomButtonRenderer : MaterialButtonRenderer
	{

        public CustomButtonRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Button> e)
		{
			base.OnElementChanged(e);

			// Returns early when there is no native control or the element is being detached,
			// since the cast below needs an attached element.
			if (Control == null || e.NewElement == null) return;
			// The cast requires the element to be an ExtendedButtonControl; any other Button type
			// throws here.
			var view = (ExtendedButtonControl)Element;
			if (!view.IsLeftAligned)
			{
				// Left-aligned buttons skip this and keep whatever gravity the base renderer gave
				// them.
				Control.Gravity = GravityFlags.CenterHorizontal | GravityFlags.Bottom;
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
		/// Only IsEnabled changes reach this method, so colors set elsewhere stay until the enabled
		/// state flips.
		/// </summary>
		private void SetColors()
		{
			Control.SetTextColor(Element.TextColor.ToAndroid());

			if (Element == null) return;
			if (Element.IsEnabled)
			{
				Control.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
			}
			else
			{
				Control.SetBackgroundColor(Android.Graphics.Color.ParseColor("#c7cbd1"));
			}
		}
	}
}
