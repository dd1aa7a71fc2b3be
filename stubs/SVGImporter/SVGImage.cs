// Stand-in for the SVG Importer asset (SVGImporter.dll): a UI graphic holding its vector graphic; it draws nothing,
// its native size and shape bounds come from the asset.
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
    public class SVGImage : MaskableGraphic, ISVGRenderer
    {
        SVGAsset m_VectorGraphics;

        public SVGAsset vectorGraphics
        {
            get { return m_VectorGraphics; }
            set
            {
                m_VectorGraphics = value;
                SetAllDirty();
            }
        }

        public Bounds ContentShapeBounds { get { return m_VectorGraphics != null ? m_VectorGraphics.contentBounds : new Bounds(); } }

        public Bounds StrokeShapeBounds { get { return m_VectorGraphics != null ? m_VectorGraphics.strokeBounds : new Bounds(); } }

        public override void SetNativeSize()
        {
            if (m_VectorGraphics != null)
                rectTransform.sizeDelta = m_VectorGraphics.bounds.size;
        }

        public Mesh GetSharedMesh()
        {
            return m_VectorGraphics != null ? m_VectorGraphics.sharedMesh : null;
        }

        public UIVertex[] GetVertexStream()
        {
            var mesh = GetSharedMesh();
            if (mesh == null)
                return new UIVertex[0];
            var positions = mesh.vertices;
            var stream = new UIVertex[positions.Length];
            for (int i = 0; i < positions.Length; i++)
                stream[i] = new UIVertex { position = positions[i], color = mesh.colors32[i] };
            return stream;
        }
    }
}
