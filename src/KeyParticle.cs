/*
 * A flying letter from GameParticles' pools. Animate moves it from one key or box to another in
 * `time` seconds, x and y each following its curve; a key that becomes free turns into its free
 * sprite halfway. It stops early, and ends, when GameParticles.RemoveImage names its keyboard key
 * (a newer flight of the same key replaces it). AnimateSameHint pulses it over a preview box.
 * Either way onEnd gets the particle back, and GotToStop cancels whatever it was doing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class KeyParticle : MonoBehaviour
{
    [SerializeField] Image myImage;
    [SerializeField] float SameHintScale = 1.3f;

    int myKey = -1;
    Action<KeyParticle> onEnd;
    Coroutine routine;

    public void Animate(RectTransform from, RectTransform to, float time, AnimationCurve curveX, AnimationCurve curveY,
        Sprite nonFreeSprite, bool isFree, Sprite sprite, int keyboardIndex, Action<KeyParticle> onEnd)
    {
        GotToStop();
        this.onEnd = onEnd;
        myKey = keyboardIndex;
        myImage.sprite = nonFreeSprite;
        transform.localScale = Vector3.one;
        GameParticles.RemoveImage += OnRemoveImage;
        routine = StartCoroutine(_move(from.position, to.position, time, curveX, curveY, isFree, sprite));
    }

    public void AnimateSameHint(RectTransform at, float time, Sprite sprite, Action<KeyParticle> onEnd)
    {
        GotToStop();
        this.onEnd = onEnd;
        myImage.sprite = sprite;
        transform.position = at.position;
        routine = StartCoroutine(_pulse(time));
    }

    public void GotToStop()
    {
        GameParticles.RemoveImage -= OnRemoveImage;
        if (routine != null)
            StopCoroutine(routine);
        routine = null;
        onEnd = null;
        myKey = -1;
    }

    IEnumerator _move(Vector3 a, Vector3 b, float time, AnimationCurve curveX, AnimationCurve curveY, bool isFree, Sprite freeSprite)
    {
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            float k = t / time;
            transform.position = new Vector3(a.x + (b.x - a.x) * curveX.Evaluate(k), a.y + (b.y - a.y) * curveY.Evaluate(k), a.z);
            if (isFree && k >= .5f)
                myImage.sprite = freeSprite;
            yield return null;
        }
        transform.position = b;
        if (isFree)
            myImage.sprite = freeSprite;
        routine = null;
        Finish();
    }

    IEnumerator _pulse(float time)
    {
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            transform.localScale = Vector3.one * (1 + (SameHintScale - 1) * Mathf.Sin(Mathf.PI * t / time));
            yield return null;
        }
        transform.localScale = Vector3.one;
        routine = null;
        Finish();
    }

    void OnRemoveImage(int keyboardIndex)
    {
        if (keyboardIndex == myKey)
            Finish();
    }

    void Finish()
    {
        Action<KeyParticle> end = onEnd;
        GotToStop();
        if (end != null)
            end(this);
    }
}
