// Stand-in for the SVG Importer asset (SVGImporter.dll): a vector graphic built from a document's shapes: a mesh of their
// outline points (closed fills fanned into triangles, y up) and their bounds. Nothing is drawn.
using System.Collections.Generic;
using SVGImporter.Document;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using UnityEngine;

namespace SVGImporter
{
    public class SVGAsset : ScriptableObject
    {
        // The document's viewport where it has one, else the shapes with their strokes.
        public Bounds bounds { get; private set; }

        internal Bounds contentBounds { get; private set; }

        internal Bounds strokeBounds { get; private set; }

        internal Mesh sharedMesh { get; private set; }

        public static SVGAsset Create(SVGDocument document, Vector2 scale)
        {
            var asset = CreateInstance<SVGAsset>();
            var vertices = new List<Vector3>();
            var colors = new List<Color32>();
            var triangles = new List<int>();
            bool any = false;
            Bounds content = new Bounds(), stroke = new Bounds();
            var shapes = new List<SVGGraphicsElement>();
            Collect(document.rootElement.elementList, shapes);
            foreach (var shape in shapes)
            {
                var paint = shape.paintable;
                float halfStroke = paint.strokeColor.HasValue ? paint.strokeWidth * 0.5f : 0f;
                foreach (var contour in shape.Contours())
                {
                    bool closed = contour.Length > 2 && contour[0] == contour[contour.Length - 1];
                    SVGColor? color = closed && paint.fillColor.HasValue ? paint.fillColor : paint.strokeColor;
                    int first = vertices.Count;
                    foreach (var p in contour)
                    {
                        var v = new Vector3(p.x * scale.x, -p.y * scale.y, 0f);
                        var edge = new Vector3(halfStroke * scale.x, halfStroke * scale.y, 0f);
                        if (!any)
                        {
                            content = new Bounds(v, Vector3.zero);
                            stroke = new Bounds(v, 2f * edge);
                            any = true;
                        }
                        content.Encapsulate(v);
                        stroke.Encapsulate(v - edge);
                        stroke.Encapsulate(v + edge);
                        vertices.Add(v);
                        colors.Add(color.HasValue ? color.Value.color : Color.clear);
                    }
                    if (closed && paint.fillColor.HasValue)
                        for (int i = first + 1; i + 1 < vertices.Count; i++)
                            triangles.AddRange(new[] { first, i, i + 1 });
                }
            }
            asset.sharedMesh = new Mesh { vertices = vertices.ToArray(), colors32 = colors.ToArray(), triangles = triangles.ToArray(), bounds = stroke };
            asset.contentBounds = content;
            asset.strokeBounds = stroke;
            var view = document.rootElement.paintable.viewport;
            asset.bounds = view.width > 0 && view.height > 0
                ? new Bounds(new Vector3((view.x + view.width * 0.5f) * scale.x, -(view.y + view.height * 0.5f) * scale.y, 0f),
                    new Vector3(view.width * scale.x, view.height * scale.y, 0f))
                : stroke;
            return asset;
        }

        static void Collect(List<ISVGElement> elements, List<SVGGraphicsElement> shapes)
        {
            foreach (var element in elements)
            {
                if (element is SVGGraphicsElement)
                    shapes.Add((SVGGraphicsElement)element);
                else if (element is SVGElement)
                    Collect(((SVGElement)element).elementList, shapes);
            }
        }
    }
}
