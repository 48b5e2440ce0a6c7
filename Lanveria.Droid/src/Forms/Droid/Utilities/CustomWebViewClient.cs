using System;
using System.Collections.Generic;
using Android.Webkit;

namespace Lanveria.Forms.Droid.Utilities
{
    /// <summary>
    /// Tells when a page has loaded or failed, and keeps the custom headers on links followed inside
    /// the view.
    /// </summary>
    public class CustomWebViewClient : WebViewClient
    {
        public IDictionary<string, string> Headers { get; set; }

        public event Action<string> LoadCompleted;

        public event Action<string> LoadError;

        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            view.LoadUrl(url, Headers);
            return true;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            LoadCompleted?.Invoke(url);
        }

        public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
            base.OnReceivedError(view, errorCode, description, failingUrl);
            LoadError?.Invoke(description);
        }
    }
}
