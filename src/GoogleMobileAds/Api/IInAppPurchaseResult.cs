/*
 * Finished purchase's product id, plus FinishPurchase to complete it.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public interface IInAppPurchaseResult
    {
        void FinishPurchase();
        string ProductId { get; }
    }
}
