/*
 * Runs one level of a word-building puzzle in which keyboard keys are placed into preview slots
 * and the result is checked against the session's target word. Views are not called directly: the
 * controller fires GEvent messages for setup, key added or removed, hints and the win or no-win
 * outcome, and it listens for keyboard, preview and win-panel clicks. Key state lives in
 * currentSession.KeyboardCharacters_list, which this class rewrites, while slot contents are read
 * from currentSession.PreviewChars. Start must fire the three initialization events before play.
 * Listeners are registered in OnEnable and removed in OnDisable. Ads, analytics and currency are
 * each used only when their singleton exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : GameController_Template {

	[SerializeField] public Sprite FreeCharacterKeySprite;
	/// <summary>
	/// Sent with every add, remove and hint event so the preview can show an empty slot.
	/// </summary>
	[SerializeField] public Sprite PreviewEmptySprite;

	// For Debug
	[SerializeField] public SystemLanguage Test_Language = SystemLanguage.English;
	[SerializeField] public int Test_RandomChars = 0;
	[SerializeField] public int Test_InitialFreeChars = 0;
	[SerializeField] public List<char> Test_ForcedRandomChars = new List<char>();

	/// <summary>
	/// Active while a matching word waits for its delayed check and during the win animation. The
	/// animation callback turns it off again.
	/// </summary>
	[SerializeField] public GameObject PlayerBlocker;

	/// <summary>
	/// The confetti object and its three particle systems are started only in the win animation
	/// callback.
	/// </summary>
	[SerializeField] GameObject ConffetiGO;
	[SerializeField] ParticleSystem Conffeti1;
	[SerializeField] ParticleSystem Conffeti2;
	[SerializeField] ParticleSystem Conffeti3;


	public int TestLevel = 1;

	/// <summary>
	/// Set when every slot is filled and a check is due. Clicking a preview key clears it, so a
	/// pending check does nothing. GiveHint refuses to run while it is set.
	/// </summary>
	bool HasToCheckEndGame = false;
	/// <summary>
	/// Non-null while a delayed end-game check is pending, so CheckEndGame never starts a second
	/// one. The coroutine nulls it when it finishes.
	/// </summary>
	Coroutine CheckEndgameCoroutine;

	protected override void Awake() {
		base.Awake();
	}

	/// <summary>
	/// Each registration here is matched by an unregistration in OnDisable, so a disabled
	/// controller gets no clicks.
	/// </summary>
	protected override void OnEnable() {
		base.OnEnable();
		GEvent<GEvent_KeyBoardKeyClicked>.RegisterListener(OnKeyBoardKeyClicked);
		GEvent<GEvent_PreviewKeyClicked>.RegisterListener(OnPreviewKeyClicked);
		GEvent<GEvent_PlayerWinPanel_ContinueCliked>.RegisterListener(WinPanelButtonClicked);
	}

	protected override void OnDisable() {
		base.OnDisable();
		GEvent<GEvent_KeyBoardKeyClicked>.UnregisterListener(OnKeyBoardKeyClicked);
		GEvent<GEvent_PreviewKeyClicked>.UnregisterListener(OnPreviewKeyClicked);
		GEvent<GEvent_PlayerWinPanel_ContinueCliked>.UnregisterListener(WinPanelButtonClicked);
		// The banner is hidden whenever the controller is disabled, because ShowBannerAfterWaiting
		// may have shown it.
		if (AdManager_Template.i != null) {
			AdManager_Template.i.HideBanner();
		}
	}

	void debug_KeyRemoved(GEvent_KeyRemoved info)
	{
		Trace.Log(info.Description);
	}

	protected override void Start() {
		// Resets the unlock animation marker. LevelFinished may set it to the next tile.
		GameFlow.i.Profile.UnlockTileAnimation = -1;

		InitializeKeyBoard();
		InitializePreview();
		InitializeTwoImagesPanel();

		// Show Tutorial first
		bool hasToPlayTutorial = TutorialManager.i.RunTutorials(currentSession.Parameters.ID);
		// Then TIRED and wait for ad if available someway
		if(!GameFlow.i.Profile.NoAds && !GameController_Template.i.currentSession.ThisSessionAlreadyGotInterstitial)
        {
			// If its ad time, EXISTS an ad manager, and theres tutorial...
			if (AdManager_Template.i != null)
				AdManager_Template.i.CheckInterstitial(currentSession.Parameters.ID, hasToPlayTutorial);
			// The flag is set even when no ad manager exists, so a later Start in the same session
			// skips the interstitial check.
			GameController_Template.i.currentSession.ThisSessionAlreadyGotInterstitial = true;
		}
		
		if (AdManager_Template.i != null)
			this.StartCoroutine(ShowBannerAfterWaiting());
	}

	/// <summary>
	/// Waits one frame so tutorials started in Start count as active. It then polls every frame
	/// until no interstitial is pending and no tutorial is active, then waits 0.3 seconds before
	/// showing the banner. Start launches it only when AdManager_Template.i exists.
	/// </summary>
	IEnumerator ShowBannerAfterWaiting()
    {
		yield return null;
		bool tut = Tutorial.IsAnyTutorialActive();
		while (LoadingScreenManager.WaitInterstitial || tut)
        {
			tut = Tutorial.IsAnyTutorialActive();
			yield return null;
        }
		yield return new WaitForSeconds(.3f);
		AdManager_Template.i.ShowBanner();
		AdManager_Template.i.CheckTiredPopUp(currentSession.Parameters.ID);
	}

	void InitializeKeyBoard() {
		GEvent_InitializeKeyBoard info = new GEvent_InitializeKeyBoard();
		info.session = currentSession;
		info.Description = "GameController: Initialize KeyBoard";
		info.FireEvent();
	}

	void InitializePreview() {
		GEvent_InitializePreview info = new GEvent_InitializePreview();
		info.session = currentSession;
		info.Get_SpriteDelegate = GetSpriteFromDictionary;
		info.EmptyPreviewSprite = PreviewEmptySprite;
		info.Description = "GameController: Initialize Preview";
		info.FireEvent();
	}

	void InitializeTwoImagesPanel() {
		GEvent_ImageTwoImagesPanelInitialize info = new GEvent_ImageTwoImagesPanelInitialize();
		info.Image1Key = currentSession.Parameters.Image1;
		info.Image2Key = currentSession.Parameters.Image2;
		info.Description = "GameController: Initialize TwoImagesPanel";
		info.FireEvent();
	}

	/// <summary>
	/// Index of the first empty preview slot, or PreviewChars.Count when none is empty. For
	/// example, slots [A, empty, C] give 1 and [A, B, C] give 3. Callers compare the result with
	/// the word length to tell whether every slot is filled.
	/// </summary>
	public int NextPreviewCharPointer {
		get {
			int nextCharPointer = 0;
			bool pointerFound = false;
			var chars = currentSession.PreviewChars;
			for (int i = 0; i < chars.Count; i++) {
				if (!chars[i].HasValue) {
					nextCharPointer = i;
					pointerFound = true;
					break;
				}
			}

			if (!pointerFound) {
				nextCharPointer = chars.Count;
			}

			return nextCharPointer;
		}
	}

	/// <summary>
	/// Concatenates slot characters up to the first empty slot. [C, A, empty, T] gives "CA", so the
	/// word matches the target only when all slots are filled.
	/// </summary>
	public string Constructed_PreviewWord {
		get {
			string str = string.Empty;
			for (int i = 0; i < currentSession.PreviewChars.Count; i++) {
				if (!currentSession.PreviewChars[i].HasValue) {
					break;
				}

				var kdata = currentSession.PreviewChars[i].Value;
				str += kdata.Char;
			}

			return str;
		}
	}

	/// <summary>
	/// Ignores clicks once every slot is filled. Otherwise it marks the first unselected keyboard
	/// entry at the clicked position as selected at the next free slot.
	/// </summary>
	void OnKeyBoardKeyClicked(GEvent_KeyBoardKeyClicked info) {
		if (NextPreviewCharPointer >= currentSession.Parameters.Word.Length) {
			return;
		}

		KeyData data = info.data;
		var keys = currentSession.KeyboardCharacters_list;
		int arrayPointer = 0;
		for (int c = 0; c < currentSession.KeyboardCharacters_list.Count; c++) {
			if (keys[c].Selected)
            {
				continue;
			}

			if (keys[c].KeyBoard_Position == data.KeyBoard_Position)
			{
				arrayPointer = c;
				break;
			}
		}

		KeyData d = keys[arrayPointer];
		d.Selected = true;
		d.Selected_Position = NextPreviewCharPointer;
		// KeyData is a struct (it is used as KeyData?), so the modified copy must be written back
		// or the list keeps the old value.
		keys[arrayPointer] = d;

		GEvent_KeyAdded GEData = new GEvent_KeyAdded();
		GEData.data = d;
		GEData.emptySprite = PreviewEmptySprite;
		GEData.sprite = GetSpriteFromDictionary(d.ImageKey, d.Char, false);
		GEData.NonFreeSprite = GEData.sprite;
		GEData.Description = "GameController: KeyAdded= " + d.Char
			+ " (preview: " + NextPreviewCharPointer + ")"
			+ " (keyboard: " + d.KeyBoard_Position + ")";

		GEData.FireEvent();
		// NextPreviewCharPointer is re-read here, after listeners have handled KeyAdded. Reaching
		// the word length means the last slot was just filled.
		if (NextPreviewCharPointer >= currentSession.Parameters.Word.Length) {
			CheckEndGame();
		}
	}

	/// <summary>
	/// Cancels any pending end-game check before removing the key. Removing a letter during the
	/// 0.7-second wait therefore produces no win or no-win verdict.
	/// </summary>
	void OnPreviewKeyClicked(GEvent_PreviewKeyClicked info) {
		HasToCheckEndGame = false;
		if (CheckEndgameCoroutine != null)
        {
			StopCoroutine(CheckEndgameCoroutine);
			CheckEndgameCoroutine = null;
        }
			
		
		RemoveKeyFromPreview(info.data);
	}

	/// <summary>
	/// Finds the selected keyboard entry with the same keyboard position and clears its selection,
	/// setting Selected_Position to -1. With ignoreEvent the view is not told.
	/// </summary>
	void RemoveKeyFromPreview(KeyData key, bool ignoreEvent = false) {
		int arrayPointer = 0;
		for (int i = 0; i < currentSession.KeyboardCharacters_list.Count; i++) {
            if (currentSession.KeyboardCharacters_list[i].Selected)
            {
				if (currentSession.KeyboardCharacters_list[i].KeyBoard_Position == key.KeyBoard_Position)
                {
					arrayPointer = i;
					break;
				}
			}
		}

		KeyData d = currentSession.KeyboardCharacters_list[arrayPointer];
		d.Selected = false;
		d.Selected_Position = -1;
		currentSession.KeyboardCharacters_list[arrayPointer] = d;

		if (ignoreEvent) {
			return;
		}

		GEvent_KeyRemoved GEData = new GEvent_KeyRemoved();
		GEData.data = d;
		// The slot index comes from the caller's copy of key, because d's Selected_Position has
		// already been reset to -1.
		GEData.PreviewPosition = key.Selected_Position;
		GEData.emptySprite = PreviewEmptySprite;
		GEData.sprite = GetSpriteFromDictionary(d.ImageKey, d.Char, false);
		GEData.Description = "GameController: KeyRemoved= " + d.Char
			+ " (preview: " + NextPreviewCharPointer + ")"
			+ " (keyboard: " + d.KeyBoard_Position + ")";

		GEData.FireEvent();
	}

	public void PlayerWon_Debug() {
	}

	/// <summary>
	/// Fires PlayerWon, stops tutorials for this level, records the finish and blocks input. After
	/// 0.3 seconds it starts the preview win animation. The animation's callback opens the win
	/// panel, unblocks input, plays the sound and starts the confetti.
	/// </summary>
	void PlayerWon() {
		GEvent_PlayerWon info = new GEvent_PlayerWon();
		info.Description = "GameController: PlayerWon";
		info.session = currentSession;
		info.FireEvent();


		TutorialManager.i.NoMoreTutorialsThisLevel = true;

		LevelFinished();

		PlayerBlocker.SetActive(true);

		
		StartCoroutine(_waitFor(.3f, () =>
		{
			GEvent_PreviewPlayerWon_StartAnimacion playerwoninfo = new GEvent_PreviewPlayerWon_StartAnimacion();
			playerwoninfo.Description = "GAMECONTROLLER: Launching PrewviewPlayerWon Animation";
			playerwoninfo.Callback = () =>
			{
				PopUp_Template.ShowAdvancedPopUp(PopUp.WINPANEL_ADV_POPUP);
				PlayerBlocker.SetActive(false);
				if (SoundSystem.i != null)
				{
					SoundSystem.i.PlayClipAlias("levelCompleted");
				}
				ConffetiGO.SetActive(true);
				Conffeti1.Play();
				Conffeti2.Play();
				Conffeti3.Play();				
			};
			playerwoninfo.FireEvent();

		}));
	}

	// To guarantee event execution
	void CheckEndGame() {
		// A repeated call while a check is pending only raises the flag again. A new check blocks
		// input at once when the word already matches. After 0.7 seconds it runs only if the flag
		// survived, compares the word again and fires PlayerWon or PlayerNotWon. Both the flag and
		// the handle are then cleared.
		HasToCheckEndGame = true;

		if (CheckEndgameCoroutine == null)
        {
			if (Constructed_PreviewWord == currentSession.Parameters.Word)
			{
				PlayerBlocker.SetActive(true);
			}
			CheckEndgameCoroutine = StartCoroutine(_waitFor(.7f, () => {
				if (HasToCheckEndGame) {
					if (Constructed_PreviewWord == currentSession.Parameters.Word) {
						PlayerWon();
					}
					else
					{
						GEvent_PlayerNotWon info = new GEvent_PlayerNotWon();
						info.Description = "GameController: PlayerWon";
						info.session = currentSession;
						info.FireEvent();
					}
				}

				HasToCheckEndGame = false;
				CheckEndgameCoroutine = null;
			}));
		}
		
	}

	/// <summary>
	/// WaitForSeconds uses scaled time. Stopping this coroutine before the delay ends means act
	/// never runs.
	/// </summary>
	IEnumerator _waitFor(float delay, Action act) {
		yield return new WaitForSeconds(delay);
		if (act != null) {
			act();
        }
    }

	void WinPanelButtonClicked(GEvent_PlayerWinPanel_ContinueCliked info) {
		Post_LevelFinished();
	}

	/// <summary>
	/// Hides the banner and reports the level as aborted, with its tile, level, ID and coins,
	/// before the base class leaves the level.
	/// </summary>
	public override void PlayerBackToMenu()
	{
		if (AdManager_Template.i != null)
		{
			AdManager_Template.i.HideBanner();
		}
		LevelSession lastSess = GameFlow.i.CurrentSession;
		if (Analytics_Template.i != null)
		{
			Analytics_Template.i.LevelAborted(lastSess.Tile, lastSess.Level, lastSess.Parameters.ID, lastSess.CoinsGained);
		}
		base.PlayerBackToMenu();
	}

	/// <summary>
	/// In a test instance it only logs and returns, so no rewards, analytics or base finish happen.
	/// Coins and power are added only when a currency manager exists.
	/// </summary>
	public override void LevelFinished()
	{
		if (GameFlow.isThisInstanceTest)
		{
			Trace.LogWarning("LEVEL FINISHED!");
			return;
		}
		
		LevelSession lastSess = GameFlow.i.CurrentSession;

		if (CurrencyManager_Template.i != null)
		{
			lastSess.CoinsGained += RemoteConfigManager.COINS_PER_LEVEL;
			lastSess.PowerGained += CurrencyManager_Template.i.GetCost("PlayerWon_Score");
		}

        if (Analytics_Template.i != null)
        {
            // Track Hints
            Analytics_Template.i.Report_Hint(lastSess.HintsTaken,lastSess.Parameters.ID);

			// Track First_Play (based on level pos, not level id)
            Analytics_Template.i.LevelFinished_stat();
        }
		
		// When the finished level is the last on its tile, the next tile's unlock animation is
		// queued. This happens only when an ad manager is present.
		if (AdManager_Template.i!= null && lastSess.LastLevelOnTile)
			GameFlow.i.Profile.UnlockTileAnimation = lastSess.Tile + 1;

		int lvl = currentSession.Parameters.ID;

		Analytics.LastLevelPlayed = currentSession.Parameters.ID;

		base.LevelFinished();

		// For IDs divisible by five (5, 10, 15 and so on), the Money balance is reported after
		// base.LevelFinished has run.
		if(lvl%5==0 && CurrencyManager_Template.i != null && Analytics_Template.i != null)
        {
			int coins = CurrencyManager_Template.i.GetCurrency("Money");
			Analytics_Template.i.LevelCoins(lvl, coins);
		}
		

		
	}

	/// <summary>
	/// These overrides only call the base implementation.
	/// </summary>
	protected override void PlayerWon_NoLevelsMenu_GoToNextLevel() {
		base.PlayerWon_NoLevelsMenu_GoToNextLevel();
	}

	protected override void PlayerWon_NoLevelsMenu_BackToMenu() {
		base.PlayerWon_NoLevelsMenu_BackToMenu();
	}

	protected override void PlayerLost_NoLevelsMenu_BackToMenu() {
		base.PlayerLost_NoLevelsMenu_BackToMenu();
	}

	protected override void PlayerLost_NoLevelsMenu_RestartLevel() {
		base.PlayerLost_NoLevelsMenu_RestartLevel();
	}

	protected override void PlayerLost_LevelsMenu_BackToMenu() {
		base.PlayerLost_LevelsMenu_BackToMenu();
	}

	protected override void PlayerLost_LevelsMenu_RestartLevel() {
		base.PlayerLost_LevelsMenu_RestartLevel();
	}

	protected override void PlayerWon_LevelsMenu_GoToNextLevel() {
		base.PlayerWon_LevelsMenu_GoToNextLevel();
	}

	protected override void PlayerWon_LevelsMenu_BackToMenu() {
		base.PlayerWon_LevelsMenu_BackToMenu();
	}


	/// <summary>
	/// Returns with no cost while the session is new or an end-game check is pending. A free
	/// tutorial hint consumes its flag and ends the tutorial. Otherwise HINT_COST Money is charged,
	/// and if that fails, a toast and the rewarded popup set to NoCoins are shown instead.
	/// </summary>
	public void GiveHint() {
		if (currentSession.NewSession)
		{
			return;
		}

		if (HasToCheckEndGame)
        {
			return;
        }
	
		if (TutorialManager.i.Tutorial_Hint_Free)
		{
			TutorialManager.i.Tutorial_Hint_Free = false;
			TutorialManager.i.FinishActiveTutorial();

			hint();
			QuestManager_Template.i.ValidateAllConditions("HINT");
			SoundSystem.i.PlayClipAlias("hint");
		}
		else
		{
			if (CurrencyManager_Template.i.RemoveCurrency_UpdateUIAnimate("Money",RemoteConfigManager.HINT_COST))
			{
				SoundSystem.i.PlayClipAlias("hint");
				hint();
				QuestManager_Template.i.ValidateAllConditions("HINT");
			}
			else
			{
				SoundSystem.i.PlayClipAlias("noclick");
				// Players with ads enabled get the "Default_Ads" toast style.
				if (!GameFlow.i.Profile.NoAds)
					Toast.ShowToast(Localization.Translate("<NOTENOUGHCOINS>"), "Default_Ads");
				else
					Toast.ShowToast(Localization.Translate("<NOTENOUGHCOINS>"));
				
				
				Reward_PopUp.PopUpType = Reward_PopUp.Reward_PopUpType.NoCoins;
				PopUp_Template.ShowAdvancedPopUp("RewardedPopUp");
			}
		}
	}


	/// <summary>
	/// Chooses a slot, then fills it with the letter that slot needs. If the slot's key already has
	/// the right letter, it is only marked free. If the slot holds a wrong key, that key is removed
	/// first. Then an unused keyboard key is placed, or else a misplaced selected key is moved
	/// here.
	/// </summary>
	void hint()
	{
		bool filled;
		int emptyPreviewCharPointer = hint_RandomNoFreeKey(out filled);

		// The needed letter is the target word's character at that slot, turned into a string to
		// match KeyData.Char.
		string theLetterNeeded = currentSession.Parameters.Word[emptyPreviewCharPointer].ToString();

		if(filled)
        {
			KeyData hintedPreviewKey = currentSession.PreviewChars[emptyPreviewCharPointer].Value;
			if(hintedPreviewKey.Char == theLetterNeeded)
            {
				// ole! The same key has been found and will be free
				hintedPreviewKey.isFree = true;
				currentSession.PreviewChars[emptyPreviewCharPointer] = hintedPreviewKey;
				// The keyboard entry is found by keyboard position, so it gets the same free state
				// as the preview slot.
				currentSession.KeyboardCharacters_list[currentSession.KeyboardCharacters_list.FindIndex(k => k.KeyBoard_Position == hintedPreviewKey.KeyBoard_Position)] = hintedPreviewKey;

				GEvent_Hint_SameFound info = new GEvent_Hint_SameFound();
				info.data = hintedPreviewKey;
				info.Description = "GameController: Hints: Same hint found";
				info.emptySprite = PreviewEmptySprite;
				info.sprite = GetSpriteFromDictionary(hintedPreviewKey.ImageKey, hintedPreviewKey.Char, true);
				info.NonFreeSprite = GetSpriteFromDictionary(hintedPreviewKey.ImageKey, hintedPreviewKey.Char, false);
				info.FireEvent();
				return;
            }
			else
            {
				// Damn! Sorry we are going to remove a non-free key in order to put a new one!
				RemoveKeyFromPreview(hintedPreviewKey);
            }
        }



		KeyData? key = null;
		for (int i = 0; i < currentSession.KeyboardCharacters_list.Count; i++) {
			KeyData k = currentSession.KeyboardCharacters_list[i];

			// First pass: the first unselected, non-free keyboard key with the needed letter is
			// marked free and selected at the slot, and KeyAdded carries both its free and normal
			// sprites.
			if (!k.Selected && !k.isFree && k.Char == theLetterNeeded) {
                KeyData d = currentSession.KeyboardCharacters_list[i];
				d.isFree = true;
				d.Selected = true;
				d.Selected_Position = emptyPreviewCharPointer;
				currentSession.KeyboardCharacters_list[i] = d;
				key = currentSession.KeyboardCharacters_list[i];
				GEvent_KeyAdded GEData = new GEvent_KeyAdded();
				GEData.data = d;
				GEData.emptySprite = PreviewEmptySprite;
				GEData.sprite = GetSpriteFromDictionary(d.ImageKey, d.Char, true);
				GEData.NonFreeSprite = GetSpriteFromDictionary(d.ImageKey, d.Char, false);
				GEData.Description = "GameController: KeyAdded (HINT) = " + d.Char
				+ " (preview: " + NextPreviewCharPointer + ")"
				+ " (keyboard: " + d.KeyBoard_Position + ")";

				GEData.FireEvent();
				if (NextPreviewCharPointer >= currentSession.Parameters.Word.Length) {
					CheckEndGame();
				}

				GEvent_Hint info = new GEvent_Hint();
				info.Description = "Hint Succesfully Given";
				info.FireEvent();

				break;
			}
		}

		// Second pass, used only when no unused key was found: a selected, non-free key with the
		// letter that is not on its right spot is moved to the slot. Its old slot is sent so the
		// view can animate the move.
		if (!key.HasValue) {
			for (int i = 0; i < currentSession.KeyboardCharacters_list.Count; i++) {
				KeyData k = currentSession.KeyboardCharacters_list[i];

		        // Has this key been selected but its on a different place in the preview?, then move it
				// otherwise, we will insert a different letter.
				if (k.Selected && !k.isFree && k.Char == theLetterNeeded && !currentSession.IsThisKeyOnTheRightSpot(k)) {
					KeyData d = currentSession.KeyboardCharacters_list[i];

					// Keep Track of where was this character, to move it on the screen
					int lastselectedPosition = d.Selected_Position;

					d.isFree = true;
					d.Selected = true;
					d.Selected_Position = emptyPreviewCharPointer;
					currentSession.KeyboardCharacters_list[i] = d;
					key = currentSession.KeyboardCharacters_list[i];

					GEvent_Hint_MoveLetterInsidePreview GEData = new GEvent_Hint_MoveLetterInsidePreview();
					GEData.data = d;
					GEData.emptySprite = PreviewEmptySprite;
					GEData.sprite = GetSpriteFromDictionary(d.ImageKey, d.Char, true);
					GEData.NonFreeSprite = GetSpriteFromDictionary(d.ImageKey, d.Char, false);
					GEData.Description = "GameController: Hint: -> A Key was wrong, moving it!";
					GEData.LastSelectedPosition = lastselectedPosition;

					GEData.FireEvent();
					if (NextPreviewCharPointer >= currentSession.Parameters.Word.Length) {
						CheckEndGame();
					}

					GEvent_Hint info = new GEvent_Hint();
					info.Description = "Hint Succesfully Given";
					info.FireEvent();

					break;
				}
			}
		}

		// HintsTaken grows even when neither pass found a key.
		GameFlow.i.CurrentSession.HintsTaken++;

		if (!key.HasValue) {
			
			Trace.LogError("Hints: Error At Giving Hints, Key not found.");
			return;
		}
	}

	/// <summary>
	/// Visits slot indices in the order given by Shuffle. It returns the first slot that is empty
	/// (filled false) or that holds a non-free key not on its right spot (filled true). With slots
	/// [free A, empty, misplaced B], it returns 1 or 2 depending on the order. If no slot
	/// qualifies, it returns PreviewChars.Count with filled false.
	/// </summary>
	int hint_RandomNoFreeKey(out bool filled)
    {
		filled = false;
		int nextCharPointer = 0;
		bool pointerFound = false;
		var chars = currentSession.PreviewChars;

		List<int> listpointer = new List<int>();
		for(int i = 0; i < chars.Count; i++)
        {
			listpointer.Add(i);
        }
        listpointer.Shuffle();
		for (int i = 0; i < listpointer.Count; i++)
        {
			int point = listpointer[i];
			if (!chars[point].HasValue)
			{
				nextCharPointer = point;
				pointerFound = true;
				break;
			}
            else
            {
				KeyData k = chars[point].Value;
				if (!k.isFree && !currentSession.IsThisKeyOnTheRightSpot(k))
                {
					nextCharPointer = point;
					pointerFound = true;
					filled = true;
					break;
                }
            }
		}

		if (!pointerFound)
		{
			nextCharPointer = chars.Count;
		}

		return nextCharPointer;
	}

	int hint_NextNoFreeKey(out bool filled) {
		filled = false;
		int nextCharPointer = 0;
		bool pointerFound = false;
		var chars = currentSession.PreviewChars;
		for (int i = 0; i < chars.Count; i++) {
			if (!chars[i].HasValue) {
				nextCharPointer = i;
				pointerFound = true;
				break;
			}
			else
            {
				if(!chars[i].Value.isFree)
                {
					nextCharPointer = i;
					pointerFound = true;
					filled = true;
					break;
                }
            }
		}

		if (!pointerFound) {
			nextCharPointer = chars.Count;
		}

		return nextCharPointer;
	}

	public void OpenSettingsPanel() {
		// The settings popup opens only when no other popup is active, so the two are never
		// stacked.
		if (!PopUp_Template.IsAnyPopUpActive()) {
			PopUp_Template.ShowAdvancedPopUp(PopUp.SETTINGS_ADV_POPUP);
		}
	}

	/// <summary>
	/// Stores whether the rate popup was shown in ThisLevelHadRate and returns the same value.
	/// </summary>
	public bool CheckRatePopup_child(bool ShowPopUp = true) {
		ThisLevelHadRate = CheckRatePopup(ShowPopUp);
		return ThisLevelHadRate;
	}

	/// <summary>
	/// Builds the letter image key from a colour prefix plus the character. Free keys always use
	/// blue, so Green "A" gives "g_A" when not free and "b_A" when free. An unlisted colour gives
	/// the bare character.
	/// </summary>
	public static Sprite GetSpriteFromDictionary(ImgKeyEnum imgenum, string c, bool itsFree)
    {
		if (itsFree)
        {
			imgenum = ImgKeyEnum.Blue;
        }
		string prefix = string.Empty;
		switch(imgenum)
        {
			case ImgKeyEnum.Green: prefix = "g_"; break;
			case ImgKeyEnum.Pink: prefix = "p_"; break;
			case ImgKeyEnum.Orange: prefix = "o_"; break;
			case ImgKeyEnum.Blue: prefix = "b_"; break;
			default: break;
        }
		prefix += c;
		return ImageDicctionary.GetLetterImage(prefix);
	}
}

/// <summary>
/// Fired by hint after a key has been added or moved.
/// </summary>
public class GEvent_Hint : GEvent<GEvent_Hint>
{
}

public class GEvent_PlayerWon : GEvent<GEvent_PlayerWon>
{
	public LevelSession session;
}

public class GEvent_PlayerNotWon : GEvent<GEvent_PlayerNotWon>
{
	public LevelSession session;
}

/// <summary>
/// sprite is the free (blue) image and NonFreeSprite is the key's own colour.
/// </summary>
public class GEvent_Hint_SameFound : GEvent<GEvent_Hint_SameFound>
{
	public KeyData data;
	public Sprite sprite;
	public Sprite emptySprite;
	public Sprite NonFreeSprite;
}

/// <summary>
/// LastSelectedPosition is the slot the moved key occupied before the hint.
/// </summary>
public class GEvent_Hint_MoveLetterInsidePreview : GEvent<GEvent_Hint_MoveLetterInsidePreview>
{
	public KeyData data;
	public Sprite sprite;
	public Sprite emptySprite;
	public Sprite NonFreeSprite;
	public int LastSelectedPosition;
}
