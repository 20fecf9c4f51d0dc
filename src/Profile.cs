/*
 * Keeps a player's progress separately for six languages (ES, EN, PT, FR, RU, DE), with one
 * serialized field per language for each kind of value. Every overridden property picks its field
 * from Localization.SelectedLanguage at the moment of the call, and Unknown or any other language
 * falls back to English. Adapt_Old2Images rebuilds all six histories from level numbers kept in
 * PlayerPrefs and sets the Score currency to match. After the game is beaten, EndGame_RandomLevel
 * draws levels from a per-language pool without repeats, and EndGame_Dificulty turns a growing
 * counter into a slowly rising difficulty. Session results and the share reward are passed on as
 * currency to CurrencyManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Profile : Profile_Template
{
    #region SERIALIZED___PROPERTIES

    /// <summary>
    /// Completed-level records, one list per language; LevelHistory reads and writes only the list
    /// of the selected language, while AmountOfLevelsPlayed sums all six.
    /// </summary>
    [SerializeField]
    List<LevelProfile> history_ES;
    [SerializeField]
    List<LevelProfile> history_EN;
    [SerializeField]
    List<LevelProfile> history_PT;
    [SerializeField]
    List<LevelProfile> history_FR;
    [SerializeField]
    List<LevelProfile> history_RU;
    [SerializeField]
    List<LevelProfile> history_DE;
    /// <summary>
    /// Per-language beaten flags, exposed through GameBeated and set to true by CheatTo when a
    /// migrated level count reaches the maximum.
    /// </summary>
    [SerializeField]
    bool gamebeated_ES;
    [SerializeField]
    bool gamebeated_EN;
    [SerializeField]
    bool gamebeated_PT;
    [SerializeField]
    bool gamebeated_RU;
    [SerializeField]
    bool gamebeated_FR;
    [SerializeField]
    bool gamebeated_DE;


    /// <summary>
    /// Per-language flags that are read and written only through GameGotNewLevels.
    /// </summary>
    [SerializeField]
    bool gameGotNewLevels_ES;
    [SerializeField]
    bool gameGotNewLevels_EN;
    [SerializeField]
    bool gameGotNewLevels_PT;
    [SerializeField]
    bool gameGotNewLevels_RU;
    [SerializeField]
    bool gameGotNewLevels_FR;
    [SerializeField]
    bool gameGotNewLevels_DE;

    /// <summary>
    /// Per-language values behind UnlockTileAnimation; each starts at -1 until that property's
    /// setter changes it for the selected language.
    /// </summary>
    [SerializeField]
    int _UnlockTileAnimation_EN = -1;
    [SerializeField]
    int _UnlockTileAnimation_ES = -1;
    [SerializeField]
    int _UnlockTileAnimation_DE = -1;
    [SerializeField]
    int _UnlockTileAnimation_PT = -1;
    [SerializeField]
    int _UnlockTileAnimation_FR = -1;
    [SerializeField]
	int _UnlockTileAnimation_RU = -1;


	/// <summary>
	/// Per-language counters that EndGame_Dificulty increments before converting them into a
	/// difficulty.
	/// </summary>
	[SerializeField]
	int _endgameDificulty_EN;
	[SerializeField]
	int _endgameDificulty_DE;
	[SerializeField]
	int _endgameDificulty_ES;
	[SerializeField]
	int _endgameDificulty_FR;
	[SerializeField]
	int _endgameDificulty_PT;
	[SerializeField]
	int _endgameDificulty_RU;

	/// <summary>
	/// Per-language pools of level numbers not yet drawn by EndGame_RandomLevel; each is null until
	/// the endgameRandomLevels getter first fills the current one.
	/// </summary>
	[SerializeField]
	List<int> _engameRandomLevels_EN;
	[SerializeField]
	List<int> _engameRandomLevels_ES;
	[SerializeField]
	List<int> _engameRandomLevels_PT;
	[SerializeField]
	List<int> _engameRandomLevels_RU;
	[SerializeField]
	List<int> _engameRandomLevels_FR;
	[SerializeField]
	List<int> _engameRandomLevels_DE;

	[SerializeField]
	public int ShowTiredPanel_WaitLevels = 2;

	[SerializeField]
	public int NumberOfIntertitials;

	[SerializeField]
	public bool DailyGiftSaw;

	[SerializeField]
	public int NumberOfRewardeds;

	#endregion

	#region CONSTRUCTOR

	/// <summary>
	/// Sets all six beaten flags to false and gives each language an empty history, so LevelHistory
	/// and AmountOfLevelsPlayed have lists to work with from the start; the other per-language
	/// fields keep their declared defaults.
	/// </summary>
	public Profile(int version) : base(version)
    {
        this.gamebeated_DE = false;
        this.gamebeated_EN = false;
        this.gamebeated_ES = false;
        this.gamebeated_PT = false;
        this.gamebeated_RU = false;
        this.gamebeated_FR = false;

        this.history_EN = new List<LevelProfile>();
        this.history_ES = new List<LevelProfile>();
        this.history_DE = new List<LevelProfile>();
        this.history_FR = new List<LevelProfile>();
        this.history_RU = new List<LevelProfile>();
        this.history_PT = new List<LevelProfile>();

        this.DailyGiftSaw = false;
    }

    /// <summary>
    /// Applies the same per-language setup as the version-only constructor, on top of the name,
    /// coins, power, settings, levels and version handed to the base.
    /// </summary>
    public Profile(string profileName, int coins, int power, PlayerConfig settings, List<LevelProfile> levels, int version)
        : base(profileName, coins, power, settings, levels, version)
    {
        this.gamebeated_DE = false;
        this.gamebeated_EN = false;
        this.gamebeated_ES = false;
        this.gamebeated_PT = false;
        this.gamebeated_RU = false;
        this.gamebeated_FR = false;

        this.history_EN = new List<LevelProfile>();
        this.history_ES = new List<LevelProfile>();
        this.history_DE = new List<LevelProfile>();
        this.history_FR = new List<LevelProfile>();
        this.history_RU = new List<LevelProfile>();
        this.history_PT = new List<LevelProfile>();

        this.DailyGiftSaw = false;
    }

    /// <summary>
    /// Each history is copied into a new list, so adding or removing entries on one profile's
    /// history leaves the other profile's list unchanged.
    /// </summary>
    public Profile(Profile p)
        : base(p)
    {
        this.gamebeated_DE = p.gamebeated_DE;
        this.gamebeated_EN = p.gamebeated_EN;
        this.gamebeated_ES = p.gamebeated_ES;
        this.gamebeated_PT = p.gamebeated_PT;
        this.gamebeated_RU = p.gamebeated_RU;
        this.gamebeated_FR = p.gamebeated_FR;

        this.history_EN = new List<LevelProfile>(p.history_EN);
        this.history_ES = new List<LevelProfile>(p.history_ES);
        this.history_DE = new List<LevelProfile>(p.history_DE);
        this.history_FR = new List<LevelProfile>(p.history_FR);
        this.history_RU = new List<LevelProfile>(p.history_RU);
        this.history_PT = new List<LevelProfile>(p.history_PT);

        this.DailyGiftSaw = p.DailyGiftSaw;
    }

    #endregion

    public override string SAVE_FILE
    {
        get { return "ProfileFile.dat"; }
    }


    /// <summary>
    /// Counts records across all six language histories and treats a null list as zero; for
    /// example, 10 English and 4 Spanish records give 14, whatever language is selected.
    /// </summary>
    public int AmountOfLevelsPlayed
    {
        get
        {
            int count = 0;
            if (this.history_ES != null)
                count += this.history_ES.Count;
            if (this.history_EN != null)
                count += this.history_EN.Count;
            if (this.history_PT != null)
                count += this.history_PT.Count;
            if (this.history_FR != null)
                count += this.history_FR.Count;
            if (this.history_RU != null)
                count += this.history_RU.Count;
            if (this.history_DE != null)
                count += this.history_DE.Count;
            return count;
        }
    }

    #region OVERRIDE_SERIALIZED_PROPERTIES

    /// <summary>
    /// The language is read at the moment of the call, so a list read under one language and
    /// assigned back after a language change lands in the other language's slot.
    /// </summary>
    public override List<LevelProfile> LevelHistory
    {
        get
        {
            var list = this.getHistoryCandidate();
            // When the selected slot is null, a new empty list is returned but not stored, so
            // entries added to it are kept only if the list is assigned back through the setter.
            if (list == null)
            {
                list = new List<LevelProfile>();
            }

            return list;
        }
        set
        {
            this.setHistoryCandidate(value);
        }
    }

    /// <summary>
    /// Maps the selected language to its history field, and Unknown or any language beyond the six
    /// falls back to English. The same mapping is repeated in every per-language property below and
    /// has to stay identical in all of them.
    /// </summary>
    List<LevelProfile> getHistoryCandidate()
    {
        List<LevelProfile> candidate = null;
        switch (Localization.SelectedLanguage)
        {
            case SystemLanguage.English:
                candidate = this.history_EN;
                break;
            case SystemLanguage.French:
                candidate = this.history_FR;
                break;
            case SystemLanguage.German:
                candidate = this.history_DE;
                break;
            case SystemLanguage.Portuguese:
                candidate = this.history_PT;
                break;
            case SystemLanguage.Russian:
                candidate = this.history_RU;
                break;
            case SystemLanguage.Spanish:
                candidate = this.history_ES;
                break;
            case SystemLanguage.Unknown:
                candidate = this.history_EN;
                break;
            default:
                candidate = this.history_EN;
                break;
        }
        return candidate;
    }

    /// <summary>
    /// Mirrors getHistoryCandidate; a null value is stored as given, and the getter then hands out
    /// empty lists for that language until a new list is assigned.
    /// </summary>
    void setHistoryCandidate(List<LevelProfile> value)
    {
        switch (Localization.SelectedLanguage)
        {
            case SystemLanguage.English:
                this.history_EN = value;
                break;
            case SystemLanguage.French:
                this.history_FR = value;
                break;
            case SystemLanguage.German:
                this.history_DE = value;
                break;
            case SystemLanguage.Portuguese:
                this.history_PT = value;
                break;
            case SystemLanguage.Russian:
                this.history_RU = value;
                break;
            case SystemLanguage.Spanish:
                this.history_ES = value;
                break;
            case SystemLanguage.Unknown:
                this.history_EN = value;
                break;
            default:
                this.history_EN = value;
                break;
        }
    }

    /// <summary>
    /// Rebuilds every language's history from a level number kept in PlayerPrefs under a
    /// per-language key, capped by that language's maximum level from DBReader. All six calls share
    /// one Score total, and each rebuilt record adds the "PlayerWon_Score" cost, so 10 English and
    /// 5 Spanish records give 15 times that cost.
    /// </summary>
    public void Adapt_Old2Images()
    {
        int Score = 0;
        int OneLevel_Score = CurrencyManager.i.GetCost("PlayerWon_Score");
        // The lambda captures Score, so each call made inside CheatTo raises the local total that
        // is read at the end.
        Action oneLevel = () => { Score += OneLevel_Score; };
        this.history_EN = this.CheatTo(PlayerPrefs.GetInt("pantalla_EN", 0),
                                       DBReader.GetMaxLevel(true, "EN"),
                                       ref this.gamebeated_EN,
                                       oneLevel);
        // The Spanish value is read from a key without a language suffix, unlike the other five.
        this.history_ES = this.CheatTo(PlayerPrefs.GetInt("pantalla", 0),
                                       DBReader.GetMaxLevel(true, "ES"),
                                       ref this.gamebeated_ES,
                                       oneLevel);
        this.history_FR = this.CheatTo(PlayerPrefs.GetInt("pantalla_FR", 0),
                                      DBReader.GetMaxLevel(true, "FR"),
                                      ref this.gamebeated_FR,
                                       oneLevel);
        this.history_DE = this.CheatTo(PlayerPrefs.GetInt("pantalla_DE", 0),
                                       DBReader.GetMaxLevel(true, "DE"),
                                       ref this.gamebeated_DE,
                                       oneLevel);
        this.history_PT = this.CheatTo(PlayerPrefs.GetInt("pantalla_PT", 0),
                                       DBReader.GetMaxLevel(true, "PT"),
                                       ref this.gamebeated_PT,
                                       oneLevel);
        this.history_RU = this.CheatTo(PlayerPrefs.GetInt("pantalla_RU", 0),
                                       DBReader.GetMaxLevel(true, "RU"),
                                       ref this.gamebeated_RU,
                                       oneLevel);
        // Replaces the Score currency with the rebuilt total instead of adding to it.
        CurrencyManager.i.SetCurrency("Score", Score);
    }

    /// <summary>
    /// Builds records for levels 1 through level-1, capped at maxLevel. For example, a stored 11
    /// with maxLevel 50 gives records for levels 1 to 10, calls oneLevel ten times and leaves
    /// gameBeated as it was; a stored 60 is cut to 50, sets gameBeated to true and gives 50
    /// records.
    /// </summary>
    List<LevelProfile> CheatTo(int level,
                               int maxLevel,
                               ref bool gameBeated,
                               Action oneLevel = null)
    {
        // The stored value is one past the last finished level, so a stored 0 or 1 gives an empty
        // list.
        level -= 1;
        if (level > maxLevel)
        {
            level = maxLevel;
        }
        // gameBeated is only ever set to true here and is never reset to false.
        if (level == maxLevel)
        {
            gameBeated = true;
        }
        List<LevelProfile> listHistory = new List<LevelProfile>();
        if (level > 0)
        {
            for (int i = 1; i <= level; i++)
            {
                // Level parameters and tile data come from DBReader for each level index, and the
                // first two entries of the returned array become the third and fourth constructor
                // arguments.
                LevelParameters params_level_i = DBReader.GetLevelParameters(i);
                int[] dataTile = DBReader.GetRelativeLevelAndTile(i);
                LevelProfile lp = new LevelProfile(1f, params_level_i, dataTile[0], dataTile[1]);
                // Each record is marked as not aborted, and its start and finish times are both
                // set to the current time.
                lp.LevelAborted = false;
                lp.LevelFinished = DateTime.Now;
                lp.LevelStarted = DateTime.Now;
                listHistory.Add(lp);
                if (oneLevel != null)
                    oneLevel();
            }
        }
        return listHistory;
    }

    #region OVERRIDE_NON_SERIALIZED_PROPERTIES

    /// <summary>
    /// Reads and writes the beaten flag of the selected language, with the same English fallback as
    /// getHistoryCandidate.
    /// </summary>
    public override bool GameBeated
    {
        get
        {
            switch (Localization.SelectedLanguage)
            {
                case SystemLanguage.English:
                    return this.gamebeated_EN;
                case SystemLanguage.French:
                    return this.gamebeated_FR;
                case SystemLanguage.German:
                    return this.gamebeated_DE;
                case SystemLanguage.Portuguese:
                    return this.gamebeated_PT;
                case SystemLanguage.Russian:
                    return this.gamebeated_RU;
                case SystemLanguage.Spanish:
                    return this.gamebeated_ES;
                case SystemLanguage.Unknown:
                    return this.gamebeated_EN;
                default:
                    return this.gamebeated_EN;
            }
        }
        set
        {
            switch (Localization.SelectedLanguage)
            {
                case SystemLanguage.English:
                    this.gamebeated_EN = value;
                    break;
                case SystemLanguage.French:
                    this.gamebeated_FR = value;
                    break;
                case SystemLanguage.German:
                    this.gamebeated_DE = value;
                    break;
                case SystemLanguage.Portuguese:
                    this.gamebeated_PT = value;
                    break;
                case SystemLanguage.Russian:
                    this.gamebeated_RU = value;
                    break;
                case SystemLanguage.Spanish:
                    this.gamebeated_ES = value;
                    break;
                case SystemLanguage.Unknown:
                    this.gamebeated_EN = value;
                    break;
                default:
                    this.gamebeated_EN = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same per-language routing and English fallback, applied to the new-levels flags.
    /// </summary>
    public override bool GameGotNewLevels
    {
        get
        {
            switch (Localization.SelectedLanguage)
            {
                case SystemLanguage.English:
                    return this.gameGotNewLevels_EN;
                case SystemLanguage.French:
                    return this.gameGotNewLevels_FR;
                case SystemLanguage.German:
                    return this.gameGotNewLevels_DE;
                case SystemLanguage.Portuguese:
                    return this.gameGotNewLevels_PT;
                case SystemLanguage.Russian:
                    return this.gameGotNewLevels_RU;
                case SystemLanguage.Spanish:
                    return this.gameGotNewLevels_ES;
                case SystemLanguage.Unknown:
                    return this.gameGotNewLevels_EN;
                default:
                    return this.gameGotNewLevels_EN;
            }
        }
        set
        {
            switch (Localization.SelectedLanguage)
            {
                case SystemLanguage.English:
                    this.gameGotNewLevels_EN = value;
                    break;
                case SystemLanguage.French:
                    this.gameGotNewLevels_FR = value;
                    break;
                case SystemLanguage.German:
                    this.gameGotNewLevels_DE = value;
                    break;
                case SystemLanguage.Portuguese:
                    this.gameGotNewLevels_PT = value;
                    break;
                case SystemLanguage.Russian:
                    this.gameGotNewLevels_RU = value;
                    break;
                case SystemLanguage.Spanish:
                    this.gameGotNewLevels_ES = value;
                    break;
                case SystemLanguage.Unknown:
                    this.gameGotNewLevels_EN = value;
                    break;
                default:
                    this.gameGotNewLevels_EN = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same per-language routing; a language whose value was never set reads -1.
    /// </summary>
    public override int UnlockTileAnimation
    {
        get
        {
            switch (Localization.SelectedLanguage)
            {
                case SystemLanguage.English:
                    return this._UnlockTileAnimation_EN;
                case SystemLanguage.French:
                    return this._UnlockTileAnimation_FR;
                case SystemLanguage.German:
                    return this._UnlockTileAnimation_DE;
                case SystemLanguage.Portuguese:
                    return this._UnlockTileAnimation_PT;
                case SystemLanguage.Russian:
                    return this._UnlockTileAnimation_RU;
                case SystemLanguage.Spanish:
                    return this._UnlockTileAnimation_ES;
                case SystemLanguage.Unknown:
                    return this._UnlockTileAnimation_EN;
                default:
                    return this._UnlockTileAnimation_EN;
            }
        }
        set
        {
            switch (Localization.SelectedLanguage)
            {
                case SystemLanguage.English:
                    this._UnlockTileAnimation_EN = value;
                    break;
                case SystemLanguage.French:
                    this._UnlockTileAnimation_FR = value;
                    break;
                case SystemLanguage.German:
                    this._UnlockTileAnimation_DE = value;
                    break;
                case SystemLanguage.Portuguese:
                    this._UnlockTileAnimation_PT = value;
                    break;
                case SystemLanguage.Russian:
                    this._UnlockTileAnimation_RU = value;
                    break;
                case SystemLanguage.Spanish:
                    this._UnlockTileAnimation_ES = value;
                    break;
                case SystemLanguage.Unknown:
                    this._UnlockTileAnimation_EN = value;
                    break;
                default:
                    this._UnlockTileAnimation_EN = value;
                    break;
            }
        }
    }

	/// <summary>
	/// Uses the same routing for the endgame counter, which starts at 0 for every language.
	/// </summary>
	protected int EndgameDificulty
{
	get
	{
		switch (Localization.SelectedLanguage)
		{
			case SystemLanguage.English:
				return this._endgameDificulty_EN;
			case SystemLanguage.French:
				return this._endgameDificulty_FR;
			case SystemLanguage.German:
				return this._endgameDificulty_DE;
			case SystemLanguage.Portuguese:
				return this._endgameDificulty_PT;
			case SystemLanguage.Russian:
				return this._endgameDificulty_RU;
			case SystemLanguage.Spanish:
				return this._endgameDificulty_ES;
			case SystemLanguage.Unknown:
				return this._endgameDificulty_EN;
			default:
				return this._endgameDificulty_EN;
		}
	}
	set
	{
		switch (Localization.SelectedLanguage)
		{
			case SystemLanguage.English:
				this._endgameDificulty_EN = value;
				break;
			case SystemLanguage.French:
				this._endgameDificulty_FR = value;
				break;
			case SystemLanguage.German:
				this._endgameDificulty_DE = value;
				break;
			case SystemLanguage.Portuguese:
				this._endgameDificulty_PT = value;
				break;
			case SystemLanguage.Russian:
				this._endgameDificulty_RU = value;
				break;
			case SystemLanguage.Spanish:
				this._endgameDificulty_ES = value;
				break;
			case SystemLanguage.Unknown:
				this._endgameDificulty_EN = value;
				break;
			default:
				this._endgameDificulty_EN = value;
				break;
		}
	}
}

	/// <summary>
	/// Fills the selected language's pool when it is null, then returns the stored list itself, so
	/// RemoveAt on the result shrinks the saved pool. The setter stores whatever it is given,
	/// including null, which makes the next read refill the pool.
	/// </summary>
	protected List<int> endgameRandomLevels
{
	get
	{
		var lang = Localization.SelectedLanguage;
		switch (lang)
		{
			case SystemLanguage.English:
				if (this._engameRandomLevels_EN == null)
					this.GenerateRandomLevelsList(lang);
				return this._engameRandomLevels_EN;
			case SystemLanguage.French:
				if (this._engameRandomLevels_FR == null)
					this.GenerateRandomLevelsList(lang);
				return this._engameRandomLevels_FR;
			case SystemLanguage.German:
				if (this._engameRandomLevels_DE == null)
					this.GenerateRandomLevelsList(lang);
				return this._engameRandomLevels_DE;
			case SystemLanguage.Portuguese:
				if (this._engameRandomLevels_PT == null)
					this.GenerateRandomLevelsList(lang);
				return this._engameRandomLevels_PT;
			case SystemLanguage.Russian:
				if (this._engameRandomLevels_RU == null)
					this.GenerateRandomLevelsList(lang);
				return this._engameRandomLevels_RU;
			case SystemLanguage.Spanish:
				if (this._engameRandomLevels_ES == null)
					this.GenerateRandomLevelsList(lang);
				return this._engameRandomLevels_ES;
			case SystemLanguage.Unknown:
				if (this._engameRandomLevels_EN == null)
					this.GenerateRandomLevelsList(lang);
				return this._engameRandomLevels_EN;
			default:
				if (this._engameRandomLevels_EN == null)
					this.GenerateRandomLevelsList(lang);
				return this._engameRandomLevels_EN;
		}
	}
	set
	{
		switch (Localization.SelectedLanguage)
		{
			case SystemLanguage.English:
				this._engameRandomLevels_EN = value;
				break;
			case SystemLanguage.French:
				this._engameRandomLevels_FR = value;
				break;
			case SystemLanguage.German:
				this._engameRandomLevels_DE = value;
				break;
			case SystemLanguage.Portuguese:
				this._engameRandomLevels_PT = value;
				break;
			case SystemLanguage.Russian:
				this._engameRandomLevels_RU = value;
				break;
			case SystemLanguage.Spanish:
				this._engameRandomLevels_ES = value;
				break;
			case SystemLanguage.Unknown:
				this._engameRandomLevels_EN = value;
				break;
			default:
				this._engameRandomLevels_EN = value;
				break;
		}
	}
}

	/// <summary>
	/// Refills the current language's pool with every level and discards whatever was left in it.
	/// </summary>
	public void RegenerateRandomLevelsList()
	{
		GenerateRandomLevelsList(Localization.SelectedLanguage);
	}

	/// <summary>
	/// The Unknown default means the selected language is used; if that is also Unknown, the list
	/// goes into the English slot. The pool always holds levels 1 to the English maximum from
	/// DBReader, whatever the language, and a maximum of 0 or less gives an empty list.
	/// </summary>
	void GenerateRandomLevelsList(SystemLanguage lang = SystemLanguage.Unknown)
	{
		if (lang == SystemLanguage.Unknown)
			lang = Localization.SelectedLanguage;

		List<int> list = new List<int>();
		int max = DBReader.GetMaxLevel(false, "EN");
		for (int i=1; i<=max; i++)
		{
			list.Add(i);
		}

		switch (lang)
		{
			case SystemLanguage.English:
				this._engameRandomLevels_EN = list;
				break;
			case SystemLanguage.French:
				this._engameRandomLevels_FR = list;
				break;
			case SystemLanguage.German:
				this._engameRandomLevels_DE = list;
				break;
			case SystemLanguage.Portuguese:
				this._engameRandomLevels_PT = list;
				break;
			case SystemLanguage.Russian:
				this._engameRandomLevels_RU = list;
				break;
			case SystemLanguage.Spanish:
				this._engameRandomLevels_ES = list;
				break;
			case SystemLanguage.Unknown:
				this._engameRandomLevels_EN = list;
				break;
			default:
				this._engameRandomLevels_EN = list;
				break;
		}
	}

	/// <summary>
	/// Draws a level without repeats by picking a random index into the current pool, returning
	/// that level and removing it. With a pool of [1, 2, 3] and index 1, it returns 2 and leaves
	/// [1, 3]; once the pool is empty, it is refilled with every level.
	/// </summary>
	public int EndGame_RandomLevel()
	{
		if (this.endgameRandomLevels == null)
			this.GenerateRandomLevelsList();

		if (this.endgameRandomLevels.Count == 0)
			this.GenerateRandomLevelsList();

		// Unity's integer Random.Range excludes the upper bound, so the index runs from 0 to
		// Count-1 whenever Count is positive; with Count 0 it returns 0.
		int position = UnityEngine.Random.Range(0, this.endgameRandomLevels.Count);

		//Se ha pasado por este salto, desborda el límite, probablemente debido a un problema con la DB.
		if (position < 0 || position >=  this.endgameRandomLevels.Count)
		{
			// Reached when the pool is still empty after the earlier refill; the list is refilled
			// again and a new index is drawn.
			this.GenerateRandomLevelsList();
			position = UnityEngine.Random.Range(0, this.endgameRandomLevels.Count);
		}
		int target = 0;
		// If the pool is still empty, reading the index throws, and the catch picks a level from 1
		// up to, but not including, the English maximum without touching the pool.
		try
		{
			target = this.endgameRandomLevels[position];
			this.endgameRandomLevels.RemoveAt(position);
		}
		catch
		{
			target = UnityEngine.Random.Range(1, DBReader.GetMaxLevel(false, "EN"));
		}

		return target;
	}

	/// <summary>
	/// Increments the selected language's counter and returns the floor of its cube root, so
	/// difficulty rises slowly: a counter of 5 gives 1, 10 gives 2 and 30 gives 3.
	/// </summary>
	public int EndGame_Dificulty()
	{
		this.EndgameDificulty++;
		return Mathf.FloorToInt(Mathf.Pow(this.EndgameDificulty, 1f / 3f));
	}

	#endregion

	/// <summary>
	/// Adds the session's coins to "Money" and its PowerGained to "Score" without animation; the
	/// win-button position has no effect here.
	/// </summary>
	public override void MergeSessionResults(LevelSession sessionResults, Vector3? WinButton_Reference_Position)
	{
		CurrencyManager.i.AddCurrency_UpdateUIAnimate("Money", sessionResults.CoinsGained, false, null, null, string.Empty, false);
		CurrencyManager.i.AddCurrency_UpdateUIAnimate("Score", sessionResults.PowerGained, false, null, null, string.Empty, false);

		Trace.Log("GF: Sesión Mergeada con Exito...");
	}

	/// <summary>
	/// Passes its arguments unchanged to the base implementation.
	/// </summary>
	public override int GetNextLevel_ID(bool StraightNext = false, NextLevelBehaviourEnum? behaviour = null)
	{
		return base.GetNextLevel_ID(StraightNext, behaviour);
	}

	/// <summary>
	/// The reward amount comes from IAPManager under the "FBShare" key and is added to "Money",
	/// animated from the click position when DoAnimate is true.
	/// </summary>
	protected override void FirstTimeShareReward(bool DoAnimate, Vector3 ClickPosition)
	{
		int toGain = IAPManager.i.AmountOfCoinsGained("FBShare");
		CurrencyManager.i.AddCurrency_UpdateUIAnimate("Money", toGain, DoAnimate, ClickPosition, null, "singlecoin", true);
	}

	/// <summary>
	/// Returns the base result unchanged.
	/// </summary>
	public override List<LevelProfile> GetHistory_LevelsAboveBeated(float threshold)
	{
		return base.GetHistory_LevelsAboveBeated(threshold);
	}

	/// <summary>
	/// Returns the base result unchanged.
	/// </summary>
	public override LevelProfile GetHistory_MostRecentBeated(float threshold)
	{
		return base.GetHistory_MostRecentBeated(threshold);
	}

	/// <summary>
	/// Returns the base result unchanged.
	/// </summary>
	public override LevelProfile GetHistory_MostRecentBeated_OnTile(int tile, float threshold)
	{
		return base.GetHistory_MostRecentBeated_OnTile(tile, threshold);
	}

	/// <summary>
	/// Refills the current language's random-level pool, so endgame draws after the game is
	/// finished start again from every level.
	/// </summary>
	protected override void EndGameHappened()
	{
		this.RegenerateRandomLevelsList();
		Trace.Log("El jugador se ha pasado el juego!");
	}

	#endregion

}
