/*
 * Android renderer for ExtendedEntryControl that gives the native EditText a transparent
 * background and zero padding and applies the text color. It then adds input-type flags for email
 * entry or capitalization. The flag step runs again after the base renderer handles a Keyboard
 * change.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Lanveria.XamarinForms.Controls.Renderers;

namespace Lanveria.Forms.Droid.Renderers
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			if (Control != null)
			{
				Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
				Control.SetPadding(0, 0, 0, 0);
				SetColors();
				SetWordCapitalize();
			}
		}

		protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			base.OnElementPropertyChanged(sender, args);
			if (args.PropertyName == "IsEnabled")
			{
				SetColors();
			}
			if (args.PropertyName == "Keyboard")
            {
                SetWordCapitalize();
            }
		}

        /// <summary>
        /// Flags are OR-ed onto the current InputType, so the existing class and flags stay and
        /// nothing is removed. IsEmail takes precedence over WordCapitalize. Example: IsEmail false
        /// and WordCapitalize true adds only TextFlagCapWords.
        /// </summary>
        private void SetWordCapitalize()
        {
            // The cast requires an ExtendedEntryControl element.
            var view = (ExtendedEntryControl)Element;
            if (view.IsEmail)
            {
                Control.InputType |= InputTypes.TextVariationEmailAddress;
            }
            else
            {
                if (view.WordCapitalize)
                {
                    Control.InputType |= InputTypes.TextFlagCapWords;
                }
                else
                {
                    Control.InputType |= InputTypes.TextFlagCapSentences;
                }
            }
        }

        private void SetColors()
        {
            Control.SetTextColor(Element.TextColor.ToAndroid());
        }
	}
}
