/*
 * Turns mouse input on a chart root into editing actions. A left press casts a ray through the
 * scene and sorts the hits nearest first, then picks a data column, a control handle, or the Title
 * or legend text that lies under this transform. A second press on the selected column within 0.35
 * seconds opens the table editor. While a handle is held, Update forwards drag and release to the
 * handle's ChartControlBase every frame. Text editing snapshots ChartInfo when it starts, writes
 * legend text into the table as it changes, and reports the before and after states through
 * OnRecord when it ends. Outside effects go through ChartEvents singleton callbacks, and each
 * callback is null-checked before it is invoked.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using PriviZo.DataProvider;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.DataProvider.DataConvert;

namespace PriviZo.ThreeDChart
{
	/// <summary>
	/// 图表智能编辑
	/// </summary>
	public class ChartIntelligentEdit : MonoBehaviour
	{
		/// <summary>
		/// Set by OnPointerDownDataColumn and cleared only when a left press hits neither a column
		/// nor a control. It gates the drag branches in Update and the lookup in
		/// GetSelectedDataColumn.
		/// </summary>
		private bool _isSelectedDataColumn = false;
		/// <summary>
		/// 选中数据列?
		/// </summary>
		public bool isSelectedDataColumn { get { return _isSelectedDataColumn; } }
		/// <summary>
		/// True from ControlDragBegin until ControlDragEnd. The held and released mouse states
		/// reach the handle only while this flag and a column selection are both set.
		/// </summary>
		private bool _controling;
		private Transform _selectDataColumn;
		private ChartControlBase _chartControl;
		public ChartInfo chartInfo { get { return itemChart.ChartInfo; } }
		public ItemChart itemChart { get; set; }
		private ItemText _itemText;
		/// <summary>
		/// 正在编辑的文本是否为标题
		/// </summary>
		private bool _editTextIsTitle;
		public bool isEditTitle
		{
			get { return _editTextIsTitle; }
		}
		public ItemText itemText
		{
			get { return _itemText; }
		}
		/// <summary>
		/// TransModel is the hit text object whose parent is LegendText, so parent.parent is the
		/// LegendItem node and its sibling index is the legend entry's position. Returns -1 when no
		/// text is being edited.
		/// </summary>
		public int legendIndex 
		{
			get
			{
				if (_itemText == null)
				{
					return -1;
				}
				else
				{
					return _itemText.TransModel.parent.parent.GetSiblingIndex();
				}
			}
		}
		/// <summary>
		/// Row and column of the last selected column. OnDeleteKeyDown and GetSelectedDataColumn
		/// use them, and they are not reset when the selection is cleared.
		/// </summary>
		private int _selectedRowIndex;
		private int _selectedColumnIndex;
		/// <summary>
		/// Real time of the previous left press, compared against 0.35 seconds to detect a double
		/// click.
		/// </summary>
		private float _prevMouseDownTime;
		/// <summary>
		/// Snapshot of ChartInfo taken when text editing starts. It is later passed to OnRecord as
		/// the "before" state.
		/// </summary>
		private ChartInfo _startEditTextChartInfoClone;

		/// <summary>
		/// Static so that the static HideControl can reach it; every instance writes the same
		/// value.
		/// </summary>
		private static ChartConfig _chartConfig;

		/// <summary>
		/// 等同Start
		/// </summary>
		void Start()
		{
			_chartConfig = SingletonBase<ChartConfig>.Instance;
			// Handles the current frame's mouse state immediately, without waiting for the first
			// regular Update.
			Update();
		}

		/// <summary>
		/// Frame stamp that lets ReselectDataColumn run at most once per frame.
		/// </summary>
		private int prevFrameCount = 0;

		void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (AppUtility.IsHoverUI())
				{
					//保证选中文本后对其操作时 不会导致选中图表列
					return;
				}

				// RaycastAll gives hits in no set order. After sorting, the loop sees the nearest
				// hit first, so the nearest column wins and the nearest editable text stops the
				// scan.
				RaycastHit[] raycastHitArray = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
				Array.Sort(raycastHitArray, (x, y) => { return x.distance.CompareTo(y.distance); });
				bool selectedDataColumn = false;
				Transform selectDataColumn = null;
				bool isSelectedControl = false;
				bool isSelectedText = false;
				bool isSelectedTitle = false;
				bool hasSelectedGizmoLayerObj = false;
				for (int i = 0; i < raycastHitArray.Length; i++)
				{
					Transform hitTran = raycastHitArray[i].transform;
					// IsParent restricts every branch to objects under this chart, so columns,
					// handles and texts of other charts are ignored.
					if (selectDataColumn == null && hitTran.CompareTag(ChartConfig.ChartDataColumnTag) && IsParent(hitTran, transform))
					{
						selectedDataColumn = true;
						selectDataColumn = hitTran;
					}
					else if (hitTran.CompareTag(ChartConfig.ChartControlTag) && IsParent(hitTran, transform))
					{
						isSelectedControl = true;
						// The loop does not stop here, so each control hit along the ray calls
						// ControlDragBegin, and the last one processed ends up in _chartControl.
						ControlDragBegin(hitTran);
					}
					else if (hitTran.CompareTag(Text3DSetting.TextTag) && IsParent(hitTran, transform))
					{
						TextObjectInfo textObjectInfo = hitTran.GetComponentInChildren<TextObjectInfo>();
						// MouseIsInText(false) narrows the collider hit to the text itself. A hit
						// that misses the text falls through to the Title check below.
						if (textObjectInfo != null && textObjectInfo.MouseIsInText(false))
						{
							if (hitTran.parent.name != "Title" && hitTran.parent.name != "LegendText")
							{
								//只允许Title和LegendText是文本对象
								continue;
							}
							OnEditText(hitTran);
							isSelectedText = true;
							// Also set for legend text, which keeps the edit-end step further down
							// from running on this press.
							isSelectedTitle = true;	//选中Title
							if (SingletonBase<ChartEvents>.Instance.OnShowStartMenuBar != null)
							{
								SingletonBase<ChartEvents>.Instance.OnShowStartMenuBar.Invoke();
							}
							// Stops at the nearest editable text, so nothing behind it is
							// examined.
							break;
						}
						else if(hitTran.name == "Title" && !isSelectedTitle)
						{
							isSelectedTitle = true;
							if(SingletonBase<ChartEvents>.Instance.OnShowStartMenuBar != null)
							{
								SingletonBase<ChartEvents>.Instance.OnShowStartMenuBar.Invoke();
							}
						}
					}
					else if (hitTran.gameObject.layer == LayerMask.NameToLayer("GizmoLayer"))
					{
						// Remembered so that a press reaching a gizmo-layer object can still end
						// editing.
						hasSelectedGizmoLayerObj = true;
					}
				}
				// A press on empty space, or on anything other than a column or handle, clears the
				// selection flag, the outlines and the handles.
				if (!selectedDataColumn && !isSelectedControl)
				{
					_isSelectedDataColumn = false;
					SingletonBase<SelectedEffMgr>.Instance.Clear();
					_controling = false;
					HideControl();
				}

				if (selectedDataColumn && !isSelectedControl)
				{
					// Double click means the previous press came less than 0.35 seconds ago while
					// a column was already selected. For example, presses at 10.00 and 10.20
					// differ by 0.20, so the table editor opens with -2, -2 and this chart. The
					// single-click selection below still runs afterwards.
					if (_isSelectedDataColumn && Time.realtimeSinceStartup - _prevMouseDownTime < 0.35f)
					{
						base.GetComponentInChildren<GraphAndChart>().ShowEditDataColumn(-2, -2, itemChart, true);
					}
					_controling = false;
					OnPointerDownDataColumn(selectDataColumn, true);
				}

				// Every editable-text hit also sets isSelectedTitle, so editing ends only when the
				// press reached neither a Title nor an editable text.
				if (!isSelectedTitle && (!isSelectedText || hasSelectedGizmoLayerObj))
				{//在Title和LegendText上双击 不进行删除EditText操作
					OnEditTextEnd();
				}
				// Updated on every left press, whatever the ray hit.
				_prevMouseDownTime = Time.realtimeSinceStartup;
			}
			else if(_isSelectedDataColumn && _controling && Input.GetMouseButton(0))
			{
				ControlDraging();
			}
			else if(_isSelectedDataColumn && _controling && Input.GetMouseButtonUp(0))
			{
				ControlDragEnd();
			}
			// The right button acts on release and selects the nearest chart column along the ray,
			// before opening its menu.
			if (Input.GetMouseButtonUp(1))
			{
				//点击右键 选中数据列
				RaycastHit[] raycastHitArray = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));
				Array.Sort(raycastHitArray, (x, y) => { return x.distance.CompareTo(y.distance); });
				for (int i = 0; i < raycastHitArray.Length; i++)
				{
					Transform hitTran = raycastHitArray[i].transform;
					if (hitTran.CompareTag(ChartConfig.ChartDataColumnTag) && IsParent(hitTran, transform))
					{
						_controling = false;
						OnPointerDownDataColumn(hitTran, true);
						OnDataColumnRightMenu(hitTran);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Ends any open text edit, then clears the handles and the outlines, which are held by
		/// shared singletons.
		/// </summary>
		void OnDestroy()
		{
			if (_itemText != null)
			{
				OnEditTextEnd();
			}
			HideControl();
			SingletonBase<SelectedEffMgr>.Instance.Clear();
		}

		void OnApplicationFocus(bool focusStatus)
		{
			// 兼容鼠标弹起来之后窗口失去焦点  结束编辑
			if (!focusStatus && _controling)
			{
				ControlDragEnd();
			}
		}

		#region 表格编辑
		/// <summary>
		/// Dispatches on chart type using the stored row and column. Chart types other than the
		/// three listed are ignored, and the selection flag is not checked.
		/// </summary>
		public void OnDeleteKeyDown()
		{
			if (itemChart != null)
			{
				switch (itemChart.ChartInfo.chartType)
				{
					case ChartType.Histogram:
						InEditChart.OnDeleteHistogram(_selectedRowIndex, _selectedColumnIndex);
						break;
					case ChartType.Pie:
						InEditChart.OnDeletePie(_selectedRowIndex, _selectedColumnIndex);
						break;
					case ChartType.Line:
						InEditChart.OnDeleteLine(_selectedRowIndex, _selectedColumnIndex);
						break;
				}
			}
		}
		#endregion

		/// <summary>
		/// 点击数据列
		/// </summary>
		/// <param name="hitTran"></param>
		/// <param name="isIntelligent"></param>
		void OnPointerDownDataColumn(Transform hitTran, bool isIntelligent, bool selectCell = true)
		{
			// Assigned before the null check, so a null argument also clears the column that
			// ControlDraging re-outlines.
			_selectDataColumn = hitTran;
			if (hitTran == null)
			{
				return;
			}
			DataColumn dataolumn = hitTran.GetComponent<DataColumn>();
			if (dataolumn != null)
			{
				// 广播点击数据列事件 用于表格编辑 
				dataolumn.OnMouseDownColumn();
				
				_isSelectedDataColumn = true;
				_selectedRowIndex = dataolumn.rowIndex;
				_selectedColumnIndex = dataolumn.columnIndex;
				// Clicks pass true and push the column focus. Reselect and SelectNewDataColumn
				// pass false and pop it instead.
				if (isIntelligent)//智能选中
				{
					if (SingletonBase<ChartEvents>.Instance.OnPushFocusChartDataColumn != null)
					{
						SingletonBase<ChartEvents>.Instance.OnPushFocusChartDataColumn.Invoke();
					}
				}
				else//恢复(注意 ：恢复之前肯定是智能但不智能编辑 因此弹出智能的焦点即可)
				{
					if (SingletonBase<ChartEvents>.Instance.OnPopFocusChartDataColumn != null)
					{
						SingletonBase<ChartEvents>.Instance.OnPopFocusChartDataColumn.Invoke();
					}
				}
				SingletonBase<SelectedEffMgr>.Instance.Select(hitTran.gameObject);
			}

			// 显示编辑图表数据 单元格
			base.GetComponentInChildren<GraphAndChart>().ShowEditDataColumn(dataolumn.rowIndex,dataolumn.columnIndex,null, selectCell);
		}

		/// <summary>
		/// 重新选择数据列
		/// </summary>
		public void ReselectDataColumn()
		{
			// Repeated calls within one frame return here after the first.
			if (Time.frameCount == prevFrameCount)
			{
				return;
			}
			prevFrameCount = Time.frameCount;
			// Looks the column up again by its stored row and column rather than by the saved
			// Transform. A null result, which happens whenever nothing is selected, hides the
			// handles.
			DataColumn dc = GetSelectedDataColumn();
			if (dc == null)
			{
				HideControl();
				return;
			}
			OnPointerDownDataColumn(dc.transform, false);
		}

		/// <summary>
		/// 选中新的数据列
		/// </summary>
		public void SelectNewDataColumn(DataColumn dataColumn, bool selectCell = true)
		{
			// Passes false, so it pops the column focus rather than pushing it.
			OnPointerDownDataColumn(dataColumn.transform, false, selectCell);
		}

		/// <summary>
		/// 点击旋转控制点
		/// </summary>
		/// <param name="hitTran"></param>
		void ControlDragBegin(Transform hitTran)
		{
			// If the hit has no ChartControlBase, the drag state still starts and focus is pushed,
			// but ControlDraging then does nothing.
			_chartControl = hitTran.GetComponent<ChartControlBase>();
			if (_chartControl != null)
			{
				_chartControl.OnMouseDownControl();
			}
			if (SingletonBase<ChartEvents>.Instance.OnPushFocusChartDataColumn != null)
			{
				SingletonBase<ChartEvents>.Instance.OnPushFocusChartDataColumn.Invoke();
			}
			// Turns this chart's mouse events off through ChartEvents for the length of the drag.
			// ControlDragEnd turns them back on.
			SetMouseEventEnabled(false);
			_controling = true;
		}

		/// <summary>
		/// 当到坐控制点
		/// </summary>
		void ControlDraging()
		{
			if (_chartControl != null)
			{
				_chartControl.OnMouseDragControl();
				//更新数据列描边
				HighlightingSystem.Highlighter highlighter = _selectDataColumn.GetComponent<HighlightingSystem.Highlighter>();
				if (highlighter != null && !highlighter.highlighted)
				{
					SingletonBase<SelectedEffMgr>.Instance.Select(_selectDataColumn.gameObject);
				}
				//更改ChartPanel中的值
				UpdateChartPanelValue();
			}
		}

		void ControlDragEnd()
		{
			if (_chartControl != null)
			{
				_chartControl.OnMouseUpControl();
			}
			// Refreshes the UI data even when no handle component was found.
			UpdateChartPanelValue();
			_chartControl = null;
			_controling = false;
			SetMouseEventEnabled(true);
		}
		void UpdateChartPanelValue()
		{
			if (SingletonBase<ChartEvents>.Instance.OnUpdateUIData != null)
			{
				SingletonBase<ChartEvents>.Instance.OnUpdateUIData.Invoke();
			}
		}

		#region 编辑文本
		/// <summary>
		/// 点击编辑文本
		/// </summary>
		/// <param name="textTran"></param>
		public FlyingText3DInput OnEditText(Transform textTran)
		{
			FlyingText3DInput input = textTran.GetComponentInChildren<FlyingText3DInput>();
			// 编辑图例文字什么的
			if (input != null && input.IsFocus)
			{
				//已经是编辑文本对象 则不作任何处理
				if (SingletonBase<ChartEvents>.Instance.OnPushFocusText3D != null)
				{
					SingletonBase<ChartEvents>.Instance.OnPushFocusText3D.Invoke();
				}
				return input;
			}
			if (SingletonBase<ChartEvents>.Instance.OnDoDeactiveEditText != null)
			{
				SingletonBase<ChartEvents>.Instance.OnDoDeactiveEditText.Invoke();
			}
			// Deep copy taken before any change, for the undo record in EditTextEndEvent.
			_startEditTextChartInfoClone = DataConvertUtility.ConvertToInstance(chartInfo) as ChartInfo;
			_editTextIsTitle = textTran.parent.name == "Title";
			// Puts the text object on the Default layer. EditTextEndEvent later sets the
			// TextObjectInfo object's layer to Default as well.
			AppUtility.SetLayer(textTran.gameObject, LayerMask.NameToLayer("Default"), true);
			_itemText = null;
			TextObjectInfo textObjectInfo = textTran.GetComponentInChildren<TextObjectInfo>();
			if (_editTextIsTitle)
			{
				//Title
				_itemText = new ItemText(chartInfo.chartTitle.title);
			}
			else
			{
				//图示文本
				_itemText = new ItemText();
				TextInfo textInfo = ChartUtility.GetTextInfo(textObjectInfo.fontSize, textObjectInfo.text, textObjectInfo.justify, true);
				// Legend text is capped at the drawing area width, the same limit ChartLegend uses
				// when it creates the text.
				textInfo.maxWidth = chartInfo.DrawAreaWidth;
				_itemText.SetTextInfo(textInfo);

				textObjectInfo.maxWidth = textInfo.maxWidth;
			}
			_itemText.Root = textTran.gameObject;
			_itemText.TransModel = textTran;
			//编辑文本的时候 下划线会出问题 用如下方式解决
			if (_itemText.TransModel != null)
			{
				Transform convexPolygonPlaneMesh = _itemText.TransModel.Find("ConvexPolygonPlaneMesh");
				if (convexPolygonPlaneMesh != null)
				{
					UnityEngine.Object.Destroy(convexPolygonPlaneMesh.gameObject);
				}
			}
			// When no input exists under the text, ChartEvents.OnEditText is asked to supply one
			// for the new ItemText.
			if (input == null && SingletonBase<ChartEvents>.Instance.OnEditText != null)
			{
				input = SingletonBase<ChartEvents>.Instance.OnEditText(_itemText);
			}
			if (input != null)
			{
				// Removing each handler before adding it means repeated edits on the same input
				// never register a handler twice.
				input.onEndEdit.RemoveListener(EditTextEndEvent);
				input.onEndEdit.AddListener(EditTextEndEvent);
				input.onValueChange.RemoveListener(OnEditTextValueChange);
				input.onValueChange.AddListener(OnEditTextValueChange);
			}

			SetMouseEventEnabled(false);
			return input;
		}

		/// <summary>
		/// 停止编辑文本
		/// </summary>
		void OnEditTextEnd()
		{
			// Only defocuses the input. Writing the text back is left to EditTextEndEvent, which
			// is registered on onEndEdit.
			FlyingText3DInput input = GetComponentInChildren<FlyingText3DInput>();
			if (input != null && input.IsFocus)
			{
				input.DeactivateInputField();
			}
			if (SingletonBase<ChartEvents>.Instance.OnShowStartMenuBar != null)
			{
				SingletonBase<ChartEvents>.Instance.OnShowStartMenuBar.Invoke();
			}
		}

		void OnEditTextValueChange(Transform textTran, string text)
		{
			if (!_editTextIsTitle)
			{
				// Pie legends list row names and the other charts list column names, so the legend
				// index picks a row or a column, offset by one. For example, legend item 2 of a
				// line chart writes cell (0, 3).
				int index = _itemText.TransModel.parent.parent.GetSiblingIndex();
				if (chartInfo.chartType == ChartType.Pie)
				{
					chartInfo.table.SetData(index + 1, 0, text);
				}
				else
				{
					chartInfo.table.SetData(0, index + 1, text);
				}
				// The chart is rebuilt on every value change, not only when editing ends.
				itemChart.UpdateChart(true);
			}
		}

		void EditTextEndEvent(string text)
		{
			if (_itemText != null)
			{
				TextObjectInfo textObjectInfo = _itemText.TransModel.GetComponentInChildren<TextObjectInfo>();
				if (textObjectInfo != null)
				{
					textObjectInfo.gameObject.layer = LayerMask.NameToLayer("Default");
				}
				// An empty text also clears its paragraph info.
				if (string.IsNullOrEmpty(_itemText.Text))
				{
					_itemText.ParagraphInfo.Clear();
				}
				if (!_editTextIsTitle)
				{
					int index = _itemText.TransModel.parent.parent.GetSiblingIndex();
					if (chartInfo.chartType == ChartType.Pie)
					{
						chartInfo.table.SetData(index + 1, 0, _itemText.Text);
					}
					else
					{
						chartInfo.table.SetData(0, index + 1, _itemText.Text);
					}
				}


				itemChart.UpdateChart(true);
				if (!_editTextIsTitle)
				{
					//更新表格面板数据
					base.GetComponentInChildren<GraphAndChart>().RefreshEditChartPanel(itemChart);
				}
				if(SingletonBase<ChartEvents>.Instance.OnRecord != null)
				{
					// Passes the snapshot taken in OnEditText and a fresh deep copy, as the before
					// and after states.
					SingletonBase<ChartEvents>.Instance.OnRecord(_startEditTextChartInfoClone, DataConvertUtility.ConvertToInstance(chartInfo) as ChartInfo);
				}
				_itemText = null;
				FlyingText3DInput input = GetComponentInChildren<FlyingText3DInput>();
				if (input != null)
				{
					input.onEndEdit.RemoveListener(EditTextEndEvent);
					input.onValueChange.RemoveListener(OnEditTextValueChange);
				}
				SetMouseEventEnabled(true);
			}
			// Reached even when no edit was open, so a repeated end event does nothing and
			// legendIndex returns -1.
			_itemText = null;
		}
		#endregion

		void OnDataColumnRightMenu(Transform dataColumnTran)
		{
			DataColumn dc = dataColumnTran.GetComponent<DataColumn>();
			if (SingletonBase<ChartEvents>.Instance.OnDataColumnRightMenu != null)
			{
				SingletonBase<ChartEvents>.Instance.OnDataColumnRightMenu(dc.chartInfo.chartType, dc.rowIndex, dc.columnIndex);
			}
		}

		/// <summary>
		/// Static, so it touches only shared state: the ChartConfig handles and the column focus.
		/// </summary>
		static void HideControl()
		{
			if (_chartConfig != null)
			{
				_chartConfig.HideControl();
			}
			if (SingletonBase<ChartEvents>.Instance.OnPopFocusChartDataColumn != null)
			{
				SingletonBase<ChartEvents>.Instance.OnPopFocusChartDataColumn.Invoke();
			}
		}

		private bool _isEnableMouseEvnetHandle = true;
		void SetMouseEventEnabled(bool enabled, bool check = true)
		{
			_isEnableMouseEvnetHandle = enabled;
			if(SingletonBase<ChartEvents>.Instance.OnSetMouseEventEnabled != null)
			{
				SingletonBase<ChartEvents>.Instance.OnSetMouseEventEnabled(transform, enabled);
			}
		}

		/// <summary>
		/// Walks up from child and returns true when parent is the child itself or any of its
		/// ancestors.
		/// </summary>
		bool IsParent(Transform child, Transform parent)
		{
			if (child == parent)
			{
				return true;
			}
			while (child.parent != null)
			{
				child = child.parent;
				if (child == parent)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 判断鼠标是位于编辑文本状态
		/// </summary>
		/// <returns></returns>
		bool IsClickEditTextPanel()
		{
			bool isClickEditTextPanel = false;
			var uiObjects = AppUtility.GetPointerOverUIObject();
			for (int i = 0; i < uiObjects.Count; i++)
			{
				// 不对这种进行结束文本编辑 这是个折中的方案
				RaycastResult raycastResult = uiObjects[i];
				// True when some UI-layer object under the pointer is flagged by
				// InputIgnoreDeactivate.
				if (raycastResult.gameObject != null && InputIgnoreDeactivate.IsIgnoreDeactivateObj(raycastResult.gameObject.transform) && raycastResult.gameObject.layer == LayerID.LayerUI)
				{
					isClickEditTextPanel = true;
					break;
				}
			}
			return isClickEditTextPanel;
		}

		/// <summary>
		/// 获得选中的数据列
		/// </summary>
		/// <returns></returns>
		DataColumn GetSelectedDataColumn()
		{
			DataColumn dataColumn = null;
			if (_isSelectedDataColumn)
			{
				// Stays null when no column is selected.
				dataColumn = ChartUtility.GetDataColumn(_selectedRowIndex, _selectedColumnIndex, chartInfo, gameObject);
			}
			return dataColumn;
		}
	}
}
