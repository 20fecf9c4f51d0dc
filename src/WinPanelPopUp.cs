/*
 * Level-complete popup. It fills the score and coin reward texts and plays an enter animation
 * before allowing clicks. On Continue it flies coins to the money display, refreshing all currency
 * displays along the way. It then plays an exit animation, hides itself and fires
 * GEvent_PlayerWinPanel_ContinueCliked.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinPanelPopUp : AdvancedPopUp
{
    [SerializeField]
    private Template_Animation_UIPanel myAnimator;
    [SerializeField]
    private Text SCR_first_text;
    [SerializeField]
    private Text SCR_rest_text;
    [SerializeField]
    private Text SCR_Reward;
    [SerializeField]
    private Text Coins_Reward;
    [SerializeField]
    private TButton myButton;
    [SerializeField]
    private Reward_PopUp RewardPopUp;
    bool _clickable;
    /// <summary>
    /// The setter keeps the button's Interactable in step with the flag.
    /// </summary>
    public bool clickable
    {
        get
        {
            return _clickable;
        }
        set
        {
            myButton.Interactable = value;
            _clickable = value;
        }
    }
    public override void ClosePopUp()
    {
        myAnimator.StartExitAnimation(() =>
        {
            gameObject.SetActive(false);
            new GEvent_PlayerWinPanel_ContinueCliked
            {
                Description = "Win Level Panel: Player Clicked Win Level Button"
            }.FireEvent();
        });
    }

    public void ContinueClicked()
    {
        // The flag is cleared first so repeated taps during the coin animation are ignored.
        if (!clickable) return;
        clickable = false;
        CurrencyUI c = CurrencyUI.GetInstance("Money");

        ParticleManager.i.AnimateCoins(
          myButton.transform.position,
          c.AnimationTarget.position,
          ParticleManager.AmountOfCoins(RemoteConfigManager.COINS_PER_LEVEL),
          "singlecoin",
          () =>
          {
              CurrencyUI.UpdateAndAnimate_AllInstances(.5f, null);
          },
          () =>
          {
              ClosePopUp();
          }, ParticleManager.AnimateCoinsSoundMode.Auto, 0.8f
        );
        myButton.Interactable = false;
    }
    public override void InitializePopUp()
    {
        clickable = false;
        Initialize();
        myAnimator.StartEnterAnimation(() =>
        {
            clickable = true;
            myButton.Interactable = true;
        });
        
        // PopUpType is a static field shared by all Reward_PopUp instances, set here before
        // RewardPopUp initializes.
        Reward_PopUp.PopUpType = Reward_PopUp.Reward_PopUpType.Level;
        RewardPopUp.InitializePopUp();
    }
    void OnEnable()
    {
        // Blocks clicks on every activation until the enter animation completes.
        clickable = false;
    }
    private void Initialize()
    {
        myButton.myAnimator.speed = 1;
        string s = Localization.TranslateNoError("<SCR>");
        // Splits the localized text into its first character and the rest; for example "Score"
        // gives "S" and "core". The text needs at least one character for s[0].
        this.SCR_first_text.text = s[0].ToString();
        this.SCR_rest_text.text = s.Remove(0, 1);

        int scr_Reward = CurrencyManager_Template.i.GetCost("PlayerWon_Score");
        int coins_Reward = RemoteConfigManager.COINS_PER_LEVEL;

        this.SCR_Reward.text = scr_Reward.ToString();
        this.Coins_Reward.text = coins_Reward.ToString();
    }
}
