/*
 * Holds the state of one word-puzzle level: letters pre-placed in the answer (free chars) and the
 * keys offered on the keyboard, each a KeyData value. StartSession loads the level's parameters,
 * adjusts the free and random letter counts, then rebuilds both lists. The list getters also build
 * them lazily when null. Keys draw image keys from a pool without repeats until it runs out, and
 * PreviewChars and IsThisKeyOnTheRightSpot read the lists back against Parameters.Word by answer
 * slot.
 */
using System.Collections.Generic ;
using System.Linq ;
using UnityEngine;


[System.Serializable]
public class LevelSession: LevelSession_Template
{
    [SerializeField]
    public int HintsTaken;

    #region  Key Lists
    [SerializeField]
    protected List<KeyData> KeyboardCharacters;
    /// <summary>
    /// Builds the keyboard keys on first read only when the field is null; an empty list is
    /// returned as it is.
    /// </summary>
    public List<KeyData> KeyboardCharacters_list
    {
        get
        {
            if(KeyboardCharacters==null)
                Create_KeyboardCharacters();
            return KeyboardCharacters;
        }
        set
        {
           KeyboardCharacters = value;
        }
    }

    [SerializeField]
    protected List<KeyData> FreeChars;
    public List<KeyData> FreeChars_list
    {
        get
        {
            if(FreeChars==null)
                Create_FreeChar_List();
            return FreeChars;
        }
        set
        {
           FreeChars = value;
        }
    }

    public bool ThisSessionAlreadyGotInterstitial;

    /// <summary>
    /// One entry per letter of the word, holding the key selected for that answer slot or null. For
    /// a three-letter word with only slot 0 filled the result is [key, null, null].
    /// </summary>
    public List<KeyData?> PreviewChars
    { // needed during initial level screen
        get
        {
            int wordLength = Parameters.Word.Length;
            List<KeyData?> PreviewChars_List = new List<KeyData?>();
            for(int i = 0; i < wordLength; i++) {
                PreviewChars_List.Add(LookUpKeyData_InSelectedPosition(i));
            }
            return PreviewChars_List;
        }
    }

    #endregion

    [SerializeField]
    private bool _ShowNewLevelsPopUp = false;

    #region Methods
    /// <summary>
    /// Free chars are searched before keyboard keys, so a free key wins if both claim the same
    /// slot. Any exception while reading the lists, including one from their lazy creation, is
    /// swallowed and reported as null, like an empty slot.
    /// </summary>
    KeyData? LookUpKeyData_InSelectedPosition(int index) {
        try {
            if(FreeChars_list!=null){
                for(int i = 0; i < FreeChars_list.Count; i++) {
                    if(!FreeChars_list[i].Selected) continue;
                    if(FreeChars_list[i].Selected_Position == index) {
                        return FreeChars_list[i];
                    }
                }
            }
            if(KeyboardCharacters_list!=null){
                for(int i = 0; i < KeyboardCharacters_list.Count; i++) {
                    if(!KeyboardCharacters_list[i].Selected) continue;
                    if(KeyboardCharacters_list[i].Selected_Position == index) {
                        return KeyboardCharacters_list[i];
                    }
                }
            }
        }
        catch {
            return null;
        }

        return null;
    }

