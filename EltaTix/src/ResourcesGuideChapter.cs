/*
 * Shows a prompt asking the user to choose a chapter, docked to the right side of the education
 * resource list dialog. OnEnter binds the fields, fills in the fixed texts, makes the close button
 * close this dialog and makes the go button run OnOpenChapterAction, which the caller assigns. A
 * null action makes the go button do nothing.
 */
using System;
using GalroRo;
using EltaTix;
using EltaTix.ResourcesCenterData;
using EltaTix.ResourcesCenterData.DataModel;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
	[UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "ResourcesListNoChapterSelect.prefab")]
	public class ResourcesGuideChapter : DlgModelBase
	{
		[TransformBind("Title/Title", typeof(Text))] private Text _titleText;
		[TransformBind("Title/BtnClose", typeof(Button))] private Button _closeBtn;
		[TransformBind("DataPanel/Text1", typeof(Text))] private Text _infoText1;
		[TransformBind("DataPanel/Text2", typeof(Text))] private Text _infoText2;
		[TransformBind("DataPanel/goselect", typeof(Button))] private Button _goToBtn;
		[TransformBind("DataPanel/goselect/Text", typeof(Text))] private Text _goToBtnText;
		
		public Action OnOpenChapterAction { get; set; }
		
		protected override void OnEnter()
		{
			base.OnEnter();

			UiBind.AutoSetField(this, transform);

			_titleText.text = "教育资源";
			_infoText1.text = "请选择章节";
			_infoText2.text = "以便我们更精准的为您推荐教育资源";
			_goToBtnText.text = "去选择";

			_closeBtn.onClick.AddListener(()=>{UIManager.Instance.Close<ResourcesGuideChapter>();});
			_goToBtn.onClick.AddListener(() =>
			{
				OnOpenChapterAction?.Invoke();
			});
			
			if (!gameObject.GetComponent<CalcCornerPos>())
			{
				gameObject.AddComponent<CalcCornerPos>();
			}
			// Anchors this prompt to the right side of the resource list dialog's rect, adding the
			// positioner if the prefab lacks one.
			var dlg=UIManager.Instance.GetExistDlg<DlgEduResList>();
			var pos = gameObject.GetComponent<CalcCornerPos>();
			pos.LeftRight = LeftRight.Right;
			pos.Target = dlg.GetComponent<RectTransform>();
		}
		
		/// <summary>
		/// A null or empty title keeps the default set in OnEnter. Call it after OnEnter, so the
		/// bound text field exists.
		/// </summary>
		public void SetTitle(string title)
		{
			if (!string.IsNullOrEmpty(title))
				_titleText.text = title;
		}
	}
}
