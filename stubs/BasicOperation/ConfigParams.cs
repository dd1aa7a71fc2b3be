// Stand-in for BasicOperation (the editor's operation library): the settings the library starts with.
using UnityEngine;

namespace BasicOperation
{
    public class ConfigParams
    {
        public Camera mainRenderCamera;
        public int selectableLayerBinary;
        public int unSelectableLayerBinary;
        public int gizmoLayerIdx;
        public string resourcePath;
        public ShortcutConfig shortcutConfig = new ShortcutConfig();
    }
}
