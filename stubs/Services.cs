// Stand-ins for the outside services that the scripts call (not the real SDKs): analytics keeps
// and logs each event, the image effects are plain behaviours to switch on and off, and the ad
// service logs and keeps what it is asked to show. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> events = new List<string>();

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            events.Add(eventName + ":" + eventValue);
            Debug.Log("analytics " + eventName + " " + eventValue);
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class NoiseAndGrain : MonoBehaviour { }
    public class BloomOptimized : MonoBehaviour { }
}

namespace Ads
{
    public static class AdService
    {
        public static readonly List<string> shown = new List<string>();
        public static bool bannerShown { get; private set; }

        public static void ShowVideo() { shown.Add("video"); Debug.Log("ad: video"); }
        public static void ShowBanner() { shown.Add("banner"); bannerShown = true; Debug.Log("ad: banner shown"); }
        public static void HideBanner() { bannerShown = false; Debug.Log("ad: banner hidden"); }
    }
}
