/*
 * Controls a paged view of microblogs held as children of a content RectTransform, with one index
 * choosing the entry MicroblogDataManager shows. Init registers this panel with the data manager,
 * wires the refresh, previous, next and close buttons, and subscribes LoadMicroblogs to the
 * module's fetch-finished event. Stepping Next onto the last loaded entry requests more entries,
 * and each load updates the buttons through RefreshUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

#region Module
namespace EvvoTix.MicroBlog
{
	public class UIDlgMicroblogsPanel
	{
		#region membervariables

		private Button _btnRefresh;
		
		private Button _btnPre;
		
		private Button _btnNext;
		
		private Button _btnClose;
		
		private RectTransform _rectMicroblogContent;
		public int _index = 0;

		public RectTransform uiPanel;
		#endregion

		public RectTransform RectMicroblogContent
		{
			get
			{
				return this._rectMicroblogContent;
			}
		}

    
    public bool Init()
    {
    	// Registered before anything else, so the data manager can reach this panel.
    	MicroblogDataManager.Instance.uiPanel = this;
		this._btnRefresh = UIUtility.FindDeepChildComp<Button>(this.uiPanel.gameObject, "BtnRefresh");
		if (this._btnRefresh != null)
		{
			this._btnRefresh.onClick.AddListener(OnBtnRefreshClick);
		}
		
		this._btnPre = UIUtility.FindDeepChildComp<Button>(this.uiPanel.gameObject, "BtnPre");
		if (this._btnPre != null)
		{
			this._btnPre.onClick.AddListener(OnBtnPreClick);
		}
		
		this._btnNext = UIUtility.FindDeepChildComp<Button>(this.uiPanel.gameObject, "BtnNext");
		if (this._btnNext != null)
		{
			this._btnNext.onClick.AddListener(OnBtnNextClick);
		}
		
		this._btnClose = UIUtility.FindDeepChildComp<Button>(this.uiPanel.gameObject, "BtnClose");
		if (this._btnClose != null)
		{
			this._btnClose.onClick.AddListener(OnBtnCloseClick);	
		}
		
		this._rectMicroblogContent = UIUtility.FindDeepChildComp<RectTransform>(this.uiPanel.gameObject, "RectContent");
		
		AddListener();
        return true;
    }

    private void AddListener()
    {
    	var module = MicroblogsModule.Instance;
			module.OnGetMicroblogFinishEvent += LoadMicroblogs;
    }

    private void RemoveListener()
    {
    	var module = MicroblogsModule.Instance;
        module.OnGetMicroblogFinishEvent -= LoadMicroblogs;
    }

    //进入方案编辑界面，关闭对话框
    private void OnEnterEdit()
    {
        CloseDialog();
    }

    protected void OnDestroy()
    {
        RemoveListener();
    }

    public void CloseDialog()
    {
		this.uiPanel.gameObject.SetActive(false);
    }

    public void ShowDialog()
    {
		this.uiPanel.gameObject.SetActive(true);
    }
		
		/// <summary>
		/// Starts a new fetch and jumps back to the first entry. The buttons are not updated here;
		/// RefreshUI runs when LoadMicroblogs is called.
		/// </summary>
		private void OnBtnRefreshClick()
		{
			MicroblogsModule.Instance.RefreshMicroblogs();
			this._index = 0;
			MicroblogDataManager.Instance.SetActive(this._index);
		}
		
		private void OnBtnPreClick()
		{
			this._index--;
			if (this._index <= 0)
			{
				this._btnPre.interactable = false;
				this._btnNext.interactable = true;
			}
			else
			{
				this._btnNext.interactable = true;
				this._btnPre.interactable = true;
			}
			MicroblogDataManager.Instance.SetActive(this._index);
		}
		
		private void OnBtnNextClick()
		{
			this._index++;
			// The last loaded child sits at childCount - 1. Example: with three children, index
			// moves from 1 to 2, so Next is disabled and five more entries are requested.
			// RefreshUI inside LoadMore then checks again against the new child count.
			if (this._index >= this._rectMicroblogContent.childCount - 1)
			{
				this._btnNext.interactable = false;
				LoadMore();
				this._btnPre.interactable = true;
			}
			else
			{
				this._btnNext.interactable = true;
				this._btnPre.interactable = true;
			}
			
			MicroblogDataManager.Instance.SetActive(this._index);
		}	
		
		/// <summary>
		/// The start is checked first, so index 0 always enables Next. Otherwise, Next is disabled
		/// from the last child onward.
		/// </summary>
		private void RefreshUI()
		{
			if (this._index <= 0)
			{
				this._btnPre.interactable = false;
				this._btnNext.interactable = true;
			}
			else if(this._index >= this._rectMicroblogContent.childCount - 1)
			{
				this._btnNext.interactable = false;
				this._btnPre.interactable = true;
			}
			else
			{
				this._btnNext.interactable = true;
				this._btnPre.interactable = true;
			}
		}
		
		/// <summary>
		/// 关闭窗口响应
		/// </summary>
		private void OnBtnCloseClick()
		{
			CloseDialog();
		}
		
		public void LoadMicroblogs(List<MicroblogInfo> microblogInfoList)
		{
			MicroblogDataManager.Instance.LoadMicroblogs(microblogInfoList);
			RefreshUI();
		}
		
		/// <summary>
		/// Requests five entries by default.
		/// </summary>
		private void LoadMore(int count = 5)
		{
			MicroblogDataManager.Instance.LoadMoreMicroblog(count);
			RefreshUI();
		}
		
	}
}
#endregion
