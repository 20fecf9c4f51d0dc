/*
 * Sets an Animator's "active" bool to open or close an image, and runs a one-shot callback when
 * the matching finished method is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class TwoImagesSingleImage : MonoBehaviour
{

   [SerializeField]
   public Image myImage;

   [SerializeField]
   Animator myAnimator;


   Action OpenAction;
   Action CloseAction;

   /// <summary>
   /// Runs the stored callback once and then clears it, so a repeat call does nothing; a new
   /// OpenAnimation replaces any pending callback.
   /// </summary>
   public void _animator_OpenAnimationFinished()
   {
      if (OpenAction != null) { OpenAction(); OpenAction = null; }
   }

   public void _animator_CloseAnimationFinished()
   {
      if (CloseAction != null) { CloseAction(); CloseAction = null; }
   }

   public void OpenAnimation(Action callback = null)
   {
      OpenAction = callback;
      myAnimator.SetBool("active", true);
   }

   public void CloseAnimation(Action callback = null)
   {
      CloseAction = callback;
      myAnimator.SetBool("active", false);
   }
}
