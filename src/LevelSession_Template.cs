/*
 * Base state for a saved level session: level parameters, progress counters, flags, and start and
 * end times. Constructors fill the parameters either by looking a level id up through DBReader or
 * from a supplied LevelParameters. StartSession reloads them, marks the session as no longer new
 * and notifies GameFlow. Level, Tile, CoinsGained and PowerGained raise change events when their
 * value changes, Unity's serialization callbacks carry both DateTime values through long fields,
 * and subclasses supply the beaten score through ResolveBeated.
 */
using UnityEngine;


[System.Serializable]
public abstract class LevelSession_Template : Data<LevelSession>, ISerializationCallbackReceiver
{
    [SerializeField]
    public bool NewSession;

    [SerializeField]
    public bool RatePopUpOnThisLevel;

    [SerializeField]
    public bool FinishedSession;

    //Parameters for the level about to start
    [SerializeField]
    private LevelParameters _Parameters;

    //Initial time when the session started
    [System.NonSerialized]
    public System.DateTime LevelStarted;
    //End Time of the session
    [System.NonSerialized]
    public System.DateTime LevelFinished;

    [SerializeField]
    public bool LastLevelOnTile;

    [SerializeField]
    private bool _playerCannotWin;
    [SerializeField]
    private int _coinsGained;
    [SerializeField]
    private int _powerGained;
    [SerializeField]
    private int _level;
    [SerializeField]
    private int _tile;

    #region Private Variables, for serialization

    /// <summary>
    /// Unity does not serialize DateTime, so these hold the ToBinary form of LevelStarted and
    /// LevelFinished, written in OnBeforeSerialize and read back in OnAfterDeserialize.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private long _sessionStarted_binary, _sessionFinished_binary;

    #endregion


    #region Constructors
    /// <summary>
    /// A new session with default LevelParameters, zeroed counters and both times set to now.
    /// </summary>
    public LevelSession_Template(bool saveable) : base(saveable)
    {
        _playerCannotWin = false;
        _coinsGained = 0;
        _powerGained = 0;
        _Parameters = new LevelParameters();
        NewSession = true;
        FinishedSession = false;
        LevelStarted = System.DateTime.Now;
        LevelFinished = System.DateTime.Now;
        _level = 0;
        _tile = 0;
        LastLevelOnTile = false;
    }

    
    /// <summary>
    /// The level-id constructors load parameters through DBReader, while the LevelParameters ones
    /// wrap the argument in a new LevelParameters rather than storing it. Only the startTime
    /// variants take LevelStarted from the caller.
    /// </summary>
    public LevelSession_Template(bool saveable, bool newSession, bool finishedSession, int level_id, int level, int tile, int coinsGained = 0, int powerGained = 0) 
    : base(saveable)
    {
        _Parameters = DBReader.GetLevelParameters(level_id);
        _coinsGained = coinsGained;
        _powerGained = powerGained;
        _playerCannotWin = false;
        _level = level;
        _tile = tile;
        NewSession = newSession;
        FinishedSession = finishedSession;
        LevelStarted = System.DateTime.Now;
        LevelFinished = System.DateTime.Now;
        LastLevelOnTile = false;
    }

    public LevelSession_Template(bool saveable, bool newSession, bool finishedSession, LevelParameters parameters, int level, int tile, int coinsGained = 0, int powerGained = 0)
        : base(saveable)
	{
            _Parameters = new LevelParameters(parameters);
            _coinsGained = coinsGained;
            _powerGained = powerGained;
            _level = level;
            _tile = tile;
            _playerCannotWin = false;
            NewSession = newSession;
            FinishedSession = finishedSession;
            LevelStarted = System.DateTime.Now;
            LevelFinished = System.DateTime.Now;
            LastLevelOnTile = false;
    }

    public LevelSession_Template(bool saveable, bool newSession, bool finishedSession, LevelParameters parameters, System.DateTime startTime, int level, int tile, int coinsGained = 0, int powerGained = 0)
        : base(saveable)
    {
        _Parameters = new LevelParameters(parameters);
        _playerCannotWin = false;
        _coinsGained = coinsGained;
        _powerGained = powerGained;
        _level = level;
        _tile = tile;
        NewSession = newSession;
        FinishedSession = finishedSession;
        LevelStarted = startTime;
        LevelFinished = System.DateTime.Now;
        LastLevelOnTile = false;

    }

    public LevelSession_Template(bool saveable, bool newSession, bool finishedSession, int level_id, System.DateTime startTime, int level, int tile, int coinsGained = 0, int powerGained = 0)
        : base(saveable)
    {
        _Parameters = DBReader.GetLevelParameters(level_id);
        _coinsGained = coinsGained;
        _powerGained = powerGained;
        _playerCannotWin = false;
        _level = level;
        _tile = tile;
        NewSession = newSession;
        FinishedSession = finishedSession;
        LevelStarted = startTime;
        LevelFinished = System.DateTime.Now;
        LastLevelOnTile = false;

    }

    public LevelSession_Template(bool saveable, int level_id)
        : base(saveable)
    {
        _Parameters = DBReader.GetLevelParameters(level_id);
        _coinsGained = 0;
        _powerGained = 0;
        _playerCannotWin = false;
        _level = 0;
        _tile = 0;
        NewSession = true;
        FinishedSession = false;
        LevelStarted = System.DateTime.Now;
        LevelFinished = System.DateTime.Now;
        LastLevelOnTile = false;
    }


