/*
 * Builds and maintains a small list of numbered badges beside each item on the current page, one
 * badge per action, showing the order in which the page's actions run. The class is a lazily
 * created singleton whose constructor loads the list and badge prefabs from an asset bundle;
 * Initialize subscribes to file, page, selection, drag, gizmo, playback and undo/redo events, and
 * Release unsubscribes and destroys everything. Badges are built from FileManager's action list:
 * each item id gets one container in _listDict, each action gets an ActionItem inserted into
 * _actionItems in page-action order, and ResetIndex renumbers them after edits. Container
 * positions are applied one frame later by a coroutine, and containers stay hidden while their
 * item is dragged or its action is playing. Badge selection is kept in step with ActionSelection
 * in both directions, with _isMultiSelect temporarily forcing additive selection during batch
 * updates.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using BasicOperation;
using DG.Tweening;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.MediaComponent;
using PriviZo.UI;
using PRIRAVEXCommon;
using GalroRo;
using SylaTec;
using UnityEngine;
using UnityEngine.Events;

namespace EltaTix
{
    /// <summary>
    /// Single shared instance; it needs Initialize before it reacts to anything and Release to
    /// detach again.
    /// </summary>
    public class ActionItemManager
    {
        /// <summary>
        /// Guards first creation of the instance across threads.
        /// </summary>
        static readonly object Locker = new object();
        static ActionItemManager instance;

        /// <summary>
        /// Double-checked locking: the unlocked null test avoids taking the lock on every access,
        /// and the second test inside the lock stops two threads from both constructing it.
        /// </summary>
        public static ActionItemManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (Locker)
                    {
                        if (instance == null)
                        {
                            instance = new ActionItemManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Container prefab cloned once per item; it stays null unless the bundle load returns
        /// exactly two assets.
        /// </summary>
        private readonly GameObject _prefabActionNumList;
        /// <summary>
        /// Badge prefab cloned once per action; it stays null under the same condition as the
        /// container prefab.
        /// </summary>
        private readonly GameObject _prefabActionNum;
        /// <summary>
        /// Gap, in local UI units, kept between a container's right edge and the item's left edge.
        /// </summary>
        private const int SPACE_DISTANCE = 10;

        /// <summary>
        /// Private so that instances only come from Instance; it resets all state and loads both
        /// prefabs.
        /// </summary>
        private ActionItemManager()
        {
            _prefabActionNumList = null;
            _prefabActionNum = null;
            _curIndex = -1;
            _listDict = new Dictionary<string, ActionList>();
            _actionItems = new List<ActionItem>();
            _selectedActionItems = new List<ActionItem>();
            _itemPlaying = new List<string>();
            // Bundle path under Unity's streaming assets folder.
            string bundlePath = System.IO.Path.Combine(Application.streamingAssetsPath,
                "ThirdPlugins/3DPPTEditor/actionitem.ab");
            List<string> listAssetName = new List<string>();
            listAssetName.Add("ActionNumList");
            listAssetName.Add("ActionNum");
            List<GameObject> listAsset = new List<GameObject>();
            // Results come back through the ref list, which is read as soon as the call returns.
            PRIRAVEXCommon.LoadAssetsByAssetBundle.Instance.LoadAssetListAndAutoUnload<GameObject>(bundlePath,
                listAssetName, ref listAsset, false, null);
            // The assets are assumed to come back in the order their names were listed, container
            // first and badge second.
            if (listAsset.Count == 2)
            {
                _prefabActionNumList = listAsset[0];
                _prefabActionNum = listAsset[1];
            }
        }

        /// <summary>
        /// Display number of the most recently added badge; -1 means none yet, so the first action
        /// always gets 0.
        /// </summary>
        private int _curIndex;
        /// <summary>
        /// Item id to the container that holds that item's badges.
        /// </summary>
        private readonly Dictionary<string, ActionList> _listDict;
        /// <summary>
        /// Every badge on the page, kept in the same order as the page's action list, so list
        /// positions match the action indices that FileManager events report.
        /// </summary>
        private readonly List<ActionItem> _actionItems;
        /// <summary>
        /// Badges currently shown as selected; a subset of _actionItems.
        /// </summary>
        private readonly List<ActionItem> _selectedActionItems;
        /// <summary>
        /// Item ids whose actions are playing; AdjustActionNumListPos leaves their containers
        /// hidden.
        /// </summary>
        private readonly List<string> _itemPlaying;
        /// <summary>
        /// Set true around batch Select calls so IsMultiSelect reports true and each resulting
        /// OnActionsSelected adds to the selection instead of replacing it.
        /// </summary>
        private bool _isMultiSelect;
        /// <summary>
        /// Raised when a badge toggle changes, with the resulting on state and the badge's action.
        /// </summary>
        public System.Action<bool, ActionData> onToggleValueChanged;

        /// <summary>
        /// Subscribes before building so that events raised by the first build are already handled.
        /// </summary>
        public void Initialize()
        {
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
            AddListener();
            RefreshActionItems();
        }

        /// <summary>
        /// Reverses Initialize and destroys all badges and containers.
        /// </summary>
        public void Release()
        {
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
            RemoveListener();
            RemoveActionItems();
        }

        /// <summary>
        /// Selection services come from the Autofac container and are skipped when they resolve to
        /// null; the other sources are singletons or static events.
        /// </summary>
        private void AddListener()
        {
            ItemSelection itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            if (itemSelection != null)
            {
                itemSelection.onSelectedItemsChanged += OnSelectedItemsChanged;
            }

            ActionSelection actionSelection = DependencyInjection.Container.Resolve<ActionSelection>();
            if (actionSelection != null)
            {
                actionSelection.OnActionSelect += OnActionsSelected;
                actionSelection.OnActionDeselect += OnActionsDeselected;
                actionSelection.OnActionClear += OnActionsClear;
            }

            FileManager.Instance.OnItemRemoveStart += Instance_OnItemRemoveStart;
            FileManager.Instance.OnItemRemoved += Instance_OnItemRemoved;
            FileManager.Instance.OnFileCloseStart += Instance_OnFileCloseStart;
            FileManager.Instance.OnPageRemoved += Instance_OnPageRemoved;
            FileManager.Instance.OnSwitchPage += Instance_OnSwitchPage;
            FileManager.Instance.OnItemAdded += Instance_OnItemAdded;
            FileManager.Instance.OnActionAdded += Instance_OnActionAdded;
            FileManager.Instance.OnActionRemoved += Instance_OnActionRemoved;
            FileManager.Instance.OnActionMoved += Instance_OnActionMoved;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;

            BasicOperationModule.Instance.OnMouseDragStart += OnBeginDrag;
            BasicOperationModule.Instance.OnMouseDragEnd += OnEndDrag;
            OperationManager.Instance.AddGizmo2DEventListener(OnGizmo2DEvent);
            ActionModuleEvent.OnActionStopEvent.AddListener(OnActionStop);
            ActionModuleEvent.OnReadPlayActionEvent.AddListener(OnActionStart);
            PriviZo.UndoRedo.UndoRedoManager.Instance.OnRedoCompeleted += OnRedoCompeleted;
            PriviZo.UndoRedo.UndoRedoManager.Instance.OnUndoCompeleted += OnUndoCompeleted;
            PageScaleController.Instance.OnPageScaleChanged += Instance_OnPageScaleChanged;
            ActionHelper.OnActionDataChanged += ActionDataChangedEvent;
            UIResolutionViewer.Instance.OnResolutionChanged += OnResolutionChangedEvent;
        }

        /// <summary>
        /// Must mirror AddListener handler for handler, because OnStateTransition removes and
        /// re-adds them to avoid duplicate subscriptions.
        /// </summary>
        private void RemoveListener()
        {
            ItemSelection itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            if (itemSelection != null)
            {
                itemSelection.onSelectedItemsChanged -= OnSelectedItemsChanged;
            }

            ActionSelection actionSelection = DependencyInjection.Container.Resolve<ActionSelection>();
            if (actionSelection != null)
            {
                actionSelection.OnActionSelect -= OnActionsSelected;
                actionSelection.OnActionDeselect -= OnActionsDeselected;
                actionSelection.OnActionClear -= OnActionsClear;
            }

            FileManager.Instance.OnItemRemoveStart -= Instance_OnItemRemoveStart;
            FileManager.Instance.OnItemRemoved -= Instance_OnItemRemoved;
            FileManager.Instance.OnFileCloseStart -= Instance_OnFileCloseStart;
            FileManager.Instance.OnPageRemoved -= Instance_OnPageRemoved;
            FileManager.Instance.OnSwitchPage -= Instance_OnSwitchPage;
            FileManager.Instance.OnItemAdded -= Instance_OnItemAdded;
            FileManager.Instance.OnActionAdded -= Instance_OnActionAdded;
            FileManager.Instance.OnActionRemoved -= Instance_OnActionRemoved;
            FileManager.Instance.OnActionMoved -= Instance_OnActionMoved;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;

            BasicOperationModule.Instance.OnMouseDragStart -= OnBeginDrag;
            BasicOperationModule.Instance.OnMouseDragEnd -= OnEndDrag;
            OperationManager.Instance.RemoveGizmo2DEventListener(OnGizmo2DEvent);
            ActionModuleEvent.OnActionStopEvent.RemoveListener(OnActionStop);
            ActionModuleEvent.OnReadPlayActionEvent.RemoveListener(OnActionStart);
            PriviZo.UndoRedo.UndoRedoManager.Instance.OnRedoCompeleted -= OnRedoCompeleted;
            PriviZo.UndoRedo.UndoRedoManager.Instance.OnUndoCompeleted -= OnUndoCompeleted;
            PageScaleController.Instance.OnPageScaleChanged -= Instance_OnPageScaleChanged;
            ActionHelper.OnActionDataChanged -= ActionDataChangedEvent;
            UIResolutionViewer.Instance.OnResolutionChanged -= OnResolutionChangedEvent;
        }

        /// <summary>
        /// Full rebuild: destroys everything, then recreates badges for the current page's actions
        /// in order, restores selection and schedules positioning. With no file or page it just
        /// leaves everything cleared.
        /// </summary>
        private void RefreshActionItems()
        {
            RemoveActionItems();
            if (FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null) return;

            List<ActionData> actions = FileManager.Instance.GetActions(FileManager.Instance.CurrentFile,
                FileManager.Instance.CurrentFile.CurrentPage);
            if (actions == null) return;

            foreach (var actionList in _listDict.Values)
            {
                actionList.Root.SetActive(false);
            }

            // Passing i inserts each badge at the end, so _actionItems ends up in page-action
            // order.
            for (int i = 0; i < actions.Count; i++)
            {
                AddActionNumList(actions[i], i);
            }

            RefreshSelectedActions();

            RefreshActionNumListPos();
        }

        /// <summary>
        /// Schedules a deferred reposition for every container; each runs one frame later through
        /// AdjustActionNumListPosCoroutine.
        /// </summary>
        public void RefreshActionNumListPos()
        {
            foreach (var instanceId in _listDict.Keys)
            {
                Task.CreateTask(AdjustActionNumListPosCoroutine(instanceId), true);
            }
        }

        /// <summary>
        /// Resets numbering and destroys all badges and containers; the implicit Unity bool check
        /// on each badge skips ones already destroyed.
        /// </summary>
        private void RemoveActionItems()
        {
            _curIndex = -1;
            _actionItems.ForEach((item) =>
            {
                if (item)
                {
                    item.Dispose();
                }
            });
            foreach (var actionList in _listDict)
            {
                actionList.Value?.Dispose();
            }

            _listDict.Clear();
            _selectedActionItems.Clear();
            _actionItems.Clear();
            _itemPlaying.Clear();
        }

        /// <summary>
        /// Gets or creates the container for the action's item, then adds the badge. A new
        /// container is named after the item id and parented under the UI follow layer. It gets a
        /// top-centre pivot, which the positioning maths relies on, and starts inactive until it is
        /// positioned.
        /// </summary>
        private void AddActionNumList(ActionData actionData, int index)
        {
            if (actionData == null) return;
            ActionList actionList;
            if (!_listDict.ContainsKey(actionData.itemId))
            {
                GameObject go = Object.Instantiate(_prefabActionNumList);
                go.name = actionData.itemId;
                go.transform.SetParent(MediaResources.UIFollow.transform, false);
                go.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
                go.SetActive(false);
                actionList = new ActionList() {Root = go};
                _listDict.Add(actionData.itemId, actionList);
                Task.CreateTask(AdjustActionNumListPosCoroutine(actionData.itemId), true);
            }
            else
            {
                actionList = _listDict[actionData.itemId];
            }

            AddActionNum(actionList, actionData, index);
        }

        /// <summary>
        /// Creates one badge. Numbering: the first action, and each action started by click, takes
        /// the next number; any other action shares the previous number. For example, actions
        /// click, non-click, click get 0, 0, 1. index must be between 0 and the current
        /// _actionItems count.
        /// </summary>
        private void AddActionNum(ActionList actionList, ActionData actionData, int index)
        {
            if (actionList == null || actionData == null) return;

            if (_curIndex < 0 || actionData.startType == ActionStartType.StartByClick) _curIndex++;
            GameObject actionItem = Object.Instantiate(_prefabActionNum);
            actionItem.transform.SetParent(actionList.Root.transform, false);
            actionItem.transform.name = _curIndex.ToString();
            var item = actionItem.GetComponent<ActionItem>();
            item.Data = actionData;
            item.isOn = false;
            // Pressing a badge notifies ActionSelection and clears the scene item selection.
            item.OnPointDown.AddListener(() =>
            {
                DependencyInjection.Container.Resolve<ActionSelection>().Click();
                SelectionManager.Instance.ClearSelection();
            });
            // The lambda captures this badge so the toggle handler knows which one changed.
            item.onValueChanged.AddListener((value) => OnToggleValueChanged(value, item));
            item.SetIndex(_curIndex);
            _actionItems.Insert(index, item);
        }

        /// <summary>
        /// Destroys an item's container and forgets its playing state; unknown ids are ignored.
        /// </summary>
        private void RemoveActionNumList(BaseInstance instance)
        {
            if (instance == null || !_listDict.ContainsKey(instance.Data.Id)) return;
            var actionList = _listDict[instance.Data.Id];
            _listDict.Remove(instance.Data.Id);
            _itemPlaying.Remove(instance.Data.Id);
            actionList.Dispose();
        }

        /// <summary>
        /// Removes and destroys every badge whose action is this exact instance, unselecting it
        /// first. _curIndex is stepped back for click actions, though callers follow up with
        /// ResetIndex, which recomputes all numbers.
        /// </summary>
        private void RemoveActionItem(ActionData actionData)
        {
            if (actionData == null) return;
            if (actionData.startType == ActionStartType.StartByClick) _curIndex--;
            _actionItems.RemoveAll((item) =>
            {
                if (item.Data != actionData) return false;
                if (_selectedActionItems.Contains(item)) _selectedActionItems.Remove(item);
                item.isOn = false;
                item.Dispose();
                return true;
            });
        }

        /// <summary>
        /// Renumbers all badges from _actionItems order using the same rule as AddActionNum. It
        /// then reorders the badges inside each item's container by number, with ties broken by
        /// list position, so that each container reads top to bottom in run order. Example: A1
        /// (click), B1 (non-click), A2 (click) gives 0, 0, 1. Container A is ordered A1, A2, and
        /// container B has one badge and is skipped.
        /// </summary>
        private void ResetIndex()
        {
            Dictionary<string, List<ActionItem>> dict = new Dictionary<string, List<ActionItem>>();
            _curIndex = -1;
            for (int i = 0; i < _actionItems.Count; i++)
            {
                ActionItem item = _actionItems[i];
                if(item == null){continue;}
                if (_curIndex < 0 || item.Data.startType == ActionStartType.StartByClick) _curIndex++;
                item.SetIndex(_curIndex);
                if (dict.ContainsKey(item.Data.itemId))
                {
                    dict[item.Data.itemId].Add(item);
                }
                else
                {
                    dict.Add(item.Data.itemId, new List<ActionItem>() { item });
                }
            }

            foreach (var value in dict.Values)
            {
                if (value.Count <= 1) continue;
                // The comparer orders by displayed number first and by position in _actionItems
                // when numbers are equal.
                value.Sort((a, b) =>
                    {
                        if (a.Index == b.Index)
                        {
                            int aIndex = _actionItems.IndexOf(a);
                            int bIndex = _actionItems.IndexOf(b);
                            if (aIndex > bIndex)
                            {
                                return 1;
                            }

                            return -1;
                        }
                        else if (a.Index > b.Index)
                        {
                            return 1;
                        }
                        else
                        {
                            return -1;
                        }
                    }
                );
                for (int j = 0; j < value.Count; j++)
                {
                    // Sibling index sets the visual order inside the container's layout.
                    value[j].transform.SetSiblingIndex(j);
                }
            }
        }

        /// <summary>
        /// Unselects every badge. It iterates a copy, so the list can change while isOn is being
        /// set.
        /// </summary>
        private void ClearAllSelectedItems()
        {
            var items = _selectedActionItems.ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].isOn = false;
            }

            _selectedActionItems.Clear();
        }

        /// <summary>
        /// Unselects one badge; it is harmless if the badge was not selected.
        /// </summary>
        private void ClearSelectedItem(ActionItem item)
        {
            item.isOn = false;
            if (_selectedActionItems.Contains(item)) _selectedActionItems.Remove(item);
        }

        /// <summary>
        /// Selects one badge without adding a duplicate to the list.
        /// </summary>
        private void AddSelectedItem(ActionItem item)
        {
            item.isOn = true;
            if (!_selectedActionItems.Contains(item)) _selectedActionItems.Add(item);
        }

        /// <summary>
        /// Makes the selected badges match ActionSelection's current selection exactly.
        /// </summary>
        private void RefreshSelectedActions()
        {
            if (FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null) return;
            var actionDatas = DependencyInjection.Container.Resolve<ActionSelection>().GetSelectActions();
            ClearAllSelectedItems();
            if (actionDatas != null)
            {
                _actionItems?.FindAll((item) => actionDatas.Contains(item.Data))
                    .ForEach(AddSelectedItem);
            }
        }

        /// <summary>
        /// Selection is additive while Ctrl or Shift is held, while this class sets _isMultiSelect,
        /// or while DlgActionWindow.firstStart is set.
        /// </summary>
        private bool IsMultiSelect()
        {
            return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) ||
                   Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) || _isMultiSelect ||
                   DlgActionWindow.firstStart;
        }

        private void OnResolutionChangedEvent(object sender, System.EventArgs e)
        {
            RefreshActionNumListPos();
        }

        /// <summary>
        /// Only a non-empty change list triggers renumbering.
        /// </summary>
        private void ActionDataChangedEvent(List<ActionData> list)
        {
            if (list != null && list.Count > 0)
            {
                ResetIndex();
            }
        }

        /// <summary>
        /// Mirrors an action selection onto the badges, replacing the current selection unless
        /// IsMultiSelect holds.
        /// </summary>
        private void OnActionsSelected(object sender, ActionSelectionEventArgs e)
        {
            if (FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null)
                return;
            if (!IsMultiSelect()) ClearAllSelectedItems();
            if (e.Actions != null)
            {
                _actionItems?.FindAll((item) => e.Actions.Contains(item.Data))
                    .ForEach(AddSelectedItem);
            }
        }

        /// <summary>
        /// Mirrors a deselection; without a modifier it clears all badges first and then unselects
        /// the named actions.
        /// </summary>
        private void OnActionsDeselected(object sender, ActionSelectionEventArgs e)
        {
            if (FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null)
                return;
            if (!IsMultiSelect()) ClearAllSelectedItems();
            if (e.Actions != null)
            {
                _actionItems?.FindAll((item) => e.Actions.Contains(item.Data))
                    .ForEach(ClearSelectedItem);
            }
        }
        private void OnActionsClear(object sender, ActionSelectionEventArgs e)
        {
            if (FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null)
                return;
            ClearAllSelectedItems();
        }
        
        /// <summary>
        /// Turns a scene item selection into an action selection. Without a modifier, the existing
        /// action selection is cleared first. The actions of every selected item are then selected
        /// one by one. For example, two items holding two actions and one action give three Select
        /// calls, and the forced additive mode keeps all three selected.
        /// </summary>
        private void OnSelectedItemsChanged(List<BaseInstance> list)
        {
            if (!IsMultiSelect())
            {
                DependencyInjection.Container.Resolve<ActionSelection>().Clear();
            }

            List<ActionData> selectedAction = new List<ActionData>();
            list?.ForEach((instance) =>
            {
                List<ActionData> actions =
                    FileManager.Instance.CurrentFile.CurrentPage.GetActions(instance);
                actions?.ForEach((action =>
                {
                    selectedAction.Add(action);
                }));
            });
            _isMultiSelect = true;
            foreach (var data in selectedAction)
            {
                DependencyInjection.Container.Resolve<ActionSelection>().Select(data);
            }

            _isMultiSelect = false;
        }

        /// <summary>
        /// Handles a badge toggle. Turning on selects its action. Turning off normally deselects
        /// it. But if several badges are selected, no modifier is held and the badge was pressed,
        /// the selection narrows to just this badge, which stays on and is reported as on.
        /// isPressed is reset in every path.
        /// </summary>
        private void OnToggleValueChanged(bool isOn, ActionItem actionItem)
        {
            if (isOn)
            {
                actionItem.isPressed = false;
                DependencyInjection.Container.Resolve<ActionSelection>().Select(actionItem.Data);
                onToggleValueChanged?.Invoke(isOn, actionItem.Data);
            }
            else
            {
                if (_selectedActionItems.Count > 1 && !IsMultiSelect() && actionItem.isPressed)
                {
                    ClearAllSelectedItems();
                    onToggleValueChanged?.Invoke(!isOn, actionItem.Data);
                    AddSelectedItem(actionItem);
                }
                else
                {
                    DependencyInjection.Container.Resolve<ActionSelection>().Deselect(actionItem.Data);
                    onToggleValueChanged?.Invoke(isOn, actionItem.Data);
                }

                actionItem.isPressed = false;
            }
        }

        private void Instance_OnPageScaleChanged(object sender, System.EventArgs e)
        {
            RefreshActionNumListPos();
        }

        /// <summary>
        /// Thumbnail view detaches and destroys all badges; any other state re-subscribes and
        /// rebuilds for the current page.
        /// </summary>
        private void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
            switch (e.CurState)
            {
                case FSMStateEnum.ThumbnailView:
                    RemoveListener();
                    RemoveActionItems();
                    break;
                case FSMStateEnum.PreView:
                case FSMStateEnum.FileViewEditMode:
                default:
                    // Delegates are removed first, so entering a non-thumbnail state twice leaves
                    // each handler subscribed once.
                    RemoveListener();
                    AddListener();
                    RefreshActionItems();
                    break;
            }
        }

        /// <summary>
        /// Only the start and end of a gizmo operation matter here; values outside the listed cases
        /// throw.
        /// </summary>
        private void OnGizmo2DEvent(GizmoKind kind, GizmoEventType type)
        {
            switch (type)
            {
                case GizmoEventType.Press:
                    break;
                case GizmoEventType.Enable:
                    break;
                case GizmoEventType.StartOper:
                    OnStartOper();
                    break;
                case GizmoEventType.EndOper:
                    OnEndOper();
                    break;
                case GizmoEventType.Disable:
                    break;
                case GizmoEventType.SelectObject:
                    break;
                case GizmoEventType.SelectObjects:
                    break;
                case GizmoEventType.Hide:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Repositions one item's container, for example after its text background changes size;
        /// unknown ids are ignored.
        /// </summary>
        public void OnTextBgChange(string itemId)
        {
            if (!_listDict.ContainsKey(itemId)) return;
            Task.CreateTask(AdjustActionNumListPosCoroutine(itemId), true);
        }

        /// <summary>
        /// Dragging hides badges the same way a gizmo operation does.
        /// </summary>
        private void OnBeginDrag(object sender, System.EventArgs e)
        {
            OnStartOper();
        }

        private void OnEndDrag(object sender, System.EventArgs e)
        {
            OnEndOper();
        }

        /// <summary>
        /// Hides the item's container while its action plays and records the item, so later
        /// repositioning does not show it again.
        /// </summary>
        void OnActionStart(ActionData action)
        {
            if (!_listDict.ContainsKey(action.itemId)) return;
            _listDict[action.itemId].Root.SetActive(false);
            if (!_itemPlaying.Contains(action.itemId)) _itemPlaying.Add(action.itemId);
        }

        /// <summary>
        /// Locates the stopped action on the current page by uniqueId, clears the item's playing
        /// mark and schedules a reposition, which shows the container again.
        /// </summary>
        private void OnActionStop(string actionTemplateId, int uniqueId)
        {
            if (FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null)
                return;
            ActionData actionData =
                FileManager.Instance.CurrentFile.CurrentPage.Actions.Find((aciont) => aciont.uniqueId == uniqueId);
            if (actionData == null) return;
            _itemPlaying.Remove(actionData.itemId);
            Task.CreateTask(AdjustActionNumListPosCoroutine(actionData.itemId), true);
        }

        /// <summary>
        /// Hides the containers of the selected items while they are being manipulated; OnEndOper
        /// repositions and shows all containers afterwards.
        /// </summary>
        private void OnStartOper()
        {
            var items = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            items?.ForEach((ins) =>
            {
                if (!_listDict.ContainsKey(ins.Data.Id)) return;
                _listDict[ins.Data.Id].Root.SetActive(false);
            });
        }

        private void OnEndOper()
        {
            RefreshActionNumListPos();
        }

        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            RefreshActionItems();
        }

        private void Instance_OnFileCloseStart(object sender, FileCloseEventArgs e)
        {
            RefreshActionItems();
        }

        private void Instance_OnPageRemoved(object sender, PageRemoveEventArgs e)
        {
            RefreshActionItems();
        }

        private void Instance_OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            RefreshActionItems();
        }

        /// <summary>
        /// Runs before items are deleted, while their actions can still be looked up, and removes
        /// those badges; the containers go in OnItemRemoved.
        /// </summary>
        private void Instance_OnItemRemoveStart(object sender, ItemRemoveEventArgs e)
        {
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null && e?.Items !=null)
            {
                List<ActionData>  actionDatas =
                    FileManager.Instance.GetActions(FileManager.Instance.CurrentFile,
                        FileManager.Instance.CurrentFile.CurrentPage, e.Items);
                actionDatas.ForEach(RemoveActionItem);

            }
        }

        /// <summary>
        /// Destroys the removed items' containers, then renumbers the badges that remain.
        /// </summary>
        private void Instance_OnItemRemoved(object sender, ItemRemoveEventArgs e)
        {
            e?.Items.ForEach(RemoveActionNumList);
            ResetIndex();
        }

        private void Instance_OnItemAdded(object sender, ItemAddEventArgs e)
        {
            RefreshActionItems();
        }

        /// <summary>
        /// Handles only actions added to the current file and page. Each new action is inserted at
        /// its page index, taken from the matching entry in ActionIndexs. After renumbering, the
        /// new badges become the only selected ones, and the scene item selection is cleared.
        /// </summary>
        private void Instance_OnActionAdded(object sender, ActionAddEventArgs e)
        {
            if (e.File != FileManager.Instance.CurrentFile ||
                e.Page != FileManager.Instance.CurrentFile.CurrentPage) return;
            ClearAllSelectedItems();
            List<ActionData> actions = e?.Actions;
            if (actions == null || actions.Count == 0) return;
            for (int i = 0; i < actions.Count; i++)
            {
                AddActionNumList(actions[i], e.ActionIndexs[i]);
            }
            ResetIndex();
            SelectionManager.Instance.ClearSelection();
            _isMultiSelect = true;
            _actionItems?.FindAll((item) => actions.Contains(item.Data))
                .ForEach(AddSelectedItem);
            _isMultiSelect = false;
        }

        private void Instance_OnActionRemoved(object sender, ActionRemovedEventArgs e)
        {
            List<ActionData> actions = e?.Actions;
            if (actions == null || actions.Count == 0) return;
            actions.ForEach(RemoveActionItem);
            ResetIndex();
        }

        /// <summary>
        /// Applies a reorder to _actionItems. All moved badges are collected by their old index
        /// before anything is removed, because removals shift the indices. They are then reinserted
        /// at their target indices in order. Example: a, b, c, d with 0 moved to 2 gives b, c, d
        /// after the removal and b, c, a, d after the insert.
        /// </summary>
        private void Instance_OnActionMoved(object sender, ActionMoveEventArgs e)
        {
            List<ActionMoveInfo> infos = e?.ActionMoveInfos;
            if (infos == null || infos.Count == 0) return;
            List<ActionItem> movedItems = new List<ActionItem>();
            List<int> targetIndices = new List<int>();
            for (int i = 0; i < infos.Count; i++)
            {
                movedItems.Add(_actionItems[infos[i].PreIndex]);
                targetIndices.Add(infos[i].TargetIndex);
            }

            for (int i = 0; i < movedItems.Count; i++)
            {
                ActionItem item = movedItems[i];
                _actionItems.Remove(item);
            }

            for (int i = 0; i < movedItems.Count; i++)
            {
                _actionItems.Insert(targetIndices[i], movedItems[i]);
            }

            ResetIndex();
        }

        private void OnRedoCompeleted(object sender, PriviZo.UndoRedo.RedoEventArgs e)
        {
            FreshUndoRedoPos(e.Operations);
        }

        private void OnUndoCompeleted(object sender, PriviZo.UndoRedo.UndoEventArgs e)
        {
            FreshUndoRedoPos(e.Operations);
        }

        /// <summary>
        /// Walks undo/redo operations, recursing into multi-operations, and repositions the
        /// containers of items whose transform or text was modified.
        /// </summary>
        private void FreshUndoRedoPos(List<PriviZo.UndoRedo.UndoRedoOperation> operations)
        {
            operations?.ForEach((operation) =>
            {
                if (operation is EltaTix.UndoRedoOperations.UndoRedoMultiOperations)
                {
                    FreshUndoRedoPos(((EltaTix.UndoRedoOperations.UndoRedoMultiOperations) operation)
                        .Operations);
                }
                else if (operation is EltaTix.UndoRedoOperations.UndoRedoItemModify)
                {
                    Task.CreateTask(AdjustActionNumListPosCoroutine(
                        ((EltaTix.UndoRedoOperations.UndoRedoItemModify) operation).ItemInstance.Data.Id), true);
                }
                else if (operation is EltaTix.UndoRedoOperations.UndoRedoItemTextModify)
                {
                    ((EltaTix.UndoRedoOperations.UndoRedoItemTextModify) operation).ItemInstances.ForEach(
                        (instance) =>
                        {
                            Task.CreateTask(
                                AdjustActionNumListPosCoroutine(
                                    instance.Data.Id), true);
                        });
                }
            });
        }

        /// <summary>
        /// yield return null resumes on the next frame, so the position is measured after the
        /// current frame's changes.
        /// </summary>
        System.Collections.IEnumerator AdjustActionNumListPosCoroutine(string instanceId)
        {
            yield return null;
            AdjustActionNumListPos(instanceId);
        }
        /// <summary>
        /// Places a container to the left of its item. With the top-centre pivot, x = leftUp.x -
        /// width/2 - 10 puts the right edge 10 units left of the item, and y = leftUp.y aligns the
        /// tops. Example: width 40 and leftUp (100, 50) give x = 70, so the container spans 50 to
        /// 90. The container is then shown unless the item is playing.
        /// </summary>
        private void AdjustActionNumListPos(string instanceId)
        {
            if (FileManager.Instance.CurrentFile == null || FileManager.Instance.CurrentFile.CurrentPage == null)
                return;
            if (!_listDict.ContainsKey(instanceId)) return;
            GameObject numList = _listDict[instanceId].Root;
            BaseInstance instance = FileManager.Instance.CurrentFile.CurrentPage.GetItemByID(instanceId);
            if (instance == null) return;
            Vector2 leftUp = GetObjLeftUpPoint(instance.Root);
            RectTransform tran = numList.transform as RectTransform;
            if (tran == null) return;
            float width = tran.sizeDelta.x;
            float height = tran.sizeDelta.y;
            Vector2 pivot = tran.pivot;
            tran.localPosition = new Vector2(leftUp.x - width * pivot.x - SPACE_DISTANCE,
                leftUp.y - height * (1 - pivot.y));
            if (!_itemPlaying.Contains(instanceId)) numList.SetActive(true);
        }

        /// <summary>
        /// Finds the item's upper-left corner in the UI follow rect's local space. It reads the
        /// four corners of the item's 2D gizmo bounds and picks the extreme points by y and by x,
        /// with zero used as the unset marker. It converts each through the UI camera into local
        /// coordinates and returns the smallest x and the largest y.
        /// </summary>
        Vector2 GetObjLeftUpPoint(GameObject itenGameObject)
        {
            Vector3 mouseDownPoint = Vector3.zero;
            Vector3 mouseUpPoint = Vector3.zero;
            Vector3 mouseLeftPoint = Vector3.zero;
            Vector3 mouseRightPoint = Vector3.zero;
            Vector3[] vector3s = new Vector3[4];

            var list = new List<GameObject>() {itenGameObject};
            GizmoControlBounds bounds = GizmoGeneral.GetGizmo2DBounds(list, false);
            vector3s[0] = bounds.upperLeft;
            vector3s[1] = bounds.upperRight;
            vector3s[2] = bounds.lowerLeft;
            vector3s[3] = bounds.lowerRight;

            for (int i = 0; i < vector3s.Length; i++)
            {
                Vector3 vector3 = vector3s[i];
                if (mouseDownPoint == Vector3.zero || vector3.y >= mouseDownPoint.y)
                {
                    mouseDownPoint = vector3;
                }

                if (mouseUpPoint == Vector3.zero || vector3.y <= mouseUpPoint.y)
                {
                    mouseUpPoint = vector3;
                }

                if (mouseRightPoint == Vector3.zero || vector3.x >= mouseRightPoint.x)
                {
                    mouseRightPoint = vector3;
                }

                if (mouseLeftPoint == Vector3.zero || vector3.x <= mouseLeftPoint.x)
                {
                    mouseLeftPoint = vector3;
                }
            }

            Vector2 mouseDownPos, mouseUpPos, mouseLeftPos, mouseRightPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                UIFollow.Instance.rect,
                mouseDownPoint,
                UIFollow.Instance.uiCamera, out mouseDownPos);

            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                UIFollow.Instance.rect,
                mouseUpPoint,
                UIFollow.Instance.uiCamera, out mouseUpPos);

            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                UIFollow.Instance.rect,
                mouseLeftPoint,
                UIFollow.Instance.uiCamera, out mouseLeftPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                UIFollow.Instance.rect,
                mouseRightPoint,
                UIFollow.Instance.uiCamera, out mouseRightPos);

            // The first point seeds x and y; the loop then keeps the minimum x and the maximum y.
            var points = new List<Vector2>() {mouseDownPos, mouseUpPos, mouseLeftPos, mouseRightPos};
            float x = 0;
            float y = 0;
            for (int i = 0; i < points.Count; i++)
            {
                if (i == 0)
                {
                    x = points[i].x;
                    y = points[i].y;
                }

                if (x > points[i].x)
                {
                    x = points[i].x;
                }

                if (y < points[i].y)
                {
                    y = points[i].y;
                }
            }

            return new Vector2(x, y);
        }
    }
}
