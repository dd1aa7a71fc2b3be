/*
 * Turns Unity EventSystem pointer, drag and deselect callbacks on a UI graphic into UnityEvents
 * that other code subscribes to, always passing this item as the first argument. The drag
 * callbacks keep a dragging flag and the latest PointerEventData; OnEndDrag clears both, and any
 * application focus change during a drag replays OnEndDrag with that stored data so listeners
 * still see the drag finish. Pointer enter and exit listeners get the nearest GameObject, at or
 * above the one under the pointer, that carries a UIDragItem. Pointer down and up listeners get
 * whether a Control key and whether a Shift key is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Input = UnityEngine.Input;

namespace EltaTix
{
    /// <summary>
    /// Adds a MaskableGraphic alongside this component, giving UI raycasts something to hit so the
    /// handler callbacks below reach this object.
    /// </summary>
    [RequireComponent(typeof(MaskableGraphic))]
    public class UIDragItem : UTreeItem, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IDeselectHandler, IPointerDownHandler, IPointerUpHandler
    {
        public class BeginDrag : UnityEngine.Events.UnityEvent<UIDragItem, PointerEventData>
        {
        }

        public class Draging : UnityEngine.Events.UnityEvent<UIDragItem, PointerEventData>
        {
        }

        public class EndDrag : UnityEngine.Events.UnityEvent<UIDragItem, PointerEventData>
        {

        }

        public class PointerEnter : UnityEngine.Events.UnityEvent<UIDragItem, PointerEventData, GameObject>
        {

        }

        public class PointerExit : UnityEngine.Events.UnityEvent<UIDragItem, PointerEventData, GameObject>
        {

        }

        /// <summary>
        /// Arguments are the item, then whether either Control key is held, then whether either
        /// Shift key is held; the type serves both pointer down and pointer up.
        /// </summary>
        public class PointerClick : UnityEngine.Events.UnityEvent<UIDragItem, bool, bool>
        {

        }

        public class DeselectEvent : UnityEngine.Events.UnityEvent<UIDragItem, BaseEventData>
        {
            
        }

        private BeginDrag m_OnBeginDrag = new BeginDrag();

        public BeginDrag onBeginDrag
        {
            get { return m_OnBeginDrag; }
            set { m_OnBeginDrag = value; }
        }

        private Draging m_OnDraging = new Draging();

        public Draging onDraging
        {
            get { return m_OnDraging; }
            set { m_OnDraging = value; }
        }

        private EndDrag m_OnEndDrag = new EndDrag();

        public EndDrag onEndDrag
        {
            get { return m_OnEndDrag; }
            set { m_OnEndDrag = value; }
        }

        private PointerEnter m_OnPointerEnter = new PointerEnter();

        public PointerEnter onPointerEnter
        {
            get { return m_OnPointerEnter; }
            set { m_OnPointerEnter = value; }
        }


        private PointerExit m_OnPointerExit = new PointerExit();

        public PointerExit onPointerExit
        {
            get { return m_OnPointerExit; }
            set { m_OnPointerExit = value; }
        }

        private PointerClick m_OnPointDown = new PointerClick();

        public PointerClick onPointDown
        {
            get
            {
                return m_OnPointDown;
            }
            set
            {
                m_OnPointDown = value;
            }
        }

        private PointerClick m_OnPointUp = new PointerClick();

        public PointerClick onPointUp
        {
            get { return m_OnPointUp; }
            set { m_OnPointUp = value; }
        }

        private DeselectEvent m_OnDeselect = new DeselectEvent();

        public DeselectEvent onDeselect
        {
            get { return m_OnDeselect; }
            set { m_OnDeselect = value; }
        }

        /// <summary>
        /// Defaults for an item with no snapshot: a null texture, a zero-sized rect at the origin
        /// and a zero position; subclasses override them.
        /// </summary>
        public virtual Texture ItemSnapshot
        {
            get { return null; }
        }

        public virtual Rect ItemSnapshotRect
        {
            get { return Rect.MinMaxRect(0,0,0,0); }
        }

        public virtual Vector3 ItemSnapshotPosition
        {
            get
            {
                return Vector3.zero;
            }
        }

        /// <summary>
        /// True from OnBeginDrag until OnEndDrag; OnApplicationFocus reads it to decide whether a
        /// drag must be ended.
        /// </summary>
        private bool isDraging = false;

        public bool IsDraging
        {
            get { return isDraging; }
            set { isDraging = value; }
        }

        /// <summary>
        /// Holds the event data from the latest begin, drag or end callback and is null outside a
        /// drag, so a forced end can reuse it.
        /// </summary>
        private PointerEventData dragingEventData = null;

        ~UIDragItem()
        {

        }
        /// <summary>
        /// The flag and data are stored before listeners run, and any exception a listener throws
        /// is caught and discarded.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            IsDraging = true;
            dragingEventData = eventData;
            if (m_OnBeginDrag != null)
            {
                try
                {
                    m_OnBeginDrag.Invoke(this, eventData);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// The flag is cleared before listeners run and the data only after, so listeners still see
        /// this drag's data. For example, a focus change mid-drag calls this with the stored data,
        /// which is kept through the invoke and then set to null.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            IsDraging = false;
            dragingEventData = eventData;
            if (m_OnEndDrag != null)
            {
                try
                {
                    m_OnEndDrag.Invoke(this, eventData);
                }
                catch
                {

                }
            }
            dragingEventData = null;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            dragingEventData = eventData;
            if (m_OnDraging != null)
            {
                try
                {
                    m_OnDraging.Invoke(this, eventData);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Unlike the drag handlers, exceptions from these listeners are not caught. The third
        /// argument comes from FindItemRoot on the object under the pointer.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            if (m_OnPointerEnter != null)
            {
                m_OnPointerEnter.Invoke(this, eventData, FindItemRoot(eventData.pointerEnter.transform));
            }
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            if (onPointerExit != null)
            {
                onPointerExit.Invoke(this, eventData, FindItemRoot(eventData.pointerEnter.transform));
            }
        }

        /// <summary>
        /// Modifier keys are read from the legacy Input state at the moment of the call, not from
        /// the event data.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (m_OnPointDown != null)
            {
                m_OnPointDown.Invoke(this, Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl), Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (m_OnPointUp != null)
            {
                m_OnPointUp.Invoke(this, Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl), Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
            }
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            if (m_OnDeselect != null)
            {
                m_OnDeselect.Invoke(this, eventData);
            }
        }

        /// <summary>
        /// Runs on both losing and gaining focus; when a drag is in progress it is ended with the
        /// last stored event data.
        /// </summary>
        protected override void OnApplicationFocus(bool focus)
        {
            base.OnApplicationFocus(focus);
            if (IsDraging)
            {
                OnEndDrag(dragingEventData);
            }
        }

        /// <summary>
        /// Walks up the parent chain and returns the first GameObject that has a UIDragItem,
        /// including tran itself. For example, a Text child under an item returns the item, while
        /// reaching a root with no UIDragItem returns null.
        /// </summary>
        protected GameObject FindItemRoot(Transform tran)
        {
            if (tran.GetComponent<UIDragItem>() == null)
            {
                if(tran.parent == null)
                {
                    return null;
                }
                else
                {
                    return FindItemRoot(tran.parent);
                }
            }
            else
            {
                return tran.gameObject;
            }
        }
    }
}
