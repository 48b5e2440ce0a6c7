// Stand-in for Xamarin.Forms' Android platform: FormsAppCompatActivity, the activity that runs a Forms application.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using FormsApplication = Xamarin.Forms.Application;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        private FormsApplication _application;
        private bool _paused;

        public FormsAppCompatActivity()
        {
        }

        protected FormsAppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>Makes the application the current one and starts it.</summary>
        protected void LoadApplication(FormsApplication application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            FormsApplication.SetCurrentApplication(application);
            // No native views are built here; Xamarin.Forms' LoadApplication also renders the main
            // page and sets it as the activity's content.
            application.SendStart();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
            {
                _paused = false;
                _application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (!_paused)
            {
                _paused = true;
                _application?.SendSleep();
            }
        }

        /// <summary>The page on show handles back first (a navigation pop); otherwise the activity ends.</summary>
        public override void OnBackPressed()
        {
            if (_application?.MainPage != null && _application.MainPage.SendBackButtonPressed())
            {
                return;
            }
            base.OnBackPressed();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
