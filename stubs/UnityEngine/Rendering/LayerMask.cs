// Stand-in for Unity's engine (UnityEngine.dll): layer names. Unity's built-in layers keep their numbers; the project's own layers (set in
// the editor's tag manager, which is not shipped) get the free user layers 8..31 in the order first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        static readonly List<string> layers = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            int layer = layers.IndexOf(layerName);
            if (layer < 0 && layers.Count < 32)
            {
                layers.Add(layerName);
                layer = layers.Count - 1;
            }
            return layer;
        }
    }
}
