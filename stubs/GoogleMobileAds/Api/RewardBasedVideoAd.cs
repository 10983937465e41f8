// Stand-in for Google Mobile Ads' legacy RewardBasedVideoAd: a rewarded video that loads at once and is watched to the end.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// LoadAd loads at once. Show on a loaded ad consumes it and raises OnAdRewarded
    /// and then OnAdClosed; Show without a loaded ad raises OnAdFailedToLoad. Events are raised
    /// synchronously with the ad as sender.
    /// </summary>
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        private bool loaded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance; }
        }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<Reward> OnAdRewarded;

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded) {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad loaded" });
                return;
            }

            loaded = false;
            OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
