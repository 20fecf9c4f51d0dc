/*
 * Runs the ads: the banner, the interstitial and the rewarded video (Ad_Video components on this
 * object, over Google Mobile Ads), none of the first two for a player who bought NoAds. Before the
 * ads start, an EU player who never answered is asked for consent; while that question is open the
 * profile holds GDPRAnswerEnum.NoAnswerEver (the splash waits on it). The answer is kept in the
 * profile, handed to the four mediation networks and decides whether ads are personalized.
 */
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Mediation;
using UnityEngine;

public class AdManager_Template : SingletonPersistant<AdManager_Template>,
    IRecieveBannerCallbacks, IRecieveInterstitialCallbacks, IRecieveRewardedCallbacks
{
    Ad_Banner banner;
    Ad_Video_Interstitial interstitial;
    Ad_Video_Rewarded rewarded;
    int lastTiredLevel = -1;

    public event Action OnRewarded_Loaded;
    public event Action OnRewarded_FailedToLoad;
    public event Action<string, double> OnRewarded_Rewarded;
    public event Action OnRewarded_Closed;

    EconomySettings Settings { get { return EconomySettings.Get; } }
    Profile Profile { get { return GameFlow_Template.i.Profile; } }

    bool HasConsent
    {
        get { return !EuUserCheck.isEuUser || Profile.GDPRAnswer == GDPRAnswerEnum.AnswerYes; }
    }

    public void Initialize()
    {
        if (EuUserCheck.isEuUser && (Profile.GDPRAnswer == GDPRAnswerEnum.NoAnswer || Profile.GDPRAnswer == GDPRAnswerEnum.NoAnswerEver))
        {
            Profile.GDPRAnswer = GDPRAnswerEnum.NoAnswerEver;
            UpdateGDPR_PopUp(consent => StartAds());
        }
        else
        {
            StartAds();
        }
    }

    void StartAds()
    {
        ApplyConsent();
        AppLovinClientFactory.AppLovinInstance().Initialize();
        banner = gameObject.AddComponent<Ad_Banner>();
        interstitial = gameObject.AddComponent<Ad_Video_Interstitial>();
        rewarded = gameObject.AddComponent<Ad_Video_Rewarded>();
        ConfigureAds();
        MobileAds.Initialize(status =>
        {
            Trace.Log("ADS: Mobile Ads initialized");
            interstitial.LoadAd();
            rewarded.LoadAd();
        });
    }

    void ConfigureAds()
    {
        AdRequest.Builder builder = new AdRequest.Builder();
        if (!HasConsent) builder.AddExtra("npa", "1");
        AdRequest request = builder.Build();
        bool noAds = Profile.NoAds;

        banner.Initialize(Settings.UseBanners, noAds, Settings.BannerSize, Settings.BannerPosition, Settings.BannerID,
            Settings.AdRetries, Settings.AdRetryTime, request, this);
        interstitial.Initialize(request, Settings.UseInterstitials, noAds, Settings.AdRetries, Settings.AdRetryTime,
            Settings.InterstitialID, this);
        rewarded.Initialize(request, Settings.UseRewarded, false, Settings.AdRetries, Settings.AdRetryTime,
            Settings.RewardedID, this);
    }

    void ApplyConsent()
    {
        bool consent = HasConsent;
        AppLovinClientFactory.AppLovinInstance().SetHasUserConsent(consent);
        IronSourceClientFactory.IronSourceInstance().SetConsent(consent);
        TapjoyClientFactory.TapjoyInstance().SubjectToGDPR(EuUserCheck.isEuUser);
        TapjoyClientFactory.TapjoyInstance().SetUserConsent(consent ? "1" : "0");
        UnityAdsClientFactory.UnityAdsInstance().SetGDPRConsentMetaData(consent);
    }

    /// <summary>
    /// Asks for consent (the "GDPR" yes/no popup). Yes and No are kept; closing the first question
    /// any other way counts as No. The answer goes to the networks and the ad requests, then to
    /// callback as "has consent".
    /// </summary>
    public void UpdateGDPR_PopUp(Action<bool> callback)
    {
        PopUp_Template.ShowPopUp("GDPR", response =>
        {
            if (response == PopUpResponse.Yes)
                Profile.GDPRAnswer = GDPRAnswerEnum.AnswerYes;
            else if (response == PopUpResponse.No || Profile.GDPRAnswer == GDPRAnswerEnum.NoAnswerEver)
                Profile.GDPRAnswer = GDPRAnswerEnum.AnswerNo;
            Profile.Save();
            Trace.Log("ADS: GDPR answer " + Profile.GDPRAnswer);

            ApplyConsent();
            if (banner != null) ConfigureAds();
            if (callback != null) callback(HasConsent);
        });
    }

    #region Banner & Interstitial
    public void ShowBanner()
    {
        if (banner == null) return;
        if (Profile.NoAds)
        {
            banner.Banner_Destroy();
            return;
        }
        banner.Banner_Show();
    }

    public void HideBanner()
    {
        if (banner != null) banner.Banner_Hide();
    }

    /// <summary>
    /// Shows the interstitial at the start of every InterstitialEveryLevels-th level from
    /// FirstInterstitialLevel on, unless a tutorial plays; the loading screen waits while it is
    /// open. One that is not loaded yet is loaded for the next time.
    /// </summary>
    public void CheckInterstitial(int level, bool tutorial)
    {
        if (interstitial == null || Profile.NoAds || tutorial) return;
        if (level < Settings.FirstInterstitialLevel) return;
        if ((level - Settings.FirstInterstitialLevel) % Math.Max(1, Settings.InterstitialEveryLevels) != 0) return;

        if (!interstitial.is_loaded)
        {
            interstitial.LoadAd();
            return;
        }
        LoadingScreenManager.WaitInterstitial = true;
        Profile.NumberOfIntertitials++;
        interstitial.Show();
    }

    /// <summary>
    /// Counts down Profile.ShowTiredPanel_WaitLevels once a level; at zero it offers the coins pack
    /// that also removes the ads (TiredAdsPopUp) and starts again from TiredPopUpEveryLevels.
    /// </summary>
    public void CheckTiredPopUp(int level)
    {
        if (Profile.NoAds || level == lastTiredLevel) return;
        if (IAPManager_Template.i == null || !IAPManager_Template.i.UseIAP || !IAPManager_Template.i.isInitialized) return;
        lastTiredLevel = level;

        Profile.ShowTiredPanel_WaitLevels--;
        if (Profile.ShowTiredPanel_WaitLevels > 0) return;
        Profile.ShowTiredPanel_WaitLevels = Settings.TiredPopUpEveryLevels;
        PopUp_Template.ShowAdvancedPopUp(PopUp.TIRED_ADS_ADV_POPUP);
    }
    #endregion

    #region Rewarded
    public bool Rewarded_IsLoaded
    {
        get { return rewarded != null && rewarded.is_loaded; }
    }

    /// <summary>
    /// Loads the rewarded video; the result comes through OnRewarded_Loaded / OnRewarded_FailedToLoad
    /// (at once when it is already loaded or cannot be used).
    /// </summary>
    public LoadAdResponse Rewarded_LoadAd(bool PlayAfterLoad = false, int RetryTimes = -2, string id = "")
    {
        LoadAdResponse response = rewarded == null ? LoadAdResponse.NoUse : rewarded.LoadAd(PlayAfterLoad, RetryTimes, id);
        if (response == LoadAdResponse.Loaded && OnRewarded_Loaded != null)
            OnRewarded_Loaded();
        else if ((response == LoadAdResponse.NoUse || response == LoadAdResponse.NoAds) && OnRewarded_FailedToLoad != null)
            OnRewarded_FailedToLoad();
        return response;
    }

    public void Rewarded_Show()
    {
        if (rewarded != null) rewarded.Show();
    }
    #endregion

    #region Callbacks
    public void internalBannerLoadedListener(object o, EventArgs e) { Trace.Log("ADS: Banner loaded"); }
    public void internalBannerFailedToLoadListener(object o, AdFailedToLoadEventArgs e) { Trace.LogWarning("ADS: Banner failed to load: " + e.Message); }
    public void internalBannerOpeningListener(object o, EventArgs e) { Trace.Log("ADS: Banner opening"); }
    public void internalBannerClosedListener(object o, EventArgs e) { Trace.Log("ADS: Banner closed"); }
    public void internalBannerLeavingApplicationListener(object o, EventArgs e) { Trace.Log("ADS: Banner leaving application"); }

    public void internalInterstitialLoadedListener(object o, EventArgs e) { Trace.Log("ADS: Interstitial loaded"); }
    public void internalInterstitialFailedToLoadListener(object o, AdFailedToLoadEventArgs e) { Trace.LogWarning("ADS: Interstitial failed to load: " + e.Message); }
    public void internalInterstitialOpeningListener(object o, EventArgs e) { Trace.Log("ADS: Interstitial opening"); }
    public void internalInterstitialClosedListener(object o, EventArgs e)
    {
        Trace.Log("ADS: Interstitial closed");
        LoadingScreenManager.WaitInterstitial = false;
        interstitial.LoadAd();
    }
    public void internalInterstitialLeavingApplicationListener(object o, EventArgs e) { Trace.Log("ADS: Interstitial leaving application"); }

    public void internalRewardedLoadedListener(object o, EventArgs e)
    {
        Trace.Log("ADS: Rewarded loaded");
        if (OnRewarded_Loaded != null) OnRewarded_Loaded();
    }
    public void internalRewardedFailedListener(object o, AdFailedToLoadEventArgs e)
    {
        Trace.LogWarning("ADS: Rewarded failed to load: " + e.Message);
        if (OnRewarded_FailedToLoad != null) OnRewarded_FailedToLoad();
    }
    public void internalRewardedOpeningListener(object o, EventArgs e) { Trace.Log("ADS: Rewarded opening"); }
    public void internalRewardedStartedListener(object o, EventArgs e) { Trace.Log("ADS: Rewarded started"); }
    public void internalRewardedClosedListener(object o, EventArgs e)
    {
        Trace.Log("ADS: Rewarded closed");
        if (OnRewarded_Closed != null) OnRewarded_Closed();
        rewarded.LoadAd();
    }
    public void internalRewardedRewardedListener(object o, Reward r)
    {
        Trace.Log("ADS: Rewarded " + r.Amount + " " + r.Type);
        if (OnRewarded_Rewarded != null) OnRewarded_Rewarded(r.Type, r.Amount);
    }
    public void internalRewardedLeavingApplicationListener(object o, EventArgs e) { Trace.Log("ADS: Rewarded leaving application"); }
    #endregion
}

