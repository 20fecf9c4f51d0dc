/*
 * Swaps an Image component's sprite to match the selected language, using a serializable map from
 * language to sprite. On enable, Translate is subscribed to Localization's runtime language-change
 * event in play mode, or to its editor event otherwise. In play mode it also translates at once if
 * Localization is ready, or waits for AfterInitialize. Lookup tries the requested language, then
 * the Unknown entry as a general default, then English, then the dictionary's first key. If all of
 * these fail, the current sprite is left in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Closed, non-generic form of the generic dictionary, used as the type of the Images field.
/// </summary>
[System.Serializable]
public class LocalizationImageSwitcher_Dictionary : SerializableDictionary<SystemLanguage, Sprite>{}

[ExecuteInEditMode]
[RequireComponent(typeof(Image))]

public class LocalizationImageSwitcher : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    private Image _myIMG;
    /// <summary>
    /// Fetches the Image with GetComponent on first use and caches it; RequireComponent ensures the
    /// component is present.
    /// </summary>
    private Image myIMG
    {
        get
        {
            if (_myIMG == null)
            {
                _myIMG = GetComponent<Image>();
            }
            return _myIMG;
        }
    }


    [SerializeField]
    public LocalizationImageSwitcher_Dictionary Images;



    private void Update()
    {
    }

    protected void Awake()
    {
        if (!Application.isPlaying) { return; }
    }
    protected void OnEnable()
    {
        if (_myIMG == null)
        {
            _myIMG = GetComponent<Image>();
        }

        if (Application.isPlaying)
        {
            Localization.OnLanguageChange += Translate;

        }
        else
        {
            Localization.OnLanguageChange_Editor += Translate;
        }

        if (!Application.isPlaying) { return; }

        if (Localization.Initilized)
        {
            Translate();
        }
        else
        {
            Localization.AfterInitialize += TranslateAfterInitialize;
        }
    }

    /// <summary>
    /// Mirrors the subscriptions made in OnEnable, so a disabled switcher no longer reacts to
    /// language changes.
    /// </summary>
    protected void OnDisable()
    {
        Localization.AfterInitialize -= TranslateAfterInitialize;
        if (Application.isPlaying)
        {
            Localization.OnLanguageChange -= Translate;
        }
        else
        {
            Localization.OnLanguageChange_Editor -= Translate;
        }
    }

    /// <summary>
    /// Example: with entries for Unknown and French, asking for German returns the Unknown sprite.
    /// With only a Spanish entry, German falls past Unknown and English to Spanish, the first key.
    /// Null is returned, with a warning in play mode only, when no step yields a sprite.
    /// </summary>
    public Sprite GetSpriteFromDictionary(SystemLanguage ToLanguage = SystemLanguage.Unknown)
    {
        Sprite img;

        img = CheckImage(ToLanguage);//INTENT
        if (img == null)
        {
            img = CheckImage(SystemLanguage.Unknown); //DEFAULT
            if (img == null)
            {
                img = CheckImage(SystemLanguage.English);//ENGLISH

                if (img == null)
                {
                    if (Images.Keys.Count > 0)
                    {
                        var itFirstKeyOnDict = Images.Keys.ToList()[0];
                        img = CheckImage(itFirstKeyOnDict);

                        if (img == null)
                        {
                            if (Application.isPlaying) { Trace.LogWarning("LocalizationImageSwitcher: No Image found on the dicctionary!"); }
                        }
                        else
                        {
                            //ITS FIRST KEY CONTENT INSTED OF A IMAGE
                        }
                    }
                    else
                    {
                        if (Application.isPlaying) { Trace.LogWarning("LocalizationImageSwitcher: No Image found on the dicctionary!"); }
                    }

                }
                else
                { //IS ENGLIH, GOOD

                }
            }
            else
            { //ITS DEFAULT LANGUAGE, GOOD

            }
        }

        return img;
    }

    void TranslateAfterInitialize() { Translate(); }

    public void Translate(SystemLanguage ToLanguage = SystemLanguage.Unknown)
    {

        // Unknown means "use the current selection", so the Unknown dictionary entry is reached
        // only as the fallback inside GetSpriteFromDictionary.
        if (ToLanguage == SystemLanguage.Unknown)
        {
            ToLanguage = Localization.SelectedLanguage;
        }

        // This early exit matters because GetSpriteFromDictionary reads Images.Keys directly once
        // its lookups fail, and would throw on a null dictionary.
        if (Images == null)
        {
            Trace.LogWarning("LocalizationImageSwitcher: I dont have a Dictionary of Sprites!");
            return;
        }

        Sprite finalSprite = GetSpriteFromDictionary(ToLanguage);

        // A null result keeps whatever sprite the Image already shows.
        if (finalSprite != null) { myIMG.sprite = finalSprite; }
    }

    Sprite CheckImage(SystemLanguage ToLanguage)
    {
        if (Images == null) { return null; }

        if (Images.ContainsKey(ToLanguage))
        {
            return Images[ToLanguage];
        }
        return null;
    }





    /// <summary>
    /// The key is ignored; only the language is used, giving the same call shape as
    /// LocalizationText's keyed Translate.
    /// </summary>
    public void Translate(string key, SystemLanguage ToLanguage = SystemLanguage.Unknown)
    {
        Translate(ToLanguage);
    }
}
