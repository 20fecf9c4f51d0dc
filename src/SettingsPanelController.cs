/*
 * Adds a notifications toggle to the settings pop-up. Initialize shows the profile's
 * UseNotifications state. Button_Not, which is ignored until the pop-up is active, writes the
 * choice straight to the profile without waiting for CommitChanges.
 */
using System;
using UnityEngine;

public class SettingsPanelController : SettingsPanelController_Template {

    [Header("Notifications")]
    [SerializeField] GameObject NotObject;
    [SerializeField] GameObject NotOn_Active;
    [SerializeField] GameObject NotOff_Active;

    protected override void Initialize()
    {
        base.Initialize();
        ChangeNOTUI(GameFlow_Template.i.Profile.Settings.UseNotifications);
    }
    public void Button_Not(Boolean on)
    {
        if (!Active) return;
        ChangeNOTUI(on);
        GameFlow_Template.i.Profile.Settings.UseNotifications = on;
    }
    void ChangeNOTUI(Boolean active)
    {
        NotOn_Active.SetActive(active);
        NotOff_Active.SetActive(!active);
    }
}
