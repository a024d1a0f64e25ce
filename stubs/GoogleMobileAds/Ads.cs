// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): a plain ad service that shows no ads. A
// loaded reward video, when shown, counts as watched to the end: as on a phone, the app goes to the background,
// OnAdRewarded then OnAdClosed are raised, and the app comes back.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class RewardBasedVideoAd
    {
        bool _loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId) => _loaded = true;

        public bool IsLoaded() => _loaded;

        public void Show()
        {
            _loaded = false;
            UnityEngine.Engine.SendPause(true);
            Console.WriteLine("reward video played");
            OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
            UnityEngine.Engine.SendPause(false);
        }
    }

    public class BannerView
    {
        public BannerView(string adUnitId)
        {
        }

        public void Show() => Console.WriteLine("banner shown");

        public void Hide() => Console.WriteLine("banner hidden");
    }
}
