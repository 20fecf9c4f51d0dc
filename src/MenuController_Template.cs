/*
 * The menu scene's controller: tells GameFlow the menu loaded, takes Play to the game (or to the
 * levels menu when the game behaviour uses one), and shows the popups of a finished session's
 * results and of a new profile.
 */
using UnityEngine;

public class MenuController_Template : MonoBehaviour
{
    public static MenuController_Template i;

    [SerializeField] protected string SessionResultsPopUp = "SessionResults";
    [SerializeField] protected string NewProfilePopUp = "NewProfile";

    protected virtual void Awake()
    {
        i = this;
        GameFlow_Template.i.MenuLoaded();
    }

    public virtual void Play()
    {
        GameFlow gf = GameFlow_Template.i;
        if (gf.GB_UseLevelsMenu && !gf.GB_PlayButtonTakesToGame)
            gf.ChangeScene(gf.levelsMenuSceneName, gf.MenuToMenuLevels_LoadingScreen);
        else
            gf.GoToGame();
    }

    public virtual void ShowSessionResultsUI(LevelSession session, Profile profile)
    {
        ShowPopUp(SessionResultsPopUp, session.CoinsGained.ToString(), session.PowerGained.ToString());
    }

    public virtual void ShowNewProfile(Profile profile)
    {
        ShowPopUp(NewProfilePopUp, CurrencyManager_Template.i.GetCurrency("Money").ToString());
    }

    // Muestra el preset con sus valores (#1#, #2#...) ya sustituidos en el contenido.
    void ShowPopUp(string alias, params string[] values)
    {
        PopUpPreset preset = PopUp_Template.GetPreset(alias);
        preset.ContentText = Localization.Translate(preset.ContentText, values);
        preset.ResponseCallback = r => { };
        PopUp_Template.ShowPopUp(preset);
    }
}
