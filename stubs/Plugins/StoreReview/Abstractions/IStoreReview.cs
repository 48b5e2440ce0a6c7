// Stand-in for Plugin.StoreReview's IStoreReview: asking the user for a store review.
namespace Plugin.StoreReview.Abstractions
{
    public interface IStoreReview
    {
        void OpenStoreReviewPage(string appId);

        void RequestReview();
    }
}
