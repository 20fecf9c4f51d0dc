/*
 * Animates the tutorial's finish button and routes its clicks to the parent tutorial. On start the
 * component stores that tutorial, then fades its CanvasGroup up from 0 and grows its RectTransform
 * up from zero to their current values. When both are done it fires the started events and the
 * caller's callback, then starts a looping "giggle" that wobbles the scale. Ending fades and
 * shrinks the button to zero and stops the giggle. TutorialFinishedAfterAnimations later restores
 * the saved alpha and scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialComponent_FinishButton : TutorialComponent
{
    [Header("References")]
    public Image Button;
    /// <summary>
    /// This CanvasGroup is faded on start and end, and its alpha is saved and restored.
    /// </summary>
    public CanvasGroup canvasGroup;
    /// <summary>
    /// This RectTransform is scaled by the enter, exit and giggle animations.
    /// </summary>
    public RectTransform Button_RT;
    public RectTransform Background_RT;

    /// <summary>
    /// HideInInspector keeps these options out of the default inspector while they stay serialized.
    /// </summary>
    [Header("Opciones")]
    [HideInInspector]
    [SerializeField]
    bool ClickOnBackFinishes = true;
    [HideInInspector]
    [SerializeField]
    float AnimationTime = .5f;
    [HideInInspector]
    [SerializeField]
    bool AnimateScale = true;
    [HideInInspector]
    [SerializeField]
    bool AnimateAlpha = true;
    [HideInInspector]
    [SerializeField]
    public float Animation_Delay;
    /// <summary>
    /// This backs AnimationDelay. It is set to Animation_Delay on start and to 0 on end, so only
    /// the enter lerps wait.
    /// </summary>
    private float _animDelay = 0;

    [Header("Giggle")]
    [HideInInspector]
    [SerializeField]
    bool _UseGiggle = true;
    [HideInInspector]
    [SerializeField]
    float GiggleDelta = .1f;
    [HideInInspector]
    [SerializeField]
    float GiggleTime = .5f;

    /// <summary>
    /// This is set by StartComponent. Until then FinishButton does nothing.
    /// </summary>
    private Tutorial myTutorial;


    // enter
    private float Initial_Alpha;
    private Vector3 Initial_Scale;
    public System.Action FinishTutorialButton;

    // giggle
    private Coroutine GiggleCoroutine;

    // ---- Cosas de la responsabilidad de la clase ---- //
    #region tutorial_implementations
    protected override float AnimationDelay
    {
        get
        {
            return _animDelay;
        }
    }

    /* Devuelve si se usa o no el giggle */
    protected virtual bool UseGiggle { get { return _UseGiggle; } }

    /* Devuelve si se anima el alpha al comenzar o no */
    protected virtual bool AnimateAlpha_Start { get { return AnimateAlpha; } }
    /* Devuelve si se anima el alpha al terminar o no */
    protected virtual bool AnimateAlpha_End { get { return AnimateAlpha; } }

    /* Devuelve si se anima el scale al comenzar o no */
    protected virtual bool AnimateScale_Start { get { return AnimateScale; } }
    /* Devuelve si se anima el scale al terminar o no */
    protected virtual bool AnimateScale_End { get { return AnimateScale; } }


    public override event GenericHandler OnComponentStarted;
    public override event GenericHandler OnComponentEnded;
    protected override float AnimTime
    {
        get
        {
            return AnimationTime;
        }
    }


    public override void EndComponent(System.Action afterAnimationCallback = null)
    {
        // Two completions are expected, one for alpha and one for scale, whether each was animated
        // or skipped. If both are disabled, everything fires before this method returns.
        int finishedAnimations = 2;
        System.Action onfinish = () =>
        {
            finishedAnimations--;
            if (finishedAnimations <= 0)
            {
                //termina animación del tutorial
                if (OnComponentEnded != null)
                    OnComponentEnded.Invoke();
                if (this.ComponentEndedEvent != null)
                    this.ComponentEndedEvent.Invoke();
                if (afterAnimationCallback != null)
                    afterAnimationCallback.Invoke();
            }
        };

        _animDelay = 0;
        /* Animacion del Tutorial */
        if (!AnimateAlpha_End)
        {
            if (onfinish != null)
                onfinish.Invoke();
        }
        else
            StartCoroutine(LerpAlphaColor(canvasGroup, canvasGroup.alpha, 0, onfinish));


        if (!AnimateScale_End)
        {
            if (onfinish != null)
                onfinish.Invoke();
        }
        else
            StartCoroutine(LerpScale(Button_RT, Button_RT.localScale, Vector2.zero, onfinish));
        // The scale lerp has already read the current scale, so the shrink starts from wherever
        // the giggle left the button.
        if (this.UseGiggle)
            StopGiggle();
    }

    public override void StartComponent(Tutorial parentTutorial, System.Action afterAnimationCallback = null)
    {
        this.myTutorial = parentTutorial;
        // The giggle starts only after both enter animations report back.
        int finishedAnimations = 2;
        System.Action onfinish = () =>
        {
            finishedAnimations--;
            if (finishedAnimations <= 0)
            {
                //termina animación del tutorial
                if (OnComponentStarted != null)
                    OnComponentStarted.Invoke();
                if (ComponentStartedEvent != null)
                    ComponentStartedEvent.Invoke();

                if (afterAnimationCallback != null)
                    afterAnimationCallback.Invoke();

                if (UseGiggle)
                    StartGiggle();
            }
        };

        // The alpha is saved before the lerp sets it to 0, so it can be restored after the
        // tutorial.
        Initial_Alpha = this.canvasGroup.alpha;
        _animDelay = Animation_Delay;
        /* Animacion del Tutorial */
        if (!AnimateAlpha_Start)
        {
            //ESTO ESTA ASI POR SI EN ALGUN MOMENTO SE LE QUIERE AGREGAR OTRO CALLBACK
            if (onfinish != null)
                onfinish.Invoke();
        }
        else
            StartCoroutine(LerpAlphaColor(canvasGroup, 0, canvasGroup.alpha, onfinish));


        // The current scale is read as the lerp's destination before LerpScale sets it to zero.
        Initial_Scale = Button_RT.localScale;
        if (!AnimateScale_Start)
        {
            //ESTO ESTA ASI POR SI EN ALGUN MOMENTO SE LE QUIERE AGREGAR OTRO CALLBACK
            if (onfinish != null)
                onfinish.Invoke();
        }
        else
            StartCoroutine(LerpScale(Button_RT, Vector2.zero, Button_RT.localScale, onfinish));
    }

    public override void TutorialFinishedAfterAnimations()
    {
        canvasGroup.alpha = Initial_Alpha;
        Button_RT.localScale = Initial_Scale;
    }
    #endregion
    // Para el item hecho... El botón de finalizar exclusivamente y nada más
    public void FinishButton()
    {
        // A click ends the tutorial only while the parent reports active and not animating. Clicks
        // during transitions are ignored.
        if (myTutorial != null && myTutorial.isActive && !myTutorial.isAnimating)
            myTutorial.FinishTutorial();
    }
    /// <summary>
    /// A click on the background panel counts as pressing the button only when ClickOnBackFinishes
    /// is set.
    /// </summary>
    public void BackPanelClicked()
    {
        if (ClickOnBackFinishes)
            FinishButton();
    }

    /// <summary>
    /// Only one giggle coroutine runs at a time, and repeat calls are ignored.
    /// </summary>
    private void StartGiggle()
    {
        if (GiggleCoroutine == null)
        {
            GiggleCoroutine = StartCoroutine(Giggle());
        }
    }

    private void StopGiggle()
    {
        if (GiggleCoroutine != null)
        {
            StopCoroutine(GiggleCoroutine);
            GiggleCoroutine = null;
        }
    }

    private IEnumerator Giggle()
    {
        // The bounds come from the scale when the giggle begins. With a scale of 1 and a delta of
        // 0.1, x moves between 0.9 and 1.1.
        float xMax = Button_RT.localScale.x + GiggleDelta;
        float yMax = Button_RT.localScale.y + GiggleDelta;

        bool xUp = true;
        // Starting at 0.5 gives x = Lerp(0.9 + 0.1, 1.1, 0.5) = 1.05 on the first frame, not the
        // base scale.
        float xCount = .5f;

        float xMin = Button_RT.localScale.x - GiggleDelta;
        float yMin = Button_RT.localScale.y - GiggleDelta;

        bool yUp = true;
        float yCount = .5f;

        float x = 0, y = 0;
        while (true)
        {
            if (xUp)
            {
                xCount += Time.deltaTime / GiggleTime;
                // Progress is clamped at each end and the direction flips, so it bounces between 0
                // and 1 every GiggleTime seconds.
                if (xCount >= 1)
                {
                    xCount = 1;
                    xUp = false;
                }
            }
            else
            {
                xCount -= Time.deltaTime / GiggleTime;
                if (xCount <= 0)
                {
                    xCount = 0;
                    xUp = true;
                }
            }
            // At progress 0 this gives xMin, and at 1 it gives xMax. Between them it curves, for
            // example 1.05 at 0.5.
            x = Mathf.Lerp(xMin + GiggleDelta * 2 * xCount, xMax, xCount);

            if (yUp)
            {
                yCount += Time.deltaTime / GiggleTime;
                if (yCount >= 1)
                {
                    yCount = 1;
                    yUp = false;
                }
            }
            else
            {
                yCount -= Time.deltaTime / GiggleTime;
                if (yCount <= 0)
                {
                    yCount = 0;
                    yUp = true;
                }
            }
            y = Mathf.Lerp(yMin + GiggleDelta * 2 * yCount, yMax, yCount);
            // z is held at 1.
            Button_RT.localScale = new Vector3(x, y, 1);
            yield return null;
        }
    }

}
