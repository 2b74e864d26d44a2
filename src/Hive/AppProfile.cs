/// <summary>
/// The application's settings.
/// </summary>
public class AppProfile
{
    private static AppProfile _instance;

    public static AppProfile Instance
    {
        get { return _instance ?? (_instance = new AppProfile()); }
    }

    public string BundleId = "com.example.puzzle";

    public string ProductVersion = "1.2";

    public AppodealSettings Appodeal = new AppodealSettings();

    public string GetApplicationReviewPageUrl()
    {
        return "https://play.google.com/store/apps/details?id=" + BundleId;
    }

    /// <summary>
    /// Which ad types the ad network starts with.
    /// </summary>
    public class AppodealSettings
    {
        public bool EnableBanner = true;
        public bool EnableInterstitial = true;
        public bool EnableSkippableVideo = true;
    }
}
