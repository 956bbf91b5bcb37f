// Stand-in for GoogleMobileAds (Google Mobile Ads plugin for Unity): a rewarded video that loads, rewards and closes, written for this game's scripts.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest(List<string> testDevices) { TestDevices = testDevices; }

        public List<string> TestDevices { get; private set; }

        public class Builder
        {
            readonly List<string> testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build() { return new AdRequest(new List<string>(testDevices)); }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    // The ad unit's reward setting lives in the AdMob console, unknown here: every ad gives 1 "coins".
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        bool loaded;

        RewardBasedVideoAd() { }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        // A video is ready on the next frame.
        public void LoadAd(AdRequest request, string adUnitId)
        {
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        // Plays the loaded video: on the next frame it opens, starts, rewards and closes.
        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("GoogleMobileAds: no rewarded video loaded");
                return;
            }
            loaded = false;
            Debug.Log("GoogleMobileAds: rewarded video shown");
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
                if (OnAdStarted != null) OnAdStarted(this, EventArgs.Empty);
                if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "coins", Amount = 1 });
                if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}

namespace GoogleMobileAds.Common
{
    // As in the plugin, ad events run in this hidden object's Update: each one on a later frame
    // than the one it was queued in, in the order queued.
    public class MobileAdsEventExecutor : MonoBehaviour
    {
        static MobileAdsEventExecutor instance;
        readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

        public static void ExecuteInUpdate(Action action)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("MobileAdsMainThreadExecuter");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MobileAdsEventExecutor>();
            }
            instance.queue.Add(new KeyValuePair<int, Action>(Time.frameCount + 1, action));
        }

        void Update()
        {
            List<Action> due = new List<Action>();
            queue.RemoveAll(item =>
            {
                if (item.Key > Time.frameCount) return false;
                due.Add(item.Value);
                return true;
            });
            foreach (Action action in due) action();
        }
    }
}