    /// <summary>
    /// An exact, case-sensitive string match of the key's Char against the word letter at its slot.
    /// Selected_Position must lie within the word's length or the indexer throws.
    /// </summary>
    public bool IsThisKeyOnTheRightSpot(KeyData key) {
        if(!key.Selected) {
            return false;
        }

        if(Parameters.Word[key.Selected_Position].ToString() == key.Char) {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Not serialized, so after loading it is null and refilled on first use.
    /// </summary>
    [System.NonSerialized]
    List<ImgKeyEnum> randomImgKeyValues;
    private void resetRandomImgKeyValues(){
        randomImgKeyValues = System.Enum.GetValues(typeof(ImgKeyEnum)).Cast<ImgKeyEnum>().ToList();
    }
    /// <summary>
    /// Picks at random and removes the pick, so with N enum values the first N keys all differ; an
    /// empty pool is refilled with every value and repeats begin.
    /// </summary>
    private ImgKeyEnum randomImgKey(){
        if (randomImgKeyValues == null)
            resetRandomImgKeyValues();
        if (randomImgKeyValues.Count == 0)
            resetRandomImgKeyValues();

        int addid = Random.Range(0, randomImgKeyValues.Count);
        ImgKeyEnum addOn = randomImgKeyValues[addid];
        randomImgKeyValues.RemoveAt(addid);
        return addOn;
    }

    /// <summary>
    /// Keys are the word letters from index FreeChars onward, upper-cased, plus RandomChars extra
    /// letters. Example: word "CAT", FreeChars 1, RandomChars 2 gives A, T and two random letters,
    /// four keys.
    /// </summary>
    void Create_KeyboardCharacters() {
        //Set static imgs on letters
        KeyboardCharacters_list = new List<KeyData>();
        for(int i = Parameters.FreeChars; i < Parameters.Word.Length; i++) {
            string charToAppear = Parameters.Word[i].ToString().ToUpper();
            KeyData keyData = new KeyData(charToAppear, 0, 0, false, false, this.randomImgKey() );
            KeyboardCharacters_list.Add(keyData);
        }

        for(int i = 0; i < Parameters.RandomChars; i++) {
            string charToAppear = string.Empty;
            // In tests, forced characters from the controller come first, each picked at random
            // and removed so it is used once; Localization supplies letters when none remain or no
            // controller exists.
            if(!GameFlow_Template.isThisInstanceTest){
                charToAppear = Localization.GetRandomCharacter();
            }
            else if(GameController_Template.i!=null){
                if(GameController_Template.i.Test_ForcedRandomChars.Count > 0) {
                    int addid = Random.Range(0, GameController_Template.i.Test_ForcedRandomChars.Count);
                    charToAppear = GameController_Template.i.Test_ForcedRandomChars[addid].ToString().ToUpper();
                    GameController_Template.i.Test_ForcedRandomChars.RemoveAt(addid);
                }
                else{
                    charToAppear = Localization.GetRandomCharacter();
                }
            }
            else{
                charToAppear = Localization.GetRandomCharacter();
            }

            KeyData keyData = new KeyData(charToAppear, 0, 0, false, false,randomImgKey());
            KeyboardCharacters_list.Add(keyData);
        }
        KeyboardCharacters_list.Shuffle();

        // KeyData is a struct, so the indexer returns a copy that must be written back; each key
        // gets its index in the shuffled order.
        for(int i = 0; i < KeyboardCharacters_list.Count; i++) {
            KeyData variableOnList = KeyboardCharacters_list[i];
            variableOnList.KeyBoard_Position = i;
            KeyboardCharacters_list[i] = variableOnList;
        }
    }

    /// <summary>
    /// The first FreeChars letters start selected in slots 0 to FreeChars-1 and flagged free,
    /// filling the start of the answer before play.
    /// </summary>
    void Create_FreeChar_List() {
        //Set static imgs on letters
        FreeChars_list = new List<KeyData>();

        for(int i = 0; i < Parameters.FreeChars; i++) {
            string charToAppear = Parameters.Word[i].ToString();
            KeyData keyData = new KeyData(charToAppear, 0, i, true, true, randomImgKey());
            FreeChars_list.Add(keyData);
        }
    }


    public LevelSession(bool saveable) : base(saveable) { }

    public LevelSession(bool saveable,int level_id) : base(saveable,level_id) { }
    public LevelSession(LevelSession lst) : base(lst){}
    public LevelSession(bool saveable, bool newSession, bool finishedSession, int level_id, int level, int tile, int coinsGained = 0, int powerGained = 0) :
        base(saveable, newSession, finishedSession, level_id, level, tile, coinsGained, powerGained)
        { }
    public LevelSession (bool saveable, bool newSession, bool finishedSession, LevelParameters parameters, int level, int tile, int coinsGained = 0, int powerGained = 0) :
        base(saveable, newSession,finishedSession, parameters, level, tile, coinsGained, powerGained)
        {}
    public LevelSession(bool saveable, bool newSession, bool finishedSession, LevelParameters parameters, System.DateTime startTime, int level, int tile, int coinsGained = 0, int powerGained = 0) :
        base(saveable, newSession, finishedSession, parameters, startTime, level, tile, coinsGained, powerGained)
        {}
    public LevelSession(bool saveable, bool newSession, bool finishedSession, int level_id, System.DateTime startTime, int level, int tile, int coinsGained = 0, int powerGained = 0) :
        base(saveable,newSession, finishedSession,level_id, startTime, level, tile, coinsGained, powerGained)
        {}
    
    #endregion
    public override string SAVE_FILE { 
        get { return "SessionFile.dat"; }
    }

    #region Properties
    public bool ShowNewLevelsPopUp {
        get
        {
            return _ShowNewLevelsPopUp;
        }
        set
        {
           _ShowNewLevelsPopUp = value;
        }
    }
    #endregion

    //==========================================================================================================
    protected override float ResolveBeated() {
        // StartSession clears NewSession, so any started session scores 1 and a new one 0.
        if(NewSession)
            return 0;

        return 1;
    }

	/// <summary>
	/// Replaces the base overload instead of calling it: level_id 0 takes an end-game level from
	/// the profile rather than a random database level.
	/// </summary>
	public override void StartSession(int level_id, int level = 0,
                                      int tile = 0, bool lastLevel = false, bool showNewLevelsPopUp = false)
	{
        ShowNewLevelsPopUp = showNewLevelsPopUp;
        Trace.Log("GF: StartSession! LastLevel=="+lastLevel);
        LevelStarted = System.DateTime.Now;
        NewSession = false;
        int id = level_id;
        if(id == 0) {
            id = GameFlow_Template.i.Profile.EndGame_RandomLevel();
        }
        SetParameters(id);
        // ID goes back to 0 so the session keeps the mark of a chosen end-game level.
        if(level_id == 0) {
            Parameters.ID = 0;
        }
        Level = level;
        Tile = tile;
        LastLevelOnTile = lastLevel;

        // Listeners run before the key lists below are rebuilt.
        FireOnStartSession();

        if(!GameFlow_Template.isThisInstanceTest) {
            // End-game levels get no free letters and are capped at 16 keys in all. Example:
            // length 12 with difficulty 6 gives 18, cut to 4; a 17-letter word gets -1, raised to
            // 0.
            if(level_id == 0) {
                //Word
                Parameters.FreeChars = 0;
                //Random(integers) Chars
                if(Parameters.Word.Length < 16)
                    Parameters.RandomChars = GameFlow_Template.i.Profile.EndGame_Dificulty();

                if(Parameters.RandomChars + Parameters.Word.Length > 16) {
                    Parameters.RandomChars = 16 - Parameters.Word.Length;
                }

                if(Parameters.RandomChars < 0) {
                    Parameters.RandomChars = 0;
                }
            }
        }
        else {
            if(GameController_Template.i!=null){
                Parameters.FreeChars = GameController_Template.i.Test_InitialFreeChars;
                Parameters.RandomChars = GameController_Template.i.Test_RandomChars;
            }

        }
        // Refilled first so this session draws from every image; free chars are built first and
        // take the first draws.
        resetRandomImgKeyValues();
        Create_FreeChar_List();
        Create_KeyboardCharacters();
    }

}//LevelSession Class

/// <summary>
/// A single letter key with its answer slot, keyboard slot, free flag and image. As a struct it is
/// copied on each read from a list.
/// </summary>
[System.Serializable]
public struct KeyData
{
    [SerializeField]
    private string _Char;
    [SerializeField]
    private bool _Selected;
    [SerializeField]
    private int _Selected_Position;
    [SerializeField]
    private int _KeyBoard_Position;
    [SerializeField]
    private bool _IsFree;
    [SerializeField]
    private ImgKeyEnum _ImageKey;

    #region Constructors
    /// <summary>
    /// Keyboard position comes before selected position; this() zero-fills every field before
    /// assignment.
    /// </summary>
    public KeyData(string _char, int keyBoad_Position, int selected_Position, bool selected, bool itsfree, ImgKeyEnum imgkey) : 
    this()
    {
        _Char = _char;
        _Selected = selected;
        _KeyBoard_Position = keyBoad_Position;
        _Selected_Position = selected_Position;
        _IsFree = itsfree;
        _ImageKey = imgkey;
    }
    #endregion

    #region properties
    public string Char
    {
        get
        {
            return _Char;
        }
    }

    public bool Selected
    {
        get
        {
            return _Selected ;
        }
        set
        {
            _Selected = value;
        }
    }

    public int Selected_Position
    {
        get
        {
            return _Selected_Position ;
        }
        set
        {
            _Selected_Position = value;
        }
    }

    public int KeyBoard_Position
    {
        get
        {
            return _KeyBoard_Position ;
        }
        set
        {
            _KeyBoard_Position = value;
        }
    }

    public bool isFree
    {
        get
        {
            return _IsFree ;
        }
        set
        {
            _IsFree = value;
        }
    }

    public ImgKeyEnum ImageKey
    {
        get
        {
            return _ImageKey;
        }
        set
        {
            _ImageKey = value;
        }
    }

    #endregion
}
