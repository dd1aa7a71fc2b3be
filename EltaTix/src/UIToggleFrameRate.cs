/*
 * Wraps the Toggle on the same GameObject as one frame-rate option, holding that option's rate. On
 * a click it flips the Toggle and reports the Toggle's name and new state to OnToggleClickEvent.
 * Without a Toggle, IsOn reads false and ignores writes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 帧率Toogle
    /// </summary>
    public class UIToggleFrameRate : MonoBehaviour, IPointerClickHandler
    {
        Toggle _frameRateToggle;
        //事件
        public delegate void OnToggleClickDelegate( string toggle, bool isOn );
        /// <summary>
        /// Receives the Toggle's GameObject name and its state after the flip.
        /// </summary>
        public OnToggleClickDelegate OnToggleClickEvent;

        /// <summary>
        /// Rate this option stands for; assigned by its owner.
        /// </summary>
        public int FrameRate;

        public bool IsOn
        {
            get { return _frameRateToggle != null ? _frameRateToggle.isOn : false; }
            set
            {
                if ( _frameRateToggle != null )
                {
                    _frameRateToggle.isOn = value;
                }
            }
        }

        void Awake( )
        {
            // Cached once; it stays null if this GameObject has no Toggle, and clicks are then
            // ignored.
            _frameRateToggle = gameObject.GetComponent<Toggle>();
        }

        public void OnPointerClick( PointerEventData eventData )
        {
            if ( _frameRateToggle != null )
            {
                // Flips the state here before reporting, so the listener sees the new value.
                _frameRateToggle.isOn = !_frameRateToggle.isOn;
                if ( OnToggleClickEvent != null )
                {
                    OnToggleClickEvent( _frameRateToggle.name, _frameRateToggle.isOn );
                }
            }
        }
    }
}
