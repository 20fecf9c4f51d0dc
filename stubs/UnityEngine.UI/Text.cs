// Stand-in for UnityEngine.UI.Text and the text layout types (TextGenerator, UICharInfo, UILineInfo,
// TextAnchor, FontStyle, HorizontalWrapMode, VerticalWrapMode). There is no font rasterizer: each
// mesh rebuild lays the text out in a monospace grid, a character fontSize * 0.6 wide and a line
// fontSize * lineSpacing high, from the upper left corner of the RectTransform's rect, wrapping at
// spaces and dropping the lines below the rect (the alignment and overflow modes that the game's
// texts keep: nothing sets others), and reports it in pixels (units times the canvas scaleFactor)
// relative to the pivot, as Unity's generator does.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft }
    public enum FontStyle { Normal }
    public enum HorizontalWrapMode { Wrap }
    public enum VerticalWrapMode { Truncate }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
    }

    public sealed class TextGenerator
    {
        readonly List<UICharInfo> m_Chars = new List<UICharInfo>();
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();

        public int characterCount { get { return m_Chars.Count; } }
        public UICharInfo[] GetCharactersArray() { return m_Chars.ToArray(); }
        public UILineInfo[] GetLinesArray() { return m_Lines.ToArray(); }

        // Lays s out in r; false when it does not fit (lines below the rect, which are dropped with
        // their characters).
        internal bool Populate(string s, int size, float spacing, Rect r, float scale)
        {
            m_Chars.Clear();
            m_Lines.Clear();
            float cw = size * 0.6f, lh = size * spacing;
            int cols = Mathf.Max(1, (int)(r.width / cw));
            var starts = new List<int> { 0 };
            for (int i = 0, col = 0, space = -1; i < s.Length; i++)
            {
                if (s[i] == '\n') { starts.Add(i + 1); col = 0; space = -1; continue; }
                if (col >= cols && s[i] != ' ')
                {
                    int b = space >= 0 ? space + 1 : i;
                    starts.Add(b);
                    col = i - b;
                    space = -1;
                }
                if (s[i] == ' ') space = i;
                col++;
            }
            int shown = starts.Count;
            bool fits = shown * lh <= r.height;
            while (shown > 0 && shown * lh > r.height) shown--;
            for (int k = 0; k < shown; k++)
            {
                int a = starts[k], e = k + 1 < starts.Count ? starts[k + 1] : s.Length;
                float x = r.xMin, y = r.yMax - k * lh;
                m_Lines.Add(new UILineInfo { startCharIdx = a, height = Mathf.RoundToInt(lh * scale) });
                for (int i = a; i < e; i++)
                    m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x + (i - a) * cw, y) * scale });
            }
            return fits;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14, m_MinSize = 10, m_MaxSize = 40;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] TextAnchor m_Alignment;
        [SerializeField] float m_LineSpacing = 1;
        [SerializeField] bool m_RichText = true, m_BestFit, m_AlignByGeometry;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField] VerticalWrapMode m_VerticalOverflow;
        TextGenerator m_Generator;

        public virtual string text { get { return m_Text; } set { Set(ref m_Text, value ?? ""); } }
        public Font font { get { return m_Font; } set { Set(ref m_Font, value); } }
        public int fontSize { get { return m_FontSize; } set { Set(ref m_FontSize, value); } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { Set(ref m_FontStyle, value); } }
        public TextAnchor alignment { get { return m_Alignment; } set { Set(ref m_Alignment, value); } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { Set(ref m_AlignByGeometry, value); } }
        public float lineSpacing { get { return m_LineSpacing; } set { Set(ref m_LineSpacing, value); } }
        public bool supportRichText { get { return m_RichText; } set { Set(ref m_RichText, value); } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { Set(ref m_BestFit, value); } }
        public int resizeTextMinSize { get { return m_MinSize; } set { Set(ref m_MinSize, value); } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { Set(ref m_MaxSize, value); } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { Set(ref m_HorizontalOverflow, value); } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { Set(ref m_VerticalOverflow, value); } }

        // The layout of the last mesh rebuild.
        public TextGenerator cachedTextGenerator { get { return m_Generator ?? (m_Generator = new TextGenerator()); } }

        // Best fit takes the largest size from resizeTextMaxSize down to resizeTextMinSize that fits.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            Canvas c = canvas;
            float scale = c != null ? c.scaleFactor : 1;
            int size = m_BestFit ? m_MaxSize : m_FontSize;
            while (!cachedTextGenerator.Populate(m_Text, size, m_LineSpacing, rectTransform.rect, scale) && m_BestFit && size > m_MinSize) size--;
            toFill.Clear();
            toFill.AddQuads(cachedTextGenerator.characterCount);
        }
    }
}
