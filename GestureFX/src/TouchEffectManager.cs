using System;
using UnityEngine;

namespace GestureFX
{
    /// <summary>
    /// The petal effect that follows touches and clicks in play mode: whether it is switched on,
    /// and the object that shows it while play mode runs it.
    /// </summary>
    public class TouchEffectManager
    {
        private static TouchEffectManager _instance;

        public static TouchEffectManager Instance
        {
            get { return _instance ?? (_instance = new TouchEffectManager()); }
        }

        public event EventHandler OnStateChanged;

        private bool _enable;
        private GameObject _touchFX;

        public bool GetEnable()
        {
            return _enable;
        }

        // Switching changes the running effect at once and tells the listeners.
        public void SetEnable(bool enable)
        {
            if (_enable == enable)
                return;
            _enable = enable;
            if (_touchFX != null)
                _touchFX.SetActive(enable);
            if (OnStateChanged != null)
                OnStateChanged(this, EventArgs.Empty);
        }

        public void StartTouchFX()
        {
            if (_touchFX == null)
                _touchFX = new GameObject("TouchFX");
            _touchFX.SetActive(_enable);
        }

        public void CloseTouchFX()
        {
            if (_touchFX != null)
                UnityEngine.Object.Destroy(_touchFX);
            _touchFX = null;
        }
    }
}
