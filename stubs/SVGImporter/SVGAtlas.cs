// Stand-in for the SVG Importer asset (SVGImporter.dll): the shared materials of SVG graphics (blank placeholders).
using UnityEngine;

namespace SVGImporter
{
    public class SVGAtlas
    {
        static SVGAtlas s_Instance;
        Material m_TransparentGradientAntialiased;

        public static SVGAtlas Instance { get { return s_Instance ?? (s_Instance = new SVGAtlas()); } }

        public Material transparentGradientAntialiased
        {
            get { return m_TransparentGradientAntialiased ?? (m_TransparentGradientAntialiased = new Material(Shader.Find("SVG Importer/TransparentGradientAntialiased"))); }
        }
    }
}
