// Stand-in for Unity's engine (UnityEngine.dll): a component that can be enabled and disabled.
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (gameObject.m_Active)
                    OnEnabledChanged(value);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.m_Active; } }

        // The game object became active or inactive in the hierarchy.
        internal virtual void OnActiveChanged(bool active)
        {
            if (m_Enabled)
                OnEnabledChanged(active);
        }

        internal virtual void OnEnabledChanged(bool enabled) { }
    }
}
