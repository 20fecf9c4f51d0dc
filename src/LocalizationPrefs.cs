using System;
using UnityEngine;

/// <summary>
/// Guarda la referencia a la fuente por defecto y las especiales por cada
/// alias de formato
/// </summary>


[Serializable]
public class LocalizationPrefs : ScriptableObject
{
    [SerializeField] public Font DefaultFont;
    [SerializeField] public fontformatWrapper[] FontFormats;

    public SystemLanguage selectedLanguage;
}

[Serializable]
public class fontformatWrapper
{
	[SerializeField] public FontLanguage_Dictionary fonts;
	[SerializeField] public string formatAlias = "default";
}
[Serializable]
public class FontLanguage_Dictionary : SerializableDictionary<SystemLanguage, Font>{}
