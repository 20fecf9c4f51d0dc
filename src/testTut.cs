/*
 * Offers the share tutorial while the profile shows it incomplete. Three seconds after Start, it
 * launches the tutorial if no other tutorial is running. On finishing, it marks the tutorial
 * completed itself when the tutorial doesn't do so automatically.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class testTut : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if (!GameFlow_Template.i.Profile.IsTutorialCompleted("ShareTutorial"))
        {
            StartCoroutine(StartShareTutorialAfterDelay());
        }
    }

    IEnumerator StartShareTutorialAfterDelay()
    {
        // Scaled time, so the wait stretches or stalls with Time.timeScale.
        yield return new WaitForSeconds(3);

        if (!Tutorial.IsAnyTutorialActive() && Tutorial.IsTutorial("ShareTutorial"))
        {
            Tutorial.GetTutorial("ShareTutorial").StartTutorial(CuandoEMpieceElTutorial, CuandoTerminaEltutorialCompletamente);
        }
    }

    void CuandoTerminaEltutorialCompletamente()
    {
        if (Tutorial.IsTutorial("ShareTutorial"))
        {
            Tutorial tut = Tutorial.GetTutorial("ShareTutorial");
            if (!tut.AutoMarkCompleted)
            {
                tut.MarkTutorialAsCompleted();
            }
        }
    }

    void CuandoEMpieceElTutorial()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
