using System.Collections.Generic;

namespace EltaTix
{
    /// <summary>
    /// Keeps the open modal dialogs; while Count is above zero the scene and the main dialog
    /// ignore wheel, drag and tab input.
    /// </summary>
    public class ModalProxy
    {
        private static ModalProxy instance = null;

        public static ModalProxy Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModalProxy();
                }
                return instance;
            }
        }

        private readonly List<IModal> _modals = new List<IModal>();

        private ModalProxy()
        {
        }

        public int Count
        {
            get { return _modals.Count; }
        }

        public void RegisterModal(IModal modal)
        {
            if (modal != null && !_modals.Contains(modal))
            {
                _modals.Add(modal);
            }
        }

        public void UnregisterModal(IModal modal)
        {
            _modals.Remove(modal);
        }
    }
}
