/*
 * Serializable player settings that hold the chosen language and two master volumes. The default
 * constructor sets English and full volume.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerConfig_Template {

    [SerializeField] public SystemLanguage ChosenLanguage;
    [SerializeField] float _masterSoundVolume;
    [SerializeField] float _masterMusicVolume;

    public PlayerConfig_Template()
    {
        ChosenLanguage = SystemLanguage.English;
        _masterMusicVolume = 1F;
        _masterSoundVolume = 1F;
    }
    /// <summary>
    /// This constructor and the copy constructor go through the properties, so passed volumes are
    /// clamped to 0..1. For example, 1.5 is stored as 1 and -0.2 is stored as 0.
    /// </summary>
    public PlayerConfig_Template(SystemLanguage chosenLanguage, float masterSoundVolume, float masterMusicVolume)
    {
        ChosenLanguage = chosenLanguage;
        MasterSoundVolume = masterSoundVolume;
        MasterMusicVolume = masterMusicVolume;
    }
    public PlayerConfig_Template(PlayerConfig_Template pst) : this(pst.ChosenLanguage, pst.MasterSoundVolume, pst.MasterMusicVolume)
    {
    }

    public float MasterSoundVolume
    {
        get { return _masterSoundVolume; }
        set { _masterSoundVolume = Mathf.Clamp01(value); }
    }
    public float MasterMusicVolume
    {
        get { return _masterMusicVolume; }
        set { _masterMusicVolume = Mathf.Clamp01(value); }
    }
}
