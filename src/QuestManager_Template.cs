/*
 * Runs the quests of the profile: validates (and resets) each condition of the active quests on the
 * GameFlow event its flags name, or when a caller names its type; moves a quest whose conditions hold
 * to the completed list, opens the quests that follow it in the database and pays it on Collect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class QuestManager_Template
{
    private static QuestManager _i;
    private GameFlow_Template flow;

    /// <summary>
    /// The manager of the running GameFlow; made (and listening to its events) on first use.
    /// </summary>
    public static QuestManager i
    {
        get
        {
            GameFlow_Template gf = GameFlow_Template.i;
            if (gf != null && (_i == null || _i.flow != gf)) new QuestManager();
            return _i;
        }
    }

    /// <summary>
    /// The quest button the player tapped to collect; QuestCollected animates the coins from it.
    /// </summary>
    public static Transform LastQuestButtonClickedByPlayer;

    public event Action<Quest> OnQuestCompleted;

    protected QuestManager_Template()
    {
        if (_i != null) _i.Listen(false);
        flow = GameFlow_Template.i;
        _i = this as QuestManager;
        Listen(true);
    }

    protected abstract string LevelsQuest { get; }
    public abstract ValidateParameterHandler GetParametersOfType(string type);
    protected abstract void QuestCollected(Quest quest);

    public virtual List<Quest> GenerateDefaultListOfQuest()
    {
        return DBReader_Template.GetAllStartingNonLevelsMenuQuestList(LevelsQuest);
    }

    public virtual Quest FirstLevelsMenuQuest()
    {
        return DBReader_Template.GetNextLevelsQuest(-1);
    }

    public static string GenerateUniqueID(Quest quest)
    {
        return quest.ID + "_" + Guid.NewGuid().ToString("N");
    }

    public List<Quest> CompletedQuest
    {
        get { return GameFlow_Template.i.Profile.Quests.CompletedQuestList; }
    }

    private List<Quest> ActiveQuests
    {
        get { return GameFlow_Template.i.Profile.Quests.ActiveQuestList; }
    }

    public void ValidateAllConditions(string type)
    {
        Validate(c => c.Type == type);
    }

    public void Collect(Quest quest)
    {
        Hook(quest);
        quest.Collect();
        LastQuestButtonClickedByPlayer = null;
    }

    private void Listen(bool on)
    {
        if (flow == null) return;
        if (on)
        {
            flow.OnStartSession += SessionStarted;
            flow.OnBeforeSessionFinish += BeforeSessionFinish;
            flow.OnAfterSessionFinish += AfterSessionFinish;
            flow.OnMenuSceneLoaded += MenuLoaded;
            flow.OnMenuLevelsSceneLoaded += MenuLevelsLoaded;
        }
        else
        {
            flow.OnStartSession -= SessionStarted;
            flow.OnBeforeSessionFinish -= BeforeSessionFinish;
            flow.OnAfterSessionFinish -= AfterSessionFinish;
            flow.OnMenuSceneLoaded -= MenuLoaded;
            flow.OnMenuLevelsSceneLoaded -= MenuLevelsLoaded;
        }
    }

    private void SessionStarted()
    {
        Reset(c => c.isConditionResetOnSessionStart);
        Validate(c => c.isConditionValidateOnSessionStart);
    }

    private void BeforeSessionFinish() { Validate(c => c.isConditionValidateOnBeforeSessionFinish); }

    private void AfterSessionFinish()
    {
        Validate(c => c.isConditionValidateOnAfterSessionFinish);
        Reset(c => c.isConditionResetOnSessionFinish);
    }

    private void MenuLoaded() { Validate(c => c.isConditionValidateOnMenuLoad); }

    private void MenuLevelsLoaded() { Validate(c => c.isConditionValidateOnMenuLevelsLoad); }

    private void Validate(Func<QuestCondition, bool> which)
    {
        foreach (Quest q in ActiveQuests.ToList())
        {
            if (q.isCompleted) continue;
            Hook(q);
            foreach (QuestCondition c in q.Conditions.Where(which).ToList())
                c.Validate(GetParametersOfType(c.Type)());
        }
        GameFlow_Template.i.Profile.Save();
    }

    private void Reset(Func<QuestCondition, bool> which)
    {
        foreach (Quest q in ActiveQuests)
            if (!q.isCompleted)
                q.Conditions.Where(which).ToList().ForEach(c => c.ResetCondition());
    }

    // Events are not saved with the profile, so a loaded quest is joined to its conditions again.
    private void Hook(Quest q)
    {
        q.OnQuestComplete += QuestCompleted;
        q.OnQuestCollected += PayQuest;
        foreach (QuestCondition c in q.Conditions)
        {
            c.SetMyParentQuest(q);
            c.OnConditionCompleted += q.ValidateQuest;
        }
    }

    private void QuestCompleted(Quest quest)
    {
        ActiveQuests.Remove(quest);
        if (!CompletedQuest.Contains(quest)) CompletedQuest.Add(quest);
        if (OnQuestCompleted != null) OnQuestCompleted(quest);

        // The quests that follow it start now; those of its conditions that wait for an event are
        // validated at once unless they ask not to be.
        foreach (Quest next in DBReader_Template.GetNextNonLevelsMenuQuestList(quest, LevelsQuest))
        {
            ActiveQuests.Add(next);
            Hook(next);
            foreach (QuestCondition c in next.Conditions.ToList())
            {
                bool waitsForEvent = c.isConditionValidateOnSessionStart || c.isConditionValidateOnBeforeSessionFinish || c.isConditionValidateOnAfterSessionFinish
                    || c.isConditionValidateOnMenuLoad || c.isConditionValidateOnMenuLevelsLoad;
                if (waitsForEvent && !c.isConditionDontValidateOnAddQuest && !next.isCompleted)
                    c.Validate(GetParametersOfType(c.Type)());
            }
        }
        GameFlow_Template.i.Profile.Save();
    }

    private void PayQuest(Quest quest)
    {
        QuestCollected(quest);
        GameFlow_Template.i.Profile.Save();
    }
}
