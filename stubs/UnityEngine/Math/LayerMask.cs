// Stand-in for the Unity engine: UnityEngine.LayerMask. The project's layer table (TagManager) is
// not in the project, so the layers are a fixed table of the names the game's files use.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Player";
            names[9] = "Ground";
            names[10] = "Enemy";
            names[11] = "PlayerCloud";
            names[12] = "Ladder";
            names[13] = "Meteo";
            names[14] = "SweetsBox";
            names[15] = "Banana";
            names[16] = "Shadow";
            names[18] = "Battle1";
            names[19] = "Battle2";
            names[20] = "Battle3";
            names[21] = "Battle4";
            names[22] = "Supporter";
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : Array.IndexOf(names, layerName);
        }

        public static string LayerToName(int layer)
        {
            return layer < 0 || layer >= 32 ? "" : names[layer] ?? "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            // A null array gives 0 in this stub, while Unity's GetMask throws an
            // ArgumentNullException for it.
            if (layerNames == null) return 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
