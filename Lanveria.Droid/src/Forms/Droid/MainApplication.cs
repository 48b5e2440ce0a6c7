/*
 * Android application class that, on creation, hooks the runtime's unhandled-exception event and
 * initialises the current-activity plugin with itself. The handler logs the exception to a crash
 * text log, clears database connections and hands it to Sentry. If Sentry capture throws, the
 * exception text goes to a timestamped file instead, and Sentry is closed afterwards either way.
 */
using System;
using System.IO;
using Android.App;
using Sentry;

namespace Lanveria.Forms.Droid
{
    [Application(Debuggable = false)]
    public class MainApplication : global::Android.App.Application
    {
        public MainApplication(IntPtr handle, global::Android.Runtime.JniHandleOwnership transer) : base(handle, transer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Paired with the removal in Dispose, so the handler is not left attached past this
            // instance.
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += MyApp_UnhandledExceptionHandler;

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this);
        }

        private void MyApp_UnhandledExceptionHandler(object sender, Android.Runtime.RaiseThrowableEventArgs e)
        {
            CrashTextFileAppender fileAppender = new CrashTextFileAppender();

            fileAppender.Error($"Unhandled exception::" + e.Exception.Message
                , e.Exception
                , null
                , null
                , null
                , 0);

            Services.OSAppSetup.ClearDownDatabaseConnections();

            try
            {
                // let the sentry be handed the exception
                SentrySdk.CaptureException(e.Exception);
            }
            catch (Exception)
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                // FileMode.Create overwrites a same-named file, so the tick count keeps successive
                // crash files apart.
                string path = Path.Combine(folder, $"crash{DateTime.Now.Ticks}.exp");

                using (Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    SentryEvent errorEvent = new SentryEvent(e.Exception);

                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.Write(e.Exception.ToString());
                    }
                }
            }

            // Reached after either branch, so the SDK is closed whether capture succeeded or the
            // fallback file was written.
            SentrySdk.Close();
        }

        protected override void Dispose(bool disposing)
        {
            Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser -= MyApp_UnhandledExceptionHandler;

            base.Dispose(disposing);
        }
    }
}
