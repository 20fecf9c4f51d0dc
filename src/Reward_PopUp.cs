/*
 * Grants coins for watching a rewarded video. InitializePopUp plays the enter animation, then
 * fills the title and amount according to the static PopUpType. A click on the collect button
 * either shows a video that is already loaded, or subscribes to the ad manager's load events and
 * starts a 10-second timeout while a spinning loading icon replaces the button text. When the ad
 * manager reports the reward, coins are added with an animation from the collect button,
 * OnRewardedFinished fires and the popup closes; the ad's close event then restores the button.
 * The RewardedLoading and RewardedShowing flags, together with the event subscriptions, stop a
 * second click from starting another load.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Reward_PopUp : AdvancedPopUp
{
    [Header("References")]
    [SerializeField]
    private Template_Animation_UIPanel temp_animator;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text collectAmount;
    [SerializeField]
    private Transform collectButton;
    [SerializeField]
    private RectTransform LoadingAnim;
    [SerializeField]
    private GameObject ButtonTextGO;
    [SerializeField]
    private Animator CollectButtonAnimator;
    [SerializeField]
    private WinPanelPopUp winPanel;

    public enum Reward_PopUpType
    {
        Level,
        NoCoins,
        Offer
    }

    /// <summary>
    /// Static, so callers set it before the popup opens; InitializePopUp, levelID and
    /// AfterRewardedCompleted all read it.
    /// </summary>
    public static Reward_PopUpType PopUpType;
    /// <summary>
    /// Level number sent to analytics. Level popups use the last level played. In the game scene,
    /// or for NoCoins, it is the current session's ID. Otherwise it is -1 for the menu scene, -2
    /// for the levels menu and -3 anywhere else, so a negative value tells where outside a level
    /// the popup came from.
    /// </summary>
    private int levelID
    {
        get
        {
            if (PopUpType == Reward_PopUpType.Level)
                return Analytics.LastLevelPlayed;
            else if (GameFlow_Template.i.isGameScene || PopUpType == Reward_PopUpType.NoCoins)
                return GameFlow_Template.i.CurrentSession.Parameters.ID;
            else if (GameFlow_Template.i.IsMenuScene)
                return -1;
            else if (GameFlow_Template.i.IsLevelsMenu)
                return -2;
            else
                return -3;
        }
    }
    bool initialized = false;
    /// <summary>
    /// Becomes true only after the enter animation finishes, or at once when there is no animator;
    /// Rewarded ignores clicks until then.
    /// </summary>
    bool Clickable = false;
    /// <summary>
    /// RewardedLoading is true from the load request until the video loads, fails or times out.
    /// RewardedShowing is true from Rewarded_Show until the ad closes. While either is set,
    /// LoadRewarded does nothing.
    /// </summary>
    bool RewardedLoading;
    bool RewardedShowing;

    /// <summary>
    /// Handle of the running load timeout, kept so that every exit path can stop it.
    /// </summary>
    Coroutine TimeOut_cor;

    /// <summary>
    /// OnRewardedFinished fires right after coins are granted; OnRewaredUIFinished is passed to the
    /// currency animation as its completion callback.
    /// </summary>
    public static Action OnRewardedFinished;
    public static Action OnRewaredUIFinished;


    /// <summary>
    /// Keeps the simulated editor reward from running twice at once.
    /// </summary>
    bool editor_givingHint = false;

    public override void InitializePopUp()
    {
        initialized = true;
        Clickable = false;
        if (temp_animator != null)
        {
            temp_animator.StartEnterAnimation(() =>
            {
                Clickable = true;
            });
        }

        else
        {
            Clickable = true;
            initialized = true;
        }

        // All three types show REWARDED_COINS. NoCoins and Offer also swap in a translated title,
        // while Level keeps the title set in the scene.
        switch (PopUpType)
        {
            case Reward_PopUpType.Level:
                {
                    if (collectAmount != null)
                    {
                        collectAmount.text = RemoteConfigManager.REWARDED_COINS.ToString();
                    }
                }
                break;

            case Reward_PopUpType.NoCoins:
                {
                    if (title != null)
                    {
                        title.text = Localization.TranslateNoError("<NOTENOUGHCOINS>");
                    }
                    if (collectAmount != null)
                    {
                        collectAmount.text = RemoteConfigManager.REWARDED_COINS.ToString();
                    }
                }
                break;
            
            case Reward_PopUpType.Offer:
                {
                    if (collectAmount != null)
                    {
                        collectAmount.text = RemoteConfigManager.REWARDED_COINS.ToString();
                    }
                    
                    if (title != null)
                    {
                        title.text = Localization.TranslateNoError("<SPECIAL_OFFER>");
                    }
                }
                break;
        }

        // Counts each time the popup is shown, keyed by the type name and levelID.
        Analytics_Template.i.Report_TotalRewarded(PopUpType.ToString(), levelID);
    }

    public void OnEnable()
    {
        // Cleared on every activation; InitializePopUp sets it again.
        initialized = false;
    }

    public override void ClosePopUp()
    {
        if (temp_animator != null)
        {
            Clickable = false;
			editor_givingHint = false;
			// Used here as a reset: it stops the timeout, clears both flags, drops every ad-event
			// subscription and hides the loading icon, so a pending load cannot call back into a
			// popup that is closing.
			RewardedFailedToLoad();
            temp_animator.StartExitAnimation(() =>
            {
                gameObject.SetActive(false);
            });
        }

		else 
		{
			// Without an animator the popup is not hidden here; control passes to the win panel's
			// continue action instead.
			if(winPanel != null) winPanel.ContinueClicked();
		}
    }

    public void Rewarded()
    {
        if(!Clickable) return;
        DoRewarded();
    }

    void DoRewarded()
    {
        Trace.Log("intentando resolver el anuncio");
		 // When offline, a toast is shown and the method returns before any ad call. The ad-styled
		 // toast is used only for players without NoAds.
		 if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Trace.LogError("No Internet Reachability");
            if (!GameFlow_Template.i.Profile.NoAds)
                Toast.ShowToast(Localization.Translate("<NOINTERNET>"), "Default_Ads");
            else
				Toast.ShowToast(Localization.Translate("<NOINTERNET>"));
            return;
        }

		if (AdManager_Template.i != null)
        {
            // If the video is already loaded, stale subscriptions are cleared and it is shown at
            // once, with no timeout and no loading icon.
            if (AdManager_Template.i.Rewarded_IsLoaded)
            {
                Trace.Log("Ad ya estaba cargado, lanzando");
                Hint_UnSubscribeAll();
                Lanzarewarded();
            }

            else
            {
                LoadRewarded();
            }
        }
    }

    void LoadRewarded()
    {
        Trace.Log("Cargamos Rewarded");
        // These early returns stop a second click from starting a parallel load, or from reloading
        // while a video is on screen.
        if(RewardedShowing) return;

        if(RewardedLoading)
        {
            Trace.Log("Estabamos cargando Ad");
            return;
        }

        Trace.Log("LoadRewarded: Apago TimeOut");
        // Any earlier timeout is stopped before a new 10-second one starts, so only one timer is
        // ever running.
        RewardedLoading = false;
        RewardedShowing = false;
        if(TimeOut_cor != null)
        {
            StopCoroutine(TimeOut_cor);
            TimeOut_cor = null;
        }

        Trace.Log("Empiezo TimeOut");
        TimeOut_cor = StartCoroutine(_waitFor(10f, RewardedTimeout));
	
		// Unsubscribing first means no handler is attached twice, so each event calls back once.
		Hint_UnSubscribeAll();
        AdManager_Template.i.OnRewarded_FailedToLoad += RewardedFailedToLoad;
		AdManager_Template.i.OnRewarded_Loaded += RewardedLoaded;
		RewardedLoading = true;

        // The result of the load arrives only through the two events subscribed just above.
        AdManager_Template.i.Rewarded_LoadAd(false, -2, string.Empty);
       
	    UpdateUI_HintVideoIsLoading();       
    }

    void RewardedTimeout()
    {
        Trace.Log("Time Out");
        // Acts only if the load is still pending and no video has arrived. The popup stays open
        // with a usable button, and a later click starts a fresh load.
        if(RewardedLoading && !AdManager_Template.i.Rewarded_IsLoaded)
        {
            Trace.Log("Time Out, y seguia cargando, apago cosas");
            UpdateUI_HintVideoIsNotLoading();
            AdManager_Template.i.OnRewarded_Loaded -= RewardedLoaded;
            RewardedLoading = false;
        }
    }

     void RewardedLoaded()
    {
        Trace.Log("Video Cargado");
        RewardedLoading = false;
        RewardedShowing = false;
        if(TimeOut_cor != null)
        {
            StopCoroutine(TimeOut_cor);
            TimeOut_cor = null;
        }

        // Unsubscribed before showing, so a repeated Loaded event cannot show the video again.
        AdManager_Template.i.OnRewarded_Loaded -= RewardedLoaded;
       
        Lanzarewarded();
    }

    void Lanzarewarded()
	{
		// Removing and then adding keeps exactly one subscription, even when Lanzarewarded runs
		// several times.
		AdManager_Template.i.OnRewarded_Rewarded -= AfterRewardedCompleted;
		AdManager_Template.i.OnRewarded_Rewarded += AfterRewardedCompleted;		
		AdManager_Template.i.OnRewarded_Closed -= AFterRewardedClosed;
        AdManager_Template.i.OnRewarded_Closed += AFterRewardedClosed;

        AdManager_Template.i.Rewarded_Show();
	    // Set after the show call; LoadRewarded returns early while it is true.
	    RewardedShowing = true;
	}

    void RewardedFailedToLoad()
    {
        Trace.Log("Video Falló al cargar");

        RewardedLoading = false;
        RewardedShowing = false;

        if(TimeOut_cor != null)
        {
            StopCoroutine(TimeOut_cor);
            TimeOut_cor = null;
        }

        Hint_UnSubscribeAll();

        UpdateUI_HintVideoIsNotLoading();
    }

    void AfterRewardedCompleted(string reward_type, double amount)
	{
        Trace.Log("Reward Completed");
        // Every popup type grants the same REWARDED_COINS; add stays 0 only for a PopUpType
        // outside the enum.
        int add = 0;
        Analytics_Template.i.Report_RewardedViewed(PopUpType.ToString(), levelID);

        switch (PopUpType)
        {
            case Reward_PopUpType.Level:
                {
                    add = RemoteConfigManager.REWARDED_COINS;
                }
                break;

            case Reward_PopUpType.NoCoins:
                {
                    add = RemoteConfigManager.REWARDED_COINS;
                }
                break;

            case Reward_PopUpType.Offer:
                {
                    add = RemoteConfigManager.REWARDED_COINS;
                }
                break;
        }

        if (Analytics_Template.i != null)
         Analytics_Template.i.RewardedCheck();
        
        // Adds the amount to the "Money" currency, starts the coin animation at the collect
        // button's position and passes OnRewaredUIFinished as the animation's callback.
        CurrencyManager_Template.i.AddCurrency_UpdateUIAnimate("Money", add, true,
          collectButton.position, null, "singlecoin", true, 0.5f, OnRewaredUIFinished);

        if (OnRewardedFinished != null)
            OnRewardedFinished();

        // The popup closes as soon as the reward arrives, without waiting for the ad's own close
        // event.
        UpdateUI_HintRewardFullyShown();
        AdManager_Template.i.OnRewarded_Rewarded -= AfterRewardedCompleted;
    }

    void AFterRewardedClosed()
    {
		Trace.Log("Reward Closed");

        // The close event ends the cycle: the remaining load handlers are removed and
        // RewardedShowing clears, so a new click can load again.
        AdManager_Template.i.OnRewarded_Closed -= AFterRewardedClosed;
        AdManager_Template.i.OnRewarded_FailedToLoad -= RewardedFailedToLoad;
        AdManager_Template.i.OnRewarded_Loaded -= RewardedLoaded;
        RewardedShowing = false;

        // The loading UI is restored one frame later rather than inside the ad callback itself.
        StartCoroutine(_WaitForNextFrame(() =>
        {
            UpdateUI_HintVideoIsNotLoading();
        }));
    }

	/// <summary>
	/// In the editor, simulates a reward: loading shows for two seconds, then coins are granted as
	/// if the video had completed.
	/// </summary>
	void Editor_HintRewarded()
	{
        if(editor_givingHint) return;
		StartCoroutine(_editor_HintRewarded());
	}

	IEnumerator _editor_HintRewarded()
	{
        editor_givingHint = true;

        UpdateUI_HintVideoIsLoading();
        yield return new WaitForSeconds(1.5f);
        Trace.Log("HINT VIDEO: EDITOR");
        yield return new WaitForSeconds(0.5f);

        UpdateUI_HintVideoIsNotLoading();
        // Passes an empty reward type and zero amount; AfterRewardedCompleted ignores both and
        // works from PopUpType.
        AfterRewardedCompleted(string.Empty, 0);
        editor_givingHint = false;
    }

	void UpdateUI_HintVideoIsLoading()
	{
        ActivateAdLoading();
        
        // Blocks the win panel while a load is pending; UpdateUI_HintVideoIsNotLoading gives
        // control back.
        if (winPanel != null)
        {
            winPanel.clickable = false;
        }
    }

    void UpdateUI_HintVideoIsNotLoading()
	{
        DeactivateAdLoading();
        
        if (winPanel != null)
        {
            winPanel.clickable = true;
        }
    }

	void UpdateUI_HintRewardFullyShown()
	{
        ClosePopUp();
    }

    void ActivateAdLoading()
    {
        Trace.Log("Activating Loading...");
        // Loading swaps the button text for the spinner and turns the shine animation off;
        // DeactivateAdLoading reverses all three changes.
        DeactivateBlinking();
        LoadingAnim.gameObject.SetActive(true);
        ButtonTextGO.gameObject.SetActive(false);

        // Only one spin coroutine runs at a time; the stored handle lets DeactivateAdLoading stop
        // it.
        if (rotateCor == null)
        {
            rotateCor = StartCoroutine(_rotateLoadingAnim());
        }
    }

    void DeactivateAdLoading()
    {
        Trace.Log("Deactivating Loading...");
        ActivateBlinking();
        LoadingAnim.gameObject.SetActive(false);
        ButtonTextGO.gameObject.SetActive(true);

        if (rotateCor != null)
        {
            StopCoroutine(rotateCor);
            rotateCor = null;
        }
    }

    void ActivateBlinking()
    {
        CollectButtonAnimator.SetBool("noShine", false);
    }

    void DeactivateBlinking()
    {
        CollectButtonAnimator.SetBool("noShine", true);
    }

    /// <summary>
    /// Turns the spinner 30 degrees clockwise every 0.1 s, so a full turn of 12 steps takes about
    /// 1.2 s.
    /// </summary>
    IEnumerator _rotateLoadingAnim()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            if (LoadingAnim.gameObject.activeSelf)
            {
                Vector3 angles = LoadingAnim.rotation.eulerAngles;
                angles.z -= 30;

                if (angles.z >= 359)
                {
                    angles.z = 0;
                }

                LoadingAnim.rotation = Quaternion.Euler(angles);
            }
        }
    }

    #region HINT_STUFF

    /// <summary>
    /// Detaches all four ad-event handlers. Removing a handler that is not attached has no effect,
    /// so this can be called at any point in the cycle.
    /// </summary>
    void Hint_UnSubscribeAll()
    {
		AdManager_Template.i.OnRewarded_Closed -= AFterRewardedClosed;
		AdManager_Template.i.OnRewarded_FailedToLoad -= RewardedFailedToLoad;
        AdManager_Template.i.OnRewarded_Rewarded -= AfterRewardedCompleted;
        AdManager_Template.i.OnRewarded_Loaded -= RewardedLoaded;
    }

	#endregion

	Coroutine rotateCor;

	/// <summary>
	/// Runs act after one frame; a null act is skipped.
	/// </summary>
	IEnumerator _WaitForNextFrame(Action act)
    {
        yield return null;

        if (act != null)
            act();
    }
    
    
    IEnumerator _waitFor(float time, Action act)
    {
        yield return new WaitForSeconds(time);

        if (act != null)
            act();
    }
}
