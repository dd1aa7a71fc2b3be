// Stand-in for TextMeshPro (TMPro): TMP_Text, the base of the text components. It keeps its text and font size and
// measures text with the engine stand-in's TextGenerator; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = string.Empty;
        private float m_fontSize = 36;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        // The size the text needs when wrapped at width: its widest line, at most width, and its lines' height.
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            var settings = new TextGenerationSettings();
            settings.fontSize = Mathf.RoundToInt(m_fontSize);
            settings.lineSpacing = 1f;
            settings.horizontalOverflow = HorizontalWrapMode.Wrap;
            settings.generationExtents = new Vector2(width, height);
            var generator = new TextGenerator();
            float preferredWidth = generator.GetPreferredWidth(text, settings);
            return new Vector2(width > 0 ? Mathf.Min(preferredWidth, width) : preferredWidth, generator.GetPreferredHeight(text, settings));
        }
    }
}
