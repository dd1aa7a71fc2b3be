using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 按住按钮时连续触发：按下立即触发一次，按住超过Delay后每隔Interval再触发
    /// </summary>
    public class ButtonPressTimeClock : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        private const float Delay = 0.5f;
        private const float Interval = 0.1f;

        public UnityEvent onTimingClock = new UnityEvent();

        private bool _interactable = true;
        private bool _isPressed;
        private float _nextTime;

        /// <summary>
        /// Also sets the button on the same object, so it greys out with the clock.
        /// </summary>
        public bool interactable
        {
            get { return _interactable; }
            set
            {
                _interactable = value;
                if (!value)
                {
                    _isPressed = false;
                }
                Button button = GetComponent<Button>();
                if (button != null)
                {
                    button.interactable = value;
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_interactable || eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            _isPressed = true;
            _nextTime = Time.realtimeSinceStartup + Delay;
            onTimingClock.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _isPressed = false;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _isPressed = false;
        }

        private void Update()
        {
            if (_isPressed && _interactable && Time.realtimeSinceStartup >= _nextTime)
            {
                _nextTime = Time.realtimeSinceStartup + Interval;
                onTimingClock.Invoke();
            }
        }
    }
}
