/*
 * Shows a rewarded video when Unity Ads is initialised and the placement is ready, and otherwise
 * opens the game's no-fill dialog. When a view finishes, the result callback pays RewardForAd gold
 * once, reports it to analytics and writes the save. RewardReceived stays true after the first
 * payment, so later finished results pay nothing until it is set false again.
 */
using UnityEngine.Advertisements;

namespace Assets.Scripts
{
    // Rewarded video ads (Unity Ads)
    public static class Ads
    {
        private const string RewardedVideoPlacementId = "rewardedVideo";

        public static long RewardForAd;      // gold paid for a watched ad
        public static bool RewardReceived;   // the reward for the current ad was already paid

        public static bool CanShowVideoAd()
        {
            return Advertisement.isInitialized && Advertisement.IsReady(RewardedVideoPlacementId);
        }

        public static void ShowVideoAd()
        {
            if (CanShowVideoAd())
            {
                Advertisement.Show(RewardedVideoPlacementId, new ShowOptions {resultCallback = HandleShowResult});
            }
            else
            {
                Main.ShowDialogAdsNoFill();
            }
        }

        private static void HandleShowResult(ShowResult result)
        {
            // Results other than Finished pay nothing, and the flag is set before paying so a
            // second Finished callback cannot pay twice.
            if (result == ShowResult.Finished && !RewardReceived)
            {
                RewardReceived = true;
                Main.ChangeGold(RewardForAd, false, true);
                GameAnalytics.WatchAd(RewardForAd);
                Save.WriteOnDisk(false);
            }
        }
    }
}
