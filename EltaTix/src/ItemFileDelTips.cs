/*
 * A small tip dialog that offers to retry or dismiss for a resource item. Register stores the call
 * data and a flag and shows the object. Retry passes the stored data to RetryLoadCallback, and
 * both buttons only hide the object rather than closing the dialog.
 */
using EltaTix.ResourcesCenterData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
	[UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "ItemFileDelTips.prefab")]
	public class ItemFileDelTips : DlgBase
	{
		[TransformBind("RetryBtn")] private Button _retryBtn;
		[TransformBind("OkBtn")] private Button _okBtn;
		private bool _isDelAll = false;
		public object[] CallData;
		public UnityAction<object[]> RetryLoadCallback;
		[HideInInspector]
		public RectTransform Rect;

		protected override void OnEnter()
		{
			base.OnEnter();
			// Binding has to run before the button fields are used below.
			UiBind.AutoSetField(this, transform);
			IsAutoClose = true;
			Rect = transform.GetComponent<RectTransform>();
			_retryBtn.onClick.AddListener(RetryLoadingFunc);
			_okBtn.onClick.AddListener(() => { this.gameObject.SetActive(false); });
		}
		
		public void Register(object[] callData, bool isDelAll)
		{
				_isDelAll = isDelAll;
				CallData = callData;
				this.gameObject.SetActive(true);
		}
		
		private void RetryLoadingFunc()
		{
			if (RetryLoadCallback != null)
			{
				// If no callback has been assigned, retry only hides the tip.
				RetryLoadCallback.Invoke(CallData);
			}
			this.gameObject.SetActive(false);
		}

		protected override void OnExit()
		{
			base.OnExit();
		}
	}
}
