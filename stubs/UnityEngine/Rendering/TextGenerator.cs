// Stand-in for Unity's engine (UnityEngine.dll): text layout measured with the font's estimated advances (see Font): lines break at
// newlines and, when wrapping, at the extents' width; lines past the extents' height are cut when truncating.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class TextGenerator
    {
        public int characterCountVisible { get; private set; }

        static List<string> Lines(string str, TextGenerationSettings settings, float maxWidth)
        {
            var lines = new List<string>();
            int size = settings.fontSize > 0 ? settings.fontSize : 14;
            foreach (var raw in (str ?? "").Split('\n'))
            {
                int start = 0;
                float width = 0;
                for (int i = 0; i < raw.Length; i++)
                {
                    float w = Font.Advance(raw[i], size);
                    if (maxWidth > 0 && width + w > maxWidth && i > start)
                    {
                        lines.Add(raw.Substring(start, i - start));
                        start = i;
                        width = 0;
                    }
                    width += w;
                }
                lines.Add(raw.Substring(start));
            }
            return lines;
        }

        static float LineHeight(TextGenerationSettings settings)
        {
            return (settings.fontSize > 0 ? settings.fontSize : 14) * (settings.lineSpacing > 0 ? settings.lineSpacing : 1f);
        }

        static float Wrap(TextGenerationSettings settings)
        {
            return settings.horizontalOverflow == HorizontalWrapMode.Wrap ? settings.generationExtents.x : 0;
        }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            int count = 0;
            float height = 0;
            foreach (var line in Lines(str, settings, Wrap(settings)))
            {
                height += LineHeight(settings);
                if (settings.verticalOverflow == VerticalWrapMode.Truncate && settings.generationExtents.y > 0 && height > settings.generationExtents.y)
                    break;
                count += line.Length;
            }
            characterCountVisible = count;
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float max = 0;
            int size = settings.fontSize > 0 ? settings.fontSize : 14;
            foreach (var line in Lines(str, settings, 0))
            {
                float w = 0;
                foreach (var ch in line)
                    w += Font.Advance(ch, size);
                max = Math.Max(max, w);
            }
            return max;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            return Lines(str, settings, Wrap(settings)).Count * LineHeight(settings);
        }
    }
}
