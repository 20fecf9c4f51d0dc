/*
 * Swaps a hint button between a blinking and a still animator. A coroutine counts real seconds of
 * idleness and starts the blink once TimeToBlink is reached. Game events for hints, keyboard
 * presses and preview presses restart the count and stop the blink, and a wrong answer starts the
 * blink at the end of that frame. Every start is skipped when Money is below the hint cost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HintButtonBlinker : MonoBehaviour
{
    [SerializeField]
    float TimeToBlink = 10f;
    [SerializeField]
    Animator BlinkingAnim;
    [SerializeField]
    Animator NotBlinkingAnim;
    [SerializeField]
    TButton myTButton;

    [SerializeField]
    bool ResetAtHint = true;
    [SerializeField]
    bool ResetAtKeyboardPress = true;
    [SerializeField]
    bool ResetAtPreviewPress = true;
    [SerializeField]
    bool ForceActiveAtPlayerWrong = true;
    

    float counter;
    bool blinkingActive;

    private void OnEnable()
    {
        GEvent<GEvent_Hint>.RegisterListener(OnHint_Listener);
        GEvent<GEvent_KeyBoardKeyClicked>.RegisterListener(OnKeyBoardClicked_Listener);
        GEvent<GEvent_PreviewKeyClicked>.RegisterListener(OnPreviewKeyClicked_Listener);
        GEvent<GEvent_PlayerNotWon>.RegisterListener(OnPlayerNotWon_Listener);

        // Enabling always begins from the still state with a zero count, so a re-enabled button
        // never resumes a half-finished wait.
        DeactivateBlinking();
        blinkingActive = false;
        ResetCounter();

        StartCoroutine(_waitForActive());
    }
    private void OnDisable()
    {
        GEvent<GEvent_Hint>.UnregisterListener(OnHint_Listener);
        GEvent<GEvent_KeyBoardKeyClicked>.UnregisterListener(OnKeyBoardClicked_Listener);
        GEvent<GEvent_PreviewKeyClicked>.UnregisterListener(OnPreviewKeyClicked_Listener);
        GEvent<GEvent_PlayerNotWon>.UnregisterListener(OnPlayerNotWon_Listener);

        DeactivateBlinking();
        blinkingActive = false;
        ResetCounter();

        // This also cancels an end-of-frame activation still pending from a wrong answer.
        StopAllCoroutines();
    }
    void OnHint_Listener(GEvent_Hint info)
    {
        if (!ResetAtHint) return;
        ResetCounter();
        DeactivateBlinking();
    }
    void OnKeyBoardClicked_Listener(GEvent_KeyBoardKeyClicked info)
    {
        if (!ResetAtKeyboardPress) return;
        ResetCounter();
        DeactivateBlinking();
    }
    void OnPreviewKeyClicked_Listener(GEvent_PreviewKeyClicked info)
    {
        if (!ResetAtPreviewPress) return;
        ResetCounter();
        DeactivateBlinking();
    }
    void OnPlayerNotWon_Listener(GEvent_PlayerNotWon info)
    {
        if (!ForceActiveAtPlayerWrong) return;
        if (blinkingActive) return;
        StartCoroutine(_playerNotWonEndOfFrame());

        
    }
    IEnumerator _playerNotWonEndOfFrame()
    {
        // Waiting until the frame ends lets this activation run after any reset listener fired in
        // the same frame, so that reset cannot immediately undo it.
        yield return new WaitForEndOfFrame();
        ActiveBlinking();
        ResetCounter();
    }

    IEnumerator _waitForActive()
    {
        while (true)
        {
            yield return null;

            if (blinkingActive) continue;

            // Unscaled time keeps counting when Time.timeScale is 0. With TimeToBlink at 10 and 60
            // fps, each frame adds about 0.0167, so the blink starts after roughly 600 frames.
            counter += Time.unscaledDeltaTime;

            if (counter >= TimeToBlink)
            {
                ActiveBlinking();
                // The count restarts even when ActiveBlinking returns early for lack of money, so
                // affordability is checked again every TimeToBlink seconds.
                ResetCounter();
            }
        }
    }

    void ResetCounter()
    {
        counter = 0;
    }

    void ActiveBlinking()
    {
        // When CurrencyManager_Template.i is null the check is skipped and blinking proceeds. With
        // Money at 3 and a cost of 5, nothing changes.
        if (CurrencyManager_Template.i != null &&  CurrencyManager_Template.i.GetCurrency("Money") < RemoteConfigManager.HINT_COST) return;
        blinkingActive = true;
        BlinkingAnim.gameObject.SetActive(true);
        NotBlinkingAnim.gameObject.SetActive(false);
        myTButton.myAnimator = BlinkingAnim;
    }
    void DeactivateBlinking()
    {
        blinkingActive = false;
        BlinkingAnim.gameObject.SetActive(false);
        NotBlinkingAnim.gameObject.SetActive(true);
        myTButton.myAnimator = NotBlinkingAnim;
    }

   
   
}
