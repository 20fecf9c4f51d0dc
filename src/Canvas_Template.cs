/*
 * The splash screen's canvas: plays the splash animation (the SplashState clip of its Animator) and
 * calls back when it ends; after that, it raises ChangeToMenu once someone listens to it.
 */
using System;
using System.Collections;
using UnityEngine;

public class Canvas_Template : Singleton<Canvas_Template>
{
    [SerializeField] protected Animator SplashAnimator;
    [SerializeField] protected string SplashState = "Splash";

    public event GenericHandler ChangeToMenu;
    bool splashFinished = false;
    bool changedToMenu = false;

    public void StartSplashAnimation(Action callback)
    {
        StartCoroutine(_splashAnimation(callback));
    }

    IEnumerator _splashAnimation(Action callback)
    {
        float length = 0f;
        SplashAnimator.Play(SplashState);
        foreach (AnimationClip clip in SplashAnimator.runtimeAnimatorController.animationClips)
            if (clip.name == SplashState) length = clip.length;

        yield return new WaitForSeconds(length);

        splashFinished = true;
        if (callback != null)
            callback();
    }

    protected virtual void Update()
    {
        if (!splashFinished || changedToMenu || ChangeToMenu == null) return;

        changedToMenu = true;
        ChangeToMenu();
    }
}
