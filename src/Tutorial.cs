/*
 * A tutorial of the scene, found by its alias: starting it shows its components and starts them
 * (arrow, focus, finish button); finishing it ends them, hides them and calls back. Only one
 * tutorial is meant to run at a time (IsAnyTutorialActive).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Registry of live tutorials by Alias, shared by all scenes: when two objects share an alias,
    /// the one that ran Awake last is kept.
    /// </summary>
    private static readonly Dictionary<string, Tutorial> tutorials = new Dictionary<string, Tutorial>();

    [Tooltip("Name the game asks for (e.g. Tutorial0_Portrait); the object's name when empty")]
    public string Alias;
    [Tooltip("Parts of the tutorial; its children's components when empty")]
    public List<TutorialComponent> Components;
    [Tooltip("Mark the tutorial completed in the profile when it finishes")]
    public bool AutoMarkCompleted = false;

    [HideInInspector] public bool isActive;
    [HideInInspector] public bool isAnimating;

    private Action afterTutorial;
    private Action pendingFinish;
    /// <summary>
    /// finishPending and pendingFinish hold a FinishTutorial call that arrived while the start
    /// animation ran; ending blocks a second finish.
    /// </summary>
    private bool finishPending;
    private bool ending;
    /// <summary>
    /// Counts starts; each callback keeps the count it began with and drops its work when a newer
    /// start has happened since.
    /// </summary>
    private int run;

    public static Tutorial GetTutorial(string alias)
    {
        Tutorial t;
        // A Tutorial destroyed but still in the dictionary compares equal to null under Unity's
        // rules, so it is reported as missing.
        return tutorials.TryGetValue(alias, out t) && t != null ? t : null;
    }

    public static bool IsTutorial(string alias) { return GetTutorial(alias) != null; }

    public static bool IsAnyTutorialActive() { return tutorials.Values.Any(t => t != null && t.isActive); }

    void Awake()
    {
        if (string.IsNullOrEmpty(Alias)) Alias = name;
        tutorials[Alias] = this;
        // Components must not be null; the search includes inactive children and this object's own
        // components.
        if (Components.Count == 0) Components.AddRange(GetComponentsInChildren<TutorialComponent>(true));
        Show(false);
    }

    void OnDestroy()
    {
        // Removes the entry only if it still points here, so a newer tutorial with the same alias
        // stays registered.
        if (GetTutorial(Alias) == this) tutorials.Remove(Alias);
    }

    public void StartTutorial(Action afterAnimation = null, Action afterTutorial = null)
    {
        // This also ignores a start while the finish animation plays, because isActive stays true
        // until it ends.
        if (isActive) return;
        isActive = isAnimating = true;
        ending = finishPending = false;
        int r = ++run;
        this.afterTutorial = afterTutorial;
        Show(true);
        ForEachComponent((c, done) => c.StartComponent(this, done), () =>
        {
            // Skips the rest if the tutorial was cancelled or restarted before every component
            // reported back.
            if (r != run || !isActive) return;
            isAnimating = false;
            Components.ForEach(c => c.TutorialStartedAfterAnimations());
            if (afterAnimation != null) afterAnimation();
            if (finishPending) FinishTutorial(pendingFinish);
        });
    }

    /// <summary>
    /// Ends the tutorial (after its start animation, if that still runs); then calls after and the
    /// afterTutorial given to StartTutorial.
    /// </summary>
    public void FinishTutorial(Action after = null)
    {
        // While the start animation runs, only the last call's callback is kept.
        if (!isActive || ending) return;
        if (isAnimating)
        {
            finishPending = true;
            pendingFinish = after;
            return;
        }
        End(true, after);
    }

    /// <summary>
    /// Stops the tutorial at once, so another can start; afterTutorial runs only when asked.
    /// </summary>
    public void CancelTutorial(bool callAfterTutorial)
    {
        if (!isActive) return;
        // Taken before End, which clears afterTutorial on a cancel.
        Action callback = callAfterTutorial ? afterTutorial : null;
        // Sets isActive false at once, so a StartTutorial can begin while the end animations still
        // play.
        End(false, null);
        if (callback != null) callback();
    }

    public void SetTarget_UIElement(RectTransform target)
    {
        SetTarget(AnimPositionType.UI_Element, target, target);
    }

    public void SetTarget_WorldElement(Transform target)
    {
        // For a plain Transform the cast gives null, so only the Transform is set.
        SetTarget(AnimPositionType.World_Element, target as RectTransform, target);
    }

    public void MarkTutorialAsCompleted()
    {
        GameFlow_Template.i.Profile.CompleteTutorial(Alias);
        GameFlow_Template.i.Profile.Save();
    }

    private void End(bool finish, Action after)
    {
        int r = run;
        ending = true;
        finishPending = false;
        // A finish keeps isActive and isAnimating true until the end animations are done, so
        // starting again is refused meanwhile.
        if (finish) isAnimating = true;
        else
        {
            isActive = isAnimating = false;
            afterTutorial = null;
        }
        ForEachComponent((c, done) => c.EndComponent(done), () =>
        {
            // After a cancel followed by a new start, run has moved on, so the new run's
            // components are not hidden.
            if (r == run)
            {
                Components.ForEach(c => c.TutorialFinishedAfterAnimations());
                Show(false);
            }
            if (!finish || r != run) return;
            // Flags are cleared before the callbacks, so a callback may start another tutorial;
            // afterTutorial is cleared before it runs, so it runs once.
            isActive = isAnimating = ending = false;
            if (AutoMarkCompleted) MarkTutorialAsCompleted();
            if (after != null) after();
            Action callback = afterTutorial;
            afterTutorial = null;
            if (callback != null) callback();
        });
    }

    private void ForEachComponent(Action<TutorialComponent, Action> act, Action allDone)
    {
        // One count more than the components: the final one() releases it, so allDone cannot fire
        // before every act call is made. With two components that call done at once: 3, 2, 1, then
        // 0 and allDone. With none, allDone runs at once. A component that never calls done stops
        // it.
        int left = Components.Count + 1;
        Action one = () => { if (--left == 0) allDone(); };
        // Iterates over a copy, so changes to Components from a callback do not break the loop.
        foreach (TutorialComponent c in Components.ToList()) act(c, one);
        one();
    }

    private void Show(bool on)
    {
        // Parts on the tutorial's own object are skipped so that the tutorial is never
        // deactivated.
        foreach (TutorialComponent c in Components)
            if (c.gameObject != gameObject) c.gameObject.SetActive(on);
    }

    private void SetTarget(AnimPositionType type, RectTransform rect, Transform target)
    {
        foreach (TutorialComponent c in Components)
        {
            ITutorialComponentHasTarget holder = c as ITutorialComponentHasTarget;
            // Each part that takes a target gets its own TutorialPosition; the others are left
            // alone.
            if (holder != null) holder.Target = new TutorialPosition { Type = type, RectTransform = rect, Transform = target };
        }
    }
}
