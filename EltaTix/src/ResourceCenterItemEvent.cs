/*
 * Lets a resource-center item be dragged out as a floating image and reports a drop that lands
 * outside the UI. OnBeginDrag creates the image under the main dialog, OnDrag moves it with the
 * pointer in that dialog's local space, and OnEndDrag destroys it. callBack runs with calldata
 * only when the raycast finds no hit. SetData and SetTexture need to be called before a drag so
 * the callback and the image are filled in.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SylaTec;

namespace EltaTix
{
	public class ResourceCenterItemEvent : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public System.Action<object[]> callBack;
		public object[] calldata;
		public RectTransform rect;
		public RectTransform _mainrect; // 主界面

		private Texture texture;

		public void SetData(object[] _calldata, System.Action<object[]> _callBack)
		{
			calldata = _calldata;
			callBack = _callBack;
		}

		public void SetTexture(Texture _texture)
		{
			texture = _texture;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			GameObject prefab = RCUtil.LoadAsset<GameObject>("ReourceItemEvent.prefab");
			GameObject go = GameObject.Instantiate(prefab);
			RawImage img = go.GetComponent<RawImage>();
			img.texture = texture;
			rect = go.transform.GetComponent<RectTransform>();
			DlgMain mainDlg = UIManager.Instance.GetExistDlg<DlgMain>();
			_mainrect = mainDlg.transform.gameObject.GetComponent<RectTransform>();
			go.transform.SetParent(_mainrect.transform, false);
			go.transform.SetAsLastSibling();

			Vector2 screenPosition;
			bool ret = RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainrect, eventData.position,
				CameraManager.UICamera, out screenPosition);
			if (ret)
			{
				rect.anchoredPosition = screenPosition;
				// The offset is taken after the position is set, so it is zero and the image
				// follows the pointer exactly.
				offset = rect.anchoredPosition - screenPosition;
			}
		}

		private Vector2 offset = default;

		public void OnDrag(PointerEventData eventData)
		{
			Vector2 tem = eventData.position;

			Vector2 screenPosition = default;
			bool ret = RectTransformUtility.ScreenPointToLocalPointInRectangle(_mainrect, eventData.position,
				CameraManager.UICamera, out screenPosition);
			if (ret)
			{
				rect.anchoredPosition = offset + screenPosition;
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (rect != null)
			{
				DestroyImmediate(rect.gameObject);
			}

			// The drag image is destroyed first, so it cannot be hit by the raycast below.
			var _isOverGUI = IsOverGUI(eventData);
			if (!_isOverGUI)
			{
				if (callBack != null)
				{
					callBack(calldata);
				}
			}
		}

		bool IsOverGUI(PointerEventData eventData)
		{
			EventSystem eventSystem = EventSystem.current;

			System.Collections.Generic.List<RaycastResult> list = new System.Collections.Generic.List<RaycastResult>();
			list.Clear();
			eventSystem.RaycastAll(eventData, list);
			// Any hit from the event system's raycasters counts as being over the UI.
			return list.Count > 0;
		}
	}
}
