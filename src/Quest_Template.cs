/*
 * Holds a quest's serialized definition and state, its completion and collection events, and the
 * logic that decides completion from its conditions. Conditions are not serialized with the quest:
 * the Conditions getter fetches them lazily from the profile's quest store, or
 * _DefineQuestConditions sets them directly. ValidateQuest marks the quest complete once every
 * required condition is completed and notifies OnQuestComplete. Collect then needs that completion
 * and a collection subscriber before marking the quest collected, and ResetQuest clears completion
 * and resets each condition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public abstract class Quest_Template {

    [SerializeField]
    private int _ID = 0;
    [SerializeField]
    private string _uniqueID;
    [SerializeField]
    private string _Type = "OPTIONAL";
    [SerializeField]
    private int _TileToPlaceAfter = 10;
    [SerializeField]
    private string _Title_Key = string.Empty;
    [SerializeField]
    private string _Desc_Key = string.Empty;
    /// <summary>
    /// Not serialized; it is filled by the list-taking constructor, by _DefineQuestConditions, or
    /// lazily by the Conditions getter.
    /// </summary>
    [NonSerialized]
    protected List<QuestCondition> _Conditions;
    [SerializeField]
    private int _Reward = 0;
    [SerializeField]
    private int _QuestParent = 0;

    [SerializeField]
    private bool _isCompleted = false;

    [SerializeField]
    private bool _isCollected = false;

    public bool isConditionNotRequiredCondition;

    private Action<Quest> _OnQuestComplete;
    private Action<Quest> _OnQuestCollected;

    public Quest_Template() {

    }

    public Quest_Template(int id, string type, int tiletoplace, string titlekey, string desckey, int reward, int questParent, List<QuestCondition> conditions) {
        this._ID = id;
        this._Type = type;
        this._TileToPlaceAfter = tiletoplace;
        this._isCompleted = false;
        this._Title_Key = titlekey;
        this._Desc_Key = desckey;
        this._Reward = reward;
        this._QuestParent = questParent;
        this._isCollected = false; 
        this._Conditions = conditions;
    }

    public Quest_Template(int id, string type, int tiletoplace, string titlekey, string desckey, int reward, int questParent) {
        this._ID = id;
        this._Type = type;
        this._TileToPlaceAfter = tiletoplace;
        this._isCompleted = false;
        this._Title_Key = titlekey;
        this._Desc_Key = desckey;
        this._Reward = reward;
        this._QuestParent = questParent;
        this._isCollected = false;
    }

    /// <summary>
    /// Copies the definition and both flags but not _uniqueID, _Conditions or any handler. The copy
    /// therefore loads its conditions lazily and starts with no subscribers.
    /// </summary>
    public Quest_Template (Quest_Template q)
    {
        this._ID = q._ID;
        this._Type = q._Type;
        this._TileToPlaceAfter = q._TileToPlaceAfter;
        this._Desc_Key = q._Desc_Key;
        this._Title_Key = q._Title_Key;
        this._isCompleted = q._isCompleted;
        this._Reward = q._Reward;
        this._QuestParent = q._QuestParent;
        this._isCollected = q._isCollected;
    }

    #region EVENTS

    /// <summary>
    /// The custom accessors ignore adding a handler already in the invocation list and removing one
    /// that is absent. A handler subscribed twice from the same target and method therefore fires
    /// once.
    /// </summary>
    public event Action<Quest> OnQuestComplete
    {
        add
        {
            if (_OnQuestComplete != null && _OnQuestComplete.GetInvocationList().Contains(value))
            {
                return;
            }
            _OnQuestComplete += value;
        }
        remove
        {
            if (_OnQuestComplete == null)
            {
                return;
            }
            if (_OnQuestComplete.GetInvocationList().Contains(value) == false) { return; }
            _OnQuestComplete -= value;
        }
    }

    public event Action<Quest> OnQuestCollected
    {
        add
        {
            if (_OnQuestCollected != null && _OnQuestCollected.GetInvocationList().Contains(value))
            {
                return;
            }
            _OnQuestCollected += value;
        }
        remove
        {
            if (_OnQuestCollected == null)
            {
                return;
            }
            if (_OnQuestCollected.GetInvocationList().Contains(value) == false) { return; }
            _OnQuestCollected -= value;
        }
    }

    /// <summary>
    /// These two drop all subscribers at once; Collect uses the second one after firing.
    /// </summary>
    public void NullOnQuestComplete()
    {
        _OnQuestComplete = null;
    }

    public void NullOnQuestCollected()
    {
        _OnQuestCollected = null;
    }

    #endregion

    public int ID
    {
        get
        {
            return _ID;
        }
    }

    public string UniqueID
    {
        get
        {
            return _uniqueID;
        }
        set
        {
            _uniqueID = value;
        }
    }

    public string Type
    {
        get
        {
            return this._Type;
        }
    }

    public int TileToPlaceAfter
    {
        get
        {
            return _TileToPlaceAfter;
        }
    }

    public string Title_Key
    {
        get
        {
            return _Title_Key;
        }
    }

    public string Desc_Key
    {
        get
        {
            return _Desc_Key;
        }
    }

    /// <summary>
    /// On first access it asks GameFlow_Template.i's profile quest store for this quest's
    /// conditions and caches the result. It passes this cast to Quest, which is null when the
    /// instance is not a Quest. Later reads reuse the cached list.
    /// </summary>
    public List<QuestCondition> Conditions
    {
        get
        {
            if (this._Conditions == null)
            {
                this._Conditions = GameFlow_Template.i.Profile.Quests.GetMyListOfConditions(this as Quest);
            }
            return _Conditions;
        }
    }

    public void _DefineQuestConditions(List<QuestCondition> list)
    {
        this._Conditions = list;
    }

    public int Reward
    {
        get
        {
            return _Reward;
        }
    }

    public void _Re_SetReward(int newReward)
    {
        this._Reward = newReward;
    }

    public int QuestParent
    {
        get
        {
            return _QuestParent;
        }
    }

    public bool isCompleted
    {
        get
        {
            return _isCompleted;
        }
    }

    public bool isCollected
    {
        get
        {
            return _isCollected;
        }
    }

    /// <summary>
    /// Returns at once when already completed, so OnQuestComplete fires at most once until
    /// ResetQuest clears the flag.
    /// </summary>
    public void ValidateQuest(QuestCondition cond)
    {

        if (_isCompleted == true)
            return;

        if (ValidateMe())
        {

            _isCompleted = true;

            Trace.Log("QM: Quest " + this.Type + " Completed!");

            if (this._OnQuestComplete != null)
            {
                this._OnQuestComplete(this as Quest);
            }

        }
    }

    /// <summary>
    /// Only conditions without isConditionNotRequiredCondition must be completed, and an empty list
    /// counts as complete.
    /// </summary>
    private bool ValidateMe()
    {

        for (int i = 0; i < Conditions.Count; i++)
        {
            if (!Conditions[i].isConditionNotRequiredCondition)
            {
                if (Conditions[i].isCompleted == false)
                    return false;
            }
            
        }

        return true;

    }

    /// <summary>
    /// Clears completion but leaves isCollected unchanged.
    /// </summary>
    public virtual void ResetQuest()
    {
        this._isCompleted = false;
        for (int i = 0; i < Conditions.Count; i++)
        {
            this.Conditions[i].ResetCondition();
        }
    }

    /// <summary>
    /// True when every condition flagged isConditionHasPriority is completed, including optional
    /// ones. It is also true for an empty list.
    /// </summary>
    public bool ArePriorityConditionsCompleted()
    {
        for (int i = 0; i < Conditions.Count; i++)
        {
            if (Conditions[i].isConditionHasPriority && Conditions[i].isCompleted == false)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Needs a completed, uncollected quest and at least one OnQuestCollected subscriber; without a
    /// subscriber nothing changes. The flag is set before handlers run and the handler list is
    /// cleared afterwards, so they fire only once.
    /// </summary>
    public virtual void Collect()
    {

        if (this.isCollected) return; //Ya se colectó.
        if (this.isCompleted == false) return; //Su misión no ha sido completada.

        if (_OnQuestCollected != null)
        {
            this._isCollected = true;
            this._OnQuestCollected(this as Quest);
            this.NullOnQuestCollected();
        }

    }

    /// <summary>
    /// Sets the flag with no completion check and without raising OnQuestCollected.
    /// </summary>
    public void ForceCollect()
    {
        this._isCollected = true;
    }

}
