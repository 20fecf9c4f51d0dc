/*
 * Settings pop-up that edits language, sound and music through temporary fields and applies them
 * to the profile's PlayerConfig. Initialize copies the current values and snaps both volumes to 0
 * or 1. The enter animation then sets Active, and every button handler ignores input until that
 * happens. Sound and music toggles commit at once, while a language pick waits until ClosePopUp
 * runs the exit animation and then CommitChanges.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


[Serializable]
public class SettignsLanguageDictionary_Image : SerializableDictionary<SystemLanguage, TButton> { }

public class SettingsPanelController_Template : AdvancedPopUp{

    [Header("Template_Animator")]
    [SerializeField] Template_Animation_UIPanel UI_Animator;

    [Header("Sounds"),SerializeField] GameObject SoundObject;
    [SerializeField] GameObject SoundOn_Active;
    [SerializeField] GameObject SoundOff_Active;

    [Header("Music")]
    [SerializeField] GameObject MusicObject;
    [SerializeField] GameObject MusicOn_Active;
    [SerializeField] GameObject MusicOff_Active;

    [Header("RestorePurchases && Privacy GO")]
    [SerializeField] GameObject Restore_Purchases_GO;
    [SerializeField] GameObject Privacy_GO; //new privacy button

    [Header("Languages"),SerializeField] SettignsLanguageDictionary_Image lang_Dict;

    //Estados
    protected Boolean Active;
    /// <summary>
    /// Changed marks a sound or music toggle and LangChanged a language pick. CommitChanges applies
    /// only the parts whose flag is set, and Initialize clears both flags.
    /// </summary>
    protected Boolean Changed;
    SystemLanguage tempLang = SystemLanguage.English;
    Boolean tempSound;
    Boolean tempMusic;
    Boolean LangChanged;

    /// <summary>
    /// Returns null when no GameFlow_Template instance exists; Initialize returns before using it
    /// in that case.
    /// </summary>
    PlayerConfig settings
    {
        get
        {
            if (GameFlow_Template.i != null)
                return GameFlow_Template.i.Profile.Settings;
            else
                return null;
        }
    }
    public void OnEnable()
    {
        Active = false;
    }
    public override void InitializePopUp()
    {
        OpenPopUp();
    }
    void OpenPopUp()
    {
        Initialize();
        // Active is reset in OnEnable and becomes true only in this callback, so clicks made
        // during the enter animation are ignored by every handler.
        UI_Animator.StartEnterAnimation(()=> { 
            Active = true;
        });
    }
    protected virtual void Initialize()
    {
        if (GameFlow_Template.i == null) {
            Trace.LogWarning("No se encuentra GameFlow desde SettingsPanel: ¿estamos en editor?");
            return;
        };

        Active = false;
        Changed = false;
        LangChanged = false;
        tempLang = Localization.SelectedLanguage;

        //sound
        tempSound = false;
        // The volume is snapped to exactly 0 or 1 with 0.5 as the cut, to match the on/off
        // toggles. For example, a stored 0.4 becomes 0 and a stored 0.7 becomes 1.
        if (settings.MasterSoundVolume < .5F)
            settings.MasterSoundVolume = 0;
        else
        {
            tempSound = true;
            settings.MasterSoundVolume = 1;
        }
        SoundObject.SetActive(true);
        MusicObject.SetActive(false);

        //music
        tempMusic = false;
        if (settings.MasterMusicVolume < .5F)
            settings.MasterMusicVolume = 0;
        else
        {
            tempMusic = true;
            settings.MasterMusicVolume = 1;
        }
        ChangeMusicUI(tempMusic);

        ChangeSoundUI(tempSound);
        SelectLanguageUI(Localization.SelectedLanguage);

        //Activar purchases vs privacy en estados normales
        Boolean activate_PurchasesAndNotPrivacy = true;
        if (IAPManager_Template.i.UseIAP == false)
            activate_PurchasesAndNotPrivacy = false;

        activate_PurchasesAndNotPrivacy = false; //DESACTIVADO ESTA CARACTERISTICA HASTA PROXIMO AVISO.

        Restore_Purchases_GO.SetActive(activate_PurchasesAndNotPrivacy);

        //Si el user check esta activado, mostramos la GDPR en el menu settings
        if (EuUserCheck.isEuUser)
            Privacy_GO.SetActive(true);
        else
            Privacy_GO.SetActive(false);
    }
    //METODOS DE APERTURA Y CIERRE DEL POPUP PARA REALIZAR ANIMACIONES
    public override void ClosePopUp()
    {
        //Para el primer click.
        if (!Active) return;

        // Closing is ignored until Active is set. CommitChanges runs only once the exit animation
        // finishes, and the pop-up is deactivated right after, so a pending language change is
        // applied as the panel closes.
        UI_Animator.StartExitAnimation(() => {
            CommitChanges();
            this.gameObject.SetActive(false);
        });
    }



    protected virtual void CommitChanges()
    {
        if (LangChanged)
        {
            //Change game flow to new lang
            if (GameFlow_Template.i != null)
            {
                // The running session is marked as one the player cannot win and is then
                // discarded, with GB_SaveAbortedLevelsOnHistory passed on, before the new language
                // is stored in the profile.
                GameFlow_Template.i.CurrentSession.PlayerCannotWin = true;
                GameFlow_Template.i.SessionDiscard(GameFlow_Template.i.GB_SaveAbortedLevelsOnHistory);
                GameFlow_Template.i.Profile.Settings.ChosenLanguage = tempLang;
            }
                

            // Localization switches even when no GameFlow_Template exists; in that case the
            // profile keeps its old language.
            Localization.ChangeLanguage(tempLang);
        }

        //Volume doesnt require a section for only committing changes
        //But canceling changes, so we must control still when the player enters to settings
        //For changing
        if (Changed)
        {
            // The booleans are written back as 1 or 0 and both volumes are sent to SoundSystem,
            // even when only one toggle changed.
            settings.MasterMusicVolume = tempMusic ? 1:0;
            settings.MasterSoundVolume = tempSound ? 1 : 0;
            SoundSystem.i.InitializeVolumes(settings.MasterSoundVolume, settings.MasterMusicVolume);
        }
    }
    /// <summary>
    /// Picking the language already chosen does nothing. A new pick is stored in tempLang and the
    /// pop-up closes at once, so the language is committed after the exit animation.
    /// </summary>
    public void Button_ChangeLanguage(String lang)
    {
        if (!Active) return;

        SystemLanguage newLang = Localization.StringToLanguage(lang);
        if (newLang == tempLang)
            return;

        tempLang = newLang;
        LangChanged = true;
        SelectLanguageUI(newLang);

        ClosePopUp();
    }
    /// <summary>
    /// Pressing the state that is already shown returns without setting Changed. A real change
    /// updates the icons and the temp flag, then commits straight away.
    /// </summary>
    public void Button_Sound(Boolean on)
    {
        if (!Active) return;
        if (tempSound == on) return;
        ChangeSoundUI(on);
        Changed = true;
        tempSound = on;

        CommitChanges(); //For sound, there is and event that requires specific behaviour: volume from 0 to 0 after going from true to false
    }
    public void Button_Music(Boolean on)
    {
        if (!Active) return;
        if (tempMusic == on) return;
        ChangeMusicUI(on);
        Changed = true;
        tempMusic = on;
        CommitChanges();
    }


    public void UpdateGDPR()
    {
        AdManager_Template.i.UpdateGDPR_PopUp((bool hasConsent) => {

        });
    }



    public void RestorePurchases()
    {
        IAPManager_Template.i.RestorePurchases();
    }





    #region LocalUIChanges
    void ChangeSoundUI(Boolean active)
    {
        SoundOn_Active.SetActive(active);
        SoundOff_Active.SetActive(!active);
    }
    void ChangeMusicUI(Boolean active)
    {
        MusicOn_Active.SetActive(active);
        MusicOff_Active.SetActive(!active);
    }
    /// <summary>
    /// Nothing changes if the language has no button in lang_Dict. Otherwise, the button for the
    /// chosen language is made non-interactable and every other button is made interactable.
    /// </summary>
    void SelectLanguageUI(SystemLanguage sysLang)
    {
        if (lang_Dict.ContainsKey(sysLang))
        {
            SystemLanguage[] keys = lang_Dict.Keys.ToArray();
            for (Int32 i = 0; i < lang_Dict.Keys.Count; i++)
            {
                SystemLanguage targetKey = keys[i];
                if (targetKey == sysLang)
                {
                    lang_Dict[targetKey].Interactable = false;
                }
                else
                {
                    lang_Dict[targetKey].Interactable = true;
                }
            }
        }

    }
    void ImageToAlpha(CanvasGroup img, float alpha)
    {
        img.alpha = alpha;
    }
    #endregion
}
