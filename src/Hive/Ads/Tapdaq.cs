/// <summary>
/// Defines dialog outcomes and bit-flag interstitial orientations.
/// </summary>
public enum DialogResult
{
    Canceled, Positive, Negative
}

namespace Hive.Ads
{
    [System.Flags]
    public enum TapdaqInterstitialOrientation
    {
        None = 0, Portrait = 1, Landscape = 2,
        Universal = 4,
        /// <summary>
        /// Any combines all three flags, giving 7.
        /// </summary>
        Any = Portrait | Landscape | Universal
    }
}
