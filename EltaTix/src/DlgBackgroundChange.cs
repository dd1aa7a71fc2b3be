/*
 * Shows a side panel that lists every scene track as a selectable background and keeps the
 * highlighted entry in step with the current page. OnEnter wires the buttons, docks the panel in
 * the main dialog's left container, disables page-list collapse, builds the list and subscribes to
 * scene-load, track-change and page-switch events. OnExit reverses each of these steps and clears
 * the preview texture cache. Each of these events either moves the selection or rebuilds the whole
 * list through GetDataList.
 */
using PriviZo.PPTSceneModule;
using System.Collections.Generic;
using PriviZo.Statistic;
using SylaTec;
using GalroRo;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
	[UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgbackgroundchange.ab")]
	public class DlgBackgroundChange : DlgModelBase
	{
		
		private BackgroundChangeList _backgroundChangeList;

		protected override void OnEnter()
		{
			base.OnEnter();

			transform.FindComponent<Button>("Container/Title/BtnClose", OnCloseEvent);
			var moreBtn=transform.FindComponent<Button>("Container/Bottom/More", OnMoreTheme);
			if (moreBtn!=null)
			{
				// The "More" button is shown only when the module manager reports the
				// BackgroundChangeMore item as active.
				moreBtn.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("BackgroundChangeMore"));
			}
			if (!gameObject.GetComponent<CalcCornerPos>())
			{
				gameObject.AddComponent<CalcCornerPos>();
			}

			// Positions this panel against the left side of the page list dialog's rect.
			var dlg=UIManager.Instance.GetExistDlg<PageViewList>();
			var pos = gameObject.GetComponent<CalcCornerPos>();
			pos.LeftRight = LeftRight.Left;
			pos.Target = dlg.GetComponent<RectTransform>();

			DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
			if (dlgMain != null)
			{
				dlgMain.AppendInLeftContainer(this);
			}

			var pageViewList=UIManager.Instance.GetExistDlg<PageViewList>();
			if (pageViewList!=null)
			{
				// Collapse stays disabled while this panel is open and is turned back on in
				// OnExit.
				pageViewList.EnablePageViewCollapse(false);
			}
			
			_backgroundChangeList = transform.Find("Container/Scroll View").AddComponent<BackgroundChangeList>();
			RefreshData();
			
			// Each handler added here is removed in OnExit, so a closed panel stops reacting to
			// scene, track and page events.
			PPTSceneController.Instance.OnSceneLoadCompleted += OnSceneCompleted;
			SceneTrackController.Instance.OnPageTrackChanged += OnPageTrackChanged;
			FileManager.Instance.OnSwitchPage += OnSwitchPage;
		}

		protected override void OnExit()
		{
			base.OnExit();

			var dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
			if (dlgMain != null)
			{
				dlgMain.RemoveFromLeftContainer(this);
			}

			var pageViewList=UIManager.Instance.GetExistDlg<PageViewList>();
			if (pageViewList!=null)
			{
				pageViewList.EnablePageViewCollapse(true);
			}
			
			PPTSceneController.Instance.OnSceneLoadCompleted -= OnSceneCompleted;
			SceneTrackController.Instance.OnPageTrackChanged -= OnPageTrackChanged;
			FileManager.Instance.OnSwitchPage -= OnSwitchPage;
			ScenePreviewDataManager.Instance.ClearTextureCache();
		}

		private void OnSwitchPage(object obj, PageSwitchEventArgs args)
		{
			// Follows the newly current page's track; if there is no file or no current page, the
			// selection is left as it is.
			if (FileManager.Instance.CurrentFile?.CurrentPage!=null)
			{
				SelectData(FileManager.Instance.CurrentFile.CurrentPage.TrackIndex);
			}
		}

		private void OnPageTrackChanged(object sender, SceneTrackChangedEvent e)
		{
			// Track changes on pages other than the current one are ignored.
			if (e.Target!=null && e.Target==FileManager.Instance.CurrentFile?.CurrentPage)
			{
				SelectData(e.Target.TrackIndex);
			}
		}

		private void OnSceneCompleted(string sceneName, bool isSuccess)
		{
			RefreshData();
		}

		/// <summary>
		/// When the list reports that it did not select the index, the whole list is rebuilt
		/// instead.
		/// </summary>
		private void SelectData(int trackIndex)
		{
			if (!_backgroundChangeList.SelectData(trackIndex))
			{
				RefreshData();
			}
		}
		
		private void RefreshData()
		{
			_backgroundChangeList?.SetDataList(GetDataList());
		}

		private void OnCloseEvent()
		{
			UIManager.Instance.Close(this);
			StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Background_Change_Close]);
		}

		private void OnMoreTheme()
		{
			var dlgScenePreview = UIManager.Instance.Open<DlgScenePreview>();
			dlgScenePreview.SetEnterType(ScenePreviewDataManager.PreviewDataSortType.Default);
		}

		/// <summary>
		/// Builds one entry per scene track. An entry is selected when its index equals the current
		/// page's TrackIndex, and its icon is the default scene's icon at the same index, or an
		/// empty string when there are fewer icons. For example, 5 tracks with 3 icons leave
		/// entries 3 and 4 without an icon.
		/// </summary>
		private List<BackgroundChangeData> GetDataList()
		{
			var dataList=new List<BackgroundChangeData>();
			var count=SceneTrackManager.Instance.GetSceneTrackCount();
			var list = ScenePreviewDataManager.Instance.DefaultScene?.IconFullPaths;
			for (int i = 0; i < count; i++)
			{
				var selected = FileManager.Instance.CurrentFile!=null && FileManager.Instance.CurrentFile.CurrentPage!=null && FileManager.Instance.CurrentFile.CurrentPage.TrackIndex==i;
				var icon = (list!=null && i<list.Count) ? list[i]:string.Empty;
				dataList.Add(new BackgroundChangeData() { Selected=selected,Icon=icon,TrackIndex=i});
			}
			return dataList;
		}
	}
}
