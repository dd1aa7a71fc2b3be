// Stand-in for the SVG Importer asset (SVGImporter.dll): a 2D affine SVG transform (a b c d e f).
using UnityEngine;

namespace SVGImporter.Utils
{
    public struct SVGMatrix
    {
        public float a, b, c, d, e, f;

        public SVGMatrix(float a, float b, float c, float d, float e, float f)
        {
            this.a = a; this.b = b; this.c = c; this.d = d; this.e = e; this.f = f;
        }

        public Vector2 position { get { return new Vector2(e, f); } }

        public Vector3 scale { get { return new Vector3(Mathf.Sqrt(a * a + b * b), Mathf.Sqrt(c * c + d * d), 1f); } }
    }
}
