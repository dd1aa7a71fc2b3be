// Stand-in for Unity's engine (UnityEngine.dll): BaseInput, the input module's view of UnityEngine.Input
namespace UnityEngine.EventSystems
{
    public partial class BaseInput : UIBehaviour
    {
        public virtual Vector2 mousePosition { get { return Input.mousePosition; } }

        public virtual Vector2 mouseScrollDelta { get { return Input.mouseScrollDelta; } }

        public virtual int touchCount { get { return Input.touchCount; } }

        public virtual Touch GetTouch(int index)
        {
            return Input.GetTouch(index);
        }

        public virtual bool GetMouseButtonDown(int button)
        {
            return Input.GetMouseButtonDown(button);
        }

        public virtual bool GetMouseButtonUp(int button)
        {
            return Input.GetMouseButtonUp(button);
        }

        public virtual bool GetMouseButton(int button)
        {
            return Input.GetMouseButton(button);
        }
    }
}
