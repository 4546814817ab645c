// Stand-in for the advertisements plugin: there are no ads here, so a rewarded ad is never shown.
namespace Plugins
{
    public static class Advertisements
    {
        public static bool CanShowRewardedAd()
        {
            return false;
        }

        public static void ShowRewardedAd()
        {
        }
    }
}
