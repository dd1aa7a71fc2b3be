// Stand-in for the SVG Importer asset (SVGImporter.dll): <path>, and <rect>, <circle>, <ellipse> read as paths:
// the outline flattened to points, with the element's and its groups' transforms.
using System.Collections.Generic;
using System.Drawing;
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
            using (var path = Outline(source))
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

        // The geometry alone (the Svg package's own Path() adds marker and smoothing extras).
        static GraphicsPath Outline(Svg.SvgVisualElement source)
        {
            var path = new GraphicsPath();
            if (source is Svg.SvgPath)
            {
                var data = ((Svg.SvgPath)source).PathData;
                var end = PointF.Empty;
                foreach (var segment in data)
                    end = segment.AddToPath(path, end, data);
            }
            else if (source is Svg.SvgRectangle)
            {
                var r = (Svg.SvgRectangle)source;
                float x = r.X.Value, y = r.Y.Value, w = r.Width.Value, h = r.Height.Value;
                float rx = r.CornerRadiusX.Value > 0 ? r.CornerRadiusX.Value : r.CornerRadiusY.Value;
                float ry = r.CornerRadiusY.Value > 0 ? r.CornerRadiusY.Value : rx;
                rx = Mathf.Min(rx, w / 2);
                ry = Mathf.Min(ry, h / 2);
                if (rx <= 0 || ry <= 0)
                    path.AddRectangle(new RectangleF(x, y, w, h));
                else
                {
                    path.AddArc(x + w - 2 * rx, y, 2 * rx, 2 * ry, 270, 90);
                    path.AddArc(x + w - 2 * rx, y + h - 2 * ry, 2 * rx, 2 * ry, 0, 90);
                    path.AddArc(x, y + h - 2 * ry, 2 * rx, 2 * ry, 90, 90);
                    path.AddArc(x, y, 2 * rx, 2 * ry, 180, 90);
                    path.CloseFigure();
                }
            }
            else if (source is Svg.SvgCircle)
            {
                var c = (Svg.SvgCircle)source;
                float r = c.Radius.Value;
                path.AddEllipse(c.CenterX.Value - r, c.CenterY.Value - r, 2 * r, 2 * r);
            }
            else
            {
                var e = (Svg.SvgEllipse)source;
                path.AddEllipse(e.CenterX.Value - e.RadiusX.Value, e.CenterY.Value - e.RadiusY.Value, 2 * e.RadiusX.Value, 2 * e.RadiusY.Value);
            }
            return path;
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
