/*
 * Base for ad wrappers that load through a coroutine with retries. LoadAd checks the use and NoAds
 * switches and the current state, then starts _LoadAD. On each attempt, _LoadAD asks the subclass
 * for a fresh instance through NewInstance, starts its load through LoadTheAd, and waits until the
 * subclass's ad events call _loadSucessful or _loadFailed. loading and retryCouroutine describe
 * the running loop and are cleared when it ends or when StopLoading halts it.
 * Ad_Video_Interstitial wraps an InterstitialAd in this flow and shows it once loaded.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections;
using UnityEngine;


[System.Serializable]
public abstract class Ad_Video : MonoBehaviour
{
   protected bool use;
   protected bool NoAds;
   protected int defaultRetries;
   protected float RetryTime;

   protected string ID;
   protected AdRequest request;

   protected bool loading;
   protected bool playOnLoad;
   protected bool adLoaded;

   /// <summary>
   /// Any Ad_Type value without a case here yields the plain "Ad" label in log messages.
   /// </summary>
   protected string GetAdTypeString()
   {
      string s = "Ad";
      switch (GetAdType())
      {
         case Ad_Type.Banner:
            s = "Banner";
            break;
         case Ad_Type.Interstitial:
            s = "Interstitial";
            break;
         case Ad_Type.Rewarded:
            s = "Rewarded";
            break;
      }
      return s;
   }

   public bool is_loaded { get { return GetLoaded(); } }
   public bool is_Loading { get { return loading; } }
   private Coroutine retryCouroutine;

   public virtual bool StopLoading()
   {
      if (!use) return false;
      loading = false;
      if (retryCouroutine != null)
      {
         StopCoroutine(retryCouroutine);
         retryCouroutine = null;
         Trace.Log("ADS: " + this.GetAdTypeString() + " Loading Stopped");
         return true;
      }
      Trace.Log("ADS: No " + this.GetAdTypeString() + " Was being Loaded");
      return false;
   }
   /// <summary>
   /// The checks run in order, so a disabled wrapper reports NoUse even while loading; only Started
   /// means a new coroutine was launched. RetryTimes -2 means use defaultRetries.
   /// </summary>
   public LoadAdResponse LoadAd(bool PlayAfterLoad = false, int RetryTimes = -2, string id = "")
   {
      if (!use) return LoadAdResponse.NoUse;
      if (NoAds) return LoadAdResponse.NoAds;
      if (loading) return LoadAdResponse.Loading;
      if (is_loaded) return LoadAdResponse.Loaded;
      playAfter_loaded = PlayAfterLoad;
      playOnLoad = PlayAfterLoad;

      retryCouroutine = StartCoroutine(_LoadAD(PlayAfterLoad, RetryTimes, id));
      return LoadAdResponse.Started;
   }

   #region Coroutines
   private IEnumerator _LoadAD(bool PlayAfterLoad = false, int RetryCount = -2, string id = "")
   {
      LoadSucessful = false; Tried = false;
      loading = true;
      // The count rules are: -2 takes defaultRetries, 0 becomes -1, and -1 means retry without
      // limit. For example, RetryCount 3 allows three attempts (3→2→1→0) before the loop gives up,
      // and a defaultRetries of 0 also ends up unlimited.
      if (RetryCount == -2) RetryCount = defaultRetries;
      if (RetryCount == 0) RetryCount = -1;
      while (!LoadSucessful && (RetryCount == -1 || RetryCount > 0))
      {
         // Tried is still true only after a failed attempt, so the first attempt starts at once
         // and each retry waits RetryTime real seconds, unaffected by Time.timeScale.
         if (Tried)
            yield return new WaitForSecondsRealtime(RetryTime);
         Tried = false;
         NewInstance();

         if (RetryCount > 0 || RetryCount == -1)
         {
            if (RetryCount > 0) RetryCount--;
         }
         LoadTheAd(PlayAfterLoad, id);

         // Resumes only when a load event has set Tried.
         yield return new WaitUntil(() => Tried);
      }
      loading = false;
      retryCouroutine = null;
   }

   #endregion
   protected void _loadFailed(object o, AdFailedToLoadEventArgs e)
   {
      Tried = true;
   }
   /// <summary>
   /// Also shows the ad right away when the load was requested with PlayAfterLoad.
   /// </summary>
   protected void _loadSucessful(object o, EventArgs e)
   {
      Tried = true;
      LoadSucessful = true;
      if (playAfter_loaded) { Show(); }
   }
   public virtual void Show()
   {
   }


   [SerializeField]
   bool LoadSucessful;
   [SerializeField]
   bool Tried;
   [SerializeField]
   bool playAfter_loaded;

   protected abstract Ad_Type GetAdType();
   protected abstract bool GetLoaded();
   protected abstract void LoadTheAd(bool playAfter, string id);
   protected abstract void NewInstance();


}



public class Ad_Video_Interstitial : Ad_Video
{
   [HideInInspector]
   public InterstitialAd interstitial;

   private IRecieveInterstitialCallbacks CallbackInterstitial;
   public void Initialize(AdRequest _request, bool _use, bool _NoAds,
      int _defaultRetries,
      float retryTime, string _id, IRecieveInterstitialCallbacks callbackInstance)
   {
      RetryTime = retryTime;
      request = _request;
      use = _use;
      NoAds = _NoAds;
      defaultRetries = _defaultRetries;
      ID = _id;
      CallbackInterstitial = callbackInstance;
   }

   protected override void LoadTheAd(bool playAfter, string id)
   {
      interstitial.LoadAd(request);
      Trace.Log("ADS: Cargando Interstitial...");
   }

   protected override Ad_Type GetAdType()
   {
      return Ad_Type.Interstitial;
   }

   protected override void NewInstance()
   {
      if (interstitial != null)
      {
         interstitial.Destroy();
         interstitial = null;
      }
      interstitial = new InterstitialAd(ID);
      interstitial.OnAdClosed += CallbackInterstitial.internalInterstitialClosedListener;
      interstitial.OnAdFailedToLoad += CallbackInterstitial.internalInterstitialFailedToLoadListener;
      interstitial.OnAdLeavingApplication += CallbackInterstitial.internalInterstitialLeavingApplicationListener;
      interstitial.OnAdLoaded += CallbackInterstitial.internalInterstitialLoadedListener;
      interstitial.OnAdOpening += CallbackInterstitial.internalInterstitialOpeningListener;
      interstitial.OnAdLoaded += _loadSucessful;
      interstitial.OnAdFailedToLoad += _loadFailed;


   }

   protected override bool GetLoaded()
   {
      if (interstitial == null) return false;
      return interstitial.IsLoaded();
   }






   /// <summary>
   /// If the ad is loaded, show it now. If it is loading without play-on-load, hook IntShowAd onto
   /// the load event. If it is loading with play-on-load, do nothing, since _loadSucessful will
   /// call Show. If idle, start a load that plays when done.
   /// </summary>
   public override void Show()
   {
      if (!use) return;
      if (interstitial == null) return;
      if (NoAds) return;
      if (is_loaded)
      {
         loading = false;
         Trace.Log("ADS: Visualizando Interstitial...");
         interstitial.Show();
      }
      else if (loading)
      {
         if (!playOnLoad)
         {
            Trace.Log("ADS: el Interstitial no está cargado. Mostrará tras la carga");
            interstitial.OnAdLoaded += IntShowAd;
         }
      }
      else
      {
         LoadAd(true);
      }

   }


   /// <summary>
   /// Removes itself from OnAdLoaded after showing, so it runs once per subscription.
   /// </summary>
   private void IntShowAd(object sender, EventArgs ea)
   {
      if (!use) return;
      if (NoAds) return;
      loading = false;
      if (interstitial == null) return;
      Trace.Log("ADS: Visualizando Interstitial*");
      interstitial.Show();
      interstitial.OnAdLoaded -= IntShowAd;
   }

}
