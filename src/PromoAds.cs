/*
 * Maps a promoted app to its store page address. Hexy has its own page, and Color6 or any other
 * value falls through to the default page.
 */
using UnityEngine;

public static class PromoAds
{
    public enum App
    {
        Color6,
        Hexy
    }

    public static string GetLink(App game)
    {
        switch (game)
        {
            case App.Hexy:
                return "https://play.google.com/store/apps/details?id=com.ixlaria.hexy";

            default:
                return "https://play.google.com/store/apps/details?id=com.ixlaria.color6";
        }
    }
}
