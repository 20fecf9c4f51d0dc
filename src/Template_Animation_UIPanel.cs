/*
 * Opens and closes an advanced popup's panel: the enter animation grows Panel from nothing to its
 * size, the exit animation shrinks it away, each on real time (popups may stop the game's time),
 * then calls back. A new animation cancels one still running, whose callback is then dropped.
 */
using System;
using System.Collections;
using UnityEngine;

public class Template_Animation_UIPanel : MonoBehaviour
{
    [SerializeField] RectTransform Panel;
    [SerializeField] float EnterTime = .25f;
    [SerializeField] float ExitTime = .2f;

    Coroutine routine;

    public void StartEnterAnimation(Action callback)
    {
        Play(0, 1, EnterTime, callback);
    }

    public void StartExitAnimation(Action callback)
    {
        Play(1, 0, ExitTime, callback);
    }

    void Play(float from, float to, float time, Action callback)
    {
        if (routine != null)
            StopCoroutine(routine);
        routine = StartCoroutine(_animate(from, to, time, callback));
    }

    IEnumerator _animate(float from, float to, float time, Action callback)
    {
        for (float t = 0; t < time; t += Time.unscaledDeltaTime)
        {
            Panel.localScale = Vector3.one * Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        Panel.localScale = Vector3.one * to;
        routine = null;
        if (callback != null)
            callback();
    }
}
