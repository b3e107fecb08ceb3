/*
 * Makes the characters of a uGUI text hop one after another in a repeating wave. Update marks the
 * vertices dirty on every unpaused frame so the mesh is rebuilt. ModifyMeshImpl raises each
 * glyph's six vertices from recorded rest positions by an amount that depends on elapsed time and
 * the glyph's index. The first rebuild after enabling, or after the vertex count changes, records
 * or restores the rest positions and starts the clock instead of animating.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextWaveEffect : UIBehaviour, IMeshModifier
{
    /// <summary>
    /// Shared by every instance; cleared after each rebuild and on enable.
    /// </summary>
    static List<UIVertex> stream = new List<UIVertex>();

    float elapsedTime = 0;
    /// <summary>
    /// Length of one wave cycle in seconds.
    /// </summary>
    float durationTime = 2.0f;
    /// <summary>
    /// Peak lift in vertex units.
    /// </summary>
    float height = 16;
    
    List<Vector2> basePosition;

    public TextWaveEffect(){}

    public void OnEnable()
    {
        base.OnEnable();
        stream.Clear();
        elapsedTime = 0;
    }

    public void OnValidate()
    {
        Graphic g = GetComponent<Graphic>();
        if (g != null)
        {
            g.SetVerticesDirty();
        }
    }

    void Update()
    {
        // With the time scale at zero the mesh is neither rebuilt nor advanced, which freezes the
        // wave.
        if (Time.timeScale == 0.0f)
        {
            return;
        }

        Graphic g = GetComponent<Graphic>();
        if (g != null)
        {
            g.SetVerticesDirty();
        }

        // The clock advances only after ModifyMeshImpl has started it at a nonzero value.
        if (elapsedTime > 0.0f)
        {
            elapsedTime += Time.deltaTime;
        }
    }

    public void ModifyMesh(Mesh mesh)
    {
    }

    public void ModifyMesh(VertexHelper verts)
    {
        if (!IsActive())
            return;

        verts.GetUIVertexStream(stream);
        ModifyMeshImpl(ref stream);

        verts.Clear();
        verts.AddUIVertexTriangleStream(stream);

        stream.Clear();
    }

    void ModifyMeshImpl(ref List<UIVertex> verts)
    {
        // A changed vertex count, such as new text, restarts the clock and re-records the rest
        // positions.
        if (null != basePosition && basePosition.Count != verts.Count)
        {
            elapsedTime = 0.0f;
        }

        if (elapsedTime == 0.0f)
        {
            if (null == basePosition || basePosition.Count != verts.Count)
            {
                basePosition = new List<Vector2>();
                for (int i = 0; i < verts.Count; ++i)
                {
                    // The rest positions are recorded again whenever the vertex count changes.
                    basePosition.Add(verts[i].position);
                }
            }
            else
            {
                // With the same count, the vertices are put back at their rest positions.
                for (int i = 0; i < verts.Count; ++i)
                {
                    UIVertex vertex = verts[i];
                    vertex.position = basePosition[i];
                    verts[i] = vertex;
                }
            }

            // Starting at 1.5 cycles (3 s) makes the clock nonzero, so Update advances it and
            // later rebuilds animate.
            elapsedTime = durationTime * 1.5f;
            return;
        }
            
        // The triangle stream holds six vertices per glyph quad.
        int count = Mathf.FloorToInt(verts.Count / 6);
        // Start times are staggered so the glyphs span half a cycle. With 4 glyphs the interval is
        // 0.25 s; at 4.25 s glyph 0 has ratio 0.125 and rises the full 16 units, while glyph 1 has
        // ratio 0 and rests.
        float interval = durationTime * 0.5f / count;

        for (int i = 0; i < count; ++i)
        {
            float ratio = Mathf.Repeat((elapsedTime - i * interval) / durationTime, 1.0f);
            for (int j = 0; j < 6; ++j)
            {
                int index = i * 6 + j;
                Vector2 pos = basePosition[index];
                pos.y += height * CalculationY(ratio);
                UIVertex vertex = verts[index];
                vertex.position = pos;
                verts[index] = vertex;
            }
        }
    }

    private float CalculationY(float ratio)
    {
        if (ratio < 0.25f)
        {
            // A raised-cosine bump over the first quarter of each cycle, peaking at 1 when ratio
            // is 0.125; the rest of the cycle stays at 0.
            return (1.0f - Mathf.Cos(2.0f * Mathf.PI * (ratio * 4.0f))) / 2.0f;
        }
        return 0.0f;
    }
}
