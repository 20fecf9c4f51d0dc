/*
 * The quest screen: the quest button opens it with one slate a quest that is ready to collect or
 * still open. Opened during the first quest tutorial, it ends that tutorial and starts the second,
 * which points at the first collect button.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestUIManager : MonoBehaviour
{
    /// <summary>
    /// True while the quest tutorial animates in; the slates take no taps until it is shown.
    /// </summary>
    public static bool OnTutorial = false;

    public GameObject Panel;
    public QuestSlate_Template SlateTemplate;
    public RectTransform TutorialArrowStart;

    private readonly List<QuestSlate_Template> slates = new List<QuestSlate_Template>();

    void Awake()
    {
        // A quest tutorial does not outlive its scene.
        OnTutorial = QuestSlate_Template.NoDrag = false;
        SlateTemplate.gameObject.SetActive(false);
        Panel.SetActive(false);
    }

    void OnEnable()
    {
        if (QuestManager_Template.i != null) QuestManager_Template.i.OnQuestCompleted += QuestCompleted;
    }

    void OnDisable()
    {
        if (QuestManager_Template.i != null) QuestManager_Template.i.OnQuestCompleted -= QuestCompleted;
    }

    void QuestCompleted(Quest q)
    {
        if (Panel.activeSelf) Refresh();
    }

    public void Open()
    {
        Panel.SetActive(true);
        Refresh();
        TutorialManager tm = TutorialManager.i;
        if (tm != null && tm.Tutorial_active == "TutorialQuest1")
            StartCoroutine(NextQuestTutorial(tm));
    }

    // Ends the first quest tutorial; once it is gone, and no other tutorial took its place, the
    // second one points at the first collect button.
    IEnumerator NextQuestTutorial(TutorialManager tm)
    {
        Tutorial first = Tutorial.GetTutorial(tm.real_Tutorial_active);
        tm.FinishActiveTutorial();
        yield return new WaitWhile(() => first != null && first.isActive);
        yield return null;
        string second = "TutorialQuest2" + (ResolutionChecker.i.ScreenOrientation == Orientation.Portrait ? "_Portrait" : "_Landscape");
        QuestSlate_Template ready = slates.Find(s => s.State == QuestSlateState.ReadyToCollect);
        if (ready == null || !Panel.activeSelf || Tutorial.IsAnyTutorialActive() || !Tutorial.IsTutorial(second)
            || GameFlow_Template.i.Profile.IsTutorialCompleted("TutorialQuest2")) yield break;
        OnTutorial = true;
        RectTransform button = ready.CollectButton.transform as RectTransform;
        tm.ActivateQuest2Tutorial(button, TutorialArrowStart, button);
        if (!Tutorial.GetTutorial(second).isActive) OnTutorial = false;
    }

    public void Close()
    {
        if (QuestSlate_Template.NoDrag) return;
        Panel.SetActive(false);
    }

    public void Refresh()
    {
        slates.ForEach(s => { s.gameObject.SetActive(false); Destroy(s.gameObject); });
        slates.Clear();
        List<Quest> quests = QuestManager_Template.i.CompletedQuest.Where(q => !q.isCollected).ToList();
        quests.AddRange(GameFlow_Template.i.Profile.Quests.ActiveQuestList);
        for (int n = 0; n < quests.Count; n++)
        {
            QuestSlate_Template slate = Instantiate(SlateTemplate, SlateTemplate.transform.parent);
            slate.gameObject.SetActive(true);
            slate.Initialize(this, quests[n], n + 1);
            slates.Add(slate);
        }
    }
}
