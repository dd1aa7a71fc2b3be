/*
 * Recolours a UI graphic's mesh with a vertical gradient. It copies every vertex out of the
 * VertexHelper and finds the lowest and highest y. It then writes each vertex back with a colour
 * blended from bottomColor to topColor by its height within that span.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
class GradientMesh : BaseMeshEffect
{
    public Color topColor;
    public Color bottomColor;
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;
        int count = vh.currentVertCount;
        if (count == 0)
            return;

        List<UIVertex> vertexs = new List<UIVertex>();
        for (int i = 0; i < count; i++)
        {
            UIVertex vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, i);
            vertexs.Add(vertex);
        }
        //遍历y找出最大和最小值
        float topY = vertexs[0].position.y;
        float bottomY = topY;
        for (int i = 1; i < count; i++)
        {
            float y = vertexs[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }
        float uiHeight = topY - bottomY;
        for (int i = 0; i < count; i++)
        {
            UIVertex vertex = vertexs[i];
            // t is the vertex's fraction of the full height: with bottomY -50 and topY 50, a
            // vertex at y 0 gets t 0.5 and so the midpoint colour; Color.Lerp clamps t to 0..1.
            vertex.color = Color.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / uiHeight);
            vh.SetUIVertex(vertex, i);
        }
    }
}
}
