/*
 * Makes each star's Animator twinkle irregularly. Each enabled star joins a shared static list and
 * starts a loop. Every checkFrecuency seconds, the loop changes the animator speed by a random
 * entry of steps, keeping it between speedMin and speedMax, and picks a new random value from 1 to
 * 3 for each of giggle, scale and shine. StartAllStars and StopAllStars act on every registered
 * star, and stopping also freezes the animator at speed 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarAnimatorController : MonoBehaviour
{
    [SerializeField]
    Animator myAnimator;

    [SerializeField]
    float checkFrecuency = 1;
    [SerializeField]
    List<float> steps;
    [SerializeField]
    float speedMin;
    [SerializeField]
    float speedMax = 4;
    [SerializeField]
    float speedRandomRangeMin = 1.5f;
    [SerializeField]
    float speedRandomRangeMax = 2.5f;

    static List<StarAnimatorController> instances;

    Coroutine routine;

    private void OnEnable()
    {
		if(instances == null)
		{
            instances = new List<StarAnimatorController>();
		}

        instances.Add(this);
		StartStarAnimation();
    }

    private void OnDisable()
    {
		StopStarAnimation();

        if (instances != null)
        {
            instances.Remove(this);
        }
    }

	public static void StartAllStars()
	{
		for(int i=0;i<instances.Count; i++)
		{
            instances[i].StartStarAnimation();
		}
	}

    public static void StopAllStars()
    {
        for (int i = 0; i < instances.Count; i++)
        {
            instances[i].StopStarAnimation();
        }
    }

    public void StartStarAnimation()
    {
        // Each star starts at its own random speed, between 1.5 and 2.5 with the defaults, so the
        // stars do not pulse in step.
        myAnimator.speed = Random.Range(speedRandomRangeMin, speedRandomRangeMax);

        if (routine != null) StopCoroutine(routine);
        routine = StartCoroutine(_RandomAnimation());
    }

    IEnumerator _RandomAnimation()
    {
        while (true)
        {
            yield return new WaitForSeconds(checkFrecuency);

            CheckAnimatorSpeed();
            CheckAnimatorStates();
        }
    }

    void CheckAnimatorSpeed()
    {
        bool allGood = false;
        // Works on a copy, so rejected steps can be dropped without touching the serialized list.
        // Example: at speed 3.8 with steps {0.5, -0.5} and speedMax 4, +0.5 gives 4.3 and is
        // removed, then -0.5 gives 3.3 and is kept.
        List<float> tSteps = new List<float>(steps);

        while (!allGood && tSteps.Count > 0)
        {
            int rI = Random.Range(0, tSteps.Count);
            float candidate_step = tSteps[rI];
            float animSpeed = myAnimator.speed;
            animSpeed += candidate_step;

            if (animSpeed < speedMax && animSpeed > speedMin)
            {
                allGood = true;
                myAnimator.speed = animSpeed;
            }

            else
            {
                tSteps.RemoveAt(rI);
            }
        }
    }

    void CheckAnimatorStates()
    {
        // The integer form of Random.Range excludes its upper bound, so each value is 1, 2 or 3.
        int r1 = Random.Range(1, 4);
        int r2 = Random.Range(1, 4);
        int r3 = Random.Range(1, 4);

        myAnimator.SetInteger("giggle", r2);
        myAnimator.SetInteger("scale", r1);
        myAnimator.SetInteger("shine", r3);
    }

    public void StopStarAnimation()
    {
        if(routine != null)
        {
            StopCoroutine(routine);
            routine = null;
        }
        
        // Speed 0 holds the current frame rather than resetting the animation.
        myAnimator.speed = 0;
    }
}
