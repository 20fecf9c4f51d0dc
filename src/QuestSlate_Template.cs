/*
 * One quest on the quest screen: its translated title and description, the progress of its shown
 * conditions, and a collect button while it is ready to collect.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestSlate_Template : MonoBehaviour
{
    /// <summary>
    /// Set while the quest tutorial runs: the slates stay where they are, so the screen cannot close.
    /// </summary>
    public static bool NoDrag = false;

    public Text Title;
    public Text Description;
    public Text Progress;
    public TButton CollectButton;

    [HideInInspector] public Quest Quest;
    [HideInInspector] public QuestSlateState State;
    private QuestUIManager screen;

    public void Initialize(QuestUIManager owner, Quest quest, int number)
    {
        screen = owner;
        name = "QuestSlate" + number;
        Quest = quest;
        State = quest.isCollected ? QuestSlateState.Completed : quest.isCompleted ? QuestSlateState.ReadyToCollect : QuestSlateState.Active;
        string progress = string.Empty;
        int goal = 0;
        foreach (QuestCondition c in quest.Conditions)
        {
            if (c.isConditionHidden) continue;
            if (goal == 0) goal = c.GetIntMax();
            if (!c.isConditionHasProgress) continue;
            int current = quest.isCompleted ? c.GetIntMax() : Mathf.Min(c.GetIntCurrent(), c.GetIntMax());
            progress += (progress.Length > 0 ? "  " : string.Empty) + current + "/" + c.GetIntMax();
        }
        Title.text = Localization.Translate(quest.Title_Key, goal.ToString());
        Description.text = Localization.Translate(quest.Desc_Key, goal.ToString());
        Progress.text = progress;
        CollectButton.name = "CollectQuest" + number;
        CollectButton.gameObject.SetActive(State == QuestSlateState.ReadyToCollect);
        CollectButton.OnClick += Collect;
    }

    public void Collect()
    {
        if (QuestUIManager.OnTutorial || State != QuestSlateState.ReadyToCollect) return;
        QuestManager_Template.LastQuestButtonClickedByPlayer = CollectButton.transform;
        QuestManager_Template.i.Collect(Quest);
        if (TutorialManager.i != null && TutorialManager.i.Tutorial_active == "TutorialQuest2")
            TutorialManager.i.FinishActiveTutorial();
        screen.Refresh();
    }
}
