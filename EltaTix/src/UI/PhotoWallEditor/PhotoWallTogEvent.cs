/*
 * Tracks whether the pointer is over this toggle and passes each toggle value change to callback
 * together with calldata. The listener is added in Start, so changes before Start are not passed
 * on. Callback is read on every change, so it can be set or replaced at any time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace EltaTix.UI.PhotoWallEditor
{
	public class PhotoWallTogEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public Toggle tog;
		public RawImage raw;
		public RectTransform rect;
		public Text text;
		public UnityAction<object[], bool> callback;
		public object[] calldata = null;

		private bool _isHover = false;

		public bool IsHover { get { return _isHover; } }

		public void OnPointerExit(PointerEventData eventData)
		{
			_isHover = false;
		}

		private void Onclick(bool value)
		{
			if (callback != null)
			{
				callback(calldata, value);
			}
		}

		// Use this for initialization
		void Start()
		{
			tog.onValueChanged.AddListener(Onclick);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			_isHover = true;
		}
	}

}
