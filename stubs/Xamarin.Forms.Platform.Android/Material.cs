// Stand-in for Xamarin.Forms' Android platform: the Material renderers (Xamarin.Forms.Material.Android).
using System.ComponentModel;
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms.Material.Android
{
    /// <summary>The Material entry's native view: a text input layout holding its edit text.</summary>
    public class MaterialFormsTextInputLayout : FrameLayout
    {
        public MaterialFormsTextInputLayout(Context context)
            : base(context)
        {
            EditText = new FormsEditText(context);
            AddView(EditText);
        }

        public FormsEditText EditText { get; }
    }

    public class MaterialButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public MaterialButtonRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    // A plain Android button showing only Text; Xamarin.Forms uses a Material
                    // Components button and maps colors and fonts too.
                    SetNativeControl(new global::Android.Widget.Button(Context));
                }
                Control.Text = e.NewElement.Text;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName)
            {
                Control.Text = Element.Text;
            }
        }
    }

    public class MaterialEntryRenderer : ViewRenderer<Entry, MaterialFormsTextInputLayout>
    {
        public MaterialEntryRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new MaterialFormsTextInputLayout(Context));
                }
                Control.EditText.Text = e.NewElement.Text;
                Control.EditText.Hint = e.NewElement.Placeholder;
            }
        }

        /// <summary>
        /// Only Text and Placeholder reach the view, and typing never updates Entry.Text, unlike
        /// Xamarin.Forms' renderer.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Entry.TextProperty.PropertyName)
            {
                Control.EditText.Text = Element.Text;
            }
            else if (e.PropertyName == Entry.PlaceholderProperty.PropertyName)
            {
                Control.EditText.Hint = Element.Placeholder;
            }
        }
    }
}
