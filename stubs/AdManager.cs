// Stand-in for the ad network's AdManager (an ad service, not rebuilt here): it counts game overs and
// prints the ads it would show.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static bool bannerShown;
    public int gameOverCount;

    public void showInterstitial()
    {
        Console.WriteLine("ad: interstitial");
    }

    public void ShowBottomBanner()
    {
        bannerShown = true;
        Console.WriteLine("ad: banner shown");
    }

    public void HideBottomBanner()
    {
        bannerShown = false;
        Console.WriteLine("ad: banner hidden");
    }
}
