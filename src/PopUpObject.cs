/*
 * Drives one pooled popup instance from a PopUpPreset. Show turns on MainPanel, picks the OK or
 * Yes/No panel and fills its texts, translated when the preset asks. Unless ClickThrough is set,
 * it blocks clicks behind the popup, and it may freeze time. Buttons are ignored until the opening
 * clip's length has passed in real time. Each button goes through Close, which drops the
 * back-button subscription, resumes time and, after the closing clip when an animator bool is set,
 * calls the response once and hides MainPanel. InUse, read from MainPanel, is how the pool tells
 * free instances from busy ones.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopUpObject : MonoBehaviour
{
    [Header("REQUIRED REFERENCES")]
    [Header("Estos objetos deben existir (se pueden editar)")]
    [SerializeField] GameObject MainPanel;
    [SerializeField] GameObject BackgroundPanel;
    [SerializeField] GameObject YesNoPanel;
    [SerializeField] GameObject OkPanel;
    [SerializeField] Text _OkText;
    [SerializeField] Text _YesText;
    [SerializeField] Text _NoText;

    [Header("OPTIONAL REFERENCES")]
    [Header("Estos objetos se pueden destruir / reconstruir")]
    [SerializeField] GameObject _TitlePanel;
    [SerializeField] Text _TitleText;
    [SerializeField] GameObject _ContentPanel;
    [SerializeField] Text _ContentText;
    [SerializeField] Image _ContentImage;

    [Header("Animador Opcional")]
    [SerializeField] Animator Animator;
    [SerializeField] string AnimatorControlBool;

    [Header("Botones Esperan a Animador")]
    [SerializeField] string OpeningStateName;
    [SerializeField] string ClosingStateName;

    PopUpPreset myConfig;
    float openingTime;
    /// <summary>
    /// Only GetTimesFromAnimator sets this. When Show skips that call because a state name is
    /// empty, Close waits whatever value it last held, which is zero at first.
    /// </summary>
    float closingTime;
    /// <summary>
    /// Every button handler checks this gate. It is cleared while the opening animation plays and
    /// again once a closing animation starts, so repeated clicks cannot close the popup twice.
    /// </summary>
    bool ButtonsActive = true;

    #region Accesos seguros a referencias opcionales
    void useOkText(Action<Text> toDo)
    { if (OkPanel.activeSelf && _OkText != null) toDo?.Invoke(_OkText); }
    void useYesText(Action<Text> toDo)
    { if (YesNoPanel.activeSelf && _YesText != null) toDo?.Invoke(_YesText); }
    void useNoText(Action<Text> toDo)
    { if (YesNoPanel.activeSelf && _NoText != null) toDo?.Invoke(_NoText); }
    void useTitlePanel(Action<GameObject> toDo)
    { if (_TitlePanel != null) toDo?.Invoke(_TitlePanel); }
    /// <summary>
    /// The title text is written only when there is no title panel or the panel is active, which is
    /// why FillTexts activates the panel before setting the text.
    /// </summary>
    void useTitleText(Action<Text> toDo)
    { if ((_TitlePanel == null || _TitlePanel.activeSelf) && _TitleText != null) toDo?.Invoke(_TitleText); }
    void useContentPanel(Action<GameObject> toDo)
    { if (_ContentPanel != null) toDo?.Invoke(_ContentPanel); }
    void useContentText(Action<Text> toDo)
    { if ((_ContentPanel == null || _ContentPanel.activeSelf) && _ContentText != null) toDo?.Invoke(_ContentText); }
    void useContentImage(Action<Image> toDo)
    { if ((_ContentPanel == null || _ContentPanel.activeSelf) && _ContentImage != null) toDo?.Invoke(_ContentImage); }
    #endregion

    public bool InUse { get { return MainPanel.activeSelf; } }

    public void Show(PopUpPreset pc)
    {
        if (pc.ResponseCallback == null) { Debug.LogWarning("PopUp ignorado al no tener respuesta"); return; }

        myConfig = pc;
        MainPanel.SetActive(true);
        // Close removes this handler, so the popup follows the back button only while it is open.
        // A back press closes it without calling the response.
        if (!myConfig.DisableBackButton) GameFlow_Template.i.OnAndroidBackButtonPress += OnAndroidBackPress;

        // This must run before FillTexts, because the button text helpers only write into the
        // panel that ChoseType has made active.
        ChoseType();
        FillTexts(myConfig.AutoTranslate);
        BackgroundPanel.SetActive(!myConfig.ClickThrough);
        if (myConfig.StopTime) StopTime();

        //Los botones esperan a que termine la animacion de apertura
        if (Animator != null && OpeningStateName != string.Empty && ClosingStateName != string.Empty)
        {
            GetTimesFromAnimator();
            DisableButtons();
            StartCoroutine(ReenableButonsAfter(openingTime));
        }
        else EnableButtons();
        // This bool is set true here and false in Close, around the opening and closing
        // animations.
        if (Animator != null && AnimatorControlBool != string.Empty) Animator.SetBool(AnimatorControlBool, true);
    }

    void GetTimesFromAnimator()
    {
        openingTime = 0;
        closingTime = 0;
        if (Animator == null) return;

        // Lengths are matched by clip name, not state name. A name with no matching clip leaves
        // its time at 0, so the buttons come back after a zero-second wait.
        foreach (AnimationClip clip in Animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == OpeningStateName) openingTime = clip.length;
            if (clip.name == ClosingStateName) closingTime = clip.length;
        }
    }

    void ChoseType()
    {
        // Only these two types switch panels; any other Type leaves both panels as the previous
        // show left them.
        switch (myConfig.Type)
        {
            case PopUpType.YesNoPanel:
                OkPanel.SetActive(false);
                YesNoPanel.SetActive(true);
                break;
            case PopUpType.OkPanel:
                OkPanel.SetActive(true);
                YesNoPanel.SetActive(false);
                break;
        }
    }

    void FillTexts(bool translate)
    {
        Func<string, string> getText = s => translate ? Localization.TranslateNoError(s) : s;

        //Titulo
        if (myConfig.TitleText == string.Empty) useTitlePanel(t => t.SetActive(false));
        else
        {
            useTitlePanel(t => t.SetActive(true));
            useTitleText(t => t.text = getText(myConfig.TitleText));
        }

        //Contenido
        if (myConfig.ContentImage == null && myConfig.ContentText == string.Empty) useContentPanel(t => t.SetActive(false));
        else
        {
            // The content panel is shown when there is text or an image, and each element is then
            // enabled or disabled on its own. For example, a preset with an image and empty text
            // shows the image and hides the text component.
            useContentPanel(t => t.SetActive(true));

            if (myConfig.ContentText != string.Empty)
                useContentText(t => { t.enabled = true; t.text = getText(myConfig.ContentText); });
            else
                useContentText(t => t.enabled = false);

            if (myConfig.ContentImage != null)
                useContentImage(img => { img.enabled = true; img.sprite = myConfig.ContentImage; });
            else
                useContentImage(img => img.enabled = false);
        }

        //Botones
        useOkText(t => t.text = getText(myConfig.OkText));
        useYesText(t => t.text = getText(myConfig.YesText));
        useNoText(t => t.text = getText(myConfig.NoText));
    }

    void DisableButtons() { ButtonsActive = false; }
    void EnableButtons() { ButtonsActive = true; }

    void Close(PopUpResponse? response = null)
    {
        if (GameFlow_Template.i != null) GameFlow_Template.i.OnAndroidBackButtonPress -= OnAndroidBackPress;
        if (myConfig.StopTime) StopTime(true);

        // The closing wait depends only on the animator bool, while Show's button wait also needs
        // both state names.
        if (Animator != null && AnimatorControlBool != string.Empty)
        {
            Animator.SetBool(AnimatorControlBool, false);
            DisableButtons();
            StartCoroutine(WaitForDestroy(closingTime, response));
        }
        else
        {
            // Without an animator, the response fires before the instance is freed; with one,
            // WaitForDestroy does the same after closingTime.
            if (response.HasValue) fireResponse(response.Value);
            Destroy();
        }
    }

    void OnAndroidBackPress(bool b) { Close(); }

    //Vuelve al pool
    void Destroy() { MainPanel.SetActive(false); }

    /// <summary>
    /// Pausing sets both timeScale and fixedDeltaTime to zero; resuming sets them to 1 and 0.02
    /// whatever they were before.
    /// </summary>
    void StopTime(bool resume = false)
    {
        if (!resume)
        {
            Time.timeScale = 0;
            Time.fixedDeltaTime = 0;
        }
        else
        {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
        }
    }

    #region Botones
    public void ButtonYes()
    {
        if (!ButtonsActive) return;
        Close(PopUpResponse.Yes);
    }
    public void ButtonNo()
    {
        if (!ButtonsActive) return;
        Close(PopUpResponse.No);
    }
    public void ButtonOK()
    {
        if (!ButtonsActive) return;
        Close(PopUpResponse.Ok);
    }
    public void ButtonOutside()
    {
        if (!ButtonsActive) return;
        if (myConfig.ClickOutsideCloses) Close(PopUpResponse.ClickOutside);
    }
    #endregion

    void fireResponse(PopUpResponse resp)
    {
        if (myConfig.ResponseCallback != null)
        {
            myConfig.ResponseCallback(resp);
            // Clearing the callback makes it fire at most once. Since Show keeps the very preset
            // it was given, a preset reused for another Show needs a new callback or Show rejects
            // it.
            myConfig.ResponseCallback = null;
        }
    }

    IEnumerator ReenableButonsAfter(float time)
    {
        // Real-time waits keep these coroutines running while StopTime holds Time.timeScale at 0.
        yield return new WaitForSecondsRealtime(time);
        EnableButtons();
    }

    IEnumerator WaitForDestroy(float time, PopUpResponse? response)
    {
        yield return new WaitForSecondsRealtime(time);
        if (response.HasValue) fireResponse(response.Value);
        Destroy();
    }
}
