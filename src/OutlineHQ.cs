/*
 * Outline variant for uGUI graphics that draws copies in the effect color at quality points spaced
 * evenly around an ellipse with radii effectDistance. ModifyMesh pulls the triangle stream into a
 * shared list, ModifyMeshImpl adds one shadow pass per offset, and the result is written back
 * before the list is cleared. OnValidate marks the vertices dirty so inspector edits rebuild the
 * mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OutlineHQ : Outline
{
    // 影の品質を良くしたい場合この数を増やす
    public int quality = 5;

    /// <summary>
    /// Shared by every instance and emptied after each use, so the next mesh starts clean.
    /// </summary>
    static List<UIVertex> stream = new List<UIVertex>();

    Vector2[] shadows;
    const int MaxQuality = 12;

    public OutlineHQ(){}
    
    public void OnValidate()
    {
        Graphic g = GetComponent<Graphic>();
        if (g != null)
        {
            g.SetVerticesDirty();
        }
    }

    public override void ModifyMesh(Mesh mesh)
    {
    }

    public override void ModifyMesh(VertexHelper verts)
    {
        if (!this.IsActive())
            return;

        verts.GetUIVertexStream(stream);
        ModifyMeshImpl(ref stream);

        verts.Clear();
        verts.AddUIVertexTriangleStream(stream);

        stream.Clear();
    }

    void ModifyMeshImpl(ref List<UIVertex> verts)
    {
        SetupShadows();
        int start = 0;
        int end = verts.Count;
        foreach (Vector2 p in shadows)
        {
            // Each pass turns the current original range into a shadow and appends a fresh copy
            // of it, so the count grows linearly with quality.
            ApplyShadowZeroAlloc(verts, effectColor, start, end, p.x, p.y);
            // The copy appended by this pass becomes the range that the next pass shadows.
            start = end;
            end = verts.Count;
        }
    }

    void SetupShadows()
    {
        // Offsets are rebuilt only when quality changes, and quality is capped at 12.
        if (shadows == null || shadows.Length != quality)
        {
            quality = Mathf.Min(quality, MaxQuality);
            shadows = new Vector2[quality];
            for (int i = 0; i < shadows.Length; i++)
            {
                // Quality 4 with distance (1, 1) gives roughly (1, 0), (0, 1), (-1, 0) and (0,
                // -1).
                var x = Mathf.Cos((2 * Mathf.PI * i) / shadows.Length) * effectDistance.x;
                var y = Mathf.Sin((2 * Mathf.PI * i) / shadows.Length) * effectDistance.y;
                shadows[i] = new Vector2(x, y);
            }
        }
    }
}
