// Stand-in for Android's API: Android.Webkit (the web view keeps its settings, clients, bridges and loads; no page is fetched).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public enum CacheModes
    {
        Default = -1,
        Normal = 0,
        CacheElseNetwork = 1,
        NoCache = 2,
        CacheOnly = 3,
    }

    public enum ClientError
    {
        Unknown = -1,
        HostLookup = -2,
        Connect = -6,
        Timeout = -8,
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public enum RenderPriority
        {
            Normal = 0,
            High = 1,
            Low = 2,
        }

        public bool JavaScriptEnabled { get; set; }
        public bool BuiltInZoomControls { get; set; }
        public bool DomStorageEnabled { get; set; }
        public CacheModes CacheMode { get; set; } = CacheModes.Default;
        public bool SupportZoom { get; private set; }
        public bool AppCacheEnabled { get; private set; }
        public RenderPriority Priority { get; private set; }

        public void SetSupportZoom(bool support) => SupportZoom = support;
        public void SetAppCacheEnabled(bool flag) => AppCacheEnabled = flag;
        public void SetRenderPriority(RenderPriority priority) => Priority = priority;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient()
        {
        }

        protected WebViewClient(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
        }

        public virtual void OnPageFinished(WebView view, string url)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
        }
    }

    /// <summary>
    /// Keeps what is set on it. Loading a URL keeps the URL and headers and tells the client the page
    /// started and finished; no page is fetched or run.
    /// </summary>
    public class WebView : ViewGroup
    {
        private readonly Dictionary<string, Java.Lang.Object> _javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        private readonly List<string> _evaluatedScripts = new List<string>();

        public WebView(Context context)
            : base(context)
        {
        }

        protected WebView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; private set; }
        public string Url { get; private set; }
        public IDictionary<string, string> Headers { get; private set; }
        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => _javascriptInterfaces;
        public IReadOnlyList<string> EvaluatedScripts => _evaluatedScripts;

        public void SetWebViewClient(WebViewClient client)
        {
            WebViewClient = client;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string name)
        {
            _javascriptInterfaces[name] = obj;
        }

        public void RemoveJavascriptInterface(string name)
        {
            _javascriptInterfaces.Remove(name);
        }

        public void LoadUrl(string url)
        {
            LoadUrl(url, null);
        }

        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders)
        {
            Url = url;
            Headers = additionalHttpHeaders;
            // Both client callbacks run before LoadUrl returns; Android fetches the page and calls
            // them later on the UI thread.
            WebViewClient?.OnPageStarted(this, url, null);
            WebViewClient?.OnPageFinished(this, url);
        }

        public void Reload()
        {
            if (Url != null)
            {
                LoadUrl(Url, Headers);
            }
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            // The script is only recorded, not run; Android runs it and later passes the result to
            // the callback as a JSON string, while here the callback is called at once with null.
            _evaluatedScripts.Add(script);
            resultCallback?.OnReceiveValue(null);
        }
    }
}
