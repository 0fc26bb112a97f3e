/*
 * Outlines a UI graphic by adding four copies of its mesh in effectColor, offset diagonally by
 * effectDistance with each sign combination, beneath the original.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/ToJ Effects/ToJ Outline", 15)]
public class ToJOutline : Shadow
{
    protected ToJOutline()
    { }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        var originalCount = verts.Count;
        // Four shadow passes each add one copy, so the list ends at five times the original count;
        // reserving that up front avoids regrowth.
        var neededCapacity = verts.Count * 5;
        if (verts.Capacity < neededCapacity)
            verts.Capacity = neededCapacity;

        // original
        var start = 0;
        var end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);

        //double 1
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);
        
        //double 2
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);

        // double 3
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

        var text = GetComponent<Text>();
        if (text != null)
        {
            if (text.material.shader == Shader.Find("Text Effects/Fancy Text"))
            {
                // Only the four outline copies ahead of the original mesh get their uv1 cleared
                // when the Fancy Text shader is in use.
                for (var i = 0; i < verts.Count-originalCount; i++)
                {
                    var uiVertex = verts[i];
                    uiVertex.uv1 = new Vector2(0, 0);
                    verts[i] = uiVertex;
                }
            }
        }


        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }

}
