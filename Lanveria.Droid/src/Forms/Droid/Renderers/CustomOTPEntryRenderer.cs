/*
 * Renders the entry just as MaterialEntryRenderer does; its one override calls the base and reads
 * Control into a local, which changes no state.
 */
using Android.Content;
using Android.Graphics;
using Android.Views.InputMethods;
using Android.Widget;
using Lanveria.XamarinForms.Controls.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Material.Android;
using Xamarin.Forms.Platform.Android;
using AndroidColor = Android.Graphics.Color;

namespace Lanveria.Forms.Droid.Renderers
{
    public class CustomOTPEntryRenderer : MaterialEntryRenderer
	{
        public CustomOTPEntryRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			var d = Control;
		}
	}
}
