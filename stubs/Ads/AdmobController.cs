// Stand-in for the ad network's controller (namespace Ads). No ad network is here: it prints what
// would show. A rewarded ad reports Finished; only a test may set rewardResult to make it fail.
using System;

namespace Ads
{
    public static class AdmobController
    {
        /// <summary>What a rewarded ad reports.</summary>
        public static ShowResult rewardResult = ShowResult.Finished;

        public static void SceneLoading()
        {
            UnityEngine.Engine.Print("ads: an interstitial would show here");
        }

        public static void ShowRewardedVideo(IObserver<ShowResult> observer)
        {
            UnityEngine.Engine.Print("ads: rewarded video, " + rewardResult);
            observer.OnNext(rewardResult);
        }
    }
}
