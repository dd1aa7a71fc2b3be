// Stand-in for BasicOperation (the editor's operation library): the 2D gizmo objects put on the selection. Its
// own handles are the prefab "Gizmo2D" of the resource bundle the plug-in is started with; the gizmos stand on
// a screen canvas of their own, where the event system finds their handles.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BasicOperation
{
    public class EasyGizmoManager : MonoBehaviour
    {
        public static float GIZMO_FRAME_WIDTH = 1f;
        public static float GIZMO_FRAME_PADDING = 0f;
        public static float ROTATE_RADIUS_EXPAND = 0f;

        private static EasyGizmoManager _instance;
        private readonly List<GameObject> _gizmo2DObjs = new List<GameObject>();
        private GameObject _handlePrefab;
        private GameObject _defaultHandlePrefab;
        private Canvas _canvas;
        private bool _interactable = true;

        public static EasyGizmoManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<EasyGizmoManager>() ?? new GameObject("EasyGizmoManager").AddComponent<EasyGizmoManager>();
                return _instance;
            }
        }

        // Whether the gizmos are shown.
        public bool Benable { get; private set; } = true;

        public void ShowGizmo(bool enable)
        {
            Benable = enable;
            foreach (GameObject obj in _gizmo2DObjs)
                obj.SetActive(enable);
        }

        public void InteractableAllGizmo2D(bool interactable)
        {
            _interactable = interactable;
            foreach (GameObject obj in _gizmo2DObjs)
            {
                foreach (GizmoEventHandler handler in obj.GetComponentsInChildren<GizmoEventHandler>(true))
                    handler.Interactable = interactable;
            }
        }

        // The library's own handles, from its resource bundle.
        internal void LoadDefaultHandles(string resourcePath)
        {
            AssetBundle bundle = string.IsNullOrEmpty(resourcePath) ? null : AssetBundle.LoadFromFile(resourcePath);
            _defaultHandlePrefab = bundle != null ? bundle.LoadAsset<GameObject>("Gizmo2D") : null;
        }

        private Canvas GizmoCanvas
        {
            get
            {
                if (_canvas == null)
                {
                    _canvas = new GameObject("Gizmo2DCanvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<Canvas>();
                    _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                }
                return _canvas;
            }
        }

        // Gizmos made from now on use the library's own handles.
        public void UseDefaultGizmoHandlePrefab()
        {
            _handlePrefab = null;
        }

        // Gizmos made from now on are copies of the prefab.
        public void UseNewGizmoHandlePrefab(GameObject prefab)
        {
            _handlePrefab = prefab;
        }

        public List<GameObject> GetGizmo2DObjList()
        {
            return _gizmo2DObjs.Count > 0 ? new List<GameObject>(_gizmo2DObjs) : null;
        }

        // One 2D gizmo framing all the targets; none when there are none.
        internal List<Gizmo2DControlInfo> Attach(List<GameObject> targets)
        {
            Detach();
            List<Gizmo2DControlInfo> infos = new List<Gizmo2DControlInfo>();
            if (targets.Count == 0)
                return infos;
            GameObject prefab = _handlePrefab != null ? _handlePrefab : _defaultHandlePrefab;
            GameObject gizmo = prefab != null ? Instantiate(prefab, GizmoCanvas.transform, false) : new GameObject("Gizmo2D");
            MonGizmoScript script = gizmo.GetComponent<MonGizmoScript>() ?? gizmo.AddComponent<MonGizmoScript>();
            script.Targets = new List<GameObject>(targets);
            script.Place();
            foreach (GizmoEventHandler handler in gizmo.GetComponentsInChildren<GizmoEventHandler>(true))
                handler.Interactable = _interactable;
            gizmo.SetActive(Benable);
            _gizmo2DObjs.Add(gizmo);
            infos.Add(new Gizmo2DControlInfo { gizmoObj = gizmo });
            return infos;
        }

        internal void Detach()
        {
            foreach (GameObject obj in _gizmo2DObjs)
                Destroy(obj);
            _gizmo2DObjs.Clear();
        }
    }
}
