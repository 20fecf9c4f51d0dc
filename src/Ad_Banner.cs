/*
 * Wraps a Google Mobile Ads banner in the shared load-and-retry flow of Ad_Video. Initialize must
 * run first, because it stores the unit ID, request, retry settings and the listener object whose
 * handlers are attached to every new BannerView. Each load attempt builds a fresh view.
 * _Banner_Shown tracks whether the banner counts as on screen, and Banner_Show and Banner_Hide use
 * it to ignore repeated calls.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class Ad_Banner : Ad_Video
{
   private BannerAdSize BannerSize;
   private GoogleMobileAds.Api.AdPosition BannerPosition;

   /// <summary>
   /// Set true as soon as a load starts or Show runs, and cleared on load failure, hide, destroy or
   /// stop, so Banner_Show does not start a second banner while one is pending.
   /// </summary>
   private bool _Banner_Shown;

   public BannerView banner;

   private IRecieveBannerCallbacks CallbackInstance;
   public void Initialize(
       bool _useBanners, bool _NoAds, BannerAdSize _bannerSize,
       GoogleMobileAds.Api.AdPosition _bannerPosition,
       string _id, int _defaultRetries,
       float retryTime, AdRequest _request, IRecieveBannerCallbacks callbackInstance)
   {
      BannerSize = _bannerSize;
      BannerPosition = _bannerPosition;

      RetryTime = retryTime;
      request = _request;

      use = _useBanners;
      NoAds = _NoAds;
      defaultRetries = _defaultRetries;
      ID = _id;
      CallbackInstance = callbackInstance;
   }

   public bool Banner_Exists { get { return banner != null; } }
   public bool Banner_Shown { get { return _Banner_Shown; } }

   protected override void LoadTheAd(bool playAfter, string id)
   {
      banner.LoadAd(request);
      Trace.Log("ADS: Cargando Banner...");
      _Banner_Shown = true;
   }

   protected override Ad_Type GetAdType()
   {
      return Ad_Type.Banner;
   }

   /// <summary>
   /// The retry loop calls this before each attempt. Any previous view is destroyed so only one
   /// BannerView exists, and then handlers are attached. The base _loadSucessful and _loadFailed
   /// set the flags the loop waits on.
   /// </summary>
   protected override void NewInstance()
   {
      if (banner != null)
      {
         banner.Destroy();
         banner = null;
      }

      this.banner = new BannerView(ID,
                                   new AdSize(-1, 50),
                                   BannerPosition);
      //Aqui los callbacks aunque no los usemos.

      banner.OnAdClosed += CallbackInstance.internalBannerClosedListener;
      banner.OnAdFailedToLoad += CallbackInstance.internalBannerFailedToLoadListener;
      banner.OnAdLeavingApplication += CallbackInstance.internalBannerLeavingApplicationListener;
      banner.OnAdLoaded += CallbackInstance.internalBannerLoadedListener;
      banner.OnAdOpening += CallbackInstance.internalBannerOpeningListener;
      banner.OnAdLoaded += _loadSucessful;
      banner.OnAdFailedToLoad += _loadFailed;
      // adLoaded backs GetLoaded and is reset only where the view is destroyed.
      banner.OnAdLoaded += (o, e) => adLoaded = true;
      banner.OnAdFailedToLoad += (o, e) => _Banner_Shown = false;
   }

   protected override bool GetLoaded()
   {
      return banner != null && adLoaded;
   }


   public void Banner_Show()
   {
      if (!use) return;
      if (NoAds) return;
      Trace.Log("ADS: Checking for BannerShow");
      if (Banner_Shown) { Trace.Log("ADS: Another Banner is Shown"); return; }
      // When no ad is loaded, start a single load attempt with play-after set and return without
      // showing.
      if (!is_loaded) { LoadAd(true, 1); return; }
      banner.Show();
      _Banner_Shown = true;
   }

   public void Banner_Hide()
   {
      if (!use) return;
      if (NoAds) return;
      if (!Banner_Shown) { Trace.Log("ADS: Another Banner is NOT Shown"); return; }
      if (banner == null) { Trace.LogWarning("ADS: Banner_Hide ha sido llamado pero no hay instancia de Banner, Llama a Banner.Load() antes. Abortando..."); return; }
      banner.Hide();
      _Banner_Shown = false;
   }

   public void Banner_Destroy()
   {
      if (banner == null) return;
      Trace.Log("ADS: Another Banner DESTROY");
      banner.Hide();
      _Banner_Shown = false;
      // While a load is running, StopLoading destroys the view and also halts the retry coroutine;
      // otherwise the view is destroyed here.
      if (loading)
         this.StopLoading();
      else
      {
         banner.Destroy();
         banner = null;
         adLoaded = false;
      }
   }


   public override bool StopLoading()
   {
      if (!loading) return false;
      if (banner != null)
      {
         banner.Hide();
         _Banner_Shown = false;
         banner.Destroy();
         banner = null;
         adLoaded = false;
      }
      return base.StopLoading();

   }



}
