/*
 * WebView subclass that holds settings for the platform side (Uri, CustomHeaders, JavaEnabled,
 * RefreshPageAction) and passes what that side reports to subscribers through three events. Its
 * own logic is only OnUriChanged, which turns a non-empty Uri into the Source, and Cleanup, which
 * drops the handlers.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Renderers
{
    /// <summary>
    /// The platform renderer loads Uri with CustomHeaders, reports page loads through the
    /// Trigger methods and passes calls from the page's script to InvokeAction.
    /// </summary>
    public class ExtendedWebViewControl : WebView
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(ExtendedWebViewControl), null, propertyChanged: OnUriChanged);

        public static readonly BindableProperty CustomHeadersProperty =
            BindableProperty.Create(nameof(CustomHeaders), typeof(IDictionary<string, string>), typeof(ExtendedWebViewControl), null);

        public static readonly BindableProperty JavaEnabledProperty =
            BindableProperty.Create(nameof(JavaEnabled), typeof(bool), typeof(ExtendedWebViewControl), false);

        public event EventHandler<string> EnhancedWebViewLoadCompleted;

        public event EventHandler<string> EnhancedWebViewLoadError;

        public event EventHandler<string> ActionInvoked;

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public IDictionary<string, string> CustomHeaders
        {
            get { return (IDictionary<string, string>)GetValue(CustomHeadersProperty); }
            set { SetValue(CustomHeadersProperty, value); }
        }

        public bool JavaEnabled
        {
            get { return (bool)GetValue(JavaEnabledProperty); }
            set { SetValue(JavaEnabledProperty, value); }
        }

        public Action RefreshPageAction { get; set; }

        public void InvokeAction(string data)
        {
            // Each relay raises its event only when a handler is attached; with none, or after
            // Cleanup, the call does nothing.
            ActionInvoked?.Invoke(this, data);
        }

        public void TriggerEnhancedWebViewLoadCompleted(string url)
        {
            EnhancedWebViewLoadCompleted?.Invoke(this, url);
        }

        public void TriggerEnhancedWebViewLoadError(string message)
        {
            EnhancedWebViewLoadError?.Invoke(this, message);
        }

        /// <summary>
        /// Sets the three events and RefreshPageAction to null, so subscribers are released without
        /// being told; Uri, CustomHeaders and Source are left as they are.
        /// </summary>
        public void Cleanup()
        {
            ActionInvoked = null;
            EnhancedWebViewLoadCompleted = null;
            EnhancedWebViewLoadError = null;
            RefreshPageAction = null;
        }

        /// <summary>
        /// Runs on every change of Uri: a non-empty string becomes a new UrlWebViewSource with that
        /// Url, while null or an empty string leaves the current Source, so clearing Uri does not
        /// unload the page.
        /// </summary>
        private static void OnUriChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var webView = (ExtendedWebViewControl)bindable;
            var url = newValue as string;
            if (!string.IsNullOrEmpty(url))
            {
                webView.Source = new UrlWebViewSource { Url = url };
            }
        }
    }
}
