/*
 * Offers a coin pack for purchase. Once the enter animation ends the button becomes clickable. A
 * click closes the popup, records the button's transform as the one the player clicked and starts
 * the "Buy120Coins" purchase through the IAP manager.
 */
using UnityEngine;

public class TiredAdsPopUp : AdvancedPopUp
{
    [SerializeField]
    private Template_Animation_UIPanel temp_animator;
    [SerializeField]
    private Transform ButtonTransform;

    bool Clickable = false;

    public override void ClosePopUp()
    {
        if (temp_animator != null)
        {
            Clickable = false;
            temp_animator.StartExitAnimation(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    public override void InitializePopUp()
    {
        // Cleared when the popup opens; ButtonClicked sets it just before the purchase starts.
        IAPManager_Template.LastIAPButtonClickedByPlayer = null;
        Clickable = false;
        if (temp_animator != null)
        {
            temp_animator.StartEnterAnimation(() =>
            {
                Clickable = true;
            });
        }
    }

    public void ButtonClicked()
    {
        if (!Clickable) return;

        ClosePopUp();
        IAPManager_Template.LastIAPButtonClickedByPlayer = ButtonTransform;
        IAPManager_Template.i.Purchase("Buy120Coins");
    }
}
