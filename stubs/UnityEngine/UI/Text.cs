// Stand-in for the Unity engine: UnityEngine.UI.Text. Keeps the text and its settings; the
// preferred size is estimated without a font: full-width characters take fontSize, others half,
// rich-text tags take no space, each line takes fontSize.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        static readonly Regex tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public int fontSize { get; set; } = 14;

        static bool IsWide(char c) { return c >= 0x1100 && !(c >= 0xFF61 && c <= 0xFF9F); }

        float LineWidth(string line)
        {
            float w = 0f;
            foreach (char c in line) w += IsWide(c) ? fontSize : fontSize / 2f;
            return w;
        }

        string[] Lines { get { return tags.Replace(m_Text, "").Split('\n'); } }

        public virtual float preferredWidth
        {
            get
            {
                float max = 0f;
                foreach (var line in Lines) max = Math.Max(max, LineWidth(line));
                return max;
            }
        }

        // Lines wider than the rect wrap onto further lines.
        public virtual float preferredHeight
        {
            get
            {
                var rt = rectTransform;
                float width = rt != null ? rt.rect.width : 0f;
                int lines = 0;
                foreach (var line in Lines)
                    lines += width > 0f ? Math.Max(1, (int)Math.Ceiling(LineWidth(line) / width)) : 1;
                return lines * fontSize;
            }
        }
    }
}
