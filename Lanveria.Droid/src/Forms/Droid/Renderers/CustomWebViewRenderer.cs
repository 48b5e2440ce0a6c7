/*
 * Android WebView renderer for ExtendedWebViewControl that configures the native WebView and loads
 * the control's Uri with custom headers. It routes page-load results and JavaScript calls back to
 * the Forms control. On attach it creates a native view if needed, copies Uri into Source and
 * applies settings. It then installs a CustomWebViewClient whose load events call the control's
 * trigger methods. For URL sources with JavaEnabled, it registers a JSBridge named jsBridge and
 * injects a function after each load. On detach or disposal the control's Cleanup runs.
 */
using Android.Content;
using Android.Graphics;
using Android.Webkit;
using Lanveria.XamarinForms.Controls.Renderers;
using Lanveria.Forms.Droid.Utilities;
using System;
using Java.Lang;
using Java.Interop;
using Xamarin.Forms;
using AWebView = Android.Webkit.WebView;
using Xamarin.Forms.Platform.Android;

namespace Lanveria.Forms.Droid.Renderers
{
    public class CustomWebViewRenderer : Xamarin.Forms.Platform.Android.WebViewRenderer
    {
        /// <summary>
        /// Page-side entry point: invokeCSharpAction(data) hands data to the jsBridge object
        /// registered below, which reaches JSBridge.InvokeAction.
        /// </summary>
        private const string JavascriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";

        /// <summary>
        /// Kept so a native WebView can be built when the base renderer supplies none.
        /// </summary>
        private Context _localContext;

        public CustomWebViewRenderer(Context context) : base(context)
        {
			_localContext = context;
        }
        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            AWebView nativeWebView = Control;

            // Creates and registers a native view when Control is null, so the settings below have
            // a target.
            if (Control == null)
            {
                nativeWebView = new AWebView(_localContext);
                SetNativeControl(nativeWebView);
            }

            if (e.OldElement != null)
            {
                // Unregisters the bridge when the old element leaves, so the outgoing control
                // stops receiving JavaScript calls.
                Control.RemoveJavascriptInterface("jsBridge");
                var hybridWebView = (ExtendedWebViewControl)e.OldElement;
                hybridWebView.Cleanup();
            }
            
            if (e.NewElement != null)
            {
                var extendedControl = (ExtendedWebViewControl)Element;
                // Source is overwritten from Uri on every attach, so Uri decides which page loads.
                Element.Source = extendedControl.Uri;
                var headers = extendedControl.CustomHeaders;

                nativeWebView.Settings.JavaScriptEnabled = true;
                nativeWebView.Settings.BuiltInZoomControls = false;
                nativeWebView.Settings.SetSupportZoom(true);
                nativeWebView.Settings.DomStorageEnabled = true;
                nativeWebView.Settings.SetRenderPriority(WebSettings.RenderPriority.High);
                nativeWebView.Settings.SetAppCacheEnabled(true);
                nativeWebView.Settings.CacheMode = CacheModes.Normal;
                nativeWebView.Settings.DomStorageEnabled = true;
                // API 19 and above draw on a hardware layer; older versions use a software layer.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 19)
                {
                    nativeWebView.SetLayerType(Android.Views.LayerType.Hardware, null);
                }
                else
                {
                    nativeWebView.SetLayerType(Android.Views.LayerType.Software, null);
                }

                var customWebViewClient = new CustomWebViewClient();
                customWebViewClient.Headers = headers;
                // These lambdas capture extendedControl, so load results go to the control that
                // was attached at this point.
                customWebViewClient.LoadCompleted += (url) => { extendedControl.TriggerEnhancedWebViewLoadCompleted(url); };
                customWebViewClient.LoadError += (errorMsg) => { extendedControl.TriggerEnhancedWebViewLoadError(errorMsg); };
                nativeWebView.SetWebViewClient(customWebViewClient);

                // An exact type check: only a UrlWebViewSource gets the bridge and LoadUrl, and
                // other source types skip both.
                if (Element.Source != null && Element.Source.GetType() == typeof(UrlWebViewSource))
                {

                    if (extendedControl.JavaEnabled)
                    {
                        // The CustomWebViewClient set above stays, so its load handlers and headers
                        // still apply; it injects the script after each finished page.
                        customWebViewClient.LoadCompleted += (url) => { nativeWebView.EvaluateJavascript($"javascript: {JavascriptFunction}", null); };
                        // The registered name must match the jsBridge used in JavascriptFunction
                        // and in RemoveJavascriptInterface.
                        nativeWebView.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                    }

                    UrlWebViewSource urlWebViewSource = (Element.Source as UrlWebViewSource);
                    // Headers are passed with this first request, and the client also holds them.
                    nativeWebView.LoadUrl(urlWebViewSource.Url, headers);
                }

                // Gives the Forms control a way to reload; the lambda captures this particular
                // native view.
                extendedControl.RefreshPageAction = () =>
                {
                    nativeWebView.Reload();
                };
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Cleanup runs only on managed disposal and before the base renderer is torn down.
            if (disposing)
            {
                var hybridWebView = (ExtendedWebViewControl)Element;
				hybridWebView.Cleanup();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// WebViewClient that evaluates a fixed script string after every page finishes, once the base
    /// handling has run.
    /// </summary>
    public class JavascriptWebViewClient : Xamarin.Forms.Platform.Android.FormsWebViewClient
    {

        string _javascript;

        public JavascriptWebViewClient(CustomWebViewRenderer renderer, string javascript) : base(renderer)
        {
            _javascript = javascript;
        }

        public override void OnPageFinished(AWebView view, string url)
        {
            base.OnPageFinished(view, url);
            view.EvaluateJavascript(_javascript, null);
        }
    }

    /// <summary>
    /// Java-visible object exposed to page script. The weak reference lets the renderer be
    /// collected even while Java still holds the bridge.
    /// </summary>
    public class JSBridge : Java.Lang.Object
    {
        readonly WeakReference<CustomWebViewRenderer> customWebViewRenderer;

        public JSBridge(CustomWebViewRenderer hybridRenderer)
        {
            customWebViewRenderer = new WeakReference<CustomWebViewRenderer>(hybridRenderer);
        }

        /// <summary>
        /// JavascriptInterface and Export make this method callable from JavaScript as
        /// invokeAction.
        /// </summary>
        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            CustomWebViewRenderer hybridRenderer;

            // If the renderer has already been collected, the call is dropped without error.
            if (customWebViewRenderer != null && customWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                ((ExtendedWebViewControl)hybridRenderer.Element).InvokeAction(data);
            }
        }

    }

}
