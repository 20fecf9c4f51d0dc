/*
 * Writes the game's version code, read from GameFlow_Template.i.GB_Game_VersionCode, into the Text
 * on the same object, between a prefix and a suffix that can be set in the inspector. OnEnable
 * caches the Text in any mode but only refreshes the label while the game is playing, so in the
 * editor the text keeps whatever it last held. UpdateText can be called at any time to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controlador del texto del VersionCode.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(UnityEngine.UI.Text))]
public class VersionCode : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// Static and read on every access, so each call returns the current value rather than a stored
    /// copy.
    /// </summary>
    [SerializeField]
    public static string versionCode
    {
        get
        {
            return GameFlow_Template.i.GB_Game_VersionCode;
        }
    }

    #endregion

    #region Cached Components

    [SerializeField, HideInInspector]
    private Text _myText;
    /// <summary>
    /// Fetches the Text on first use and reuses it, so UpdateText also works if it runs before
    /// OnEnable.
    /// </summary>
    private Text myText
    {
        get
        {
            if (_myText == null)
            {
                _myText = GetComponent<Text>();
            }
            return _myText;
        }
    }

    #endregion

    #region Private Variables

    [SerializeField]
    private string Version_Prefix = "v ";

    [SerializeField]
    private string Version_Sufix = string.Empty;

    #endregion

    #region Main Methods

    /// <summary>
    /// Actualiza el valor del texto con la version del juego.
    /// </summary>
    public void UpdateText()
    {
        // With the default prefix "v " and an empty suffix, a version code of 1.2 gives "v 1.2".
        myText.text = Version_Prefix + versionCode + Version_Sufix;
    }

    void OnEnable()
    {
        if (_myText == null)
        {
            _myText = GetComponent<Text>();
        }

        if (!Application.isPlaying)
        {
            return;
        }

        UpdateText();
    }

    /// <summary>
    /// Returns the same value as versionCode and needs no instance or Text.
    /// </summary>
    public static string LoadVersionCode_Editor()
    {
        return GameFlow_Template.i.GB_Game_VersionCode;
    }

    #endregion
}
