// Stand-in for the ad service (no ad SDK here): each call prints the kind of ad and its id; a rewarded
// ad counts as watched.
using System;
using UnityEngine;

public class AdControl : ControlsBase<AdControl>
{
    public void ShowSplash()
    {
        Debug.Log("ad splash");
    }

    public void ShowBanner()
    {
        Debug.Log("ad banner");
    }

    public void ShowRwAd(string id, Action reward, Action close, Action shown)
    {
        Debug.Log("ad rewarded " + id);
        if (reward != null) reward();
        if (close != null) close();
        if (shown != null) shown();
    }

    public void ShowIntAd(string id, Action close, Action shown)
    {
        Debug.Log("ad interstitial " + id);
        if (close != null) close();
        if (shown != null) shown();
    }
}
