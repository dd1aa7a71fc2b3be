/*
 * Sets a layer on a transform's object and, by default, on every descendant through recursion.
 * LayerId caches layer indexes looked up by name.
 */
using UnityEngine;

namespace SylaTec
{
    public static class LayerUtility
    {
        /// <summary>
        /// 设置Transform以及它的孩子的Layer
        /// </summary>
        /// <param name="trans"></param>
        /// <param name="layer"></param>
        /// <param name="bIncludeChild"></param>
        public static void SetLayer(this Transform trans, int layer, bool bIncludeChild = true)
        {
            trans.gameObject.layer = layer;
            if (bIncludeChild)
            {
                int childCount = trans.childCount;
                for (int i = 0; i < childCount; i++)
                {
                    Transform child = trans.GetChild(i);
                    // The recursive call sets this child's layer again and then handles its own
                    // children, so the whole subtree ends up on the layer.
                    child.gameObject.layer = layer;
                    SetLayer(child, layer, true);
                }
            }
        }
    }

    /// <summary>
    /// Each index is looked up once, when the static fields first initialise. NameToLayer gives -1
    /// for a name missing from the project's layers, and changing a name string later does not
    /// update its index.
    /// </summary>
    public class LayerId
    {
        public static string DefaultName = "Default";
        public static string UIName = "UI";
        public static string IgnoreRaycastName = "Ignore Raycast";
        public static string WaterName = "Water";
        public static string SelectableName = "Selectable";
        public static string GizmoLayerName = "GizmoLayer";

        public static string PPTPageName = "PPTPage";
        public static string PPTItemName = "PPTItem";
        // 快照的layer层
        public static string SnapshotName = "SnapshotLayer";

        //New add Layers
        public static string NoSnapshotName = "NoSnapshotLayer";

        /// <summary>
        /// The name fields must stay above the index fields, because static initialisers run in
        /// text order and a later name would still be null here.
        /// </summary>
        public static int Default = LayerMask.NameToLayer(DefaultName);
        public static int UI = LayerMask.NameToLayer(UIName);
        public static int IgnoreRaycast = LayerMask.NameToLayer(IgnoreRaycastName);
        public static int Water = LayerMask.NameToLayer(WaterName);
        public static int Selectable = LayerMask.NameToLayer(SelectableName);
        public static int PPTPage = LayerMask.NameToLayer(PPTPageName);
        public static int PPTItem = LayerMask.NameToLayer(PPTItemName);
        public static int GizmoLayer = LayerMask.NameToLayer(GizmoLayerName);
        public static int SnapshotLayer = LayerMask.NameToLayer(SnapshotName);
        public static int NoSnapshotLayer = LayerMask.NameToLayer(NoSnapshotName);
    }
}
