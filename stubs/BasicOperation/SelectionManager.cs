// Stand-in for BasicOperation (the editor's operation library): the selected objects and the listeners of their changes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BasicOperation
{
    public class SelectionManager
    {
        private static SelectionManager _instance;
        private event EventHandler<SelectionEventArgs> OnSelectionListChange;

        public static SelectionManager Instance
        {
            get { return _instance ?? (_instance = new SelectionManager()); }
        }

        public List<GameObject> SelectedGameObjectList { get; private set; } = new List<GameObject>();

        // Whether the selection's box lines are drawn.
        public bool ISDrawBoxLineEnabled { get; set; } = true;

        public void RegisterSelectionListChangeListener(EventHandler<SelectionEventArgs> listener)
        {
            OnSelectionListChange += listener;
        }

        public void RemoveSelectionLister(EventHandler<SelectionEventArgs> listener)
        {
            OnSelectionListChange -= listener;
        }

        // Replaces the selection and puts the gizmo on it.
        public void Select(List<GameObject> objs)
        {
            SelectedGameObjectList = objs.FindAll(obj => obj != null);
            Attach2Target(SelectedGameObjectList);
            OperationManager.Instance.RaiseGizmo2DEvent(SelectedGameObjectList.Count > 1 ? GizmoEventType.SelectObjects : GizmoEventType.SelectObject);
            Changed();
        }

        public void ClearSelection()
        {
            if (SelectedGameObjectList.Count == 0)
                return;
            SelectedGameObjectList = new List<GameObject>();
            EasyGizmoManager.Instance.Detach();
            Changed();
        }

        // Puts the 2D gizmo on the targets without changing the selection.
        public void Attach2Target(List<GameObject> targets)
        {
            if (!OperationManager.Instance.ShowSelectionGizmo)
                return;
            OperationManager.Instance.RaiseAttachGizmo(EasyGizmoManager.Instance.Attach(targets));
        }

        // The selectable object under the mouse, or null.
        public GameObject GetCurrentHoverGameObject()
        {
            return PreciseSelectionManager.Instance.GetPickedGameObject(TagLayerManager.Instance.SelectableLayerBinary, Input.mousePosition);
        }

        private void Changed()
        {
            if (OnSelectionListChange != null)
                OnSelectionListChange(this, new SelectionEventArgs { selectedObjects = SelectedGameObjectList });
        }
    }
}
