// Plain stand-in for the ad network that AdsManager calls: a video is always ready and plays to its end at once;
// it prints what it shows.
using System;

public static class AdNetwork
{
    public static void Initialize(string appId) => Console.WriteLine("[ads] initialised for " + appId);
    public static bool IsRewardedVideoReady() => true;
    public static void ShowInterstitial() => Console.WriteLine("[ads] interstitial shown");

    public static void ShowRewardedVideo(Action onFinished)
    {
        Console.WriteLine("[ads] rewarded video shown to its end");
        onFinished();
    }
}
