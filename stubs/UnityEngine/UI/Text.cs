// Stand-in for Unity's engine (UnityEngine.dll): Text, a UI label; its preferred size is an estimate from the font size
using System;

namespace UnityEngine.UI
{
    public partial class Text : MaskableGraphic, ILayoutElement
    {
        protected string m_Text = string.Empty;
        private Font m_Font;
        private int m_FontSize = 14;
        private FontStyle m_FontStyle;
        private float m_LineSpacing = 1f;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value)
                    return;
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                m_Font = value;
                SetAllDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                m_FontSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set
            {
                m_FontStyle = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set
            {
                m_LineSpacing = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            var settings = new TextGenerationSettings();
            settings.generationExtents = extents;
            settings.font = font;
            settings.fontSize = fontSize;
            settings.fontStyle = fontStyle;
            settings.lineSpacing = lineSpacing;
            settings.scaleFactor = 1f;
            return settings;
        }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return 0; } }

        // Full-width (CJK) characters count a whole em, the others half an em.
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0;
                foreach (var line in m_Text.Split('\n'))
                {
                    float width = 0;
                    foreach (var c in line)
                        width += c >= 0x2E80 ? 1f : 0.5f;
                    widest = Math.Max(widest, width);
                }
                return widest * fontSize;
            }
        }

        public virtual float flexibleWidth { get { return -1; } }

        public virtual float minHeight { get { return 0; } }

        public virtual float preferredHeight
        {
            get { return m_Text.Split('\n').Length * fontSize * 1.15f * lineSpacing; }
        }

        public virtual float flexibleHeight { get { return -1; } }

        public virtual int layoutPriority { get { return 0; } }
    }
}
