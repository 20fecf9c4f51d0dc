/*
 * A Unity UI Text that fills its own text from the localization table by Key. On enable, Translate
 * is hooked into Localization's language-change events and unhooked on disable. In play mode it
 * translates at once, or after AfterInitialize if Localization is not ready. Each translation may
 * first swap the font, then looks up the key, stops on the error markers, applies upper-casing and
 * assigns the text. Every mesh rebuild then reports the shown text through OnTranslated.
 * dataInternalText snapshots a Text's style and layout values, and CopyFromText writes them back
 * onto this component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class LocalizationText : Text {


    /// <summary>
    /// Table key to translate. An empty key still goes through lookup, but the error logs below are
    /// suppressed for it.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    string Key;

    /// <summary>
    /// Only read when UseAutoFont is on; it picks the default font instead of the alias-based one.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    bool UseDefaultFont;

    [SerializeField]
    [HideInInspector]
    bool ForceAllCaps;

    /// <summary>
    /// Raised on every mesh rebuild, not only after Translate, with the text as it is at that
    /// moment.
    /// </summary>
    public Action<string> OnTranslated;

    [SerializeField]
    [HideInInspector]
    bool UseAutoFont=true;

    /// <summary>
    /// Alias passed to Get_Font_Auto to choose the font for the current language.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    string Format_alias = "default";

    private void Update()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        if (!Application.isPlaying) { return; }
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        if (Application.isPlaying) {
            Localization.OnLanguageChange += Translate;

        }
        else {
            Localization.OnLanguageChange_Editor += Translate;
        }

        if (!Application.isPlaying) { return; }

        if (Localization.Initilized) { Translate(); }
        else
        {
            Localization.AfterInitialize += TranslateAfterInitialize;
        }

    }

    protected override void OnDisable()
    {
        base.OnDisable();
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
    /// Writes back every value captured by the dataInternalText constructor, field for field,
    /// including material and raycastTarget.
    /// </summary>
    public void CopyFromText(dataInternalText t){
		supportRichText = t.supportRichText;
		lineSpacing = t.lineSpacing;
		text = t.text;
		color = t.color;
		font = t.font;
		resizeTextForBestFit = t.resizeTextForBestFit;
		fontSize = t.fontSize;
		fontStyle = t.fontStyle;
		alignByGeometry = t.alignByGeometry;
		alignment = t.alignment;
		horizontalOverflow = t.horizontalOverflow;
		verticalOverflow = t.verticalOverflow;
		resizeTextMinSize = t.resizeTextMinSize;
		resizeTextMaxSize = t.resizeTextMaxSize;
		material = t.material;
		raycastTarget = t.raycastTarget;
    }

        /// <summary>
        /// Runs before every translation, so a language change can swap the font even when the text
        /// lookup then fails.
        /// </summary>
        void SetMyFont() {
        
        if (!UseAutoFont) { return; }

        font = UseDefaultFont?
            Localization.Get_Font_Default():
            Localization.Get_Font_Auto(Format_alias)
            ;
        }


    void TranslateAfterInitialize() { Translate(); }

    public void Translate(SystemLanguage ToLanguage = SystemLanguage.Unknown)
    {
        SetMyFont();
        if (ToLanguage == SystemLanguage.Unknown){
            ToLanguage = Localization.SelectedLanguage;
        }

        // "[er1]" and "[er2]" are the marker strings Localization.Translate returns for a missing
        // language and a missing key. In either case the current text stays as it is.
        string replace_text = Localization.Translate(this.Key, ToLanguage);

        if (replace_text == "[er1]")
        {
            if (Application.isPlaying && this.Key != string.Empty)
                Debug.LogError("Localization Error: Language not found: " + ToLanguage.ToString());
            return;
        }
        else
        if (replace_text == "[er2]")
        {
            if (Application.isPlaying && this.Key != string.Empty)
                Debug.LogError("Localization Error: Key not found: " + this.Key);
            return;
        }

        if (this.ForceAllCaps) {
            // ToUpper follows the current culture's casing rules.
            replace_text = replace_text.ToUpper();
        }

        text = replace_text;
    }

    /// <summary>
    /// A key that exists in the table replaces the stored Key. An unknown key is ignored and the
    /// stored Key is translated instead, so a bad key never overwrites a good one. Example: stored
    /// "title" and passed "titel" (not in the table) gives the "title" translation.
    /// </summary>
    public void Translate(string key, SystemLanguage ToLanguage = SystemLanguage.Unknown)
    {
        SetMyFont();
        if (ToLanguage == SystemLanguage.Unknown)
        {
            ToLanguage = Localization.SelectedLanguage;
        }

        if (!Localization.KeyExists(key))
        {
            key = this.Key;
        }
        else {  
            this.Key = key; 
        }

        string replace_text = Localization.Translate(key, ToLanguage);

        if (replace_text == "[er1]")
        {
            if (Application.isPlaying && this.Key != string.Empty)
                Debug.LogError("Localization Error: Language not found: " + ToLanguage.ToString());
            return;
        }
        else
       if (replace_text == "[er2]")
        {
            if (Application.isPlaying && this.Key != string.Empty)
                Debug.LogError("Localization Error: Key not found: " + this.Key);
            return;
        }

        if (this.ForceAllCaps) {
            replace_text = replace_text.ToUpper();
        }

        text = replace_text;
    }

    /// <summary>
    /// Plain pass-through to the base property; both Translate overloads and CopyFromText assign
    /// through it.
    /// </summary>
    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {

            base.text = value;
        }
    }

    /// <summary>
    /// Unity calls this whenever the text mesh is rebuilt, so listeners can be called several times
    /// for the same text.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        base.OnPopulateMesh(toFill);
        if (OnTranslated != null) { OnTranslated(this.text); }
    }
}

/// <summary>
/// Snapshot of a Text's style and layout values, taken when constructed. Later changes to that Text
/// do not reach the snapshot, and the font and material are held by reference.
/// </summary>
public class dataInternalText
{

    public bool supportRichText;
    public float lineSpacing;
    public string text;
    public Color color;
    public Font font;
    public bool resizeTextForBestFit;
    public int fontSize;
    public FontStyle fontStyle;
    public bool alignByGeometry;
    public TextAnchor alignment;
    public HorizontalWrapMode horizontalOverflow;
    public VerticalWrapMode verticalOverflow;
    public int resizeTextMinSize;
    public int resizeTextMaxSize;
    public Material material;
    public bool raycastTarget;

    public dataInternalText(Text t){
	supportRichText = t.supportRichText;
	lineSpacing = t.lineSpacing;
	text = t.text;
	color = t.color;
	font = t.font;
	resizeTextForBestFit = t.resizeTextForBestFit;
	fontSize = t.fontSize;
	fontStyle = t.fontStyle;
	alignByGeometry = t.alignByGeometry;
	alignment = t.alignment;
	horizontalOverflow = t.horizontalOverflow;
	verticalOverflow = t.verticalOverflow;
	resizeTextMinSize = t.resizeTextMinSize;
	resizeTextMaxSize = t.resizeTextMaxSize;
	material = t.material;
	raycastTarget = t.raycastTarget;
    }
}
