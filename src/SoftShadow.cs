/*
 * Draws a blurred drop shadow under UI Text by stacking nine quarter-alpha shadow copies of the
 * glyph mesh on a 3x3 grid of offsets around effectDistance, spaced by blurSpread.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/ToJ Effects/Soft Shadow", 3)]
[RequireComponent(typeof(Text))]
public class SoftShadow : Shadow
{
    protected SoftShadow()
    { }

    [SerializeField]
    private float m_BlurSpread = 1f;
    
    public float blurSpread
    {
        set
        {
            m_BlurSpread = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        get
        {
            return m_BlurSpread;
        }
    }
    
    [SerializeField]
    private bool m_OnlyInitialCharactersDropShadow = true;

    public bool onlyInitialCharactersDropShadow
    {
        set
        {
            m_OnlyInitialCharactersDropShadow = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        get
        {
            return m_OnlyInitialCharactersDropShadow;
        }
    }


    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        var start = verts.Count;
        Text text = GetComponent<Text>();

        List<UIVertex> verts1;
        if (onlyInitialCharactersDropShadow)
        {
            // The triangle stream holds six vertices per visible glyph at its tail, so only those
            // are copied out and shadowed.
            verts1 = verts.GetRange(start - text.cachedTextGenerator.characterCountVisible * 6, text.cachedTextGenerator.characterCountVisible * 6);
        }
        else
        {
            verts1 = verts;
        }

        Color shadowColor = effectColor;
        // Each of the nine layers gets a quarter of the effect alpha, e.g. 1 becomes 0.25.
        shadowColor.a /= 4f;
        var start2 = 0;
        var end2 = verts1.Count;
        // ApplyShadowZeroAlloc turns the given range into offset shadow vertices and appends fresh
        // copies of the originals, so each later pass shadows the copy appended by the previous
        // one.
        ApplyShadowZeroAlloc(verts1, shadowColor, start2, verts1.Count,effectDistance.x,effectDistance.y);
        for (int i=-1;i<2;i++)
            for (int j = -1; j < 2; j++)
            {
                if (i == 0 && j == 0)
                    continue;
                start2 = end2;
                end2 = verts1.Count;
                // With blurSpread 1 and effectDistance (1, -1), the eight extra offsets span x 0
                // to 2 and y -2 to 0.
                ApplyShadowZeroAlloc(verts1, shadowColor, start2, verts1.Count, effectDistance.x + i * blurSpread, effectDistance.y + j * blurSpread);
            }
        
        if (onlyInitialCharactersDropShadow)
        {
            // Drops the trailing glyph copy and appends the full, untouched mesh so every original
            // vertex is drawn after the shadows.
            verts1.RemoveRange(verts1.Count - text.cachedTextGenerator.characterCountVisible * 6, text.cachedTextGenerator.characterCountVisible * 6);
            verts1.AddRange(verts);
        }

        if (text.material.shader == Shader.Find("Text Effects/Fancy Text"))
        {
            for (var i = 0; i < verts1.Count-start; i++)
            {
                var uiVertex = verts1[i];
                uiVertex.uv1 = new Vector2(0, 0);
                verts1[i] = uiVertex;
            }
        }
        
        vh.Clear();
        vh.AddUIVertexTriangleStream(verts1);
    }


}
