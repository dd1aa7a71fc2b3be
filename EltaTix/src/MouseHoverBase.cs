using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    /// <summary>
    /// Shows a tip dialog while the pointer is over this element or over the tip itself; the
    /// subclass makes the dialog.
    /// </summary>
    public abstract class MouseHoverBase : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private DlgBase _tipPanel;
        private bool _isOnEntry;
        private bool _isOnPanel;

        protected abstract DlgBase CreateTipPanel();

        public void OnPointerEnter(PointerEventData eventData)
        {
            _isOnEntry = true;
            if (_tipPanel == null)
            {
                _tipPanel = CreateTipPanel();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _isOnEntry = false;
            StartCoroutine(CloseLater());
        }

        protected void OnEnterShowingTipPanel()
        {
            _isOnPanel = true;
        }

        protected void OnExitShowingTipPanel()
        {
            _isOnPanel = false;
            StartCoroutine(CloseLater());
        }

        /// <summary>
        /// Waits a frame, so the pointer can move from the entry onto the tip without closing it.
        /// </summary>
        private IEnumerator CloseLater()
        {
            yield return null;
            if (!_isOnEntry && !_isOnPanel)
            {
                CloseTipPanel();
            }
        }

        private void OnDisable()
        {
            _isOnEntry = false;
            CloseTipPanel();
        }

        private void CloseTipPanel()
        {
            _isOnPanel = false;
            if (_tipPanel != null)
            {
                UIManager.Instance.Close(_tipPanel);
                _tipPanel = null;
            }
        }
    }
}