    /// <summary>
    /// Copies another session's state, except that LastLevelOnTile starts false.
    /// </summary>
    public LevelSession_Template(LevelSession_Template lst) : base(lst)
    {
        _Parameters = new LevelParameters(lst.Parameters);
        NewSession = lst.NewSession;
        FinishedSession = lst.FinishedSession;
        _coinsGained = lst.CoinsGained;
        _powerGained = lst.PowerGained;
        LevelStarted = lst.LevelStarted;
        LevelFinished = lst.LevelFinished;
        _level = lst.Level;
        _tile = lst.Tile;
        LastLevelOnTile = false;
        _playerCannotWin = lst._playerCannotWin;
    }

    #endregion

    

    public override string SAVE_FILE {
        get { return "SessionFile.dat"; }
    }

    #region Properties

    /// <summary>
    /// Getter only, but the returned object can still be changed through it, as StartSession does
    /// with ID; SetParameters replaces it.
    /// </summary>
    public LevelParameters Parameters {
        get
        {
            return _Parameters;
        }
       
    }

    /// <summary>
    /// PlayerCannotWin forces 0 whatever the subclass's ResolveBeated returns.
    /// </summary>
    public float Beated{
        get{
            if (_playerCannotWin)
                return 0;
            return ResolveBeated();
        }
    }

    public bool PlayerCannotWin{
        get{
            return _playerCannotWin;
        }
        set{
            _playerCannotWin = value;
         }
    }

    /// <summary>
    /// An unchanged value does nothing; otherwise the value is stored and OnCoinsGainedChanged gets
    /// the new value. PowerGained, Level and Tile follow the same rule.
    /// </summary>
    public int CoinsGained{
        get{
            return _coinsGained;
        }
        set{
            if(value == _coinsGained)return;
            _coinsGained = value;
            if(OnCoinsGainedChanged != null)
                OnCoinsGainedChanged.Invoke(value);
        }
    }
    public event IntChangedEventHandler OnCoinsGainedChanged;

    public int PowerGained{
        get{
            return _powerGained;
        }
        set{
            if(value == _powerGained)return;
            _powerGained = value;
            if(OnPowerGainedChanged != null)
                OnPowerGainedChanged.Invoke(value);
        }
    }
    public event IntChangedEventHandler OnPowerGainedChanged;

    public int Level{
        get{
            return _level;
        }
        set{
            if(value == _level)return;
            _level = value;
            if(OnLevelChanged != null)
                OnLevelChanged.Invoke(value);
        }
    }
    public event IntChangedEventHandler OnLevelChanged;

    public int Tile{
        get{
            return _tile;
        }
        set{
            if(value == _tile)return;
            _tile = value;
            if(OnTileChanged != null)
                OnTileChanged.Invoke(value);
        }
    }
    public event IntChangedEventHandler OnTileChanged;

    #endregion

    

    #region Serializable
    public virtual void OnBeforeSerialize() {
        _sessionStarted_binary = LevelStarted.ToBinary();
        _sessionFinished_binary = LevelFinished.ToBinary();
    }

    /// <summary>
    /// FromBinary restores each time's kind along with its ticks, so local times stay local.
    /// </summary>
    public virtual void OnAfterDeserialize() {
        LevelStarted = System.DateTime.FromBinary(_sessionStarted_binary);
        LevelFinished = System.DateTime.FromBinary(_sessionFinished_binary);
    }
    #endregion

    #region Methods
    public virtual void SetParameters(LevelParameters parameters) {
        _Parameters = new LevelParameters(parameters);
    }

    public virtual void SetParameters(int level_id) {
        _Parameters = DBReader.GetLevelParameters(level_id);
    }

    
    /// <summary>
    /// level_id 0 means a random level: Random.Range with int bounds excludes the upper bound, so
    /// the +1 makes the pick run from 1 to the maximum English level inclusive. After loading, ID
    /// is reset to 0 so the session still shows it was random. Level and Tile go through their
    /// setters, raising events only on change, before GameFlow hears of the start.
    /// </summary>
    public virtual void StartSession(int level_id, int level = 0,
                                      int tile = 0, bool lastLevel = false, bool showNewLevelsPopUp = false)
	{
        Trace.Log("GF: StartSession! LastLevel=="+lastLevel);
        LevelStarted = System.DateTime.Now;
       
        NewSession = false;
        int id = level_id;
        if (id == 0)
        {
            id = UnityEngine.Random.Range(1, DBReader_Template.GetMaxLevel(false, "EN") + 1);
        }
        SetParameters(id);
        if(level_id == 0) {
            Parameters.ID = 0;
        }
        Level = level;
        Tile = tile;
        LastLevelOnTile = lastLevel;

        FireOnStartSession();
	}


    /// <summary>
    /// Same steps with given parameters; LevelSession overrides only the id overload, so this path
    /// does not rebuild its key lists.
    /// </summary>
    public virtual void StartSession(LevelParameters parameters, int level = 0,
                                      int tile = 0, bool lastLevel = false, bool showNewLevelsPopUp = false)
	{
        Trace.Log("GF: StartSession! LastLevel=="+lastLevel);
        LevelStarted = System.DateTime.Now;
        NewSession = false;

        SetParameters(parameters);

        Level = level;
        Tile = tile;
        LastLevelOnTile = lastLevel;

        FireOnStartSession();
    }

    /// <summary>
    /// Skips the notification when there is no GameFlow instance.
    /// </summary>
    protected virtual void FireOnStartSession() {
        if (GameFlow_Template.i != null)
        {
            GameFlow_Template.i.FireOnStartSession();
        }
    }

    #endregion

    protected abstract float ResolveBeated();

    /// <summary>
    /// There is no null check here, so GameFlow_Template.i must exist. With LevelSession's score of
    /// 0 or 1, a threshold above 0 and at most 1 is met exactly when the session has started and
    /// PlayerCannotWin is false.
    /// </summary>
    public virtual bool PlayerWon()
    {
       return Beated >= GameFlow_Template.i.GB_LevelWonThreshold ;
    }
}//LevelSession_Template Class
