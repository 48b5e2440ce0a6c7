/*
 * Starts the app and routes external intents into navigation. OnCreate initialises Forms,
 * Essentials and Popup, then either reuses the App already running in the process or creates one
 * and starts it. Share intents, single or multiple, and notification intents with a "cid" extra
 * become NavigationRequests in the static App.PendingNavigationRequest, and NavigatePendingRequest
 * routes them according to the security state. File picking is expected to set
 * FileSelectorCompletionSource and use request code FileSelectoinId, and OnActivityResult then
 * completes that source.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Lanveria.Forms.Droid.Services;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewManagement;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Security;
using Xamarin.Forms.Platform.Android;

namespace Lanveria.Forms.Droid
{
    /// <summary>
    /// The launcher activity: starts Forms and the app (once a process), turns a notification tap or a share
    /// into a pending navigation request and hands the file picker's result back to FileSelectorService.
    /// </summary>
    [Activity(Label = "Lanveria", MainLauncher = true)]
    [IntentFilter(new[] { Intent.ActionSend, Intent.ActionSendMultiple }, Categories = new[] { Intent.CategoryDefault }, DataMimeType = "*/*")]
    public class MainActivity : FormsAppCompatActivity
    {
        // OnActivityResult ignores results that carry any other request code.
        public const int FileSelectoinId = 1000;

        private App _app;

        // Reassigned on every OnCreate, so it refers to the most recently created activity.
        public static MainActivity Instance { get; private set; }

        // It is completed with an empty list when the pick is cancelled or has no data, and with
        // one entry otherwise; while it is null, picker results are dropped.
        public TaskCompletionSource<List<FileSelectorResult>> FileSelectorCompletionSource { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Instance = this;

            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);
            Rg.Plugins.Popup.Popup.Init(this);

            // a running process (a second launch, a share) shows its App again and routes the intent's request
            OSAppSetup.Configure(false);
            // The ?? keeps an earlier pending request when this intent carries none; for example,
            // a plain launcher intent with no "cid" extra leaves a queued channel request in
            // place.
            App.PendingNavigationRequest = NavigationRequestFrom(Intent) ?? App.PendingNavigationRequest;
            // The cast assumes Application.Current is an App whenever the process has already
            // started.
            _app = OSAppSetup.HasStarted ? (App)Xamarin.Forms.Application.Current : new App();
            LoadApplication(_app);
            // When the process is already running, Start is not called again and the new request
            // is routed at once.
            if (OSAppSetup.HasStarted)
            {
                NavigatePendingRequest();
                return;
            }
            OSAppSetup.Start(_app);
        }

        /// <summary>A notification's tap while this activity runs (single-top): its request is routed.</summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            App.PendingNavigationRequest = NavigationRequestFrom(intent) ?? App.PendingNavigationRequest;
            NavigatePendingRequest();
        }

        private static void NavigatePendingRequest()
        {
            // With an established security context the user goes home or to the pending request;
            // otherwise NavigateLoginIfPendingRequest decides what happens.
            if (Ioc.Get<SecurityContext>().State == SecurityContext.ContextState.Established)
            {
                App.NavigateHomeOrPendingRequest();
            }
            else
            {
                App.NavigateLoginIfPendingRequest();
            }
        }

        private NavigationRequest NavigationRequestFrom(Intent intent)
        {
            if (intent == null)
            {
                return null;
            }
            // Checks run in the order single send, multiple send, then "cid", so a share intent is
            // never read as a channel request.
            if (intent.Action == Intent.ActionSend)
            {
                // The shared stream is read fully into memory here, on the calling thread.
                var media = ReadMedia((Android.Net.Uri)intent.GetParcelableExtra(Intent.ExtraStream));
                return new MediaSendNavigationRequest(media.MediaData, media.Filename, media.MimeType);
            }
            if (intent.Action == Intent.ActionSendMultiple)
            {
                var mediaList = new List<SendMediaDataModel>();
                foreach (Android.Net.Uri uri in intent.GetParcelableArrayListExtra(Intent.ExtraStream))
                {
                    mediaList.Add(ReadMedia(uri));
                }
                return new MultiMediaSendNavigationRequest(mediaList);
            }
            var channelId = intent.GetStringExtra("cid");
            // A missing or empty "cid" gives null, and callers then keep the previous pending
            // request.
            return string.IsNullOrEmpty(channelId) ? null : new ChannelNavigationRequest(channelId);
        }

        private SendMediaDataModel ReadMedia(Android.Net.Uri uri)
        {
            // The stream is disposed once its content has been read; the filename and MIME type
            // are looked up separately from the URI.
            using (var stream = ImageUtilities.OpenInputStreamFromIntent(this, uri))
            {
                return new SendMediaDataModel(ImageUtilities.GetStreamContent(stream), ImageUtilities.GetFilename(this, uri), ImageUtilities.GetMimeType(this, uri));
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode != FileSelectoinId || FileSelectorCompletionSource == null)
            {
                return;
            }
            var results = new List<FileSelectorResult>();
            // A cancelled pick or one with no data still completes the source with an empty list,
            // so the awaiting code resumes.
            if (resultCode == Result.Ok && data?.Data != null)
            {
                var media = ReadMedia(data.Data);
                // FilePath is the URI's path component, so for a content URI it may not be a
                // file-system path.
                results.Add(new FileSelectorResult { FilePath = data.Data.Path, Filename = media.Filename, Data = media.MediaData, MimeType = media.MimeType });
            }
            FileSelectorCompletionSource.TrySetResult(results);
        }

        /// <summary>Back goes through Forms (closing what is open); at the root the user confirms leaving.</summary>
        public override async void OnBackPressed()
        {
            if (!_app.PromptToConfirmExit)
            {
                base.OnBackPressed();
                return;
            }
            // Because this method is async void, Finish runs only after the dialog returns, and
            // choosing Cancel leaves the activity open.
            if (await _app.MainPage.DisplayAlert("Lanveria", "Exit Lanveria?", "Exit", "Cancel"))
            {
                Finish();
            }
        }
    }
}
