// Stand-in for Unity's engine (UnityEngine.dll): BaseRaycaster, a raycaster the EventSystem asks for hits
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract partial class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        public abstract Camera eventCamera { get; }

        public virtual int sortOrderPriority { get { return int.MinValue; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!EventSystem.s_Raycasters.Contains(this))
                EventSystem.s_Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            EventSystem.s_Raycasters.Remove(this);
            base.OnDisable();
        }
    }
}
