using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialComponent_Arrow : TutorialComponent
{
    [Header("References")]
    public CanvasGroup Arrow_CG;
    public RectTransform Arrow_RT;

    [Header("Enter Animation")]
    [SerializeField]
    public float AnimationTime = .5f;
    [SerializeField]
    public bool AnimateScale = true;
    [SerializeField]
    public bool AnimateAlpha = true;
    [SerializeField]
    public bool CenterPivotWhileEnterAnimation = true;
    [SerializeField]
    public float Animation_Delay = 0;
    private float _animDelay = 0;

    [Header("Animación Pointing")]
    [SerializeField]
    public bool _UsePointing = true;
    [SerializeField]
    public bool PingPong = false;
    [SerializeField]
    public float PingPong_BackTime = .25f;
    [SerializeField]
    public float PingPong_BackAlpha = .5f;
    [SerializeField]
    public float PointingTime = 1;
    [SerializeField]
    public TutorialPosition_Animation InitialPos;
    [SerializeField]
    public TutorialPosition_Animation FinalPos;
    [HideInInspector]
    [SerializeField]
    public bool AnimateAfterEnterAnimation = true;
    private Vector2 oldPivot;
    // enter
    private float Initial_Alpha;
    private Vector3 Initial_Scale;

    // pointing
    private float oldAlpha;
    private Coroutine PointingCoroutine;

    // ---- Cosas de la responsabilidad de la clase ---- //
    #region tutorial_implementations
    protected override float AnimationDelay
    {
        get
        {
            return _animDelay;
        }
    }
    /* Devuelve si se usa o no el pointing */
    protected virtual bool UsePointing { get { return _UsePointing; } }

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
                if (CenterPivotWhileEnterAnimation)
                    Arrow_RT.SetPivot(oldPivot);
            }
        };

        if (CenterPivotWhileEnterAnimation)
        {
            oldPivot = Arrow_RT.pivot;
            Arrow_RT.SetPivot(new Vector2(.5f, .5f));
        }

        _animDelay = 0;
        /* Animacion del Tutorial */

        if (!AnimateAlpha_End)
        {
            if (onfinish != null)
                onfinish.Invoke();
        }
        else
            StartCoroutine(LerpAlphaColor(Arrow_CG, Arrow_CG.alpha, 0, onfinish));


        if (!AnimateScale_End)
        {
            if (onfinish != null)
                onfinish.Invoke();
        }
        else
            StartCoroutine(LerpScale(Arrow_RT, Arrow_RT.localScale, Vector2.zero, onfinish));
        if (this.UsePointing)
            StopPointing();
    }

    public override void StartComponent(Tutorial parent, System.Action afterAnimationCallback = null)
    {
        /* Guardo el estado original de las cosas */
        float initialAlpha = Arrow_CG.alpha;
        Vector3 initialScale = Arrow_RT.localScale;

        /* Seteo el alpha inicial */
        if (this.AnimateAlpha_Start)
            Arrow_CG.alpha = 0;
        if (this.AnimateScale_Start)
            Arrow_RT.localScale = Vector3.zero;


        int finishedAnimations = 2;
        System.Action onfinish = () =>
        {
            finishedAnimations--;
            if (finishedAnimations <= 0)
            {
                if (CenterPivotWhileEnterAnimation)
                    Arrow_RT.SetPivot(oldPivot);


                //termina animación del tutorial
                if (OnComponentStarted != null)
                    OnComponentStarted.Invoke();
                if (ComponentStartedEvent != null)
                    ComponentStartedEvent.Invoke();

                if (afterAnimationCallback != null)
                    afterAnimationCallback.Invoke();

                //Empieza el pointing
                if (this.UsePointing && AnimateAfterEnterAnimation)
                    StartPointing();
            }
        };


        /* prepara los lambdas que tiene que usar */

        System.Action startAlphaLerp = () =>
        {
            this.StartCoroutine(LerpAlphaColor(Arrow_CG, 0, initialAlpha, onfinish));
        };

        System.Action startScaleLerp = () =>
        {
            this.StartCoroutine(LerpScale(Arrow_RT, Vector2.zero, initialScale, onfinish));
        };



        /* Hay que esperar un frame que el canvas se prepare para calcular correctamente la posición*/
        this.StartCoroutine(WaitForEndFrame(startAlphaLerp, startScaleLerp, (lerpAlpha, lerpScale) =>
        {
            /* Ahora que ya hice los chequeos con el canvas recién seteo el verdadero valor de su posición */
            if (UsePointing && this.InitialPos.ImSet)
            {
                float z = Arrow_RT.position.z;
                Vector2 p2 = this.GiveMeCorrectPosition(this.InitialPos);
                Arrow_RT.position = p2.ToVector3(z);
            }


            _animDelay = Animation_Delay;
            //Esto hay que hacerlo antes para obtener la pos
            if (CenterPivotWhileEnterAnimation)
            {
                oldPivot = Arrow_RT.pivot;
                Arrow_RT.SetPivot(new Vector2(.5f, .5f));
            }
            this.Initial_Alpha = initialAlpha;
            /* Animacion del Tutorial */

            if (!AnimateAlpha_Start)
            {
                //ESTO ESTA ASI POR SI EN ALGUN MOMENTO SE LE QUIERE AGREGAR OTRO CALLBACK
                if (onfinish != null)
                    onfinish.Invoke();
            }
            else
            {
                lerpAlpha?.Invoke();
            }


            Initial_Scale = initialScale;
            if (!AnimateScale_Start)
            {
                if (onfinish != null)
                    onfinish.Invoke();
            }
            else
            {
                lerpScale?.Invoke();
            }
            if (UsePointing && !AnimateAfterEnterAnimation)
                StartPointing();
        }));



    }

    /* Esto es para esperar un frame a que una animacion de los canvas se prepare correctamente el tamaño de las cosas */
    private IEnumerator WaitForEndFrame(System.Action lerpAlpha, System.Action lerpScale, System.Action<System.Action, System.Action> Act) //Esta barbaridad la hago nada mas que para poder poner utilidades entre el canvas update y los scripts
    {
        yield return null;
        Act?.Invoke(lerpAlpha, lerpScale);
    }

    public override void TutorialFinishedAfterAnimations()
    {
        Arrow_CG.alpha = Initial_Alpha;
        Arrow_RT.localScale = Initial_Scale;
    }
    #endregion

    private void StartPointing()
    {
        if (PointingCoroutine == null)
        {
            oldAlpha = Initial_Alpha;
            PointingCoroutine = StartCoroutine(Point(oldAlpha));
        }
    }

    private void StopPointing()
    {
        if (PointingCoroutine != null)
        {
            StopCoroutine(PointingCoroutine);
            Arrow_CG.alpha = oldAlpha;
            PointingCoroutine = null;
        }
    }

    private IEnumerator Point(float oldAlpha)
    {
        float z = Arrow_RT.position.z;
        Vector2 initialPos = this.GiveMeCorrectPosition(this.InitialPos);
        Vector2 endPos = this.GiveMeCorrectPosition(this.FinalPos);
        bool dir = true;
        float count = 0;
        Arrow_RT.position = initialPos.ToVector3(z);
        while (true)
        {
            if (dir)
            {
                count += Time.deltaTime / PointingTime;

                float total = this.InitialPos.Curve.Evaluate(count);

                Arrow_RT.position = Vector2.Lerp(initialPos, endPos, total).ToVector3(z);
            }
            else
            {
                count += Time.deltaTime / PingPong_BackTime;

                float total = this.FinalPos.Curve.Evaluate(count);

                Arrow_RT.position = Vector2.Lerp(endPos, initialPos, total).ToVector3(z);
            }

            if (count >= 1)
            {
                if (PingPong)
                {
                    dir = !dir;
                    count = 0;
                    if (dir)
                        Arrow_CG.alpha = oldAlpha;
                    else
                        Arrow_CG.alpha = PingPong_BackAlpha;
                }
                else
                {
                    count = 0;

                    Arrow_RT.position = initialPos.ToVector3(z);
                }
            }
            yield return null;
        }
    }
}
