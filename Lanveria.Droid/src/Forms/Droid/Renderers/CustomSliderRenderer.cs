/*
 * Tints a slider's progress track and thumb with one fixed hex color when an element attaches;
 * later property changes leave the tint as it is.
 */
using Android.Content;
using Lanveria.Forms.Droid.Renderers;
using Lanveria.XamarinForms.Controls;
using Lanveria.XamarinForms.Controls.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Lanveria.Forms.Droid.Renderers
{
    public class CustomSliderRenderer : SliderRenderer
    {
        public CustomSliderRenderer(Context context) : base(context)
        {
            
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Slider> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                var colorHex = "#F6AF1B";

                // SrcIn keeps each drawable's shape (its alpha) and replaces its color with the
                // filter color, so the track and thumb share one color.
                Control.ProgressDrawable.SetColorFilter(Color.FromHex(colorHex).ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcIn);
                Control.Thumb.SetColorFilter(Color.FromHex(colorHex).ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcIn);
            }

        }
   }
}
