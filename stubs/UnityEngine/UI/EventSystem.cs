// Stand-in for Unity's engine (UnityEngine.dll): EventSystem, the current selection, the raycasters' hits nearest first and the input module's tick
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public partial class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();
        internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;
        private BaseEventData m_DummyData;

        public static EventSystem current
        {
            get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
            set
            {
                int index = m_EventSystems.IndexOf(value);
                if (index >= 0)
                {
                    m_EventSystems.RemoveAt(index);
                    m_EventSystems.Insert(0, value);
                }
            }
        }

        public int pixelDragThreshold = 10;

        public BaseInputModule currentInputModule { get; private set; }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public bool alreadySelecting { get { return m_SelectionGuard; } }

        private BaseEventData baseEventDataCache
        {
            get { return m_DummyData ?? (m_DummyData = new BaseEventData(this)); }
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected == m_CurrentSelected)
            {
                m_SelectionGuard = false;
                return;
            }
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
            m_CurrentSelected = selected;
            ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            m_SelectionGuard = false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        // Hits of every active raycaster, nearest first: by the raycasters' sort order and the canvases' sorting order,
        // then one raycaster's by their depth (the topmost graphic), and the rest by their distance from the camera.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var module in s_Raycasters)
            {
                if (module != null && module.IsActive())
                    module.Raycast(eventData, raycastResults);
            }
            var ordered = new List<RaycastResult>(raycastResults);
            ordered.Sort((a, b) =>
            {
                if (a.module != b.module && a.module.sortOrderPriority != b.module.sortOrderPriority)
                    return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
                if (a.sortingOrder != b.sortingOrder)
                    return b.sortingOrder.CompareTo(a.sortingOrder);
                if (a.module == b.module && a.depth != b.depth)
                    return b.depth.CompareTo(a.depth);
                if (a.distance != b.distance)
                    return a.distance.CompareTo(b.distance);
                return a.index.CompareTo(b.index);
            });
            raycastResults.Clear();
            raycastResults.AddRange(ordered);
        }

        public bool IsPointerOverGameObject()
        {
            return IsPointerOverGameObject(PointerInputModule.kMouseLeftId);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return currentInputModule != null && currentInputModule.IsPointerOverGameObject(pointerId);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            if (current != this)
                return;
            var module = GetComponent<BaseInputModule>();
            if (module != currentInputModule)
            {
                if (currentInputModule != null)
                    currentInputModule.DeactivateModule();
                currentInputModule = module;
                if (module != null)
                    module.ActivateModule();
            }
            if (module != null && module.IsActive())
            {
                module.UpdateModule();
                module.Process();
            }
        }
    }
}
