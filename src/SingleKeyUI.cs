/*
 * Displays one on-screen keyboard key. InitialzeKey stores the key's KeyData, back sprite and
 * position. While enabled, the key listens to global key events but reacts only to those with the
 * same KeyBoard_Position, replacing its data and refreshing. A selected key hides its back image
 * and stops taking clicks, and a removed key waits for the key animation time before it shows
 * again. Clicking an unselected key fires GEvent_KeyBoardKeyClicked with its data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SingleKeyUI : MonoBehaviour
{
    [SerializeField]
    Image BackImg;
    [SerializeField]
    TButton myButton;
    [SerializeField]
    public RectTransform myImageRT;
    [SerializeField]
    Canvas myCanvas;

    [HideInInspector]
    public int myPosition;
    KeyData myData;

    Sprite myBackSprite;

    /// <summary>
    /// False for keys back in the pool; every handler and click returns early until InitialzeKey
    /// runs.
    /// </summary>
    public bool Initialized;

    private void OnEnable()
    {
        GEvent<GEvent_KeyAdded>.RegisterListener(OnKey_Added);
        GEvent<GEvent_KeyRemoved>.RegisterListener(OnKey_Removed);
        GEvent<GEvent_Hint_SameFound>.RegisterListener(OnHintSamekeyFound_listener);
        GEvent<GEvent_Hint_MoveLetterInsidePreview>.RegisterListener(OnPreview_KeyMoved);
    }

    private void OnDisable()
    {
        GEvent<GEvent_KeyAdded>.UnregisterListener(OnKey_Added);
        GEvent<GEvent_KeyRemoved>.UnregisterListener(OnKey_Removed);
        GEvent<GEvent_Hint_SameFound>.UnregisterListener(OnHintSamekeyFound_listener);
        GEvent<GEvent_Hint_MoveLetterInsidePreview>.UnregisterListener(OnPreview_KeyMoved);
    }

    void OnKey_Added(GEvent_KeyAdded info)
    {
        if(!Initialized) return;
        if(info.data.KeyBoard_Position != myData.KeyBoard_Position) return;

        // Stops any delayed refresh still waiting from an earlier removal.
        StopAllCoroutines();

        myData = info.data;
        UpdateUI(myData);
    }

    void OnKey_Removed(GEvent_KeyRemoved info)
    {
        if(!Initialized) return;
        if(info.data.KeyBoard_Position != myData.KeyBoard_Position) return;

        StopAllCoroutines();
        rout = null;

        myData = info.data;
        // After a removal, the key refreshes after Keys_AnimationTime instead of at once.
        UpdateUI(myData, true);
    }

    void OnHintSamekeyFound_listener(GEvent_Hint_SameFound info)
    {
        if(!Initialized) return;
        if (info.data.KeyBoard_Position != myData.KeyBoard_Position) return;

        // No coroutines are stopped here, so a delayed refresh already waiting still runs
        // afterwards.
        myData = info.data;
        UpdateUI(myData);
    }

    void OnPreview_KeyMoved(GEvent_Hint_MoveLetterInsidePreview info)
    {
        if(!Initialized) return;
        if (info.data.KeyBoard_Position != myData.KeyBoard_Position) return;

        // Only the data changes; the visuals stay as they are until the next refresh.
        myData = info.data;
    }

    public void ResetKeyFromPool()
    {
        Initialized = false;
    }

    public void InitialzeKey(KeyData data, Sprite backSprite, int position)
	{
        myPosition = position;
        myData = data;

        myBackSprite = backSprite;

        Initialized = true;
        UpdateUI(data);
    }

    /// <summary>
    /// Selected keys hide the back image and become non-interactive; unselected keys show it and
    /// accept clicks. The lambda captures data, so a delayed run applies the state passed in here.
    /// </summary>
    void UpdateUI(KeyData data, bool doWaitToActivate = false)
    {
        Action act = () =>
        {
            BackImg.sprite = myBackSprite;
            BackImg.gameObject.SetActive(!data.Selected);
            myButton.Interactable = !data.Selected;
        };

        if(doWaitToActivate)
        {
            // A second delayed request while one is pending is dropped with a warning, and the
            // first one is kept.
            if(rout == null)
            {
                rout = StartCoroutine(_waitFor(GameParticles.Keys_AnimationTime, () =>
                {
                    if (act != null) act();
                    rout = null;
                }));
            }

            else
            {
                Debug.LogWarning("Cancela");
            }
        }

        else
        {
            if (act != null)
                act();
        }
    }
    Coroutine rout;

    IEnumerator _waitFor(float time, Action act)
    {
        yield return new WaitForSeconds(time);
    
        if (act != null)
            act();
    }

    public void KeyClicked()
    {
        if (!Initialized) return;

        // A selected key fires no event.
        if (myData.Selected)
        {
            return;
        }

        GEvent_KeyBoardKeyClicked e = new GEvent_KeyBoardKeyClicked();
        e.data = myData;
        e.Description = "La Tecla Teclado " + myData.Char + "("+myData.KeyBoard_Position+") ha sido pulsada";
        e.FireEvent();
    }
}

public class GEvent_KeyBoardKeyClicked : GEvent<GEvent_KeyBoardKeyClicked>
{
    public KeyData data;
}

public class GEvent_KeyUpdateKey : GEvent<GEvent_KeyUpdateKey>
{
   public KeyData data;
}
