/*
 * Hosts a PDFGLLayoutView inside an inflated layout so that a PDFCustomView's ContentBytes can be
 * shown as a PDF. The constructor builds the native tree once: it inflates pdf_custom_view,
 * inserts the reader into the dvPdfView frame and adds the inflated root to this renderer. When
 * the element attaches, or its ContentBytes changes to non-empty bytes, a new Document is opened
 * from memory and handed to the reader. OnLayout sizes the inflated root to fill the renderer.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Com.Lormevik.Pdf;
using Com.Lormevik.Reader;
using Com.Lormevik.View;
using Lanveria.XamarinForms.Controls.Renderers;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Lanveria.Forms.Droid.Renderers
{
    public class CustomPDFViewRenderer : ViewRenderer
	{
		Com.Lormevik.Reader.PDFGLLayoutView _pdfView = null;
		private Android.Views.View _view = null;
        public CustomPDFViewRenderer(Context context) : base(context)
		{
			// Without a context nothing is inflated, and both fields stay null.
			if (base.Context == null)
				return;
			var activity = base.Context.GetActivity();
			_view = activity.LayoutInflater.Inflate(Resource.Layout.pdf_custom_view, this, false);

			Global.DebugMode = false;
			_pdfView = new PDFGLLayoutView(activity);
			// Index 0 makes the reader the first child of the frame, drawn beneath any children
			// that come after it.
			_view.FindViewById<FrameLayout>(Resource.Id.dvPdfView).AddView(_pdfView, 0);
			// Match-parent params make the reader fill the frame.
			_pdfView.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

			AddView(_view);
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null)
			{
				var customView = Element as PDFCustomView;
				// Only non-empty content is opened; otherwise the reader is left as it is.
				if (!customView.ContentBytes.IsNullOrEmpty())
				{
					var pdfDocument = new Document();
					// Opens the document from the in-memory bytes, with no file involved.
					pdfDocument.OpenMem(customView.ContentBytes, null);
					_pdfView.Visibility = ViewStates.Visible;
					_pdfView.PDFOpen(pdfDocument, null);
				}
			}
		}

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            base.OnElementPropertyChanged(sender, e);
            // A ContentBytes change that carries bytes opens a new Document from memory and replaces
            // the shown one.
            if (e.PropertyName == "ContentBytes")
            {
                var customView = Element as PDFCustomView;
                if (customView.ContentBytes.IsNullOrEmpty())
                    return;

                var pdfDocument = new Document();
                pdfDocument.OpenMem(customView.ContentBytes, null);
                _pdfView.Visibility = ViewStates.Visible;
                _pdfView.PDFOpen(pdfDocument, null);
            }
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Exact specs force the inflated root to the renderer's own size. For example, bounds
            // l=0 and r=1080 give a width spec of exactly 1080.
            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            _view.Measure(msw, msh);
            // Child coordinates are relative to this renderer, so the origin is 0,0.
            _view.Layout(0, 0, r - l, b - t);
        }
    }
}
