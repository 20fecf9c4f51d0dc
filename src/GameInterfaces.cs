/*
 * Declares contracts that let other code treat objects uniformly: tiles that editor code can
 * number, receivers for banner, interstitial and rewarded ad callbacks, and tutorial parts that
 * carry a target position.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// gameObject and transform match the lowercase members every Unity Component already has, so a
/// MonoBehaviour satisfies them without extra code.
/// </summary>
public interface IIsATile
{
    GameObject gameObject { get; }
    Transform transform { get; }
    void Initialize_Editor(int tileNumber, bool Force = false);
    int myTileNumber { get; }
}

/// <summary>
/// Each listener has the (object sender, args) shape of EventHandler, so it can be subscribed
/// directly to matching ad events; failures carry AdFailedToLoadEventArgs instead of plain
/// EventArgs.
/// </summary>
public interface IRecieveBannerCallbacks
{
    void internalBannerLoadedListener(object o, EventArgs e);
    void internalBannerFailedToLoadListener(object o, AdFailedToLoadEventArgs e);
    void internalBannerOpeningListener(object o, EventArgs e);
    void internalBannerClosedListener(object o, EventArgs e);
    void internalBannerLeavingApplicationListener(object o, EventArgs e);
}

public interface IRecieveInterstitialCallbacks
{
    void internalInterstitialLoadedListener(object o, EventArgs e);
    void internalInterstitialFailedToLoadListener(object o, AdFailedToLoadEventArgs e);
    void internalInterstitialOpeningListener(object o, EventArgs e);
    void internalInterstitialClosedListener(object o, EventArgs e);
    void internalInterstitialLeavingApplicationListener(object o, EventArgs e);
}

public interface IRecieveRewardedCallbacks
{
    void internalRewardedLoadedListener(object o, EventArgs e);
    void internalRewardedFailedListener(object o, AdFailedToLoadEventArgs e);
    void internalRewardedOpeningListener(object o, EventArgs e);
    void internalRewardedStartedListener(object o, EventArgs e);
    void internalRewardedClosedListener(object o, EventArgs e);
    void internalRewardedRewardedListener(object o, Reward r);
    void internalRewardedLeavingApplicationListener(object o, EventArgs e);
}

public interface ITutorialComponentHasTarget
{
    TutorialPosition Target { get; set; }
}
