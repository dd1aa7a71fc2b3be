/*
 * Runs the editor's edit mode as a single shared controller that the state machine enters and
 * leaves. EnterControl hooks keyboard, mouse, parse and undo/redo events, and ExitControl unhooks
 * the same set, so the two must stay paired. Key presses go through one ordered chain of shortcut
 * checks: file and preview commands, and moving, rotating or scaling the selection with undo
 * records. A mouse-up on EMouseKey.Button1 builds a context menu one frame later from the
 * selection's type. Ctrl plus scroll pushes the selection along the gizmo axis and records one
 * undo step. Undo/redo events recompute the current file's dirty flag.
 */
using _3DPPT_IMAGE;
using Autofac;
using BasicOperation;
using GizmoOperateDirection = BasicOperation.GizmoOperateDirection;
using Common;
using MultiLanguage;
using PriviZo;
using PriviZo.Clipboard;
using PriviZo.DataProvider.BaseData;
using PriviZo.DynamicNumber;
using PriviZo.Form;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Hyperlink;
using PriviZo.InputEvent;
using PriviZo.MediaComponent;
using EMouseEvent = PriviZo.InputEvent.EMouseEvent;
using EMouseKey = PriviZo.InputEvent.EMouseKey;
using PriviZo.Model;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.ShapeComponent;
using PriviZo.Statistic;
using PriviZo.ThreeDChart;
using PriviZo.UndoRedo;
using PriviZo.WordCloud;
using GalroRo;
using EltaTix.UndoRedoOperations;
using SylaTec;
using SylaTec.LO;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MEC;
namespace EltaTix
{
	/// <summary>
	/// Derives from StateControlBase, so EnterControl and ExitControl are the hooks the state
	/// system calls. All shared state is the static singleton pair at the end of the class.
	/// </summary>
	public class EditControl : StateControlBase
	{
		/// <summary>
		/// Lazily creates the one instance with double-checked locking. The outer null test skips
		/// the lock once the instance exists. The inner test stops two threads that both passed the
		/// outer test from each creating an instance.
		/// </summary>
		public static EditControl Instance
		{
			get
			{
				if (EditControl.instance == null)
				{
					lock (EditControl.locker)
					{
						if (EditControl.instance == null)
						{
							EditControl.instance = new EditControl();
						}
					}
				}
				return EditControl.instance;
			}
		}
		/// <summary>
		/// Private so that Instance is the only way to get the controller.
		/// </summary>
		private EditControl()
		{
		}
		/// <summary>
		/// Runs the base entry first and then subscribes every listener that ExitControl later
		/// removes. Calling it twice without ExitControl in between would add the event handlers
		/// twice, so each would fire twice.
		/// </summary>
		public override void EnterControl()
		{
			base.EnterControl();
			// Passes the current file and its current page; with no file open both arguments are
			// null, through the null-conditional.
			EditActionControl.Instance.EnterControl(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile?.CurrentPage);
			// The keyboard target and the mouse listeners are registered through manager methods.
			// The parse and undo/redo hooks are plain C# events.
			KeyboardInputControl.Instance.AddResponseKeyboardTarget(new Action<ShortcutKeysResonseinfo>(this.OnKeyboardEventListener));
			LOParseManager.Instance.OnParsePagesInsertCompletedEvent += new EventHandler(this.Instance_OnParsePagesInsertCompletedEvent);
			LOParseManager.Instance.OnParseCompletedEvent += new EventHandler(this.Instance_OnParseCompletedEvent);
			// OnMouseRightClickUp is bound to MouseUp on EMouseKey.Button1. OnMouseMiddleScrolling
			// is bound to MouseScrollWheel on EMouseKey.Button2.
			MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseUp, EMouseKey.Button1, new MouseManager.MouseEventListener(this.OnMouseRightClickUp), false);
			MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseScrollWheel, EMouseKey.Button2, new MouseManager.MouseEventListener(this.OnMouseMiddleScrolling), false);
			// All four undo/redo events route to handlers that recompute the dirty flag in the
			// same way.
			PriviZo.UndoRedo.UndoRedoManager.Instance.OnOperationAdded += new EventHandler<UndoRedoOpeationAddEventArgs>(this.Instance_OnOperationAdded);
			PriviZo.UndoRedo.UndoRedoManager.Instance.OnRedoCompeleted += new EventHandler<RedoEventArgs>(this.Instance_OnRedoCompeleted);
			PriviZo.UndoRedo.UndoRedoManager.Instance.OnUndoCompeleted += new EventHandler<UndoEventArgs>(this.Instance_OnUndoCompeleted);
			PriviZo.UndoRedo.UndoRedoManager.Instance.OnUndoRedoStackChanged += new EventHandler<UndoRedoStackChangeEventArgs>(this.Instance_OnUndoRedoStackChanged);
			// Called once on entry; it walks every page of the current file rather than reacting
			// to a page switch.
			this.Instance_OnSwitchPage();
		}
		/// <summary>
		/// Undoes EnterControl listener by listener. Any subscription added there must get a
		/// matching removal here, or the handler keeps firing after edit mode is left.
		/// </summary>
		public override void ExitControl()
		{
			base.ExitControl();
			// Mirrors the EditActionControl entry made in EnterControl.
			EditActionControl.Instance.ExitControl();
			KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(new Action<ShortcutKeysResonseinfo>(this.OnKeyboardEventListener));
			// Removing with a newly built delegate works for C# events, because delegates bound to
			// the same target and method compare equal.
			LOParseManager.Instance.OnParsePagesInsertCompletedEvent -= new EventHandler(this.Instance_OnParsePagesInsertCompletedEvent);
			LOParseManager.Instance.OnParseCompletedEvent -= new EventHandler(this.Instance_OnParseCompletedEvent);
			MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseUp, EMouseKey.Button1, new MouseManager.MouseEventListener(this.OnMouseRightClickUp));
			MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseScrollWheel, EMouseKey.Button2, new MouseManager.MouseEventListener(this.OnMouseMiddleScrolling));
			PriviZo.UndoRedo.UndoRedoManager.Instance.OnOperationAdded -= new EventHandler<UndoRedoOpeationAddEventArgs>(this.Instance_OnOperationAdded);
			PriviZo.UndoRedo.UndoRedoManager.Instance.OnRedoCompeleted -= new EventHandler<RedoEventArgs>(this.Instance_OnRedoCompeleted);
			PriviZo.UndoRedo.UndoRedoManager.Instance.OnUndoCompeleted -= new EventHandler<UndoEventArgs>(this.Instance_OnUndoCompeleted);
			PriviZo.UndoRedo.UndoRedoManager.Instance.OnUndoRedoStackChanged -= new EventHandler<UndoRedoStackChangeEventArgs>(this.Instance_OnUndoRedoStackChanged);
		}
		/// <summary>
		/// Handles one keyboard event by testing shortcuts in a fixed order; the first match runs
		/// and in most cases returns. The order matters when two shortcut definitions could match
		/// the same event. A null event is ignored. Most branches log their statistic even when the
		/// guarded action did not run, for example ShowBegin on a file with zero pages.
		/// </summary>
		private void OnKeyboardEventListener(KeyboardManager.ResonseInfo eventinfo)
		{
			if (eventinfo == null)
			{
				return;
			}
			// Starts the show from the beginning. With at least one page it switches to page 0 and
			// then enters PPTPreView, so the preview opens on the first page.
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ShowBegin, eventinfo))
			{
				if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.PageCount > 0)
				{
					FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, 0);
					PPTStateManager.Instance.Transite(FSMStateEnum.PPTPreView);
				}
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_F5]);
				return;
			}
			// Starts the show from the current page. No page switch is made, so the preview begins
			// wherever CurrentPage is.
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ShowCurrentPage, eventinfo))
			{
				if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
				{
					PPTStateManager.Instance.Transite(FSMStateEnum.PPTPreView);
				}
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_ShiftF5]);
				return;
			}
			// In image-cut mode this whole condition is false, so the event is not consumed here
			// and falls through to the later shortcut checks.
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SaveFile, eventinfo) && !DependencyInjection.Container.Resolve<ImageCutEditController>().IsImageCutMode)
			{
				// Saves only when the file is dirty or has no FilePath yet. A clean file that was
				// already saved is left alone, but the statistic is still logged.
				if (FileManager.Instance.CurrentFile != null && (FileManager.Instance.GetFileIsDirty(FileManager.Instance.CurrentFile) || string.IsNullOrEmpty(FileManager.Instance.CurrentFile.FilePath)))
				{
					SaveFile.Save(FileManager.Instance.CurrentFile, null, null);
				}
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_S]);
				return;
			}
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SaveAs, eventinfo))
			{
				if (FileManager.Instance.CurrentFile != null)
				{
					SaveFile.SaveAs(FileManager.Instance.CurrentFile, null);
				}
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_CtrlShiftS_F12]);
				return;
			}
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.OpenFile, eventinfo))
			{
				// The picker uses the presentation-file filter from FileExtendHelper, and the path
				// it returns is handed straight to OpenFile.Open.
				string path = FilePickerUtility.OpenFilePicker(FileExtendHelper.Instance.GetPPTFileFilter(), "", "选择文件");
				OpenFile.Open(path, null, new object[0]);
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_O]);
				return;
			}
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.CreateNewFile, eventinfo))
			{
				// At most three files may be open. With FileCount at 3 or more, a toast is shown
				// instead of creating a file.
				if (FileManager.Instance.FileCount < 3)
				{
					FileManager.Instance.Create(true);
				}
				else
				{
					DlgToast.ShowToast("已打开3个PPT，请确认需要关闭的PPT再打开新的PPT。");
				}
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_N]);
				return;
			}
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.CreateNewPage, eventinfo))
			{
				if (FileManager.Instance.CurrentFile != null)
				{
					// Inserts a blank page right after the current one; a CurrentPageIndex of 2
					// places the new page at index 3.
					PageInstance pageInstance = FileManager.Instance.CreateBlankPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
					// The undo step is recorded only when a page was actually created, so undoing
					// never refers to a page that does not exist.
					if (pageInstance != null)
					{
						List<PageInstance> pages = new List<PageInstance>
						{
							pageInstance
						};
						// UndoRedoPageAdd takes a list, so the single new page is wrapped in a
						// one-element list.
						UndoRedoPageAdd undoOp = new UndoRedoPageAdd(FileManager.Instance.CurrentFile, pages);
						PriviZo.UndoRedo.UndoRedoManager.Instance.AddOperation(undoOp);
					}
				}
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_M]);
				return;
			}
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.RotateObjectClockwise, eventinfo))
			{
				// Every transform shortcut follows the same three steps. SetOldProp captures the
				// state before the change, the operation changes the selection, and SetUndoRedo
				// records the change. Skipping SetOldProp would leave SetUndoRedo comparing
				// against stale values.
				ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
				// Across the four rotate shortcuts, the second RotateObj flag is true for the
				// anticlockwise cases and the third is true for the slow cases.
				ShortcutKeysManager.Instance.shorcutControlObj.RotateObj(GizmoControlType.Rotation, false, false);
				ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_AltDirectionKey]);
				return;
			}
			// Uses the same statistic as the clockwise rotation; only the direction flag differs.
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.RotateObjectAnticlockwise, eventinfo))
			{
				ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
				ShortcutKeysManager.Instance.shorcutControlObj.RotateObj(GizmoControlType.Rotation, true, false);
				ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_AltDirectionKey]);
				return;
			}
			// The slow variants set the third RotateObj flag and log the AltCtrl statistic instead
			// of the Alt one.
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.RotateObjectClockwiseSlowly, eventinfo))
			{
				ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
				ShortcutKeysManager.Instance.shorcutControlObj.RotateObj(GizmoControlType.Rotation, false, true);
				ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_AltCtrlDirectionKey]);
				return;
			}
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.RotateObjectAnticlockwiseSlowly, eventinfo))
			{
				ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
				ShortcutKeysManager.Instance.shorcutControlObj.RotateObj(GizmoControlType.Rotation, true, true);
				ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_AltCtrlDirectionKey]);
				return;
			}
			// ChangeRotateDirection is wrapped in SetOldProp and SetUndoRedo like the rotations,
			// so the change enters the undo history.
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ChangeRotateDirection, eventinfo))
			{
				ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
				ShortcutKeysManager.Instance.shorcutControlObj.ChangeRotateDirection();
				ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
				StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_CtrlTab]);
				return;
			}
			// Move and scale shortcuts act only when ResponseKeyboard allows it. Every later
			// shortcut sits inside this if's else, so a MoveObjectLeft press that is refused ends
			// the handler without testing the rest.
			if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.MoveObjectLeft, eventinfo))
			{
				if (this.ResponseKeyboard())
				{
					ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
					ShortcutKeysManager.Instance.shorcutControlObj.MoveObj(ShortcutControlObj.ShortcutMoveObjDirection.Left, false);
					ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
					StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_DirectionKey]);
					return;
				}
			}
			else
			{
				// From here each matched move shortcut returns whether or not ResponseKeyboard
				// allowed it, so a refused press is still consumed.
				if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.MoveObjectRight, eventinfo))
				{
					if (this.ResponseKeyboard())
					{
						ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
						ShortcutKeysManager.Instance.shorcutControlObj.MoveObj(ShortcutControlObj.ShortcutMoveObjDirection.Right, false);
						ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
						StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_DirectionKey]);
					}
					return;
				}
				if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.MoveObjectUp, eventinfo))
				{
					if (this.ResponseKeyboard())
					{
						ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
						ShortcutKeysManager.Instance.shorcutControlObj.MoveObj(ShortcutControlObj.ShortcutMoveObjDirection.Up, false);
						ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
						StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_DirectionKey]);
					}
					return;
				}
				if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.MoveObjectDown, eventinfo))
				{
					if (this.ResponseKeyboard())
					{
						ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
						ShortcutKeysManager.Instance.shorcutControlObj.MoveObj(ShortcutControlObj.ShortcutMoveObjDirection.Down, false);
						ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
						StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_DirectionKey]);
					}
					return;
				}
				// The Slowly variants pass true as MoveObj's second argument and log the
				// Ctrl-direction statistic. The chain below nests inside this else the same way as
				// the left-move check above.
				if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.MoveObjectLeftSlowly, eventinfo))
				{
					if (this.ResponseKeyboard())
					{
						ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
						ShortcutKeysManager.Instance.shorcutControlObj.MoveObj(ShortcutControlObj.ShortcutMoveObjDirection.Left, true);
						ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
						StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_CtrlDirectionKey]);
						return;
					}
				}
				else
				{
					if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.MoveObjectRightSlowly, eventinfo))
					{
						if (this.ResponseKeyboard())
						{
							ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
							ShortcutKeysManager.Instance.shorcutControlObj.MoveObj(ShortcutControlObj.ShortcutMoveObjDirection.Right, true);
							ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
							StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_CtrlDirectionKey]);
						}
						return;
					}
					if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.MoveObjectUpSlowly, eventinfo))
					{
						if (this.ResponseKeyboard())
						{
							ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
							ShortcutKeysManager.Instance.shorcutControlObj.MoveObj(ShortcutControlObj.ShortcutMoveObjDirection.Up, true);
							ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
							StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_CtrlDirectionKey]);
						}
						return;
					}
					if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.MoveOjbectDownSlowly, eventinfo))
					{
						if (this.ResponseKeyboard())
						{
							ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
							ShortcutKeysManager.Instance.shorcutControlObj.MoveObj(ShortcutControlObj.ShortcutMoveObjDirection.Down, true);
							ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
							StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_CtrlDirectionKey]);
						}
						return;
					}
					// A proportional width change scales toward Right and Up; the height shortcuts
					// further down use Left and Down. ScaleObj's third argument is true to expand
					// and false to shrink.
					if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ExpandWidthEqualRatio, eventinfo))
					{
						if (this.ResponseKeyboard())
						{
							ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
							// The two ScaleObj calls run between one SetOldProp and one
							// SetUndoRedo, so both axes form a single undo step.
							ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Right, false, true);
							ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Up, false, true);
							ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
							StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_ShiftlDirectionKey]);
							return;
						}
					}
					else
					{
						// Shrinking calls ScaleObj with the same directions as expanding but false
						// as the third argument.
						if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ShrinkWidthEqualRatio, eventinfo))
						{
							if (this.ResponseKeyboard())
							{
								ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
								ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Right, false, false);
								ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Up, false, false);
								ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
								StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_ShiftlDirectionKey]);
							}
							return;
						}
						// Like the width expand check above, a refused press here skips every
						// remaining shortcut because they sit in the else.
						if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ExpandHeightEqualRatio, eventinfo))
						{
							if (this.ResponseKeyboard())
							{
								ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
								ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Left, false, true);
								ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Down, false, true);
								ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
								StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_ShiftlDirectionKey]);
								return;
							}
						}
						else
						{
							if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ShrinkHeightEqualRatio, eventinfo))
							{
								if (this.ResponseKeyboard())
								{
									ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Left, false, false);
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Down, false, false);
									ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
									StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_ShiftlDirectionKey]);
								}
								return;
							}
							// The Slowly scale variants set ScaleObj's second argument to true and
							// log the CtrlShift statistic.
							if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ExpandWidthEqualRatioSlowly, eventinfo))
							{
								if (this.ResponseKeyboard())
								{
									ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Right, true, true);
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Up, true, true);
									ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
									StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_CtrlShiftlDirectionKey]);
								}
								return;
							}
							if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ShrinkWidthEqualRatioSlowly, eventinfo))
							{
								if (this.ResponseKeyboard())
								{
									ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Right, true, false);
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Up, true, false);
									ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
									StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_CtrlShiftlDirectionKey]);
								}
								return;
							}
							if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ExpandHeightEqualRatioSlowly, eventinfo))
							{
								if (this.ResponseKeyboard())
								{
									ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Left, true, true);
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Down, true, true);
									ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
									StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_CtrlShiftlDirectionKey]);
								}
								return;
							}
							if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ShrinkHeightEqualRatioSlowly, eventinfo))
							{
								if (this.ResponseKeyboard())
								{
									ShortcutKeysManager.Instance.shorcutControlObj.SetOldProp();
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Left, true, false);
									ShortcutKeysManager.Instance.shorcutControlObj.ScaleObj(GizmoOperateDirection.Down, true, false);
									ShortcutKeysManager.Instance.shorcutControlObj.SetUndoRedo();
									StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortCut_Resource_CtrlShiftlDirectionKey]);
								}
								return;
							}
							// Only a single selected text item or table changes anything here: any
							// active text input is deactivated, then a table's cell selection is
							// reset. Any other selection leaves the method with no effect.
							if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SelectTextToObj, eventinfo))
							{
								List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
								if (selectedItems != null && selectedItems.Count == 1 && selectedItems[0] != null)
								{
									BaseInstance baseInstance = selectedItems[0];
									// ItemFormComp is included so that a table being edited also
									// leaves input mode.
									if (baseInstance is ItemText || baseInstance is ItemFormComp)
									{
										if (Text3DInputUtility.Instance.isFocus)
										{
											Text3DInputUtility.Instance.DeactivateInput();
										}
										// A table is left selected as a whole, as a press on its gizmo leaves it.
										(baseInstance as ItemFormComp)?.FormItemDrag?.ResetSelectedCellData();
										return;
									}
								}
							}
							else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SelectObjToText, eventinfo))
							{
								// Enters text editing for a single selected ItemText. Nothing
								// happens when the main dialog holds focus or input is already
								// active.
								List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
								if (selectedItems != null && selectedItems.Count == 1 && selectedItems[0] != null)
								{
									BaseInstance baseInstance = selectedItems[0];
									if (baseInstance is ItemText)
									{
										if (FocusControl.Instance.CurrentFocus == UIManager.Instance.GetExistDlg<DlgMain>() || Text3DInputUtility.Instance.isFocus)
										{
											return;
										}
										// Shows the 3D text input for the item and selects all of
										// its text, so the next keystroke replaces the whole text.
										FlyingText3DInput flyingText3DInput = Text3DInputUtility.Instance.ShowInput<FlyingText3DInput>(baseInstance as ItemText);
										flyingText3DInput.SelectAll();
										StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Text_Enter]);
										return;
									}
								}
							}
							else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.CopyResourceInMouse, eventinfo))
							{
								// The copy-drag shortcut starts with a virtual object, and its
								// key-up branch below decides how the drag ends.
								ShortcutKeysManager.Instance.shorcutControlObj.CreateVirtualGameObject();
							}
							else if (ShortcutKeysManager.Instance.GetShortcutKeysUp(ShortcutKeysManager.ShortcutKeysFunctionName.CopyResourceInMouse, eventinfo))
							{
								// Control released while Mouse0 is still held cancels the copy and
								// hides the virtual item.
								if (eventinfo.isKeyUp && (eventinfo.upKeys.Contains(KeyCode.LeftControl) || eventinfo.upKeys.Contains(KeyCode.RightControl)) && eventinfo.keys.Contains(KeyCode.Mouse0))
								{
									ShortcutKeysManager.Instance.shorcutControlObj.HideVirtualItem();
								}
								else if (eventinfo.isKeyUp && eventinfo.upKeys.Contains(KeyCode.Mouse0) && (eventinfo.keys.Contains(KeyCode.LeftControl) || eventinfo.keys.Contains(KeyCode.RightControl)))
								{
									ShortcutKeysManager.Instance.shorcutControlObj.EndDragWithCopy();
								}
								else if (eventinfo.isKeyUp && eventinfo.upKeys.Contains(KeyCode.Mouse0) && !eventinfo.keys.Contains(KeyCode.LeftControl) && !eventinfo.keys.Contains(KeyCode.RightControl))
								{
									ShortcutKeysManager.Instance.shorcutControlObj.EndDragWithoutCopy();
								}
							}
							else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ShowNote, eventinfo))
							{
								// Shows notes through NoteManager; this branch has no statistic.
								NoteManager.Instance.KeyBoardShowNote();
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns false while the pointer is over UI, as reported by EnterAndExitUI, or outside
		/// the screen. The screen test is inclusive, so x equal to 0 or to Screen.width still
		/// passes; MouseInScreen uses strict bounds instead.
		/// </summary>
		private bool ResponseKeyboard()
		{
			bool result = !DependencyInjection.Container.Resolve<EnterAndExitUI>().mouseHoverUI;
			if (result)
			{
				Vector2 mousePosition = Input.mousePosition;
				result = (mousePosition.x >= 0f && mousePosition.y >= 0f && mousePosition.x <= Screen.width && mousePosition.y <= Screen.height);
			}
			return result;
		}
		/// <summary>
		/// Subscribed and unsubscribed by Enter/ExitControl but performs no work.
		/// </summary>
		private void Instance_OnParseCompletedEvent(object sender, EventArgs e)
		{
		}
		private void Instance_OnParsePagesInsertCompletedEvent(object sender, EventArgs e)
		{
		}
		/// <summary>
		/// Builds the context menu for the current selection. The work is deferred one frame
		/// through an MEC coroutine, so it reads the selection and focus state after the same
		/// frame's other input handling.
		/// </summary>
		private void OnMouseRightClickUp(MouseManager.ResonseInfo eventinfo)
		{
			Timing.RunCoroutine(MyCoroutine.Instance.WaitFrame(1, delegate
			{
				// Layer is null when there is no target object. A null int? never equals
				// LayerId.UI, so a click on empty space continues.
				int? layer = eventinfo.objTarget?.layer;
				if (layer == LayerId.UI)
				{
					return;
				}
				// No menu is opened while CameraController reports that it is running.
				if (CameraController.Instance.IsRun)
				{
					return;
				}
				List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
				if (selectedItems == null || selectedItems.Count <= 0)
				{
					return;
				}
				bool allSameType = false;
				// allSameType is true only when every selected item has the same runtime type and
				// the selection is single or made of real items. Each type-specific menu below
				// needs it; a mixed selection gets the generic menu at the end.
				allSameType = this.IsAllSameItem(selectedItems);
				// Each typed branch reads selectedItems[0], so the first item stands for the whole
				// selection. Every branch except ItemDynamicNumber's ends the loop with break
				// after opening a menu.
				for (int i = 0; i < selectedItems.Count; i++)
				{
					BaseInstance baseInstance = selectedItems[0];
					// Menu for a text item that is not being edited: item-level
					// copy/cut/paste/delete, an entry to start editing, the text background
					// dialog, custom animation and hyperlink actions.
					if (allSameType && baseInstance is ItemText && !Text3DInputUtility.Instance.isFocus)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						// This pattern recurs in every menu: paste is added disabled when the
						// clipboard is empty, rather than left out, so the menu layout stays the
						// same.
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						menuElements.Add(new MenuItemSplitLine());
						// The start-editing entry is enabled only for a single selection. Its
						// callback opens the 3D text input and moves focus to the item's
						// FocusItemText component.
						menuElements.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_ACTIVETEXTEDIT"), "ContextMenu_TextInput_nor", "ContextMenu_TextInput_dis", selectedItems.Count <= 1, delegate
						{
							Text3DInputUtility.Instance.ShowInput<FlyingText3DInput>(baseInstance as ItemText);
							FocusControl.Instance.SetFocus(baseInstance.Root.transform.GetComponent<FocusItemText>());
						}));
						menuElements.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_TextBackGround"), "ContextMenu_TextBG_nor", "ContextMenu_TextBG_dis", true, new Action(this.OnOpenTextBackground)));
						menuElements.Add(new MenuItemSplitLine());
						menuElements.Add(new MenuItemCustomAnimation());
						menuElements.Add(new MenuItemSplitLine());
						// The hyperlink submenu is built only for a single item that implements
						// IHyperlinkInstance. The item's link tip is hidden first, and the link
						// data comes from HyperLinkRule.
						if (selectedItems.Count <= 1 && baseInstance is IHyperlinkInstance)
						{
							baseInstance.Root.GetComponent<ItemHyperlinkOperation>().HideTip();
							IHyperlinkInstance hyperlinkInstance = HyperLinkRule.Instance.GetHyperlinkInstance();
							// With existing link data the menu offers edit, open, copy and delete.
							// Without data it offers only the add entry, with MenuItemHyperlink's
							// first argument false.
							if (hyperlinkInstance != null && hyperlinkInstance.GetHyperlinkData() != null)
							{
								menuElements.Add(new MenuItemHyperlink(true, hyperlinkInstance, false));
								menuElements.Add(new MenuItemSplitLine());
								// Open is disabled for switch-page links unless the link's
								// SwitchPageType is LastPage.
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData && !(hyperlinkInstance.GetHyperlinkData() as HyperlinkSwitchPageData).SwitchPageType.Equals(HyperlinkSwitchPageType.LastPage))
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance)
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								// Copy is disabled for switch-page links and for links with
								// HyperlinkNoneData; other link types can be copied.
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData || hyperlinkInstance.GetHyperlinkData() is HyperlinkNoneData)
								{
									menuElements.Add(new MenuItemHyperlinkCopy
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkCopy(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								menuElements.Add(new MenuItemHyperlinkDelete(hyperlinkInstance));
							}
							else
							{
								menuElements.Add(new MenuItemHyperlink(false, hyperlinkInstance, false));
							}
						}
						else
						{
							// A multi-selection or an item without hyperlink support still shows
							// the hyperlink entry, but disabled.
							menuElements.Add(new MenuItemHyperlink
							{
								isActive = false
							});
						}
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
					else if (allSameType && baseInstance is ItemText && Text3DInputUtility.Instance.isFocus)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						bool hasSelection = Text3DInputUtility.Instance.input.hasSelection;
						if (!hasSelection)
						{
							menuElements.Add(new MenuItemCopyText
							{
								isActive = false
							});
							menuElements.Add(new MenuItemCutText
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemCopyText());
							menuElements.Add(new MenuItemCutText());
						}
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteText
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteText());
						}
						menuElements.Add(new MenuItemSplitLine());
						menuElements.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_DISABLETEXTEDIT"), "ContextMenu_EndTextInput_nor", "ContextMenu_EndTextInput_dis", true, delegate
						{
							Text3DInputUtility.Instance.DeactivateInput();
						}));
						menuElements.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_TextBackGround"), "ContextMenu_TextBG_nor", "ContextMenu_TextBG_dis", true, new Action(this.OnOpenTextBackground)));
						menuElements.Add(new MenuItemSplitLine());
						menuElements.Add(new MenuItemCustomAnimation());
						menuElements.Add(new MenuItemSplitLine());
						// In this branch the single-selection test is the only condition for the
						// hyperlink submenu; there is no IHyperlinkInstance type check.
						if (selectedItems.Count <= 1)
						{
							baseInstance.Root.GetComponent<ItemHyperlinkOperation>().HideTip();
							IHyperlinkInstance hyperlinkInstance = HyperLinkRule.Instance.GetHyperlinkInstance();
							if (hyperlinkInstance != null && hyperlinkInstance.GetHyperlinkData() != null)
							{
								menuElements.Add(new MenuItemHyperlink(true, hyperlinkInstance, true));
								menuElements.Add(new MenuItemSplitLine());
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData && !(hyperlinkInstance.GetHyperlinkData() as HyperlinkSwitchPageData).SwitchPageType.Equals(HyperlinkSwitchPageType.LastPage))
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance)
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData || hyperlinkInstance.GetHyperlinkData() is HyperlinkNoneData)
								{
									menuElements.Add(new MenuItemHyperlinkCopy
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkCopy(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								menuElements.Add(new MenuItemHyperlinkDelete(hyperlinkInstance));
							}
							else
							{
								menuElements.Add(new MenuItemHyperlink(false, hyperlinkInstance, true));
							}
						}
						else
						{
							menuElements.Add(new MenuItemHyperlink
							{
								isActive = false
							});
						}
						dlgContextMenu.CreateMenu(menuElements);
						// The text shortcut toolbar also opens when the public setting allows it
						// and the "EditControl_TextEdit" module item is active. Its exitType is
						// set to Immediately.
						if (PublicSettingManager.Instance.PublicSettingModel.EnableShortcutToolByRightMenu && ModuleUIManager.Instance.IsItemActive("EditControl_TextEdit"))
						{
							DlgTextShortcutTool dlgTextShortcutTool = UIManager.Instance.Open<DlgTextShortcutTool>();
							dlgTextShortcutTool.exitType = DlgTextShortcutTool.ExitType.Immediately;
						}
						break;
					}
					else if (allSameType && (baseInstance is ItemImageComp || baseInstance is ItemMathComp))
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						menuElements.Add(new MenuItemSplitLine());
						if (baseInstance is ItemImageComp)
						{
							menuElements.Add(new MenuItemImageBorder());
						}
						// Image cut is offered only when ImageCutEditController reports exactly
						// one selected image and that image is not a GIF.
						List<ItemImageComp> selectItemList = ImageCutEditController.GetSelectItemList();
						if (selectItemList != null && selectItemList.Count == 1 && !selectItemList[0].IsGifImage())
						{
							menuElements.Add(new MenuItemImageCut());
						}
						menuElements.Add(new MenuItemReplaceResTo());
						menuElements.Add(new MenuItemCustomAnimation());
						menuElements.Add(new MenuItemSplitLine());
						if (selectedItems.Count <= 1 && baseInstance is IHyperlinkInstance)
						{
							baseInstance.Root.GetComponent<ItemHyperlinkOperation>().HideTip();
							IHyperlinkInstance hyperlinkInstance = HyperLinkRule.Instance.GetHyperlinkInstance();
							if (hyperlinkInstance != null && hyperlinkInstance.GetHyperlinkData() != null)
							{
								menuElements.Add(new MenuItemHyperlink(true, hyperlinkInstance, false));
								menuElements.Add(new MenuItemSplitLine());
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData && !(hyperlinkInstance.GetHyperlinkData() as HyperlinkSwitchPageData).SwitchPageType.Equals(HyperlinkSwitchPageType.LastPage))
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance)
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData || hyperlinkInstance.GetHyperlinkData() is HyperlinkNoneData)
								{
									menuElements.Add(new MenuItemHyperlinkCopy
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkCopy(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								menuElements.Add(new MenuItemHyperlinkDelete(hyperlinkInstance));
							}
							else
							{
								menuElements.Add(new MenuItemHyperlink(false, hyperlinkInstance, false));
							}
						}
						else
						{
							menuElements.Add(new MenuItemHyperlink
							{
								isActive = false
							});
						}
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
					else if (allSameType && baseInstance is PhotoWallComp)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						menuElements.Add(new MenuItemSplitLine());
						menuElements.Add(new MenuItemPhotoWallSetting());
						menuElements.Add(new MenuItemHyperlink
						{
							isActive = false
						});
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
					else if (allSameType && baseInstance is ItemShape2D)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						menuElements.Add(new MenuItemSplitLine());
						MenuItemShapeFormat menuItemShapeFormat = new MenuItemShapeFormat();
						menuItemShapeFormat.isActive = (selectedItems.Count == 1);
						menuElements.Add(menuItemShapeFormat);
						menuElements.Add(new MenuItemCustomAnimation());
						if (selectedItems.Count <= 1 && baseInstance is IHyperlinkInstance)
						{
							baseInstance.Root.GetComponent<ItemHyperlinkOperation>().HideTip();
							IHyperlinkInstance hyperlinkInstance = HyperLinkRule.Instance.GetHyperlinkInstance();
							if (hyperlinkInstance != null && hyperlinkInstance.GetHyperlinkData() != null)
							{
								menuElements.Add(new MenuItemHyperlink(true, hyperlinkInstance, false));
								menuElements.Add(new MenuItemSplitLine());
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData && !(hyperlinkInstance.GetHyperlinkData() as HyperlinkSwitchPageData).SwitchPageType.Equals(HyperlinkSwitchPageType.LastPage))
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance)
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData || hyperlinkInstance.GetHyperlinkData() is HyperlinkNoneData)
								{
									menuElements.Add(new MenuItemHyperlinkCopy
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkCopy(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								menuElements.Add(new MenuItemHyperlinkDelete(hyperlinkInstance));
							}
							else
							{
								menuElements.Add(new MenuItemHyperlink(false, hyperlinkInstance, false));
							}
						}
						else
						{
							menuElements.Add(new MenuItemHyperlink
							{
								isActive = false
							});
						}
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
					else if (allSameType && baseInstance is ItemVideo)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						menuElements.Add(new MenuItemSplitLine());
						menuElements.Add(new MenuItemCustomAnimation());
						menuElements.Add(new MenuItemSplitLine());
						menuElements.Add(new MenuItemReplaceResTo());
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
					else if (allSameType && baseInstance is ItemAudio)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						menuElements.Add(new MenuItemSplitLine());
						menuElements.Add(new MenuItemCustomAnimation());
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
					else if (allSameType && baseInstance is ItemModel)
					{
						ItemModel itemModel = baseInstance as ItemModel;
						GameObject gameObject = SelectionManager.Instance.GetCurrentHoverGameObject().gameObject;
						if (gameObject != null)
						{
							for (int j = 0; j < selectedItems.Count; j++)
							{
								if (selectedItems[j].Root == gameObject)
								{
									itemModel = (selectedItems[j] as ItemModel);
									break;
								}
							}
						}
						Dlg3DModelPreview dlg3DModelPreview = UIManager.Instance.Open<Dlg3DModelPreview>();
						dlg3DModelPreview.SetPreviewModel(itemModel);
						// Offsets the preview 5 units up in Unity screen space, where y grows
						// upward from the bottom edge, so it sits just above the cursor.
						Vector2 position = new Vector2(Input.mousePosition.x, Input.mousePosition.y + 5f);
						dlg3DModelPreview.SetPosition(position);
						// The context menu opens after the preview dialog, so the two are shown
						// together.
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						menuElements.Add(new MenuItemSplitLine());
						// Reset-rotation is enabled according to HaveRotationChange over the whole
						// selection, and it closes itself after use.
						MenuItemResetRotation menuItemResetRotation = new MenuItemResetRotation();
						menuItemResetRotation.isActive = menuItemResetRotation.HaveRotationChange(selectedItems);
						menuItemResetRotation.isAutoCloseSelf = true;
						menuElements.Add(menuItemResetRotation);
						menuElements.Add(new MenuItemCustomAnimation());
						if (selectedItems.Count <= 1 && baseInstance is IHyperlinkInstance)
						{
							baseInstance.Root.GetComponent<ItemHyperlinkOperation>().HideTip();
							IHyperlinkInstance hyperlinkInstance = HyperLinkRule.Instance.GetHyperlinkInstance();
							if (hyperlinkInstance != null && hyperlinkInstance.GetHyperlinkData() != null)
							{
								menuElements.Add(new MenuItemHyperlink(true, hyperlinkInstance, false));
								menuElements.Add(new MenuItemSplitLine());
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData && !(hyperlinkInstance.GetHyperlinkData() as HyperlinkSwitchPageData).SwitchPageType.Equals(HyperlinkSwitchPageType.LastPage))
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance)
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData || hyperlinkInstance.GetHyperlinkData() is HyperlinkNoneData)
								{
									menuElements.Add(new MenuItemHyperlinkCopy
									{
										isActive = false
									});
								}
								else
								{
									menuElements.Add(new MenuItemHyperlinkCopy(hyperlinkInstance));
								}
								menuElements.Add(new MenuItemSplitLine());
								menuElements.Add(new MenuItemHyperlinkDelete(hyperlinkInstance));
							}
							else
							{
								menuElements.Add(new MenuItemHyperlink(false, hyperlinkInstance, false));
							}
						}
						else
						{
							menuElements.Add(new MenuItemHyperlink
							{
								isActive = false
							});
						}
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
					else if (allSameType && baseInstance is ItemChart)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						menuElements.Add(new MenuItemSplitLine());
						menuElements.Add(new MenuItemCustomAnimation());
						menuElements.Add(new MenuItemChartSetting());
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
					else if (allSameType && baseInstance is ItemWordCloud)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
					else if (allSameType && baseInstance is ItemFormComp)
					{
						if (!Text3DInputUtility.Instance.isFocus)
						{
							DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
							List<MenuElement> menuElements = new List<MenuElement>();
							menuElements.Add(new MenuItemCopyForm());
							menuElements.Add(new MenuItemCutForm());
							if (ClipboardManager.Instance.IsClipboardEmpty())
							{
								menuElements.Add(new MenuItemPasteItems
								{
									isActive = false
								});
							}
							else
							{
								menuElements.Add(new MenuItemPasteItems());
							}
							// Outside editing, the insert-cell and delete-row/column entries
							// appear only when at least one cell is selected.
							ItemFormComp itemFormComp = baseInstance as ItemFormComp;
							List<FormItem> selectedFormItemList = itemFormComp.GetSelectedFormItemList();
							if (selectedFormItemList != null && selectedFormItemList.Count > 0)
							{
								menuElements.Add(new MenuItemSplitLine());
								menuElements.Add(new MenuItemInsertFormCell());
								menuElements.Add(new MenuItemDeleteFormRow());
								menuElements.Add(new MenuItemDeleteFormColumn());
							}
							menuElements.Add(new MenuItemDeleteForm());
							menuElements.Add(new MenuItemSplitLine());
							menuElements.Add(new MenuItemFormSetting());
							menuElements.Add(new MenuItemSplitLine());
							menuElements.Add(new MenuItemCustomAnimation());
							menuElements.Add(new MenuItemHyperlink
							{
								isActive = false
							});
							dlgContextMenu.CreateMenu(menuElements);
						}
						else
						{
							DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
							List<MenuElement> menuElements = new List<MenuElement>();
							// While editing, copy and cut are enabled only when the input has a
							// selected range. Paste is the text variant, and the cell operations
							// are always listed.
							if (!Text3DInputUtility.Instance.input.hasSelection)
							{
								menuElements.Add(new MenuItemCopyForm
								{
									isActive = false
								});
								menuElements.Add(new MenuItemCutForm
								{
									isActive = false
								});
							}
							else if (Text3DInputUtility.Instance.input.hasSelection)
							{
								menuElements.Add(new MenuItemCopyForm());
								menuElements.Add(new MenuItemCutForm());
							}
							if (ClipboardManager.Instance.IsClipboardEmpty())
							{
								menuElements.Add(new MenuItemPasteText
								{
									isActive = false
								});
							}
							else
							{
								menuElements.Add(new MenuItemPasteText());
							}
							menuElements.Add(new MenuItemSplitLine());
							menuElements.Add(new MenuItemInsertFormCell());
							menuElements.Add(new MenuItemDeleteFormRow());
							menuElements.Add(new MenuItemDeleteFormColumn());
							menuElements.Add(new MenuItemDeleteForm());
							menuElements.Add(new MenuItemSplitLine());
							menuElements.Add(new MenuItemFormSetting());
							menuElements.Add(new MenuItemSplitLine());
							menuElements.Add(new MenuItemPrefabWithoutChildMenu(MultiLanguageManager.Instance.GetStringByID("RM_MENUCONST_DISABLETEXTEDIT"), "ContextMenu_EndTextInput_nor", "ContextMenu_EndTextInput_dis", true, delegate
							{
								Text3DInputUtility.Instance.DeactivateInput();
							}));
							menuElements.Add(new MenuItemSplitLine());
							menuElements.Add(new MenuItemCustomAnimation());
							if (selectedItems.Count <= 1)
							{
								baseInstance.Root.GetComponent<ItemHyperlinkOperation>().HideTip();
								IHyperlinkInstance hyperlinkInstance = HyperLinkRule.Instance.GetHyperlinkInstance();
								if (hyperlinkInstance != null && hyperlinkInstance.GetHyperlinkData() != null)
								{
									menuElements.Add(new MenuItemHyperlink(true, hyperlinkInstance, true));
									menuElements.Add(new MenuItemSplitLine());
									if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData && !(hyperlinkInstance.GetHyperlinkData() as HyperlinkSwitchPageData).SwitchPageType.Equals(HyperlinkSwitchPageType.LastPage))
									{
										menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance)
										{
											isActive = false
										});
									}
									else
									{
										menuElements.Add(new MenuItemHyperlinkOpen(hyperlinkInstance));
									}
									menuElements.Add(new MenuItemSplitLine());
									if (hyperlinkInstance.GetHyperlinkData() is HyperlinkSwitchPageData || hyperlinkInstance.GetHyperlinkData() is HyperlinkNoneData)
									{
										menuElements.Add(new MenuItemHyperlinkCopy
										{
											isActive = false
										});
									}
									else
									{
										menuElements.Add(new MenuItemHyperlinkCopy(hyperlinkInstance));
									}
									menuElements.Add(new MenuItemSplitLine());
									menuElements.Add(new MenuItemHyperlinkDelete(hyperlinkInstance));
								}
								else
								{
									menuElements.Add(new MenuItemHyperlink(false, hyperlinkInstance, true));
								}
							}
							else
							{
								menuElements.Add(new MenuItemHyperlink
								{
									isActive = false
								});
							}
							dlgContextMenu.CreateMenu(menuElements);
							// As in the text-editing menu, the shortcut toolbar opens when the
							// setting and the "EditControl_TextEdit" module item allow it.
							if (PublicSettingManager.Instance.PublicSettingModel.EnableShortcutToolByRightMenu && ModuleUIManager.Instance.IsItemActive("EditControl_TextEdit"))
							{
								DlgTextShortcutTool dlgTextShortcutTool = UIManager.Instance.Open<DlgTextShortcutTool>();
								dlgTextShortcutTool.exitType = DlgTextShortcutTool.ExitType.Immediately;
							}
						}
						break;
					}
					else if (allSameType && baseInstance is ItemDynamicNumber)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						dlgContextMenu.CreateMenu(menuElements);
					}
					// Fallback for mixed selections, and for several items where a pair fails
					// IsRealItem: the generic item actions, custom animation and a disabled
					// hyperlink entry.
					if (!allSameType)
					{
						DlgContextMenu dlgContextMenu = UIManager.Instance.Open<DlgContextMenu>();
						List<MenuElement> menuElements = new List<MenuElement>();
						menuElements.Add(new MenuItemCopyItems());
						menuElements.Add(new MenuItemCutItems());
						if (ClipboardManager.Instance.IsClipboardEmpty())
						{
							menuElements.Add(new MenuItemPasteItems
							{
								isActive = false
							});
						}
						else
						{
							menuElements.Add(new MenuItemPasteItems());
						}
						menuElements.Add(new MenuItemDeleteItem());
						menuElements.Add(new MenuItemSplitLine());
						menuElements.Add(new MenuItemCustomAnimation());
						menuElements.Add(new MenuItemHyperlink
						{
							isActive = false
						});
						dlgContextMenu.CreateMenu(menuElements);
						break;
					}
				}
			}));
		}
		/// <summary>
		/// Returns true when every item has the same runtime type as the first, and each compared
		/// pair has IsRealItem set. Example: [ItemText, ItemText, ItemVideo] gives false. A
		/// single-item list returns true without checking IsRealItem. The list must not be empty,
		/// because list[0] is read first; the caller returns early on an empty selection.
		/// </summary>
		private bool IsAllSameItem(List<BaseInstance> list)
		{
			bool result = true;
			BaseInstance baseInstance = list[0];
			for (int i = 1; i < list.Count; i++)
			{
				// No early exit: once result turns false, the remaining items are still compared,
				// but result never returns to true.
				if (!baseInstance.GetType().Equals(list[i].GetType()))
				{
					result = false;
				}
				else
				{
					if (!baseInstance.Data.IsRealItem || !list[i].Data.IsRealItem)
					{
						result = false;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Shared by both text context menus as the text background entry's action.
		/// </summary>
		private void OnOpenTextBackground()
		{
			UIManager.Instance.Open<DlgTextBackground>();
		}
		/// <summary>
		/// Ctrl plus scroll moves the selection along the gizmo's depth axis. It requires a
		/// non-empty selection, a Control key held, a non-zero delta that is not the end event, a
		/// target that is not on the UI layer, no open modal, and the pointer strictly inside the
		/// screen.
		/// </summary>
		private void OnMouseMiddleScrolling(MouseManager.ResonseInfo eventinfo)
		{
			List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
			if (selectedItems != null && selectedItems.Count > 0 && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && eventinfo.delta.magnitude > 0f && !eventinfo.isEventEnd && (eventinfo.objTarget == null || eventinfo.objTarget.layer != LayerId.UI) && ModalProxy.Instance.Count == 0
				 && this.MouseInScreen())
			{
				// Before-state arrays are indexed like selectedItems, so entry i always describes
				// item i when the undo records are built below.
				Vector3[] positions = new Vector3[selectedItems.Count];
				Vector3[] rotations = new Vector3[selectedItems.Count];
				Vector3[] scales = new Vector3[selectedItems.Count];
				float[] widths = new float[selectedItems.Count];
				float[] heights = new float[selectedItems.Count];
				ShortcutAxisMoveGizmoInfo shortcutAxisMoveGizmoInfo = new ShortcutAxisMoveGizmoInfo();
				shortcutAxisMoveGizmoInfo.allObjs = new GameObject[selectedItems.Count];
				for (int i = 0; i < selectedItems.Count; i++)
				{
					shortcutAxisMoveGizmoInfo.allObjs[i] = selectedItems[i].Root.gameObject;
					BaseInstance baseInstance = selectedItems[i];
					if (baseInstance != null)
					{
						// Width and height come from Data by default. Items with a RectTransform
						// use the rect size instead, so UI-based items are measured in layout
						// units.
						widths[i] = baseInstance.Data.Width;
						heights[i] = baseInstance.Data.Height;
						if (baseInstance.Root.transform is RectTransform)
						{
							widths[i] = (baseInstance.Root.transform as RectTransform).rect.width;
							heights[i] = (baseInstance.Root.transform as RectTransform).rect.height;
						}
						// The before-position is read from the transform, while rotation and scale
						// come from Data. The after-values below are all read from the transform.
						positions[i] = baseInstance.Root.transform.localPosition;
						rotations[i] = baseInstance.Data.LocalRotation;
						scales[i] = baseInstance.Data.LocalScale;
					}
				}
				shortcutAxisMoveGizmoInfo.camera = SylaTec.CameraManager.MainCamera;
				// The first selected object acts as the control object for the axis move.
				shortcutAxisMoveGizmoInfo.controlObj = shortcutAxisMoveGizmoInfo.allObjs[0];
				shortcutAxisMoveGizmoInfo.controlType = GizmoControlType.AxisMove;
				shortcutAxisMoveGizmoInfo.screenBounds = GizmoGeneral.GetGizmo2DBounds(new List<GameObject>(shortcutAxisMoveGizmoInfo.allObjs), false);
				ShortcutAxisMove shortcutAxisMove = new ShortcutAxisMove();
				List<GameObject> gizmo2DObjList = BasicOperation.MonoSingletonBase<EasyGizmoManager>.Instance.GetGizmo2DObjList();
				if (gizmo2DObjList != null)
				{
					// Uses corners 0 and 2 of the MoveStep rect. GetWorldCorners returns them as
					// bottom-left and top-right, so their midpoint is the gizmo centre. Screen
					// corners (100,50) and (140,90) give (120,70). When GetGizmo2DObjList returns
					// null, screenPoint keeps its default.
					MonGizmoScript component = gizmo2DObjList[0].GetComponent<MonGizmoScript>();
					Vector3[] corners = new Vector3[4];
					component.GizmoComponent.MoveStep.GetWorldCorners(corners);
					Vector2 a = RectTransformUtility.WorldToScreenPoint(BasicOperation.CameraManager.Instance.GizmoCam, corners[0]);
					Vector2 b = RectTransformUtility.WorldToScreenPoint(BasicOperation.CameraManager.Instance.GizmoCam, corners[2]);
					shortcutAxisMoveGizmoInfo.screenPoint = (a + b) * 0.5f;
				}
				// Scrolling up sets forward to true and scrolling down to false. With neither flag
				// set no move runs, and the undo check below then finds nothing changed.
				if (eventinfo.isScrollUp)
				{
					shortcutAxisMoveGizmoInfo.forward = true;
					shortcutAxisMove.OnMouseDownEvent(shortcutAxisMoveGizmoInfo);
				}
				else if (eventinfo.isScrollDown)
				{
					shortcutAxisMoveGizmoInfo.forward = false;
					shortcutAxisMove.OnMouseDownEvent(shortcutAxisMoveGizmoInfo);
				}
				List<UndoRedoOperation> operations = new List<UndoRedoOperation>();
				List<PageInstance> pages = new List<PageInstance>();
				for (int i = 0; i < selectedItems.Count; i++)
				{
					if (selectedItems[i] is ItemImageComp)
					{
						ItemImageComp itemImageComp = selectedItems[i] as ItemImageComp;
						ItemDataImage itemDataImage = itemImageComp.itemDataImage as ItemDataImage;
						// For a cut image, the drag offset is also stored through
						// ImageCutEditController. The offset is the new local position minus the
						// saved one.
						if (itemDataImage != null && itemDataImage.CutImageData != string.Empty)
						{
							Vector3 localPos = selectedItems[i].Root.transform.localPosition - positions[i];
							DependencyInjection.Container.Resolve<ImageCutEditController>().SaveImageLocalPosAfterDrag(itemDataImage, localPos);
						}
					}
					// Each item gets a before/after record, and only records whose HaveChange is
					// true are kept. Unchanged items therefore add nothing to the history.
					UndoRedoItemModify undoRedoItemModify = new UndoRedoItemModify(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, selectedItems[i], positions[i], rotations[i], scales[i], widths[i], heights[i], selectedItems[i].Root.transform.localPosition, selectedItems[i].Root.transform.localEulerAngles, selectedItems[i].Root.transform.localScale, selectedItems[i].Data.Width, selectedItems[i].Data.Height);
					if (undoRedoItemModify.HaveChange())
					{
						operations.Add(undoRedoItemModify);
					}
					PageInstance page = FileManager.Instance.GetPage(selectedItems[i]);
					// Collects each affected page once, so a page holding several moved items is
					// snapshotted only once.
					if (page != null && !pages.Contains(page))
					{
						pages.Add(page);
					}
				}
				if (operations.Count > 0)
				{
					// All changed items go into one UndoRedoMultiOperations, so a single undo
					// reverts the whole scroll step.
					UndoRedoMultiOperations undoOp = new UndoRedoMultiOperations(operations);
					PriviZo.UndoRedo.UndoRedoManager.Instance.AddOperation(undoOp);
				}
				if (pages.Count > 0)
				{
					for (int j = 0; j < pages.Count; j++)
					{
						SnapshotHelper.SnapshotPage(pages[j]);
					}
				}
				// The OperateType value depends on the scroll direction. If neither scroll flag is
				// set it stays string.Empty.
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				string value = string.Empty;
				if (eventinfo.isScrollDown)
				{
					value = "调远";
				}
				if (eventinfo.isScrollUp)
				{
					value = "调近";
				}
				dictionary.Add("OperateType", value);
				StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.MainStageArea_AdjustItemDistance], dictionary);
			}
		}

		/// <summary>
		/// Walks every page of the current file and calls ShowPPTInitSetTime on each head/foot
		/// item. Pages are processed only while the file has a non-null CurrentPage, and null pages
		/// and null item lists are skipped.
		/// </summary>
		private void Instance_OnSwitchPage()
		{
			if (FileManager.Instance.CurrentFile != null)
			{
				for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
				{
					PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
					if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null && page != null && page.ListItems != null)
					{
						for (int j = 0; j < page.ListItems.Count; j++)
						{
							BaseInstance item = page.GetItem(j);
							if (item != null && item is HeadFoot.ItemHeadFoot)
							{
								(item as HeadFoot.ItemHeadFoot).ShowPPTInitSetTime();
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Recomputes dirtiness after an undo. The file is dirty when FileSceneRecord reports it
		/// dirty, or when FileOperationRecord's count differs from the undo count for the file.
		/// Counts of 5 and 5 mean clean; after one more undo, 5 against 4, it is dirty. Stacks not
		/// mapped to a FileInstance are ignored.
		/// </summary>
		private void Instance_OnUndoCompeleted(object sender, UndoEventArgs e)
		{
			object stackMappingObject = PriviZo.UndoRedo.UndoRedoManager.Instance.GetStackMappingObject(e.Stack);
			if (stackMappingObject is FileInstance)
			{
				FileInstance fileInstance = stackMappingObject as FileInstance;
				int recordCount = FileOperationRecord.Instance.GetRecordCount(fileInstance);
				int mappingObjectUndoCount = PriviZo.UndoRedo.UndoRedoManager.Instance.GetMappingObjectUndoCount(fileInstance);
				FileManager.Instance.SetFileIsDirty(fileInstance, FileSceneRecord.Instance.IsDirty(fileInstance) || recordCount != mappingObjectUndoCount);
			}
		}
		/// <summary>
		/// Same rule as after an undo: a redo that brings the undo count back to the recorded count
		/// can make the file clean again.
		/// </summary>
		private void Instance_OnRedoCompeleted(object sender, RedoEventArgs e)
		{
			object stackMappingObject = PriviZo.UndoRedo.UndoRedoManager.Instance.GetStackMappingObject(e.Stack);
			if (stackMappingObject is FileInstance)
			{
				FileInstance fileInstance = stackMappingObject as FileInstance;
				int recordCount = FileOperationRecord.Instance.GetRecordCount(fileInstance);
				int mappingObjectUndoCount = PriviZo.UndoRedo.UndoRedoManager.Instance.GetMappingObjectUndoCount(fileInstance);
				FileManager.Instance.SetFileIsDirty(fileInstance, FileSceneRecord.Instance.IsDirty(fileInstance) || recordCount != mappingObjectUndoCount);
			}
		}
		/// <summary>
		/// A new operation usually moves the undo count away from the recorded count, which marks
		/// the file dirty by the same comparison.
		/// </summary>
		private void Instance_OnOperationAdded(object sender, UndoRedoOpeationAddEventArgs e)
		{
			object stackMappingObject = PriviZo.UndoRedo.UndoRedoManager.Instance.GetStackMappingObject(e.Stack);
			if (stackMappingObject is FileInstance)
			{
				FileInstance fileInstance = stackMappingObject as FileInstance;
				int recordCount = FileOperationRecord.Instance.GetRecordCount(fileInstance);
				int mappingObjectUndoCount = PriviZo.UndoRedo.UndoRedoManager.Instance.GetMappingObjectUndoCount(fileInstance);
				FileManager.Instance.SetFileIsDirty(fileInstance, FileSceneRecord.Instance.IsDirty(fileInstance) || recordCount != mappingObjectUndoCount);
			}
		}
		/// <summary>
		/// Uses e.CurrentStack rather than a Stack property, so the flag is computed for the stack
		/// that has just become current.
		/// </summary>
		private void Instance_OnUndoRedoStackChanged(object sender, UndoRedoStackChangeEventArgs e)
		{
			object stackMappingObject = PriviZo.UndoRedo.UndoRedoManager.Instance.GetStackMappingObject(e.CurrentStack);
			if (stackMappingObject is FileInstance)
			{
				FileInstance fileInstance = stackMappingObject as FileInstance;
				int recordCount = FileOperationRecord.Instance.GetRecordCount(fileInstance);
				int mappingObjectUndoCount = PriviZo.UndoRedo.UndoRedoManager.Instance.GetMappingObjectUndoCount(fileInstance);
				FileManager.Instance.SetFileIsDirty(fileInstance, FileSceneRecord.Instance.IsDirty(fileInstance) || recordCount != mappingObjectUndoCount);
			}
		}
		private bool MouseInScreen()
		{
			Vector2 mousePosition = Input.mousePosition;
			// Strict bounds, unlike ResponseKeyboard: a pointer at exactly x 0 or at Screen.width
			// counts as outside.
			return mousePosition.x > 0f && mousePosition.x < Screen.width && mousePosition.y > 0f && mousePosition.y < Screen.height;
		}
		/// <summary>
		/// Created on the first read of Instance and never cleared afterwards.
		/// </summary>
		private static EditControl instance = null;
		/// <summary>
		/// Serves only as the lock object for Instance's creation.
		/// </summary>
		private static object locker = new object();
	}
}
