/*
 * Draws an Image-based underline beneath each rendered line of a LocalizationText on the same
 * object. On enable, and each time the text reports a translation, it waits until the end of the
 * frame so that the text generator holds the new layout. It then destroys the previous underline
 * objects and splits the generator's characters into one list per line, using each line's start
 * index. Finally it creates one child Image per line, sized and placed from the first and last
 * character cursors. The created lines are kept in a serialized list so that the next rebuild can
 * remove them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controlador externo de los underlines para textos localizados. 
/// </summary>
[ExecuteInEditMode]
public class Underline : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// Sprite assigned to every underline Image.
    /// </summary>
    public Sprite lineSprite;

    /// <summary>
    /// Thickness multiplier: each underline is height / 10 * lineWidth tall, so a line height of 30
    /// with lineWidth 1 gives 3.
    /// </summary>
    public float lineWidth = 1;
    #endregion

    #region Cached Components
    // Texto del objeto para adquirir su textGenerator.
    [HideInInspector, SerializeField]
    private LocalizationText text;

    // Dimensiones del texto.
    [HideInInspector, SerializeField]
    private RectTransform textRectTransform;

    // Texto generator del objeto donde se encuentra el script.
    // Se utiliza para adquirir el largo de la linea. 
    [HideInInspector, SerializeField]
    private TextGenerator textGenerator;

    /// <summary>
    /// Underline objects made by the last rebuild; DestroyAllLines removes exactly these before new
    /// ones are created.
    /// </summary>
    [SerializeField]
    private List<underlineWrapper> lines;
    #endregion

    #region Private Variables
    [SerializeField, HideInInspector]
    private bool hasToUpdate = false;
    #endregion

    #region Mono Behaviour

    private void OnEnable()
    {
        // Components are looked up only when the serialized references are empty.
        if (text == null) {
            text = this.gameObject.GetComponent<LocalizationText>();
        }

        if (textRectTransform == null) {
            textRectTransform = this.gameObject.GetComponent<RectTransform>();
        }

        if (textGenerator == null) {
            textGenerator = text.cachedTextGenerator;
        }

        // Builds the underlines once right away, then subscribes so that every later translation
        // rebuilds them.
        TranslateListener(string.Empty);
        text.OnTranslated += TranslateListener;
    }

    private void OnDisable()
    {
        // Pairs with the subscription in OnEnable, so a disabled component stops rebuilding and a
        // re-enable does not subscribe twice.
        if (text != null) {
            text.OnTranslated -= TranslateListener;
        }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// The translated string is ignored; the layout is read from the text generator instead.
    /// </summary>
    private void TranslateListener(string translatedText)
    {
        StartCoroutine(_waitAfterFrame());
    }

    /// <summary>
    ///     Espera a que se actualize la generacion de texto. 
    /// </summary>
    /// <returns></returns>
    private IEnumerator _waitAfterFrame()
    {
        // Waiting for the end of the frame lets the text regenerate its layout first; reading
        // earlier could measure the previous text.
        yield return new WaitForEndOfFrame();
        UpdateLine();
    }

    /// <summary>
    ///     Update de las lineas creadas por este script.
    /// </summary>
    private void UpdateLine()
    {
        if (textGenerator == null) {
            textGenerator = text.cachedTextGenerator;
        }

        // On a negative character count the existing underlines are left untouched.
        if (textGenerator.characterCount < 0) {
            return;
        }

        // Old underlines are removed first, so repeated rebuilds do not stack objects.
        DestroyAllLines();

        UILineInfo[] lines = textGenerator.GetLinesArray();
        var caracteres = SeparateArray();
        var canvas = this.gameObject.GetComponentInParent<Canvas>();
        // Actualizacion de las lineas.
        for (int k = 0; k < caracteres.Count; k++) {
            CreateLine(k, canvas, caracteres[k], lines[k].height);
        }
    }

    /// <summary>
    ///     Creacion de la linea. 
    /// </summary>
    /// <param name="index"></param>
    /// <param name="canvas"></param>
    /// <param name="chars"></param>
    /// <param name="height"></param>
    private void CreateLine(int index, Canvas canvas, List<UICharInfo> chars, float height)
    {
        if (lines == null)
        {
            lines = new List<underlineWrapper>();
        }

        if (chars == null)
        {
            return;
        }
        if (chars.Count == 0)
        {
            return;
        }

        underlineWrapper line = CreateNewLine(index);
        // Generator positions are divided by the canvas scale factor; with scaleFactor 2, a cursor
        // x of 100 becomes 50.
        float scalar = (1.0f / canvas.scaleFactor);

        // The line is centered between the first and last cursor x and placed one line height
        // below the first cursor y. Cursors at x 10 and 110 with y 0, height 20 and scale 1 give
        // (60, -20).
        line.lineRectTransform.anchoredPosition = new Vector2(scalar * (chars[0].cursorPos.x + chars[chars.Count - 1].cursorPos.x) / 2, scalar * (chars[0].cursorPos.y - height / 1));

        // Width is the scaled distance between the first and last cursor x, which is 100 in the
        // example above.
        line.lineRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, scalar * Mathf.Abs(chars[0].cursorPos.x - chars[chars.Count - 1].cursorPos.x));

        line.lineRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (height / 10) * lineWidth);

        lines.Add(line);
    }

    /// <summary>
    ///     Creacion de un nuevo gameObject con un image. 
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private underlineWrapper CreateNewLine(int index)
    {
        // Each underline is a child named with its line index. Scale is reset after SetParent
        // because SetParent keeps the world transform by default.
        GameObject line = new GameObject("Underline" + index);
        line.transform.SetParent(this.transform);
        line.transform.localScale = Vector3.one;

        Image image = line.AddComponent<Image>();
        image.sprite = lineSprite;
        // The color is copied at creation, so later color changes show only after the next
        // rebuild.
        image.color = text.color;

        RectTransform rectTransform = line.GetComponent<RectTransform>();
        // Adds a RectTransform only if the object does not already have one.
        if (rectTransform == null) {
            rectTransform = line.AddComponent<RectTransform>();
        }

        return new underlineWrapper(line, image, rectTransform);
    }

    /// <summary>
    ///     Destruye todas las lineas que existan. 
    /// </summary>
    private void DestroyAllLines()
    {
        if (lines == null)
        {
            lines = new List<underlineWrapper>();
            return;
        }

        if (lines.Count == 0)
        {
            return;
        }

        for (int k = 0; k < lines.Count; k++)
        {
            // DestroyImmediate removes the objects at once and, unlike Destroy, can also be called
            // outside play mode.
            DestroyImmediate(lines[k].lineGameObject);
        }

        // A fresh list replaces the old one, which still held the destroyed entries.
        lines = new List<underlineWrapper>();
    }

    /// <summary>
    ///     Crea un array de arrays con los caracters puestos en fila. 
    /// </summary>
    /// <returns></returns>
    private List<List<UICharInfo>> SeparateArray()
    {
        if (text == null) {
            text = GetComponent<LocalizationText>();
        }

        if (textGenerator == null) {
            textGenerator = text.cachedTextGenerator;
        }

        int lineNumber = 0;
        int indextocut = -1;
        // Walks the characters once and starts a new list each time the index reaches the next
        // line's startCharIdx. With line starts 0, 5 and 9 and 12 characters, this gives
        // characters 0-4, 5-8 and 9-11.
        UICharInfo[] charInfos = textGenerator.GetCharactersArray();
        UILineInfo[] lineInfos = textGenerator.GetLinesArray();
        if (lineInfos.Length > 1)
        {
            indextocut = lineInfos[lineNumber + 1].startCharIdx;
        }
        List<List<UICharInfo>> lines = new List<List<UICharInfo>>();
        List<UICharInfo> actualLine = new List<UICharInfo>();
        for (int k = 0; k < charInfos.Length; k++)
        {
            // An indextocut of -1 (a single line, or no lines left) turns off splitting.
            if (indextocut > 0 && k >= indextocut)
            {
                lineNumber++;
                lines.Add(new List<UICharInfo>(actualLine));
                actualLine = new List<UICharInfo>();

                // After the last line start the cut index becomes -1, so all remaining characters
                // go into the final list.
                if (lineNumber + 1 >= lineInfos.Length)
                {
                    indextocut = -1;
                }
                else
                {
                    indextocut = lineInfos[lineNumber + 1].startCharIdx;
                }
            }
            actualLine.Add(charInfos[k]);
        }
        // The last list is added only if it holds characters, so empty text yields no lists and no
        // underlines.
        if (actualLine.Count > 0)
        {
            lines.Add(actualLine);
        }

        return lines;
    }
    #endregion
}
