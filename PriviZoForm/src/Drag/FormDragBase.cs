/*
 * Resizes a group of selected form items when one of eight gizmo handles is dragged, and keeps
 * selection highlighting in step with the selection events of FormEventManager. The constructor
 * subscribes the handlers. The list-change handlers turn outer borders, raycast blocking and mouse
 * handlers on or off, then store the chosen items in _ctrlObjects and in FormDisplayManager's
 * selected list. BeginDrag needs that list. It finds the dragged item, prepares a mask child over
 * it, and snapshots each item's size, position and scale. OnDrag stretches the mask from the
 * pointer offset and rescales the other items live from those snapshots. OnEndDrag commits the
 * sizes through RefreshSize, shifts positions so the opposite edge stays in place, and hides the
 * mask.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using PriviZo.Form.Events;

namespace PriviZo.Form.Drag
{
    public class FormDragBase
    {
        #region 常量及变量
        /// <summary>
        /// The item whose handle is being dragged. BeginDrag sets it and OnItemsRotate overwrites
        /// it. OnDrag and OnEndDrag read it without a null check, so they rely on BeginDrag having
        /// found a match.
        /// </summary>
        private ItemFormComp _selectInstance = null;
     


        private Vector2 _startScreenPos = new Vector2(0, 0);
        private Vector2 _endScreenPos = new Vector2(0, 0);

        /// <summary>
        /// RectTransform of the mask child of the dragged item. It is created once and then reused
        /// by later drags on the same item.
        /// </summary>
        private RectTransform _maskRectTrans = null;
        /// <summary>
        /// Mask offsets captured at drag start. OnDrag always adds the total pointer offset to
        /// these values rather than to the previous frame's offsets, so each frame depends only on
        /// the movement since BeginDrag.
        /// </summary>
        private Vector2 _originOffsetMin;
        private Vector2 _originOffsetMax;
        /// <summary>
        /// Pointer position at drag start, in the dragged item's local rect space. OnDrag subtracts
        /// it from the current local pointer point to get the offset.
        /// </summary>
        private Vector2 _dragBeginPos;
        private Vector2[] _formVertices = null;
        private Color _borderLineColor = new Color(1, 0, 0, 0.3f);

        /// <summary>
        /// This one name is used both to look up an existing mask and to name a new one. Changing
        /// it would leave old masks unfound and create another.
        /// </summary>
        private string _maskImgName = "DragMirrorImg";
        /// <summary>
        /// The items one drag acts on. It is replaced whenever a list-change event arrives with a
        /// non-null list. BeginDrag iterates it without a null check, so such an event must come
        /// before the first drag.
        /// </summary>
        private List<ItemFormComp> _ctrlObjects = null;
        
        /// <summary>
        /// Records which side of the item last faced the camera. OnItemsRotate compares against it
        /// so the border is flipped only when the facing side changes.
        /// </summary>
        public enum eFormDirction{
            eFaced=0,
            eBacked=1,
        }
        private eFormDirction _lastDirction = eFormDirction.eFaced;
        private void OnItemSelected(List<GameObject> objList) {
            if (objList == null || objList.Count<=1) {
                return;
            }
            
            for (int i = 0; i < objList.Count;i++) {
                GameObject obj = objList[i];

            }
        }
        //判断当前物件是否在拉伸状态 如果是 需要隐藏点击 高亮
        public bool IsFormDragging(ItemFormComp form) {
            // True only for the item being resized, between BeginDrag and OnEndDrag. A null form,
            // a different item, or no active drag all give false.
            if (form != null && _selectInstance != null && form == _selectInstance && _isDragging)
                return true;

            return false;
        }

        public eFormDirction LastDirction
        {
            get
            {
                return _lastDirction;
            }
            set
            {
                _lastDirction = value;
            }
        }

        /// <summary>
        /// Mask size at BeginDrag. It is the divisor for the scale ratios in OnDrag and OnEndDrag,
        /// so a zero width or height there yields infinite or NaN ratios under float division.
        /// </summary>
        private Vector2 _startRectSize = new Vector2();
        private Vector2 _endRectSize = new Vector2();
        /// <summary>
        /// Holds the previous frame's mask size, shifted in at the start of each OnDrag step.
        /// </summary>
        private Vector2 _endLastRectSize = new Vector2();
        private Vector2 _startDragPosition = new Vector2();
        private Vector2 _endDragPosition = new Vector2();
        private Vector2 _endLastDragPosition = new Vector2();

        /// <summary>
        /// Set by BeginDrag and cleared by OnEndDrag. IsFormDragging reads it.
        /// </summary>
        private bool _isDragging = false;
        /// <summary>
        /// Per-object snapshots taken in BeginDrag. OnDrag recomputes every frame from these
        /// originals, so rounding does not build up. OnEndFormDrag also uses membership in
        /// _scaleSizeDelta to tell items that were already resized live from the others.
        /// </summary>
        private Dictionary<GameObject, Vector3> _scalePosition = new Dictionary<GameObject, Vector3>();
        private Dictionary<GameObject, Vector3> _scaleLocalScale = new Dictionary<GameObject, Vector3>();
        private Dictionary<GameObject, Vector2> _scaleSizeDelta = new Dictionary<GameObject, Vector2>();

        #endregion

        /// <summary>
        /// Each instance adds its own handlers to the shared event manager, so every constructed
        /// instance reacts to these four events.
        /// </summary>
        public FormDragBase()
        {
            FormEventManager.Instance.OnItemsRotateEvent += OnItemsRotate;
            FormEventManager.Instance.OnEditSelectListChangeEvent += OnEditSelectListChange;
            FormEventManager.Instance.OnEditSelectItemEvent += OnEditSelectItem;
            FormEventManager.Instance.OnPlaySelectListChangeEvent += OnPlaySelectListChange;
        }
        /// <summary>
        /// A null item is ignored. The border is shown only for an item with at least one row or
        /// column, but the item always becomes the current selection and is appended to the
        /// selected list.
        /// </summary>
        public void OnEditSelectItem(ItemFormComp itemForm)
        {
            if (itemForm != null)
            {
                if (itemForm.FormRowCount > 0 || itemForm.FormColumnCount > 0)
                {
                    itemForm.FormOutBorder.ShowOutBoder(true);

                }

                FormDisplayManager.Instance.CurrentSelect = itemForm;

                FormDisplayManager.Instance.AddCurrentSelectedList(itemForm);
            }
        }
        /// <summary>
        /// Reacts only when the rotated object is the model of FormModule's current item, which
        /// also replaces _selectInstance until the next BeginDrag. Example: last side eFaced, item
        /// now turned away → InvertY(180) and LastDirction becomes eBacked. Turning back →
        /// InvertY(0). Further rotation on the same side calls InvertY again neither way.
        /// </summary>
        public void OnItemsRotate(GameObject obj)
        {
            _selectInstance = FormModule.Instance.CurrentSelectedItemForm;
            if(_selectInstance != null)
            {
                if (_selectInstance.TransModel == obj.transform)
                {
                    bool bIsFacedToCamera = FormUtility.IsFacedWithCamera(FormDisplayManager.Instance.MainCamera, obj.transform.forward);

                    // Each flip fires only on a change of side, so continuous rotation does not
                    // invert the border every frame.
                    if ((bIsFacedToCamera == true) && (LastDirction == eFormDirction.eBacked))
                    {
                        _selectInstance.FormOutBorder.InvertY(0);
                    }
                    if ((bIsFacedToCamera == false) && (LastDirction == eFormDirction.eFaced))
                    {
                        _selectInstance.FormOutBorder.InvertY(180);
                    }

                    // The stored side is updated on every call, even when no flip happened, so the
                    // next call compares against the latest facing.
                    if (bIsFacedToCamera == false)
                    {

                        LastDirction = eFormDirction.eBacked;
                    }
                    else
                    {

                        LastDirction = eFormDirction.eFaced;
                    }
                }

            }
            
        }
        
        
        /// <summary>
        /// Removes itself from ReListennerEvent, so it runs once per subscription, and attaches
        /// OnEditSelectListChange to the edit list event.
        /// </summary>
        private void ReListenner(IEnumerable<GameObject> target)
        {
            FormEventManager.Instance.ReListennerEvent -= ReListenner;

            FormEventManager.Instance.OnEditSelectListChangeEvent += OnEditSelectListChange;
        }
        /// <summary>
        /// Play-mode counterpart of OnEditSelectListChange. A list with one item makes that item
        /// current. A list with several items puts all of them in multi-select mode. A null list
        /// clears the selection outside preview. An empty list takes the multi-item branch: it only
        /// hides old borders and empties the selected list.
        /// </summary>
        private void OnPlaySelectListChange(List<ItemFormComp> temlist)
        {
            //取消所有显示效果

            for (int i = 0; i < FormDisplayManager.Instance.CurrentSelectedList.Count; i++)
            {
                // Every border of the previous selection is hidden first. Later branches show
                // again only the borders that belong to the new selection.
                FormOutBorder border = FormDisplayManager.Instance.CurrentSelectedList[i].FormOutBorder;
                if (border != null)
                {
                    border.ShowOutBoder(false);

                }
            }

            if (temlist != null)
            {
                // Only a non-null list replaces the drag targets. A null list leaves _ctrlObjects
                // holding the last selection.
                _ctrlObjects = temlist;
                if (temlist.Count == 1)
                {
                    ItemFormComp item = temlist[0];
                    // Runs only when switching from one current item to a different one, compared
                    // by TransModel. Re-selecting the same item keeps its selected cells and text
                    // input. Switching hides masks, clears the old item's text-input reference,
                    // hides its border and resets its selected cells.
                    if (FormDisplayManager.Instance.CurrentSelect != null && item != null && FormDisplayManager.Instance.CurrentSelect.TransModel != item.TransModel)
                    {
                        FormDisplayManager.Instance.ShowAllFormItemMask(false);
                        if (FormDisplayManager.Instance.CurrentSelect != null)
                        {
                            FormMouseEventHandler eventHandlerClick1 = FormDisplayManager.Instance.CurrentSelect.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                            if (eventHandlerClick1 != null)
                            {
                                eventHandlerClick1.curInputedTextItem = null;
                            }

                        }
                        FormDisplayManager.Instance.CurrentSelect.FormOutBorder.ShowOutBoder(false);
                        FormDisplayManager.Instance.CurrentSelect.FormItemDrag.ResetSelectedCellData();
                    }
                    ItemFormComp form = item;
                    //找到并设置当前编辑物件
                    if (form != null)
                    {
                        // A single selected item gets blocking None on its GraphicRaycaster,
                        // undoing the All that the multi-select branch sets.
                        form.TransModel.GetComponent<GraphicRaycaster>().blockingObjects = GraphicRaycaster.BlockingObjects.None;


                        if (form.FormRowCount > 0 || form.FormColumnCount > 0)
                        {

                            form.FormOutBorder.ShowOutBoder(true);

                        }

                        FormDisplayManager.Instance.CurrentSelect = form;
                        FormDisplayManager.Instance.AddCurrentSelectedList(form);

                    }
                    else
                    {
                        Debug.Log("FormDragBase OnEditSelectListChange Error!");
                    }
                }
                else
                {
                    // Each non-null item shows its border and becomes CurrentSelect in turn, so
                    // CurrentSelect ends on the last non-null entry of the list.
                    foreach (ItemFormComp child in temlist)
                    {
                        ItemFormComp form = child;
                        if (form != null)
                        {
                            form.FormOutBorder.ShowOutBoder(true);
                            FormDisplayManager.Instance.CurrentSelect = form;
                            if (temlist.Count > 1)
                            {


                                // With several items selected, each raycaster is blocked by all 2D
                                // and 3D objects and each mouse handler is disabled. The null-list
                                // branch turns both back.
                                form.TransModel.GetComponent<GraphicRaycaster>().blockingObjects = GraphicRaycaster.BlockingObjects.All;

                                FormMouseEventHandler eventHandlerClick1 = form.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                                if (eventHandlerClick1 != null)
                                {
                                    eventHandlerClick1.enabled = false;
                                }

                            }
                        }

                    }
                    // Hides borders of previously selected items that are not in the new list.
                    // Items are matched by GameObject name, so two items sharing a name count as
                    // the same item.
                    foreach (ItemFormComp item in FormDisplayManager.Instance.CurrentSelectedList)
                    {
                        bool isdelete = false;
                        foreach (ItemFormComp f in temlist)
                        {
                            if (item.TransModel.gameObject.name == f.TransModel.gameObject.name)
                            {
                                isdelete = true;
                                break;
                            }
                        }
                        if (!isdelete)
                        {
                            if (item != null)
                            {
                                item.FormOutBorder.ShowOutBoder(false);
                            }
                        }
                    }
                    // The selected list is rebuilt from scratch, skipping null entries, so it ends
                    // up mirroring temlist exactly.
                    FormDisplayManager.Instance.CurrentSelectedList.Clear();

                    foreach (ItemFormComp form in temlist)
                    {
                        ItemFormComp f = form;
                        if (f != null)
                        {
                            FormDisplayManager.Instance.AddCurrentSelectedList(f);
                        }
                    }

                }
            }

            else
            {

                // In preview mode a null list changes nothing. Otherwise every selected item gets
                // its border hidden. Where a mouse handler exists, that handler is re-enabled and
                // raycast blocking set back to None. Then the list is cleared, masks hidden and
                // CurrentSelect emptied.
                if (FormDisplayManager.Instance.IsPreView == false)
                {


                    if (FormDisplayManager.Instance.CurrentSelectedList != null)
                    {
                        foreach (ItemFormComp formItem in FormDisplayManager.Instance.CurrentSelectedList)
                        {
                            if (formItem != null)
                            {
                                formItem.FormOutBorder.ShowOutBoder(false);
                                FormMouseEventHandler eventHandlerClick1 = formItem.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                                if (eventHandlerClick1 != null)
                                {
                                    eventHandlerClick1.enabled = true;
                                    formItem.TransModel.GetComponent<GraphicRaycaster>().blockingObjects = GraphicRaycaster.BlockingObjects.None;

                                }
                            }
                        }
                        FormDisplayManager.Instance.CurrentSelectedList.Clear();
                    }
                    //清理操作物件
                    FormDisplayManager.Instance.ShowAllFormItemMask(false);
                    // The current item also has its text-input reference and selected cells reset
                    // before CurrentSelect becomes null, so nothing keeps editing state.
                    ItemFormComp formItem1 = FormDisplayManager.Instance.CurrentSelect;
                    if (formItem1 != null)
                    {
                        FormMouseEventHandler eventHandlerClick1 = formItem1.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                        if (eventHandlerClick1 != null)
                        {
                            eventHandlerClick1.curInputedTextItem = null;
                        }
                        formItem1.FormOutBorder.ShowOutBoder(false);
                        formItem1.FormItemDrag.ResetSelectedCellData();
                        FormDisplayManager.Instance.CurrentSelect = null;
                    }
                }
            }
        }

        /// <summary>
        /// Edit-mode handler with the same three cases as OnPlaySelectListChange. It differs in two
        /// ways: it first prunes destroyed entries, and for a single item isDeSelect chooses
        /// between replacing and extending the selection.
        /// </summary>
        private void OnEditSelectListChange(List<ItemFormComp> temlist,bool isCtrlA,bool isDeSelect)
        {
            //取消所有显示效果
            for (int i = 0; i < FormDisplayManager.Instance.CurrentSelectedList.Count; )
            {
                // Entries whose component or Root is gone are dropped here, so the later loops
                // that dereference TransModel do not meet them.
                if (FormDisplayManager.Instance.CurrentSelectedList[i] == null
                   || FormDisplayManager.Instance.CurrentSelectedList[i].Root == null)
                {
                    FormDisplayManager.Instance.CurrentSelectedList.RemoveAt(i);
                }
                else
                {
                    FormOutBorder border = FormDisplayManager.Instance.CurrentSelectedList[i].FormOutBorder;
                    if (border != null)
                    {
                        border.ShowOutBoder(false);
                    }
                    i++;
                }
            }
            
            // If no valid entry remains, CurrentSelect is cleared, so the single-item comparison
            // below does not act on a stale item.
            if (FormDisplayManager.Instance.CurrentSelectedList.Count==0)
            {
                FormDisplayManager.Instance.CurrentSelect = null;
            }

            if (temlist != null)
            {
                _ctrlObjects = temlist;
                if (temlist.Count == 1)
                {
                    ItemFormComp item = temlist[0];
                    // Same switch-away cleanup as the play handler, run only when the newly chosen
                    // item differs from the current one.
                    if (FormDisplayManager.Instance.CurrentSelect != null && item !=null && FormDisplayManager.Instance.CurrentSelect.TransModel != item.TransModel)
                    {
                        FormDisplayManager.Instance.ShowAllFormItemMask(false);
                        if (FormDisplayManager.Instance.CurrentSelect != null)
                        {
                            
                                FormMouseEventHandler eventHandlerClick1 = FormDisplayManager.Instance.CurrentSelect.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                                if (eventHandlerClick1 != null)
                                {
                                        eventHandlerClick1.curInputedTextItem = null;
                                }
                            
                        }
                        FormDisplayManager.Instance.CurrentSelect.FormOutBorder.ShowOutBoder(false);
                        FormDisplayManager.Instance.CurrentSelect.FormItemDrag.ResetSelectedCellData();
                    }
                    ItemFormComp form = item;
                    //找到并设置当前编辑物件
                    if (form != null)
                    {
                        form.TransModel.GetComponent<GraphicRaycaster>().blockingObjects = GraphicRaycaster.BlockingObjects.None;


                        if (form.FormRowCount > 0 || form.FormColumnCount > 0)
                        {

                            form.FormOutBorder.ShowOutBoder(true);

                        }

                        FormDisplayManager.Instance.CurrentSelect = form;

                        // With isDeSelect true, the old selection loses its borders (except name
                        // matches of the new item) and the list is cleared, so this item becomes
                        // the only selection. With false, the item is appended to the existing
                        // entries.
                        if (isDeSelect)
                        {
                            foreach (ItemFormComp itemTmp in FormDisplayManager.Instance.CurrentSelectedList)
                            {
                                bool isdelete = false;
                                foreach (ItemFormComp f in temlist)
                                {
                                    if (itemTmp.TransModel.gameObject.name == f.TransModel.gameObject.name)
                                    {
                                        isdelete = true;
                                        break;
                                    }
                                }
                                if (!isdelete)
                                {
                                    if (itemTmp != null)
                                    {
                                        itemTmp.FormOutBorder.ShowOutBoder(false);
                                    }
                                }
                            }
                            FormDisplayManager.Instance.CurrentSelectedList.Clear();
                        }
                        // AddCurrentSelectedList is called in both cases, so the chosen item
                        // always ends up in the selected list.
                        FormDisplayManager.Instance.AddCurrentSelectedList(form);


                    }
                    else
                    {
                        Debug.Log("FormDragBase OnEditSelectListChange Error!");
                    }
                }
                else
                {
                    // Same multi-item handling as the play handler: borders on, last non-null item
                    // becomes current, raycasts blocked and mouse handlers disabled.
                    foreach (ItemFormComp child in temlist)
                    {
                        ItemFormComp form = child;
                        if (form != null)
                        {
                            form.FormOutBorder.ShowOutBoder(true);
                            FormDisplayManager.Instance.CurrentSelect = form;
                            if (temlist.Count > 1)
                            {

                                
                                    form.TransModel.GetComponent<GraphicRaycaster>().blockingObjects = GraphicRaycaster.BlockingObjects.All;
                               
                                FormMouseEventHandler eventHandlerClick1 = form.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                                if (eventHandlerClick1 != null)
                                {
                                    eventHandlerClick1.enabled = false;
                                }
                                
                            }
                        } 

                    }
                    // Old entries absent from the new list, matched by GameObject name, lose their
                    // borders before the list is rebuilt from temlist.
                    foreach (ItemFormComp item in FormDisplayManager.Instance.CurrentSelectedList)
                    {
                        bool isdelete = false;
                        foreach (ItemFormComp f in temlist)
                        {
                            if (item.TransModel.gameObject.name == f.TransModel.gameObject.name)
                            {
                                isdelete = true;
                                break;
                            }
                        }
                        if (!isdelete)
                        {
                            if (item != null)
                            {
                                item.FormOutBorder.ShowOutBoder(false);
                            }
                        }
                    }
                    FormDisplayManager.Instance.CurrentSelectedList.Clear();
                    
                    foreach (ItemFormComp form in temlist)
                    {
                        ItemFormComp f = form;
                        if (f != null)
                        {
                            FormDisplayManager.Instance.AddCurrentSelectedList(f);
                        }
                    }
                    
                }
            }
            else
            {
                
                // Deselection outside preview. Unlike the play handler, entries with a null
                // TransModel are skipped as well as null entries.
                if (FormDisplayManager.Instance.IsPreView == false)
                {
                    

                    if (FormDisplayManager.Instance.CurrentSelectedList != null)
                    {
                        foreach (ItemFormComp formItem in FormDisplayManager.Instance.CurrentSelectedList)
                        {
                            if (formItem != null && formItem.TransModel!=null)
                            {
                                formItem.FormOutBorder.ShowOutBoder(false);
                                FormMouseEventHandler eventHandlerClick1 = formItem.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                                if (eventHandlerClick1 != null)
                                {
                                    eventHandlerClick1.enabled = true;
                                    formItem.TransModel.GetComponent<GraphicRaycaster>().blockingObjects = GraphicRaycaster.BlockingObjects.None;

                                }
                            }
                        }
                        FormDisplayManager.Instance.CurrentSelectedList.Clear();
                    }
                    //清理操作物件
                    FormDisplayManager.Instance.ShowAllFormItemMask(false);
                    // Clears the current item's text input and selected cells before dropping
                    // CurrentSelect, so no stale edit state survives the deselection.
                    ItemFormComp formItem1 = FormDisplayManager.Instance.CurrentSelect;
                    if (formItem1 != null)
                    {
                        FormMouseEventHandler eventHandlerClick1 = formItem1.TransModel.gameObject.GetComponent<FormMouseEventHandler>();
                        if (eventHandlerClick1 !=null)
                        {
                            eventHandlerClick1.curInputedTextItem = null;
                        }
                        formItem1.FormOutBorder.ShowOutBoder(false);
                        formItem1.FormItemDrag.ResetSelectedCellData();
                        FormDisplayManager.Instance.CurrentSelect = null;
                    }
                }
            }
        }

        /// <summary>
        /// Callers must pass the TransModel of an item in _ctrlObjects, and a list event must have
        /// filled _ctrlObjects first. The curScaleBallIndex argument is not read here.
        /// </summary>
        public virtual void BeginDrag(Transform trans, Vector3 mousePosition, GizmoOperateDirection curScaleBallIndex)
        {
            _isDragging = true;
			
            _selectInstance = null;

            // Every matching item overwrites the last, so with duplicate transforms the last match
            // becomes _selectInstance.
            for (int index = 0; index < _ctrlObjects.Count; index++)
            {
                if (_ctrlObjects[index].TransModel == trans)
                {
                    _selectInstance = _ctrlObjects[index];
                }
            }
            //mask
            Transform maskTrans = FormUtility.FindDeepChild(_selectInstance.TransModel.gameObject, _maskImgName, true);
            // The mask is created once per item: a new GameObject with an Image whose material
            // uses the custom mask shader with color and opacity set. Parenting with false keeps
            // local values, so it lives in the item's own space.
            if (maskTrans == null)
            {
                GameObject gameObjectTemp = new GameObject();
                gameObjectTemp.name = _maskImgName;

                Image maskImg = gameObjectTemp.AddComponent<Image>();
                gameObjectTemp.transform.SetParent(_selectInstance.TransModel, false);
                Shader shader = Shader.Find("Custom/TableMaskShader");
                Material material = new Material(shader);
                maskImg.material = material;
                material.SetColor("_MainColor", new Color(1, 1, 1));
                material.SetFloat("Opacity", 0.5f);


                maskTrans = gameObjectTemp.transform;
            }

            // Copying the item's offsets gives the mask the same offsetMax minus offsetMin span.
            // Zeroing anchoredPosition and rotation then places it over the item in the item's
            // local space.
            _maskRectTrans = maskTrans.GetComponent<RectTransform>();
            _maskRectTrans.offsetMin = (_selectInstance.TransModel as RectTransform).offsetMin;
            _maskRectTrans.offsetMax = (_selectInstance.TransModel as RectTransform).offsetMax;
            _maskRectTrans.anchoredPosition = Vector2.zero;
            _maskRectTrans.localRotation = Quaternion.identity;

            // These originals are the base that OnDrag adds the pointer offset to on every frame.
            _originOffsetMin = _maskRectTrans.offsetMin;
            _originOffsetMax = _maskRectTrans.offsetMax;

            // Start, end and previous sizes all begin equal, so the scale ratios are (1, 1) until
            // the pointer moves.
            _startRectSize = _maskRectTrans.sizeDelta;
            _endRectSize = _startRectSize;
            _endLastRectSize = _endRectSize;

            // Storing the Vector3 pointer into Vector2 fields drops its z component.
            _startDragPosition = mousePosition;
            _endDragPosition = _startDragPosition;
            _endLastDragPosition = _endDragPosition;


            // Snapshots from the previous drag are cleared. Then every item except text-tagged
            // ones is recorded. Items tagged as forms are recorded too, even though OnDrag does
            // not resize them live.
            _scaleSizeDelta.Clear();
            _scalePosition.Clear();
            _scaleLocalScale.Clear();
            for (int index = 0; index < _ctrlObjects.Count; index++)
            {
                ItemFormComp item = _ctrlObjects[index];
                if (item.TransModel.gameObject.tag != FormStrDef.TAG_TEXT3D && item.TransModel.gameObject.tag != FormStrDef.TAG_TEXT)
                {
                    _scaleSizeDelta[item.TransModel.gameObject] = (item.TransModel as RectTransform).sizeDelta;
                    // anchoredPosition3D keeps z, so OnDrag can restore the original depth while
                    // it moves only x and y.
                    _scalePosition[item.TransModel.gameObject] = (item.TransModel as RectTransform).anchoredPosition3D;

                    _scaleLocalScale[item.TransModel.gameObject] = item.TransModel.localScale;

                }
            }


            // The mask stays visible for the whole drag. OnEndDrag deactivates it.
            _maskRectTrans.gameObject.SetActive(true);

            // The pointer is converted with the main camera into the dragged item's rect, so the
            // offsets match the mask's local space even when the item is rotated or scaled.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_selectInstance.TransModel as RectTransform, mousePosition, FormDisplayManager.Instance.MainCamera, out _dragBeginPos);


        }
        /// <summary>
        /// Only curScaleBallIndex and mousePosition are read; the other parameters are unused. Each
        /// handle moves just its own edges. Example: UpperRight with offsetMax (50, 30) and pointer
        /// moved (20, 10) locally → offsetMax (70, 40), so width grows by 20 and height by 10.
        /// </summary>
        public void OnDrag(Vector3 mousePosition, GizmoOperateDirection curScaleBallIndex, Vector3 panelCrossPoint, Vector3 scaleTargetPosition, GizmoOperateDirection dir, Vector3 upDireciton, Vector3 dragDirection, GizmoOperateDirection reverseGizmoOperateDirection, Vector3 upDireciton2, Vector3 dragDirection2, GizmoOperateDirection reverseGizmoOperateDirection2) {
            Vector2 position;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_selectInstance.TransModel as RectTransform, mousePosition, FormDisplayManager.Instance.MainCamera, out position);

            Vector2 offset = position - _dragBeginPos;

            switch (curScaleBallIndex)
            {
                // Corner handles move one edge on each axis. UpperLeft moves the left edge through
                // offsetMin.x and the top edge through offsetMax.y.
                case GizmoOperateDirection.UpperLeft:
                    _maskRectTrans.offsetMin = (_originOffsetMin + new Vector2(offset.x, 0));
                    _maskRectTrans.offsetMax = (_originOffsetMax + new Vector2(0, offset.y));
                    break;
                case GizmoOperateDirection.UpperCenter:
                    _maskRectTrans.offsetMax = (_originOffsetMax + new Vector2(0, offset.y));
                    break;
                case GizmoOperateDirection.UpperRight:
                    _maskRectTrans.offsetMax = (_originOffsetMax + offset);
                    break;
                case GizmoOperateDirection.LowerCenter:
                    _maskRectTrans.offsetMin = (_originOffsetMin + new Vector2(0, offset.y));
                    break;
                case GizmoOperateDirection.LowerLeft:
                    _maskRectTrans.offsetMin = (_originOffsetMin + new Vector2(offset.x, offset.y));
                    break;
                case GizmoOperateDirection.MiddleLeft:
                    _maskRectTrans.offsetMin = _originOffsetMin + new Vector2(offset.x, 0);
                    break;
                // LowerRight moves the bottom edge through offsetMin.y and the right edge through
                // offsetMax.x.
                case GizmoOperateDirection.LowerRight:
                    _maskRectTrans.offsetMin = (_originOffsetMin + new Vector2(0, offset.y));
                    _maskRectTrans.offsetMax = (_originOffsetMax + new Vector2(offset.x, 0));
                    break;
                case GizmoOperateDirection.MiddleRight:
                    _maskRectTrans.offsetMax = (_originOffsetMax + new Vector2(offset.x, 0));
                    break;
            }

            _endLastRectSize = _endRectSize;
            _endDragPosition = mousePosition;
            _endRectSize = _maskRectTrans.sizeDelta;
            // Ratio of the current mask size to the start size. Example: start (200, 100), now
            // (300, 50) → scales (1.5, 0.5). Dragging an edge past the opposite one makes a size
            // negative and its ratio negative.
            Vector2 scales = new Vector2(_endRectSize.x / _startRectSize.x, _endRectSize.y / _startRectSize.y);

            for (int i = 0; i < _ctrlObjects.Count; i++)
            {
                bool isFlipX = false;
                bool isFlipY = false;

                ItemFormComp item = _ctrlObjects[i];
                // The dragged item itself is shown only through its mask until OnEndDrag commits
                // the new size.
                if (item.TransModel == _selectInstance.TransModel)
                {
                    continue;
                }

                // Form-tagged and text-tagged items are left untouched during the drag. Text items
                // were never snapshotted, so this skip also keeps the dictionary lookups below
                // from missing.
                if (item.TransModel.gameObject.tag == FormStrDef.TAG_FORM || item.TransModel.gameObject.tag == FormStrDef.TAG_TEXT3D || item.TransModel.gameObject.tag == FormStrDef.TAG_TEXT)
                {
                    continue;
                }
                RectTransform rectTrans = item.TransModel as RectTransform;
                Vector2 size = _scaleSizeDelta[item.TransModel.gameObject];
                // Each branch starts from the original scale and size. A negative width or height
                // mirrors that axis of localScale and uses the absolute ratio. If either mask
                // dimension is exactly zero, no branch runs and the item keeps last frame's size
                // and scale.
                if (_endRectSize.x > 0 && _endRectSize.y > 0)
                {
                    rectTrans.transform.localScale = new Vector3(_scaleLocalScale[item.TransModel.gameObject].x,
                        _scaleLocalScale[item.TransModel.gameObject].y, _scaleLocalScale[item.TransModel.gameObject].z);
                    rectTrans.sizeDelta = new Vector2(size.x * scales.x, size.y * scales.y);

                }
                else if (_endRectSize.x < 0 && _endRectSize.y > 0)
                {
                    rectTrans.transform.localScale = new Vector3(-_scaleLocalScale[item.TransModel.gameObject].x,
                        _scaleLocalScale[item.TransModel.gameObject].y, _scaleLocalScale[item.TransModel.gameObject].z);
                    rectTrans.sizeDelta = new Vector2(size.x * Math.Abs(scales.x), size.y * scales.y);
                    isFlipX = true;
                }
                else if (_endRectSize.x > 0 && _endRectSize.y < 0)
                {
                    rectTrans.transform.localScale = new Vector3(_scaleLocalScale[item.TransModel.gameObject].x,
                        -_scaleLocalScale[item.TransModel.gameObject].y, _scaleLocalScale[item.TransModel.gameObject].z);
                    rectTrans.sizeDelta = new Vector2(size.x * scales.x, size.y * Math.Abs(scales.y));
                    isFlipY = true;
                }
                else if (_endRectSize.x < 0 && _endRectSize.y < 0)
                {
                    rectTrans.transform.localScale = new Vector3(-_scaleLocalScale[item.TransModel.gameObject].x,
                        -_scaleLocalScale[item.TransModel.gameObject].y, _scaleLocalScale[item.TransModel.gameObject].z);
                    rectTrans.sizeDelta = new Vector2(size.x * Math.Abs(scales.x), size.y * Math.Abs(scales.y));
                    isFlipX = true;
                    isFlipY = true;
                }
                Vector2 sizeTmp = rectTrans.sizeDelta;
                // Half the size change. Example: original width 100, new width 150 → posX 25.
                // Moving the centre by this amount toward the dragged side keeps the opposite edge
                // in place for a centred pivot.
                float posX = (sizeTmp.x - size.x) / 2;
                float posY = (sizeTmp.y - size.y) / 2;

                // Right and bottom handles push the centre right and down, left handles push it
                // left, and top handles push it up. Centre handles see zero change on their fixed
                // axis.
                switch (curScaleBallIndex)
                {
                    case GizmoOperateDirection.LowerCenter:
                    case GizmoOperateDirection.LowerRight:
                    case GizmoOperateDirection.MiddleRight:
                        {
                            posX = posX;
                            posY = -posY;
                        }
                        break;
                    case GizmoOperateDirection.LowerLeft:
                    case GizmoOperateDirection.MiddleLeft:
                        {
                            posX = -posX;
                            posY = -posY;
                        }
                        break;
                    case GizmoOperateDirection.UpperLeft:
                    case GizmoOperateDirection.UpperCenter:
                        {
                            posX = -posX;
                            posY = posY;
                        }
                        break;
                    case GizmoOperateDirection.UpperRight:
                        {
                            posX = posX;
                            posY = posY;
                        }
                        break;
                }
                Vector2 size1 = _scaleSizeDelta[item.TransModel.gameObject];

                // When mirrored, the item's centre jumps across by its original width. Example:
                // MiddleRight, snapshot x 0, width 100, new absolute width 50 → posX -25, then 0 -
                // 100 + 25 = -75.
                if (isFlipX)
                {
                    switch (curScaleBallIndex)
                    {
                        case GizmoOperateDirection.UpperLeft:
                        case GizmoOperateDirection.MiddleLeft:
                        case GizmoOperateDirection.LowerLeft:
                            {
                                posX = _scalePosition[item.TransModel.gameObject].x + size1.x - posX;
                            }
                            break;
                        default:
                            {
                                posX = _scalePosition[item.TransModel.gameObject].x - size1.x - posX;
                            }
                            break;
                    }

                }
                else
                {
                    // Without a flip, the shift is simply added to the snapshot x, so repeated
                    // frames never compound.
                    posX = _scalePosition[item.TransModel.gameObject].x + posX;
                }

                // The vertical mirror follows the same pattern. For upper handles the centre jumps
                // down by the original height; for other handles it jumps up.
                if (isFlipY)
                {
                    switch (curScaleBallIndex)
                    {
                        case GizmoOperateDirection.UpperLeft:
                        case GizmoOperateDirection.UpperCenter:
                        case GizmoOperateDirection.UpperRight:
                            {
                                posY = _scalePosition[item.TransModel.gameObject].y - size1.y - posY;
                            }
                            break;
                        default:
                            {
                                posY = _scalePosition[item.TransModel.gameObject].y + size1.y - posY;
                            }
                            break;
                    }

                }
                else
                {
                    posY = _scalePosition[item.TransModel.gameObject].y + posY;
                }
                ((item.TransModel.transform as RectTransform)).anchoredPosition3D = new Vector3(posX, posY,
                        _scalePosition[item.TransModel.gameObject].z);


            }
        }
        /// <summary>
        /// Commits one non-dragged item at drag end. Items resized live pass their current size
        /// unchanged. Form-tagged and text-tagged items were not resized live, so their size is
        /// multiplied by scales here. Example: 200x100 with scales (1.5, 1) → 300x100.
        /// </summary>
        public void OnEndFormDrag(GizmoOperateDirection curScaleBallIndex, Vector2 scales, ItemFormComp form) {
            
            Vector2 size = (form.TransModel as RectTransform).sizeDelta;
            Vector2 lastSizeDelta = size;
            // Form-tagged items are excluded even though BeginDrag snapshotted them, because
            // OnDrag skipped them and their size is still the original.
            bool resizedOnDrag = form.TransModel.gameObject.tag != FormStrDef.TAG_FORM && _scaleSizeDelta.ContainsKey(form.TransModel.gameObject);

            float verticalSize = resizedOnDrag ? size.y : size.y * scales.y;
            float horizontalSize = resizedOnDrag ? size.x : size.x * scales.x;

            size = new Vector2(horizontalSize, verticalSize);

            // The position shift below is based on the sizeDelta read back after RefreshSize, not
            // on the requested size.
            FormDisplayManager.Instance.RefreshSize(form, size, true);
            RectTransform ctrlComponet = (form.TransModel as RectTransform);

            size = ctrlComponet.sizeDelta;
            verticalSize = size.y - lastSizeDelta.y;
            horizontalSize = size.x - lastSizeDelta.x;
            // Approximately keeps float noise from moving an item. For items already resized live,
            // a shift happens only if RefreshSize changed their size.
            if (!Mathf.Approximately(horizontalSize, 0) || !Mathf.Approximately(verticalSize, 0))
            {
                // The handle-to-sign table matches OnDrag, so the opposite edge stays where it was
                // for a centred pivot.
                switch (curScaleBallIndex)
                {
                    case GizmoOperateDirection.LowerCenter:
                    case GizmoOperateDirection.LowerRight:
                    case GizmoOperateDirection.MiddleRight:
                        ctrlComponet.anchoredPosition += new Vector2(horizontalSize * 0.5f, -verticalSize * 0.5f);
                        break;
                    case GizmoOperateDirection.LowerLeft:
                    case GizmoOperateDirection.MiddleLeft:
                        ctrlComponet.anchoredPosition += new Vector2(-horizontalSize * 0.5f, -verticalSize * 0.5f);
                        break;
                    case GizmoOperateDirection.UpperLeft:
                    case GizmoOperateDirection.UpperCenter:
                        ctrlComponet.anchoredPosition += new Vector2(-horizontalSize * 0.5f, verticalSize * 0.5f);
                        break;
                    case GizmoOperateDirection.UpperRight:
                        ctrlComponet.anchoredPosition += new Vector2(horizontalSize * 0.5f, verticalSize * 0.5f);
                        break;
                }
            }
        }
        /// <summary>
        /// Ends the drag started by BeginDrag, which must have set _selectInstance. The mask size
        /// is committed to the dragged item, the item is shifted by half the change from its start
        /// size, and the other items are then resized from the committed ratios.
        /// </summary>
        public virtual void OnEndDrag(GizmoOperateDirection curScaleBallIndex)
        {
            _isDragging = false;
            if (_selectInstance.TransModel != null)
            {

                _endRectSize = _maskRectTrans.sizeDelta;
                float verticalSize = _endRectSize.y - _startRectSize.y;
                float horizontalSize = _endRectSize.x - _startRectSize.x;
                RectTransform _positionionTargetRect = (_selectInstance.TransModel as RectTransform);

               
                // The item receives the mask's sizeDelta, which may be negative if an edge was
                // dragged past its opposite edge.
                FormDisplayManager.Instance.RefreshSize(_selectInstance, _maskRectTrans.sizeDelta, true);
                RectTransform ctrlComponet = (_selectInstance.TransModel as RectTransform);

                // The shift and the ratios use the size after RefreshSize, so the other items
                // follow whatever size the dragged item actually received.
                _endRectSize = ctrlComponet.sizeDelta;
                verticalSize = _endRectSize.y - _startRectSize.y;
                horizontalSize = _endRectSize.x - _startRectSize.x;
                if (!Mathf.Approximately(horizontalSize, 0) || !Mathf.Approximately(verticalSize, 0))
                {
                    // Example: start 200x100, committed 260x100 with MiddleRight →
                    // anchoredPosition moves by (30, 0), keeping the left edge fixed for a centred
                    // pivot.
                    switch (curScaleBallIndex)
                    {
                        case GizmoOperateDirection.LowerCenter:
                        case GizmoOperateDirection.LowerRight:
                        case GizmoOperateDirection.MiddleRight:
                            ctrlComponet.anchoredPosition += new Vector2(horizontalSize * 0.5f, -verticalSize * 0.5f);
                            break;
                        case GizmoOperateDirection.LowerLeft:
                        case GizmoOperateDirection.MiddleLeft:
                            ctrlComponet.anchoredPosition += new Vector2(-horizontalSize * 0.5f, -verticalSize * 0.5f);
                            break;
                        case GizmoOperateDirection.UpperLeft:
                        case GizmoOperateDirection.UpperCenter:
                            ctrlComponet.anchoredPosition += new Vector2(-horizontalSize * 0.5f, verticalSize * 0.5f);
                            break;
                        case GizmoOperateDirection.UpperRight:
                            ctrlComponet.anchoredPosition += new Vector2(horizontalSize * 0.5f, verticalSize * 0.5f);
                            break;
                    }

                }
                // Example: start 200x100, committed 300x100 → scales (1.5, 1). OnEndFormDrag
                // multiplies the unresized form and text items by these ratios.
                Vector2 scales = new Vector2(_endRectSize.x / _startRectSize.x, _endRectSize.y / _startRectSize.y);

                for (int i = 0; i < _ctrlObjects.Count; i++)
                {
                    ItemFormComp item = _ctrlObjects[i];
                    if (item != null)
                    {
                        if (item.TransModel != _selectInstance.TransModel)
                        {
                            OnEndFormDrag(curScaleBallIndex, scales, item);
                            
                        }
                    }
                }

            }
            // The mask is only deactivated, not destroyed, so BeginDrag finds and reuses it by
            // name on the next drag.
            if (_maskRectTrans != null)
            {
                _maskRectTrans.gameObject.SetActive(false);
            }
        }
    }
}
