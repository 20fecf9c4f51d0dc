/*
 * Serializable record of everything Show needs to display a popup, from panel type and texts to
 * time freezing and the response callback. PopUp_Template hands out copies made with the copy
 * constructor, so changes made to a shown preset, such as setting or clearing its callback, do not
 * reach the stored one.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PopUpPreset
{
    public string Alias;
    public PopUpType Type;
    public string AliasOfThePrefabToUse;
    public string TitleText;
    public string ContentText;
    public Sprite ContentImage;
    public Action<PopUpResponse> ResponseCallback;
    public bool StopTime;
    public bool ClickThrough;
    public bool ClickOutsideCloses;
    public string OkText;
    public string YesText;
    public string NoText;
    public bool AutoTranslate;
    public bool _IsDefault;
    public bool DisableBackButton;

    /// <summary>
    /// These defaults give an OK popup with time frozen while open and an empty title, which
    /// FillTexts treats as no title panel.
    /// </summary>
    public PopUpPreset()
    {
        Alias = "New PopUp Preset";
        AliasOfThePrefabToUse = "Default";
        Type = PopUpType.OkPanel;
        TitleText = string.Empty;
        ContentText = "Contenido por defecto";
        ContentImage = null;
        ResponseCallback = null;
        OkText = "Ok";
        YesText = "Yes";
        NoText = "No";
        StopTime = true;
        ClickThrough = false;
        ClickOutsideCloses = true;
        AutoTranslate = true;
        _IsDefault = false;
    }

    /// <summary>
    /// This differs from the parameterless defaults only in Alias, in having a non-empty title and
    /// in taking _IsDefault from the argument.
    /// </summary>
    public PopUpPreset(bool isDefault)
    {
        Alias = "Default";
        AliasOfThePrefabToUse = "Default";
        Type = PopUpType.OkPanel;
        TitleText = "Default Popup";
        ContentText = "Contenido por defecto";
        ContentImage = null;
        ResponseCallback = null;
        OkText = "Ok";
        YesText = "Yes";
        NoText = "No";
        StopTime = true;
        ClickThrough = false;
        ClickOutsideCloses = true;
        AutoTranslate = true;
        _IsDefault = isDefault;
    }

    public PopUpPreset(string alias, PopUpType type, string aliasPrefabToSpawn, string titleText, string contentText,
        Sprite contentImage, Action<PopUpResponse> responseCallback, bool stopTime, bool clickThrough,
        bool clickOutsideCloses, string okText, string yesText, string noText, bool autoTranslate, bool isDefault)
    {
        Alias = alias;
        AliasOfThePrefabToUse = aliasPrefabToSpawn;
        Type = type;
        TitleText = titleText;
        ContentImage = contentImage;
        ContentText = contentText;
        // The delegate is stored by reference, so a copy shares the caller's callback.
        ResponseCallback = responseCallback;
        StopTime = stopTime;
        ClickThrough = clickThrough;
        ClickOutsideCloses = clickOutsideCloses;
        OkText = okText;
        YesText = yesText;
        NoText = noText;
        AutoTranslate = autoTranslate;
        _IsDefault = isDefault;
    }

    //Copia
    public PopUpPreset(PopUpPreset pc) : this(pc.Alias, pc.Type, pc.AliasOfThePrefabToUse, pc.TitleText, pc.ContentText,
        pc.ContentImage, pc.ResponseCallback, pc.StopTime, pc.ClickThrough, pc.ClickOutsideCloses,
        pc.OkText, pc.YesText, pc.NoText, pc.AutoTranslate, pc._IsDefault)
    {
        // The full constructor has no parameter for DisableBackButton, so without this line every
        // copy would have it false and the back button enabled.
        DisableBackButton = pc.DisableBackButton;
    }
}
