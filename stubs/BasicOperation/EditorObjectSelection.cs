// Stand-in for BasicOperation (the editor's operation library): picking objects with the mouse and how the selection box is drawn.
using UnityEngine;

namespace BasicOperation
{
    public class EditorObjectSelection : MonoBehaviour
    {
        public class SelectionBoxRenderSettings
        {
            public ObjectSelectionBoxStyle SelectionBoxStyle = ObjectSelectionBoxStyle.ROUNDED_WIRE_FRAME;
            public Color SelectionBoxLineColor = Color.blue;
        }

        public class SelectionSettings
        {
            public SelectionBoxRenderSettings ObjectSelectionBoxRenderSettings = new SelectionBoxRenderSettings();
        }

        private static EditorObjectSelection _instance;

        public static EditorObjectSelection Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<EditorObjectSelection>() ?? new GameObject("EditorObjectSelection").AddComponent<EditorObjectSelection>();
                return _instance;
            }
        }

        public SelectionSettings ObjectSelectionSettings = new SelectionSettings();

        // While disabled, nothing is picked.
        public void SetEnabled(bool enable)
        {
            enabled = enable;
        }

        // The selectable object under the mouse, or null.
        public GameObject GetPickedObject()
        {
            if (!enabled)
                return null;
            return PreciseSelectionManager.Instance.GetPickedGameObject(TagLayerManager.Instance.SelectableLayerBinary, Input.mousePosition);
        }

        // Clears the selection.
        public void ClearSelection(bool allowUndoRedo)
        {
            SelectionManager.Instance.ClearSelection();
        }
    }
}
