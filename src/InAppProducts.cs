/*
 * Creates one consumable remove-ads product on first read and caches it; its identifier is the app
 * bundle id with an ".iap.noads" suffix.
 */
using Hive.InAppPurchases;

public static class InAppProducts
{
    private static InAppProduct _iapRemoveAds = null;
    public static InAppProduct RemoveAds
    {
        get
        {
            return
                _iapRemoveAds ??
                (_iapRemoveAds = new InAppProduct(AppProfile.Instance.BundleId + ".iap.noads", InAppProductType.Consumable));
        }
    }
}
