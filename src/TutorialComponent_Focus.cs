/*
 * The tutorial part that marks what the player should look at: a highlight placed over its target
 * (set by the scene or by TutorialManager), fading in when the tutorial starts and out when it ends.
 */
using UnityEngine;

public class TutorialComponent_Focus : TutorialComponent, ITutorialComponentHasTarget
{
    [Header("References")]
    public CanvasGroup Focus_CG;
    public RectTransform Focus_RT;

    [Header("Enter Animation")]
    public float AnimationTime = .5f;
    public float Animation_Delay = 0;
    [SerializeField]
    private TutorialPosition _Target;

    private float _animDelay = 0;
    /// <summary>
    /// The alpha the highlight had before its fade-in; after the fade-out leaves it at 0, it is put
    /// back here.
    /// </summary>
    private float Initial_Alpha;

    public TutorialPosition Target { get { return _Target; } set { _Target = value; } }

    public override event GenericHandler OnComponentStarted;
    public override event GenericHandler OnComponentEnded;
    protected override float AnimTime { get { return AnimationTime; } }
    protected override float AnimationDelay { get { return _animDelay; } }

    public override void StartComponent(Tutorial parentTutorial, System.Action afterAnimationCallback = null)
    {
        // Without a set target the highlight stays where the scene placed it.
        if (Target != null && Target.ImSet)
        {
            Focus_RT.position = GiveMeCorrectPosition(Target);
            // A UI target also sizes the highlight to its rect; a world target keeps its size.
            if (Target.Type == AnimPositionType.UI_Element) Focus_RT.sizeDelta = Target.RectTransform.rect.size;
        }
        Initial_Alpha = Focus_CG.alpha;
        // AnimationDelay returns this field, so the Inspector delay applies to the fade-in only,
        // and EndComponent sets it to 0.
        _animDelay = Animation_Delay;
        StartCoroutine(LerpAlphaColor(Focus_CG, 0, Initial_Alpha, () =>
        {
            if (OnComponentStarted != null) OnComponentStarted();
            ComponentStartedEvent?.Invoke();
            // This is the done callback from Tutorial.ForEachComponent; until it runs, the
            // tutorial stays animating.
            if (afterAnimationCallback != null) afterAnimationCallback();
        }));
    }

    public override void EndComponent(System.Action afterAnimationCallback = null)
    {
        _animDelay = 0;
        // Fades out from the current alpha, so an end that comes during the fade-in continues from
        // there.
        StartCoroutine(LerpAlphaColor(Focus_CG, Focus_CG.alpha, 0, () =>
        {
            if (OnComponentEnded != null) OnComponentEnded();
            ComponentEndedEvent?.Invoke();
            if (afterAnimationCallback != null) afterAnimationCallback();
        }));
    }

    public override void TutorialFinishedAfterAnimations()
    {
        Focus_CG.alpha = Initial_Alpha;
    }
}
