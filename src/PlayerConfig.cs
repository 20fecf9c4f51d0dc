/*
 * Extends the base settings with a notifications flag that defaults to on. The copy constructor
 * carries the flag over, while the other constructors set it to true.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerConfig : PlayerConfig_Template {

    [SerializeField] public Boolean UseNotifications = true;

    public PlayerConfig()
    {
        UseNotifications = true;
    }
    public PlayerConfig(SystemLanguage lenguage, float masterSoundVolume, float masterMusicVolume) : base(lenguage, masterSoundVolume, masterMusicVolume)
    {
        UseNotifications = true;
    }
    public PlayerConfig(PlayerConfig settings) : base(settings)
    {
        UseNotifications = settings.UseNotifications;
    }
}