/// <summary>
/// The rewarded video as an Ad_Video: the SDK's one shared RewardBasedVideoAd, whose events are
/// subscribed once.
/// </summary>
public class Ad_Video_Rewarded : Ad_Video
{
    IRecieveRewardedCallbacks CallbackRewarded;
    bool subscribed;

    public void Initialize(AdRequest _request, bool _use, bool _NoAds, int _defaultRetries,
        float retryTime, string _id, IRecieveRewardedCallbacks callbackInstance)
    {
        RetryTime = retryTime;
        request = _request;
        use = _use;
        NoAds = _NoAds;
        defaultRetries = _defaultRetries;
        ID = _id;
        CallbackRewarded = callbackInstance;
    }

    protected override Ad_Type GetAdType()
    {
        return Ad_Type.Rewarded;
    }

    protected override bool GetLoaded()
    {
        return RewardBasedVideoAd.Instance.IsLoaded();
    }

    protected override void LoadTheAd(bool playAfter, string id)
    {
        RewardBasedVideoAd.Instance.LoadAd(request, ID);
        Trace.Log("ADS: Cargando Rewarded...");
    }

    protected override void NewInstance()
    {
        if (subscribed) return;
        subscribed = true;
        RewardBasedVideoAd ad = RewardBasedVideoAd.Instance;
        ad.OnAdLoaded += CallbackRewarded.internalRewardedLoadedListener;
        ad.OnAdFailedToLoad += CallbackRewarded.internalRewardedFailedListener;
        ad.OnAdOpening += CallbackRewarded.internalRewardedOpeningListener;
        ad.OnAdStarted += CallbackRewarded.internalRewardedStartedListener;
        ad.OnAdClosed += CallbackRewarded.internalRewardedClosedListener;
        ad.OnAdRewarded += CallbackRewarded.internalRewardedRewardedListener;
        ad.OnAdLeavingApplication += CallbackRewarded.internalRewardedLeavingApplicationListener;
        ad.OnAdLoaded += _loadSucessful;
        ad.OnAdFailedToLoad += _loadFailed;
    }

    // The SDK's instance outlives this component: drop its handlers with it.
    void OnDestroy()
    {
        if (!subscribed) return;
        RewardBasedVideoAd ad = RewardBasedVideoAd.Instance;
        ad.OnAdLoaded -= CallbackRewarded.internalRewardedLoadedListener;
        ad.OnAdFailedToLoad -= CallbackRewarded.internalRewardedFailedListener;
        ad.OnAdOpening -= CallbackRewarded.internalRewardedOpeningListener;
        ad.OnAdStarted -= CallbackRewarded.internalRewardedStartedListener;
        ad.OnAdClosed -= CallbackRewarded.internalRewardedClosedListener;
        ad.OnAdRewarded -= CallbackRewarded.internalRewardedRewardedListener;
        ad.OnAdLeavingApplication -= CallbackRewarded.internalRewardedLeavingApplicationListener;
        ad.OnAdLoaded -= _loadSucessful;
        ad.OnAdFailedToLoad -= _loadFailed;
    }

    public override void Show()
    {
        if (!use || !is_loaded) return;
        Trace.Log("ADS: Visualizando Rewarded...");
        RewardBasedVideoAd.Instance.Show();
    }
}
