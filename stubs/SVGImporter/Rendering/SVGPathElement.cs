// Stand-in for the SVG Importer asset (SVGImporter.dll): <path>, and <rect>, <circle>, <ellipse> read as paths:
// the path data flattened to points by the Svg package, with the element's and its groups' transforms.
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using UnityEngine;

namespace SVGImporter.Rendering
{
    public class SVGPathElement : SVGGraphicsElement
    {
        readonly List<Vector2[]> subpaths = new List<Vector2[]>();

        // False leaves every subpath open, so the last point is not joined back to the first.
        public bool IsClosedShape { get; set; }

        internal SVGPathElement(Svg.SvgVisualElement source) : base(source)
        {
            using (var path = (GraphicsPath)source.Path(null).Clone())
            {
                var matrix = new Matrix();
                for (Svg.SvgElement e = source; e != null && !(e is Svg.SvgDocument); e = e.Parent)
                    if (e.Transforms != null && e.Transforms.Count > 0)
                        matrix.Multiply(e.Transforms.GetMatrix(), MatrixOrder.Append);
                path.Transform(matrix);
                path.Flatten();
                if (path.PointCount == 0)
                    return;
                var points = path.PathPoints;
                var types = path.PathTypes;
                var current = new List<Vector2>();
                for (int i = 0; i < points.Length; i++)
                {
                    if ((types[i] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Start && current.Count > 0)
                    {
                        subpaths.Add(current.ToArray());
                        current.Clear();
                    }
                    current.Add(new Vector2(points[i].X, points[i].Y));
                    if ((types[i] & (byte)PathPointType.CloseSubpath) != 0)
                        IsClosedShape = true;
                }
                subpaths.Add(current.ToArray());
            }
            // Rectangles, circles and ellipses are always closed.
            IsClosedShape |= !(source is Svg.SvgPath);
        }

        internal override List<Vector2[]> Contours()
        {
            var contours = new List<Vector2[]>();
            foreach (var subpath in subpaths)
            {
                var points = new List<Vector2>(subpath);
                if (IsClosedShape && points.Count > 2)
                    points.Add(points[0]);
                contours.Add(points.ToArray());
            }
            return contours;
        }
    }
}
