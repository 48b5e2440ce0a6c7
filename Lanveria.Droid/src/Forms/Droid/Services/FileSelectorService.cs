/*
 * Lets the user pick PDF files through Android's chooser and saves byte arrays to public storage.
 * OpenFilePicker starts the chooser on MainActivity.Instance with request code
 * MainActivity.FileSelectoinId and returns the task of a completion source stored on that
 * activity, so whatever handles the activity result must complete it. SaveFileToDisk does its file
 * work on the UI thread and awaits a local completion source, which the UI-thread lambda sets to
 * true on success or false on any exception.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Plugin.CurrentActivity;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Lanveria.Forms.Droid.Services
{
    public class FileSelectorService : IFileSelectorService
    {
        public Task<List<FileSelectorResult>> OpenFilePicker()
        {
            var intent = new Intent();
            intent.SetType("application/pdf");
            intent.PutExtra(Intent.ExtraAllowMultiple, true);
            if ((int)Build.VERSION.SdkInt < 19)
            {
                intent.SetAction(Intent.ActionGetContent);
            }
            else
            {
                intent.SetAction(Intent.ActionGetContent);
                intent.AddCategory(Intent.CategoryOpenable);
            }
            (MainActivity.Instance).StartActivityForResult(Intent.CreateChooser(intent, "Select Picture"), MainActivity.FileSelectoinId);

            // Each call replaces the completion source, so a pending task from an earlier call can
            // no longer be reached through MainActivity; this method itself never sets a result.
            MainActivity.Instance.FileSelectorCompletionSource = new TaskCompletionSource<List<FileSelectorResult>>();

            return MainActivity.Instance.FileSelectorCompletionSource.Task;
        }

        public async Task<bool> SaveFileToDisk(byte[] filedata, string destinationfilename, MimeType mimeType, string filename)
        {
            var saveCompletionSource = new TaskCompletionSource<bool>();

            // The "text/strings" MIME string is refused before any disk access, and the method
            // returns false.
            if (mimeType.MimeString == "text/strings")
            {
                saveCompletionSource.SetResult(false);
                return false;
            }

            try
            {
                Platform.CurrentActivity.RunOnUiThread(() =>
                {
                    try
                    {
                        Java.IO.File storagePath = null;

                        //check picture type
                        if (mimeType.IsImage())
                            storagePath = ImageUtilities.ExternalImageFolder;
                        else
                            storagePath = ImageUtilities.ExternalDownloadFolder;
                        Java.IO.File newImageFile = new Java.IO.File(storagePath, destinationfilename);
                        // Mkdirs also creates any missing parent directories, which the pictures
                        // subfolder can need on the first save.
                        if (!storagePath.Exists())
                        {
                            storagePath.Mkdirs();
                        }

                        //create the file to save the data to
                        newImageFile.CreateNewFile();

                        //save source to new file
                        using (var output = new Java.IO.FileOutputStream(newImageFile))
                        {
                            // FileOutputStream truncates the file, so if CreateNewFile found an
                            // existing file of the same name, its contents are overwritten and the
                            // save does not fail.
                            output.Write(filedata);
                        }

                        //tell the image gallery to rescan for new images
                        var mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
                        Android.Net.Uri contentUri = Android.Net.Uri.FromFile(newImageFile);
                        mediaScanIntent.SetData(contentUri);
                        CrossCurrentActivity.Current.Activity.SendBroadcast(mediaScanIntent);

                        saveCompletionSource.SetResult(true);
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(e.Message, e);
                        saveCompletionSource.SetResult(false);
                    }
                });
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                saveCompletionSource.SetResult(false);
            }

            // The await completes only after the UI-thread work has set a result, so callers see
            // true only once the file is written and the scan broadcast has been sent.
            return await saveCompletionSource.Task;
        }
    }
}
