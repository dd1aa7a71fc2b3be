/*
 * Drives a full-size preview that steps through the images of one microblog item. The caller sets
 * CurMicroblog and CurIndex, and Init wires the close, background, previous and next buttons found
 * under uiPanel. Previous and next change the index, then PreviewImg calls GetPreviewTex on the
 * image at that index. RefreshUI then disables whichever button sits at an end of the list.
 * SetImgTex displays a texture at its own pixel size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

#region Module
namespace EvvoTix.MicroBlog
{
	public class UIDlgMbPreviewImgPanel
	{
		#region membervariables

		private Button _btnClose;
		
		private RawImage _rawImg;

		private RectTransform _rectTrs;
				
		private UIImgLoading _imgLoading;

		public RectTransform uiPanel;
		
		public bool IsOnShow;
		
		private Button _btnPrev;
		
		private Button _btnNext;
		
		private Button _btnBlank;
				
		private int _curIndex;
		
		private UIMicroblogItem _curMicroblog;
		#endregion

		public UIImgLoading ImgLoading
		{
			get
			{
				return this._imgLoading;
			}
		}
		
		public int CurIndex
		{
			get
			{
				return this._curIndex;
			}
			set
			{
				this._curIndex = value;
			}
		}
		
		public UIMicroblogItem CurMicroblog
		{
			get
			{
				return this._curMicroblog;
			}
			set
			{
				this._curMicroblog = value;
			}
		}
    
    /// <summary>
    /// uiPanel must be assigned before this runs, and a child named PreviewImage must exist,
    /// because its RectTransform is read without a null check.
    /// </summary>
    public bool Init()
    {
    	this._btnClose = UIUtility.FindDeepChildComp<Button>(this.uiPanel.gameObject, "BtnClose");
		if (this._btnClose != null)
		{
			this._btnClose.onClick.AddListener(OnBtnCloseClick);
		}

		// The panel's own Button acts as the background, so a click that lands on no child control
		// closes the dialog.
		this._btnBlank = this.uiPanel.GetComponent<Button>();
		if (this._btnBlank != null)
		{
			this._btnBlank.onClick.AddListener(OnBtnBlankClick);
		}
		
		this._btnPrev = UIUtility.FindDeepChildComp<Button>(this.uiPanel.gameObject, "BtnPrev");
		if (this._btnPrev != null)
		{
			this._btnPrev.onClick.AddListener(OnBtnPrevClick);
		}
		
		this._btnNext = UIUtility.FindDeepChildComp<Button>(this.uiPanel.gameObject, "BtnNext");
		if (this._btnNext != null)
		{
			this._btnNext.onClick.AddListener(OnBtnNextClick);
		}
		
		this._rawImg = UIUtility.FindDeepChildComp<RawImage>(this.uiPanel.gameObject, "PreviewImage");
		this._rectTrs = this._rawImg.GetComponent<RectTransform>();
		
		this._imgLoading = this.uiPanel.GetComponent<UIImgLoading>();
		
		AddListener();
        return true;
    }

    protected void OnDestroy()
    {
        RemoveListener();
    }

    public void ShowDialog()
    {
		this.uiPanel.gameObject.SetActive(true);
    }

    public void CloseDialog()
    {
		this.uiPanel.gameObject.SetActive(false);
    }

    private void AddListener()
    {
    }

    private void RemoveListener()
    {
    }

    //进入方案编辑界面，关闭对话框
    private void OnEnterEdit()
    {
        CloseDialog();
    }
		
		
		/// <summary>
		/// 关闭窗口响应
		/// </summary>
		private void OnBtnCloseClick()
		{
			CloseDialog();
		}
		
		/// <summary>
		/// Sizes the RawImage to the texture's width and height in pixels, so the image shows at
		/// native size for as long as its scale stays at one.
		/// </summary>
		public void SetImgTex(Texture tex)
		{
			if (this._rawImg != null)
			{
				this._rawImg.texture = tex;
				if (this._rectTrs != null)
				{
					this._rectTrs.sizeDelta = new Vector2(tex.width, tex.height);
				}
			}
			else
			{
				this._rawImg.texture = null;
			}
		}
		
		public void ResetScale()
		{
			if (this._rectTrs != null)
			{
				this._rectTrs.localScale = Vector3.one;
			}
		}
		
		/// <summary>
		/// 点击空白处
		/// </summary>
		private void OnBtnBlankClick()
		{
			CloseDialog();
		}

		/// <summary>
		/// 预览上一张图片
		/// </summary>
		private void OnBtnPrevClick()
		{
			// No bounds check here; the index stays in range because RefreshUI disables this
			// button at index 0, and the Next button at the last index.
			this._curIndex--;
			PreviewImg();
			RefreshUI();
		}
		
		/// <summary>
		/// 预览下一张图片
		/// </summary>
		private void OnBtnNextClick()
		{
			this._curIndex++;
			PreviewImg();
			RefreshUI();
		}

		/// <summary>
		/// The index must already lie within the list, because the null check only covers an empty
		/// slot.
		/// </summary>
		private void PreviewImg()
		{
			if (this._curMicroblog != null)
			{
				if (this._curMicroblog.ImgListComp != null)
				{
					var img = this._curMicroblog.ImgListComp[this._curIndex];
					if (img != null)
					{
						img.GetPreviewTex();
					}
				}
			}
		}
		
		/// <summary>
		/// Example with three images: index 0 disables Previous, index 2 disables Next, and index 1
		/// enables both. With a single image, both are disabled. Call this after setting CurIndex
		/// from outside, since the buttons are updated only here.
		/// </summary>
		public void RefreshUI()
		{
			if (this._curMicroblog != null)
			{
				if (this._curMicroblog.ImgListComp != null)
				{
					var count = this._curMicroblog.ImgListComp.Count;
					if (this._curIndex == 0)
					{
						this._btnPrev.interactable = false;
					}
					else
					{
						this._btnPrev.interactable = true;
					}
					if (this._curIndex == count-1)
					{
						this._btnNext.interactable = false;
					}
					else
					{
						this._btnNext.interactable = true;
					}
				}
			}
		}
		
	}
}
#endregion
