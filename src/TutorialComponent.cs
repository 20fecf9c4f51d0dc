/*
 * Gives tutorial pieces a shared start/end contract and the coroutines that animate them. Each
 * lerp fades a Graphic or CanvasGroup alpha, or scales a RectTransform, over AnimTime seconds
 * after AnimationDelay. While a target moves it sits in one of three lists, so IsAnimating reports
 * work in flight and a second lerp on the same target is refused. GiveMeCorrectPosition uses
 * Camera.main to convert a target's position between screen-pixel and world coordinates when the
 * target's canvas and this component's canvas use different spaces.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class TutorialComponent : MonoBehaviour
{
    [Header("On Component Started Event")]
    public UnityEvent ComponentStartedEvent;
    [Header("On Component Ended Event")]
    public UnityEvent ComponentEndedEvent;

    /// <summary>
    /// These lists stay null until the first lerp of their kind. A target is added when its lerp
    /// starts and removed when it ends.
    /// </summary>
    protected List<Graphic> GraphicsBeingAnimated;
    protected List<CanvasGroup> CGBeingAnimated;
    protected List<RectTransform> RTBeingAnimated;
    // Para el override del lerpeo
    public abstract void StartComponent(Tutorial parentTutorial, System.Action afterAnimationCallback = null); // Se llama por el tutorial cuando le dice al componente que comienza
    public abstract event GenericHandler OnComponentStarted;
    public virtual void TutorialStartedAfterAnimations() { }
    public abstract void EndComponent(System.Action afterAnimationCallback = null); // Se llama por el tutorial cuando le dice al componente que finaliza
    public abstract event GenericHandler OnComponentEnded;
    /// <summary>
    /// Subclasses override this to put back the alpha and scale they saved when starting.
    /// </summary>
    public virtual void TutorialFinishedAfterAnimations() { }
    /// <summary>
    /// This is true while any of the three lists holds a target, and false when all are null or
    /// empty.
    /// </summary>
    public virtual bool IsAnimating
    {
        get
        {
            if (RTBeingAnimated != null && RTBeingAnimated.Count > 0)
                return true;
            if (GraphicsBeingAnimated != null && GraphicsBeingAnimated.Count > 0)
                return true;
            if (CGBeingAnimated != null && CGBeingAnimated.Count > 0)
                return true;
            return false;
        }
    }
    /// <summary>
    /// Each frame adds deltaTime / AnimTime to progress. With 0.5, a 60 fps frame adds about 0.033,
    /// so a lerp takes about 30 frames.
    /// </summary>
    protected abstract float AnimTime { get; }

    /// <summary>
    /// If the target is already being lerped, nothing is animated and OnFinish runs at once.
    /// Callers that count completions still get their callback.
    /// </summary>
    protected virtual IEnumerator LerpAlphaColor(Graphic target, float initial, float destination, System.Action OnFinish = null)
    {
        if (GraphicsBeingAnimated == null)
            GraphicsBeingAnimated = new List<Graphic>();
        if (!GraphicsBeingAnimated.Contains(target))
        {
            GraphicsBeingAnimated.Add(target);
            Color c = target.color;
            c.a = initial;
            target.color = c;
            float count = 0;
            // The delay is read when the coroutine reaches this line, so subclasses set it before
            // calling StartCoroutine.
            if (AnimationDelay > 0) yield return new WaitForSeconds(AnimationDelay);
            while (!Mathf.Approximately(count, 1) && count < 1)
            {
                c.a = Mathf.Lerp(initial, destination, count);
                target.color = c;
                count += Time.deltaTime / AnimTime;
                yield return null;
            }
            c.a = destination;
            target.color = c;
            // Removing the target lets IsAnimating fall back to false and allows a new lerp on the
            // same target.
            GraphicsBeingAnimated.Remove(target);
        }
        // This runs whether the fade ran or was skipped as a duplicate.
        if (OnFinish != null)
            OnFinish.Invoke();
    }
    /// <summary>
    /// This is the CanvasGroup counterpart of the Graphic fade, with the same duplicate rule and
    /// final snap.
    /// </summary>
    protected virtual IEnumerator LerpAlphaColor(CanvasGroup target, float initial, float destination, System.Action OnFinish = null)
    {
        if (CGBeingAnimated == null)
            CGBeingAnimated = new List<CanvasGroup>();
        if (!CGBeingAnimated.Contains(target))
        {
            CGBeingAnimated.Add(target);
            target.alpha = initial;
            float count = 0;
            if (AnimationDelay > 0) yield return new WaitForSeconds(AnimationDelay);
            while (!Mathf.Approximately(count, 1) && count < 1)
            {
                target.alpha = Mathf.Lerp(initial, destination, count);
                count += Time.deltaTime / AnimTime;
                yield return null;
            }
            target.alpha = destination;
            CGBeingAnimated.Remove(target);
        }
        if (OnFinish != null)
            OnFinish.Invoke();
    }
    protected abstract float AnimationDelay { get; }
    /// <summary>
    /// Unlike the alpha lerps, progress is added before lerping, so the first frame already moves.
    /// The debug flag only writes log lines.
    /// </summary>
    protected virtual IEnumerator LerpScale(RectTransform target, Vector2 initial, Vector2 destination, System.Action OnFinish = null, bool debug = false)
    {
        if (RTBeingAnimated == null)
            RTBeingAnimated = new List<RectTransform>();
        if (debug) Debug.Log("debug");
        if (!RTBeingAnimated.Contains(target))
        {
            RTBeingAnimated.Add(target);
            target.localScale = initial.ToVector3(1);
            float count = 0;
            if (AnimationDelay > 0) yield return new WaitForSeconds(AnimationDelay);
            while (!Mathf.Approximately(count, 1) && count < 1)
            {
                if (debug) Debug.Log("debug");

                count += Time.deltaTime / AnimTime;
                float scaleX = Mathf.Lerp(initial.x, destination.x, count);
                float scaleY = Mathf.Lerp(initial.y, destination.y, count);
                // z stays at 1 throughout, and only x and y follow the lerp.
                target.localScale = new Vector3(scaleX, scaleY, 1);
                yield return null;
                if (debug) Debug.Log("debug");
            }
            // This snaps the scale to the destination because the loop can stop just short of it.
            target.localScale = destination.ToVector3(1);
            RTBeingAnimated.Remove(target);
        }
        if (OnFinish != null)
            OnFinish.Invoke();
    }
    protected Canvas GetRootCanvas()
    {
        return GetRootCanvasOf(this.gameObject);
    }
    /// <summary>
    /// Scans g and its parent chain for a Canvas marked as root, and returns null if none is found.
    /// </summary>
    protected Canvas GetRootCanvasOf(GameObject g)
    {
        Canvas[] allOfIt = g.GetComponentsInParent<Canvas>();
        for (int i = 0; i < allOfIt.Length; i++)
        {
            if (allOfIt[i].isRootCanvas)
                return allOfIt[i];
        }
        return null;
    }
    /// <summary>
    /// This needs this object to have a root canvas, because root's fields are read without a null
    /// check. a and b record whether each side uses world/camera space (true) or screen pixels
    /// (false).
    /// </summary>
    protected Vector3 GiveMeCorrectPosition(TutorialPosition tut)
    {
        Canvas root = GetRootCanvas();

        // calculo el mio

        bool a = !(root.renderMode == RenderMode.ScreenSpaceOverlay);
        // A ScreenSpaceCamera canvas with no camera renders like an overlay, so it counts as
        // screen pixels.
        if (root.worldCamera == null && root.renderMode == RenderMode.ScreenSpaceCamera)
            a = false;

        //ahora el del punto en el que me muevo
        bool b = true;
        // Only UI targets inspect their own canvas. A world target keeps b true.
        if (tut.Type == AnimPositionType.UI_Element)
        {
            Canvas cActual = GetRootCanvasOf( tut.gameObject );
            if ( cActual != null  )
                b = !(cActual.renderMode == RenderMode.ScreenSpaceOverlay);

            if (cActual != null && cActual.worldCamera == null && cActual.renderMode == RenderMode.ScreenSpaceCamera)
                b = false;
            // ¿Resulta que no cambio el canvas en el que me muevo?, listo no hay que cambiar nada
            if (cActual != null && root == cActual) 
                return tut.gameObject.transform.position;
        }// Si no es ocupabilidad de este maravilloso canvas, en este caso no hay que calcular S O M E T H I N G
        // Matching spaces, or a shared root canvas, need no conversion.
        if (a == b)
            return tut.gameObject.transform.position;
        // No es Canvas de world
        // Y el que llama al thing es del world
        else if (a && !b)
        {
            // Here this canvas works in world space but the target's position is in screen pixels,
            // so the position is projected into the world. z is replaced with this object's z.
            Vector3 r = Camera.main.ScreenToWorldPoint(tut.gameObject.transform.position);
            r.z = transform.position.z;
            return r;
        }
        // No es Canvas Overlay
        // Y el que llama al thing es del overlay
        else
        {
            // Here the reverse holds: a world position is turned into screen pixels for an overlay
            // canvas.
            Vector3 r = Camera.main.WorldToScreenPoint(tut.gameObject.transform.position);
            r.z = transform.position.z;
            return r;
        }
    }
}
