/*
 * Deactivates the configured object whenever TurnOffFromAnimator is called.
 */
using UnityEngine;

public class TopPanelCoinsAutoOff : MonoBehaviour {
    [SerializeField]
    GameObject ThingToTurnOff;

    public void TurnOffFromAnimator()
    {
        ThingToTurnOff.SetActive(false);
    }
}
