/*
 * Opens the platform's store review page or the in-app review request, and keeps a review date in
 * Xamarin.Essentials Preferences that decides whether ShowReview is raised. SetReviewPromptDate
 * seeds that date only when none is stored, and RequestReview moves it five months ahead.
 * CheckAndShowReview compares the stored date with now to set the flag.
 */
namespace Lanveria.Forms.Services
{
    using System;
    using Plugin.StoreReview;
    using Lanveria.Forms.Models.Enum;
    using Lanveria.Mobile.Mothership.Infrastructure.Logging;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public static class ReviewAppService
    {
        /// <summary>
        /// Written only by CheckAndShowReview, which leaves it unchanged when no date is stored.
        /// </summary>
        public static bool ShowReview = false;
        private static string _appleId = "APPLE_APP_ID";
        private static string _androidId = "ANDROID_APP_ID";
        private static string _uwpId = "UWP_STORE_ID";

        public static void OpenReviewPage()
        {
            LogManager.Debug("OpenReviewPage");
            if (Device.RuntimePlatform == Device.iOS)
            {
                CrossStoreReview.Current.OpenStoreReviewPage(_appleId);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                CrossStoreReview.Current.OpenStoreReviewPage(_androidId);
            }
            else
            {
                // Any platform other than iOS and Android uses the UWP store id.
                CrossStoreReview.Current.OpenStoreReviewPage(_uwpId);
            }
        }

        public static void RequestReview()
        {
            LogManager.Debug("RequestReview");
            // Android opens the store page instead of the in-app review request; both paths then
            // move the stored date forward.
            if (Device.RuntimePlatform == Device.Android)
            {
                CrossStoreReview.Current.OpenStoreReviewPage(_androidId);
            }
            else
            {
                CrossStoreReview.Current.RequestReview();
            }

            UpdateReviewDate();
        }

        public static void UpdateReviewDate()
        {
            LogManager.Debug("UpdateReviewDate");
            // Combined with the 30-day check, a request made on day 0 stores roughly day 150, and
            // ShowReview turns true only after roughly day 180.
            Preferences.Set(PreferenceNames.ReviewDate.AsString(), DateTime.Now.AddMonths(5));
        }

        public static void SetReviewPromptDate()
        {
            LogManager.Debug("SetReviewPromptDate");
            // DateTime.MinValue is the default for a missing key, so now is stored only the first
            // time; the prompt then becomes eligible 30 days later.
            if (Preferences.Get(PreferenceNames.ReviewDate.AsString(), DateTime.MinValue) == DateTime.MinValue)
            {
                Preferences.Set(PreferenceNames.ReviewDate.AsString(), DateTime.Now);
            }
        }

        public static void CheckAndShowReview()
        {
            LogManager.Debug("CheckAndShowReview");
            DateTime reviewDate = Preferences.Get(PreferenceNames.ReviewDate.AsString(), DateTime.MinValue);

            // mindate --> means never prompt!
            if (reviewDate == DateTime.MinValue)
            {
                return;
            }

            // True once the stored date lies more than 30 days in the past.
            if (reviewDate < DateTime.Now.AddDays(-30))
            {
                ShowReview = true;
            }
            else
            {
                ShowReview = false;
            }
        }
    }
}
