/*
 * Android renderer for ExtendedEditorControl that strips the native background and padding and
 * applies the text color. It limits scrolling editors to six lines and mirrors Placeholder and
 * PlaceholderColor onto the native hint. The first attach that has a control saves the original
 * background drawable before making it transparent. Later property changes update the hint and
 * refresh the text color.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.Content;
using System.ComponentModel;
using Android.Graphics.Drawables;
using Android.Graphics;
using Lanveria.XamarinForms.Controls.Renderers;

namespace Lanveria.Forms.Droid.Renderers
{
    public class CustomEditorRenderer : EditorRenderer
    {
        /// <summary>
        /// Background drawable the control had before the first attach replaced it with a
        /// transparent color.
        /// </summary>
        private Drawable originalBackground;
        /// <summary>
        /// Guards the one-time background capture; set false after the first OnElementChanged that
        /// has a control.
        /// </summary>
        private bool initial = true;

        public CustomEditorRenderer(Context context) : base(context)

        {
        }

		protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
		{
			base.OnElementChanged(e);

			if (Control != null)
			{
				if (initial)
				{
					originalBackground = Control.Background;
					Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
					SetColors();
					initial = false;
				}

				// The cast requires an ExtendedEditorControl element.
				if (((ExtendedEditorControl)Element).IsScrolling)
				{
					// When IsScrolling is set, caps the editor at six text lines.
					Control.SetMaxLines(6);
				}

				Control.SetPadding(0, 0, 0, 0);
				SetColors();
			}
			if (e.NewElement != null)
			{
				var element = (ExtendedEditorControl)Element;
				// A null or empty placeholder leaves the native hint as the base renderer set it.
				if (!string.IsNullOrEmpty(element.Placeholder))
				{
					Control.Hint = element.Placeholder;
					Control.SetHintTextColor(element.PlaceholderColor.ToAndroid());
				}
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			var element = (ExtendedEditorControl)Element;
			// Placeholder and its color share one if/else chain; IsEnabled is checked separately
			// and only refreshes the text color.
			if (Editor.PlaceholderProperty.PropertyName == e.PropertyName)
			{
				Control.Hint = element.Placeholder;
			}
			else
			if (Editor.PlaceholderColorProperty.PropertyName == e.PropertyName)
			{
				Control.SetHintTextColor(element.PlaceholderColor.ToAndroid());
			}
			if (e.PropertyName == "IsEnabled")
			{
				Control.SetTextColor(Element.TextColor.ToAndroid());
			}
		}

        private void SetColors()
        {
            Control.SetTextColor(Element.TextColor.ToAndroid());
        }
    }
}
