// Stand-in for the Appodeal ad SDK (AppodealAds.Unity): no ad service is reached and no key is
// checked. It prints what it would show; a REWARDED_VIDEO show tells the registered listener
// at once that it was shown, finished and closed.
using System;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int REWARDED_VIDEO = 128;
        static Common.IRewardedVideoAdListener rewardedVideoListener;

        public static void disableLocationPermissionCheck() { }

        public static void initialize(string appKey, int adTypes)
        {
            Console.WriteLine("Appodeal: initialized for ad types " + adTypes);
        }

        public static void setRewardedVideoCallbacks(Common.IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        public static bool show(int adTypes)
        {
            Console.WriteLine((adTypes == REWARDED_VIDEO ? "Appodeal: rewarded video" : "Appodeal: interstitial") + " shown");
            if (adTypes == REWARDED_VIDEO && rewardedVideoListener != null)
            {
                rewardedVideoListener.onRewardedVideoShown();
                rewardedVideoListener.onRewardedVideoFinished(1, "reward");
                rewardedVideoListener.onRewardedVideoClosed();
            }
            return true;
        }
    }
}
