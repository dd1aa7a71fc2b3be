/*
 * Runs the image menu bar, which sets the photo-frame border style, the border thickness and image
 * cropping for the currently selected image items. Each selection change rebuilds _itemImageComps,
 * and RefreshPanel works out the shared border id, the thickness and the button states from that
 * list. Hovering a style item previews that frame on every selected image and records undo state.
 * Leaving the item restores the earlier frames, unless a click in between kept the preview and
 * pushed it to UndoRedoManager. Thickness edits are wrapped between an undo recorder's creation
 * and its EndRecord, and committed changes snapshot the current page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using DG.Tweening;
using _3DPPT_IMAGE;
using ND3DPPTCommon;
using GalroRo;
using EltaTix.UI.PhotoWall;
using EltaTix.UndoRedoOperations;
using SylaTec;
using PriviZo.DataProvider.BaseData;
using PriviZo.InputEvent;
using PriviZo.ItemCut;
using PriviZo.Statistic;
using PriviZo.UndoRedo;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static PriviZo.InputEvent.MouseManager;

namespace EltaTix {

    internal sealed class ImageMenuBar : MenuBarBase {
        private BorderStyleGroupPanel _borderStyleGroupPanel;
        private PhotoFrameCtrl _photoFrameCtrl;
        /// <summary>
        /// The selected items that are ItemImageComp, rebuilt on every selection change; most
        /// handlers read from it, and it stays null until the first selection change.
        /// </summary>
        private List<ItemImageComp> _itemImageComps;
        /// <summary>
        /// Frame ids captured on hover-enter, in the same order as _itemImageComps, so that
        /// OnPointerExitItem can restore each image by index.
        /// </summary>
        private List<string> _idsBeforeEnterItem;
        /// <summary>
        /// Undo recorder for border changes; it is created before the change so it captures the
        /// start state, then EndRecord is called after the change.
        /// </summary>
        private UndoRedoItemImageBorder undoRedoItemImageBorder;
        private UndoRedoItemImageThick undoRedoItemImageThick;

        private Transform _thickPanelTrans;
        private Slider _sliderThick;
        private Text _textPercent;
        /// <summary>
        /// The step used by the add and subtract buttons, as a fraction of the slider's maxValue.
        /// </summary>
        private float _sensitive = 0.1f;
        /// <summary>
        /// Set by a style-item click and cleared by the next pointer exit, so that the exit which
        /// follows a click keeps the preview instead of restoring the old frames.
        /// </summary>
        private bool _isItemClick = false;

        private Button _btnAdd;
        private Button _btnSub;
        private Button _btnClearBorder;
        private Button _btnBorderFactor;
        private Button _btnImageCut;
        private Button _btnMoreImageCut;
        private Transform _btnCutText;
        private Image _imageCutIcon;

        /// <summary>
        /// The frame id shared by every selected image, or empty when the images differ or nothing
        /// is selected.
        /// </summary>
        public string currentBorderId = string.Empty;
        public JArray borderDatas;
        /// <summary>
        /// Thickness shown on the slider; it defaults to 1 and is recomputed by
        /// RefreshCurrentBorderThick.
        /// </summary>
        float _currentBorderThick;
        private MenuContainer container;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            // Frame style configuration loaded once from the streaming plugin folder and kept
            // public for other code to read.
            borderDatas = DataUtil.ReadJsons("ThirdPlugins/PhotoFrame/pfconfig.json");
            _thickPanelTrans = transform.Find("ThickPanel");
            _textPercent = transform.FindDeepChildComponent<Text>("TextPercent");
            _btnAdd = transform.FindDeepChildComponent<Button>("BtnAdd");
            _btnSub = transform.FindDeepChildComponent<Button>("BtnSub");
            // The slider is searched under ThickPanel, not the whole bar, so the panel must
            // contain a child named Slider.
            _sliderThick = _thickPanelTrans.FindDeepChildComponent<Slider>("Slider");
            _btnClearBorder = transform.FindDeepChildComponent<Button>("BtnClearBorder");

            _btnBorderFactor = transform.FindDeepChildComponent<Button>("BtnBorderFactor");
            _btnBorderFactor.onClick.AddListener(OnBtnBorderFactorClick);

            _btnImageCut = transform.FindDeepChildComponent<Button>("BtnImageCut");
            _btnImageCut.onClick.AddListener(OnBtnImageCutClick);
            MouseHoverTip.AddMouseHoverTip(_btnImageCut.gameObject, MultiLanguageDef.STR_IMAGE_CUT_CONTENT, TextAnchor.MiddleLeft);

            _btnMoreImageCut = transform.FindDeepChildComponent<Button>("BtnMoreImageCut");
            _btnMoreImageCut.onClick.AddListener(OnBtnMoreImageCutClick);
            MouseHoverTip.AddMouseHoverTip(_btnMoreImageCut.gameObject, MultiLanguageDef.STR_IMAGE_CUT_CONTENT, TextAnchor.MiddleLeft);

            _imageCutIcon = _btnImageCut.transform.FindDeepChildComponent<Image>("nor_Img");

            _btnCutText = _btnMoreImageCut.transform.Find("Text");
            // The text child may be missing, so the lookup is null-conditional and the title is
            // set only when a Text component exists.
            var txtCutContent = _btnCutText?.GetComponent<Text>();
            if (txtCutContent != null) {
                txtCutContent.text = MultiLanguageDef.STR_IMAGE_CUT_TITLE;
            }

            var borderStylePanelTrans = transform.FindDeepChild("BorderStyleGroupPanel");
            _photoFrameCtrl = DependencyInjection.Container.Resolve<PhotoFrameCtrl>();
            // The style panel receives this bar so that its items can call back into
            // OnPointerEnterItem, OnPointerExitItem and OnPointerClickItem.
            _borderStyleGroupPanel = new BorderStyleGroupPanel(borderStylePanelTrans, this);

            _btnAdd.onClick.AddListener(onBtnAddClick);
            _btnSub.onClick.AddListener(onBtnSubClick);
            _sliderThick.onValueChanged.AddListener(OnSliderThickValueChanged);
            //滑动条上添加鼠标响应组件
            EltaTix.UI.Image.OnMouseComponent.AddComponentIn(_sliderThick.transform, OnSliderPointerUp, OnSliderPointerDown);
            _btnClearBorder.onClick.AddListener(OnBtnClearBordersClick);

            // Gives full thickness until a selection refresh sets the real value.
            _currentBorderThick = 1;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Hides the thickness panel when the user clicks elsewhere; OnDisable removes this
            // listener so it is not registered twice.
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Down, EMouseKey.Left, OnMouseDownOutSideThickPanel);
            var selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            // Brings the bar in line with whatever is selected at the moment it is shown.
            OnSelectedItemsChange(selectedItems);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Down, EMouseKey.Left, OnMouseDownOutSideThickPanel);
            // Passes the disable on to the style panel so its own state is reset along with the
            // bar.
            _borderStyleGroupPanel.OnDisable();
        }

        #region 回调函数

        private void OnBtnBorderFactorClick()
        {
            // Toggles the thickness panel; OnMouseDownOutSideThickPanel leaves clicks on this
            // button alone so the toggle is not undone.
            if (_thickPanelTrans != null)
                _thickPanelTrans.gameObject.SetActive(!_thickPanelTrans.gameObject.activeSelf);
        }

        /// <summary>
        /// 图片裁剪按钮的回调函数
        /// </summary>
        private void OnBtnImageCutClick()
        {
            // Cropping acts only on exactly one image; GIFs are skipped, matching the disabled
            // state set in OnSelectedItemsChange.
            if (_itemImageComps == null)
                return;

            if (_itemImageComps.Count== 1) {
                ItemImageComp itemImageComp = _itemImageComps[0];
                if (itemImageComp.IsGifImage()) {
                    return;
                }

                ImageCutEditController imageCutEditController = DependencyInjection.Container.Resolve<ImageCutEditController>();
                // The same button both enters free crop mode and, when crop mode is already
                // active, confirms the crop and leaves it.
                if (!imageCutEditController.IsImageCutMode) {
                    //图片进入裁剪模式：自由裁剪
                    bool isSucceed = imageCutEditController.ImageCutFunc(itemImageComp, ImageCutMode.Normal);
                    if (isSucceed)
                    {
                        // The shape info is applied only after crop mode has been entered
                        // successfully.
                        imageCutEditController.SetShapeItemInfo(itemImageComp);
                    }
                }
                else
                {
                    //图片退出裁剪模式
                    imageCutEditController.ConfirmCut();
                }

            }
        }

        /// <summary>
        /// 更多图片裁剪操作按钮的回调函数
        /// </summary>
        private void OnBtnMoreImageCutClick()
        {
            if (_itemImageComps == null)
                return;

            if (_itemImageComps.Count == 1)
            {
                ItemImageComp itemImageComp = _itemImageComps[0];

                if (itemImageComp.IsGifImage())
                {
                    return;
                }

                ImageCutEditController imageCutEditController = DependencyInjection.Container.Resolve<ImageCutEditController>();
                // Outside crop mode this button opens a menu of free, ratio and shape crop; inside
                // crop mode it confirms the crop, just like the plain crop button.
                if (!imageCutEditController.IsImageCutMode)
                {
                    DlgContextMenu dlg = UIManager.Instance.Open<DlgContextMenu>();
                    List<MenuElement> itemList = new List<MenuElement>();
                    itemList.Add(new MenuItemFreeImageCut());
                    itemList.Add(new MenuItemRatioImageCut());
                    itemList.Add(new MenuItemShapeImageCut());

                    dlg.CreateMenu(itemList);
                    if (_btnCutText != null)
                    {
                        // The menu is placed at the button's text when that text exists; otherwise
                        // it keeps the dialog's default position.
                        dlg.SetPositionForMenuBar(_btnCutText.transform);
                    }
                }
                else
                {
                    //图片退出裁剪模式
                    imageCutEditController.ConfirmCut();
                }
            }
        }
        #endregion

        #region 布局 更新 初始化&&刷新

        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            // The border id is worked out before the thickness and the button states; none of the
            // three changes _itemImageComps.
            RefreshCurrentBorderId();
            RefreshCurrentBorderThick();
            SetItemsIsAbleAndLight();
        }

        /// <summary>
        /// 设置多语言
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
            _borderStyleGroupPanel.SetLanguage();

            // Hover tips are added again here, so they pick up the current language when it is
            // switched.
            MouseHoverTip.AddMouseHoverTip(_btnClearBorder.gameObject, MultiLanguageDef.TIP_BtnClearBorder, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(_btnBorderFactor.gameObject, MultiLanguageDef.TIP_BtnBorderFactor, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(_btnSub.gameObject, MultiLanguageDef.TIP_BtnSub, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(_sliderThick.gameObject, MultiLanguageDef.TIP_Slider, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(_btnAdd.gameObject, MultiLanguageDef.TIP_BtnAdd, TextAnchor.MiddleLeft);

        }

        private void RefreshCurrentBorderThick()
        {
            float thick = 1;
            bool isAbled = false;
            // Yields a thickness only when every selected image has a frame and all frames share
            // one factor. Example: factors 0.5 and 0.5 give 0.5. Factors 0.5 and 0.8 break at i=1,
            // thick stays 1, and the slider shows 100%. If the first image has no frame, thick
            // becomes 0 and isAbled stays false, so the slider falls back to 1 while the text
            // shows 0%.
            if (_itemImageComps != null && _itemImageComps.Count != 0)
            {
                float firstThick = 1;
                for (int i = 0; i < _itemImageComps.Count; i++)
                {
                    // An unframed image stops the scan and sets thick to 0. If an earlier image
                    // was framed, isAbled is already true, so the slider shows 0.
                    if (_itemImageComps[i].GetFrameid() != "")
                    {
                        isAbled = true;
                        float iThick = _itemImageComps[i].frame.GetBorderFactor();
                        if (i == 0)
                        {
                            firstThick = iThick;
                        }
                        if (iThick != firstThick)
                        {
                            break;
                        }
                        if (i == _itemImageComps.Count - 1)
                        {
                            thick = firstThick;
                        }
                    }
                    else
                    {
                        thick = 0;
                        break;
                    }
                }
            }
            else
            {
                thick = 0;
            }
            // Parsed as (isAbled || thick > 0) ? thick : 1, so the slider falls back to 1 only
            // when no framed image was seen and thick is 0.
            _currentBorderThick = isAbled || thick > 0 ? thick : 1;
            // Uses SetValueWithoutNotify so that refreshing the display does not resize the frames
            // through OnSliderThickValueChanged.
            _sliderThick.SetValueWithoutNotify(_currentBorderThick);
            ChangePercentText(thick);
            CheckSliderButtonInteractable(_sliderThick.value);
        }

        private void RefreshCurrentBorderId()
        {
            currentBorderId = string.Empty;
            //同时选中多个图片是否绘边
            if (_itemImageComps != null && _itemImageComps.Count != 0)
            {
                // If all images have no frame, the shared id comes out empty, the same result as a
                // mismatch.
                string firstId = _itemImageComps[0].GetFrameid();
                for (int i = 0; i < _itemImageComps.Count; i++)
                {
                    string frameid = _itemImageComps[i].GetFrameid();
                    //去除只有一个带绘边的状态
                    if (firstId != frameid)
                    {
                        break;
                    }
                    // The id is assigned only when the loop reaches the last item without a
                    // mismatch.
                    if (i == _itemImageComps.Count - 1)
                    {
                        currentBorderId = firstId;
                    }
                }
            }
        }

        private void SetItemsIsAbleAndLight()
        {
            if (_itemImageComps == null || _itemImageComps.Count == 0)
            {
                SetBtnBordersIsAble(false);
                _borderStyleGroupPanel.SetAllBorderStyleItemsIsAble(false);
                _borderStyleGroupPanel.SetBorderStyleItemLight(-1);
            }
            else
            {
                // Picks the normal crop icon for a single non-GIF image and the disabled icon
                // otherwise, loading both from the same asset bundle.
                if (_imageCutIcon != null) {
                    if (_itemImageComps.Count == 1 && !_itemImageComps[0].IsGifImage()) {
                        _imageCutIcon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "btn_ImageCut_nor");
                    }
                    else {
                        _imageCutIcon.sprite = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab"), "btn_ImageCut_dis");
                    }
                }

                bool isAbled = false;
                bool isSameStyle = false;
                string borderId = string.Empty;
                for (int i = 0; i < _itemImageComps.Count; i++)
                {
                    string itemBorderId = _itemImageComps[i].GetFrameid();
                    // Any unframed image makes the clear and thickness buttons unusable for the
                    // whole selection.
                    if (string.IsNullOrEmpty(itemBorderId))
                    {
                        isAbled = false;
                        break;
                    }
                    isAbled = true;
                    if (string.IsNullOrEmpty(borderId))
                    {
                        borderId = itemBorderId;
                    }
                    else
                    {
                        if (borderId != itemBorderId)
                        {
                            // Despite its name, this flag becomes true when two selected images
                            // have different frame ids, which leads to the branch that highlights
                            // no style.
                            isSameStyle = true;
                        }
                    }
                }
                if (isAbled)
                {
                    if (isSameStyle)
                    {
                        //不同款式：全部可用+全部不亮
                        SetBtnBordersIsAble(true);
                        _borderStyleGroupPanel.SetAllBorderStyleItemsIsAble(true);
                        _borderStyleGroupPanel.SetBorderStyleItemLight(-1);
                    }
                    else
                    {
                        //相同款式：全可用+一亮
                        SetBtnBordersIsAble(true);
                        _borderStyleGroupPanel.SetAllBorderStyleItemsIsAble(true);

                        // Frame ids are one-based numeric strings, the reverse of
                        // OnPointerEnterItem's id + 1. For example, "3" highlights style index 2.
                        // A non-numeric id would make int.Parse throw.
                        int lightStyleIndex = int.Parse(borderId) - 1;
                        _borderStyleGroupPanel.SetBorderStyleItemLight(lightStyleIndex);
                    }
                }
                else
                {
                    // ，清除全部边框，绘边按钮不可用
                    SetBtnBordersIsAble(false);
                    //让他们都可用//不用可选中，防止位置变动，可用即可
                    _borderStyleGroupPanel.SetAllBorderStyleItemsIsAble(true);
                    _borderStyleGroupPanel.SetBorderStyleItemLight(-1);
                }
            }
        }

        #endregion

        #region 获取选中对象

        protected override void OnSelectedItemsChange(List<BaseInstance> items)
        {
            // A new list is built each time; when items is null the list stays empty and the crop
            // buttons keep their earlier state.
            _itemImageComps = new List<ItemImageComp>();
            if (items != null)
            {
                // Starts from enabled and then disables the crop buttons if any GIF is found.
                BtnSetIsAble(true, _btnImageCut);
                BtnSetIsAble(true,_btnMoreImageCut);
                for (int i = 0; i < items.Count; i++)
                {
                    BaseInstance instance = items[i];
                    ItemImageComp imageComp = instance as ItemImageComp;
                    if (imageComp != null)
                    {
                        this._itemImageComps.Add(imageComp);

                        //GIF图片不可进行图片裁剪
                        if (imageComp.IsGifImage()) {
                            BtnSetIsAble(false, _btnImageCut);
                            BtnSetIsAble(false, _btnMoreImageCut);
                        }
                    }
                }

                //选中多个图片,隐藏快捷裁剪按钮
                if (items.Count > 1) {
                    BtnSetIsAble(false, _btnImageCut);
                    BtnSetIsAble(false,_btnMoreImageCut);
                }
            }
            RefreshPanel();
        }
        #endregion

        #region BtnClearBorderAndBorderFactor
        /// <summary>
        /// 绘边按钮和清除边框按钮
        /// </summary>
        /// <param name="isAble"></param>
        private void SetBtnBordersIsAble(bool isAble)
        {
            BtnSetIsAble(isAble, _btnClearBorder);
            BtnSetIsAble(isAble, _btnBorderFactor);
        }

        private void BtnSetIsAble(bool isAble, Button btn)
        {
            btn.interactable = isAble;
            // Refreshes each MultiSelectBehaviour so the visual state follows the new interactable
            // value.
            var comps = btn.GetComponents<MultiSelectBehaviour>();
            for (int i = 0; i < comps.Length; i++)
            {
                comps[i].RefreshSelectionState();
            }
        }

        private void ClearBorder(ItemImageComp itemImageComp)
        {
            // Removes the frame component and empties the id so GetFrameid reports no frame; each
            // cleared image takes its own page snapshot.
            itemImageComp.frame.DeleteComponent();
            itemImageComp.SetFrameID("");
            SnapShot();
        }

        /// <summary>
        /// 清除边框按钮回调
        /// </summary>
        private void OnBtnClearBordersClick()
        {
            // The recorder is built before any border is removed so it captures the original
            // frames, and EndRecord then captures the cleared state.
            undoRedoItemImageBorder = new UndoRedoItemImageBorder(_itemImageComps);
            foreach (var imageComp in _itemImageComps)
            {
                ClearBorder(imageComp);
            }
            undoRedoItemImageBorder.EndRecord();

            RefreshPanel();
            // The operation is registered only after the refresh, when the recorded end state is
            // complete.
            UndoRedoManager.Instance.AddOperation(undoRedoItemImageBorder);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ImageEditPanel_BorderClear]);
        }
        #endregion

        private void SetBorderById(ItemImageComp itemImageComp, string id, float frameSize)
        {
            // An empty id means no frame, so it goes through ClearBorder, which also takes a
            // snapshot.
            if (id == "")
            {
                ClearBorder(itemImageComp);
            }
            else
            {
                _photoFrameCtrl.PerformPhotoFrame(itemImageComp, id, frameSize);
            }
        }

        /// <summary>
        /// 调节绘边厚度
        /// </summary>
        /// <param name="f"></param>
        private void ChangePercentText(float f)
        {
            // Truncates to a whole percent. Using 100.01 means a float like 0.29f, stored just
            // below 0.29, still gives 29% instead of 28%. Example: 0.5 gives "50%".
            string str = ((int)(f * 100.01)) + "%";
            // The same percent is shown in two places: plainly on the panel, and in brackets on
            // the factor button.
            Text _textShow = _btnBorderFactor.transform.FindDeepChildComponent<Text>("Percent");
            _textPercent.text = str;
            _textShow.text = "(" + str + ")";
        }

        private void ChangeBorderThick(float f)
        {
            if (_itemImageComps != null)
            {
                foreach (var itemImageComp in _itemImageComps)
                {
                    // Applies the slider's current value to every selected image; the argument f
                    // is not read.
                    itemImageComp.SetFrameSize(_sliderThick.value);
                }
            }
        }

        void SetThick(float value)
        {
            // Unlike SetValueWithoutNotify, this triggers OnSliderThickValueChanged and so resizes
            // the frames.
            _sliderThick.value = value;
        }

        private void OnSliderThickValueChanged(float value)
        {
            // Runs on every slider change, including those made by the add and subtract buttons,
            // so the frames follow the slider live.
            ChangePercentText(value);
            ChangeBorderThick(value);
            CheckSliderButtonInteractable(value);
        }

        private void CheckSliderButtonInteractable(float value)
        {
            // Each button is disabled at its own end of the slider range.
            _btnAdd.interactable = value < _sliderThick.maxValue;
            _btnSub.interactable = value > _sliderThick.minValue;
        }

        private void OnSliderPointerUp(PointerEventData pointerEventData)
        {
            // Closes the undo record opened in OnSliderPointerDown, then reports the final value
            // as a percent.
            EndRecortThick();

            Dictionary<string, string> d = new Dictionary<string, string>();
            var percent = ((int)(_sliderThick.value * 100.01)) + "%";
            d.Add("DragValue", percent);
            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ImageEditPanel_BorderThickSet_Drag], d);
        }

        private void OnSliderPointerDown(PointerEventData pointerEventData)
        {
            StartRecordThick();
        }

        private void StartRecordThick()
        {
            // Captures each image's current frame state as the undo starting point.
            undoRedoItemImageThick = new UndoRedoItemImageThick(_itemImageComps);
        }

        private void EndRecortThick()
        {
            // The undo step is added only if a recording was started; the page snapshot is taken
            // either way.
            if (undoRedoItemImageThick != null)
            {
                undoRedoItemImageThick.EndRecord();

                // Reads the resulting factors back from the images so the slider and text reflect
                // what was actually applied.
                RefreshCurrentBorderThick();
                UndoRedoManager.Instance.AddOperation(undoRedoItemImageThick);
            }
            SnapShot();
        }

        private void onBtnAddClick()
        {
            StartRecordThick();
            // Adds a tenth of maxValue and rounds to one decimal. For example, with maxValue 2 and
            // value 1.0, the step is 0.2 and the result is 1.2. Setting value fires the change
            // handler, and Slider clamps the value to its range.
            var value = _sliderThick.value + _sliderThick.maxValue * _sensitive;
            _sliderThick.value = Mathf.RoundToInt(value * 10) * 0.1f;
            EndRecortThick();

            //统计
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("OperateType", "AddOperate");
            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ImageEditPanel_BorderThickSet_Click], d);
        }

        private void onBtnSubClick()
        {
            StartRecordThick();
            // Mirror of the add step: subtracts a tenth of maxValue, rounds to one decimal and
            // relies on Slider to clamp at minValue.
            var value = _sliderThick.value - _sliderThick.maxValue * _sensitive;
            _sliderThick.value = Mathf.RoundToInt(value * 10) * 0.1f;
            EndRecortThick();

            //统计
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("OperateType", "SubOperate");
            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ImageEditPanel_BorderThickSet_Click], d);
        }

        #region 鼠标交互
        void OnMouseDownOutSideThickPanel(ResonseInfo eventinfo)
        {
            // Closes the panel unless the press landed on the panel, the factor button or a child
            // of either. A press with no target closes it as well.
            if (eventinfo.objTarget == null || (eventinfo.objTarget.transform != _thickPanelTrans && !eventinfo.objTarget.transform.IsChildOf(_thickPanelTrans) && eventinfo.objTarget.transform != _btnBorderFactor.transform && !eventinfo.objTarget.transform.IsChildOf(_btnBorderFactor.transform)))
            {
                _thickPanelTrans.gameObject.SetActive(false);
            }
        }
        #endregion

        #region 预览边框

        /// <summary>
        /// 图片加边框
        ///
        /// 鼠标悬浮样式item加边框
        /// </summary>
        /// <param name="id"></param>
        public void OnPointerEnterItem(int id)
        {
            // With no selection recorded yet, hovering does nothing.
            if (_itemImageComps != null)
            {
                //撤销恢复操作
                undoRedoItemImageBorder = new UndoRedoItemImageBorder(_itemImageComps);

                //保存原先的信息，离开时恢复
                _idsBeforeEnterItem = new List<string>();
                foreach (ItemImageComp itemImageComp in _itemImageComps)
                {
                    _idsBeforeEnterItem.Add(itemImageComp.GetFrameid());
                    // id is the zero-based style index; frame ids are one-based strings, and the
                    // preview uses the current slider thickness.
                    _photoFrameCtrl.PerformPhotoFrame(itemImageComp, (id + 1).ToString(), _sliderThick.value);
                }

                // The recorder now holds the pre-hover state as its start and the preview as its
                // end; it is pushed to undo only if the item is clicked.
                undoRedoItemImageBorder.EndRecord();
            }
        }

        public void OnPointerExitItem(int id)
        {
            // Restoring depends on OnPointerEnterItem having run for the same selection, since
            // _idsBeforeEnterItem is read by the same index as _itemImageComps.
            if (!_isItemClick)
            {
                List<ItemDataImage> _borderInfosBeforeMouseEnterItem = undoRedoItemImageBorder?.StartRecordInfo;
                for (int i = 0; i < _itemImageComps.Count; i++)
                {
                    // Each image's earlier frame size is taken from the recorder's start info when
                    // one exists for that index; otherwise the current slider value is used.
                    SetBorderById(_itemImageComps[i], _idsBeforeEnterItem[i], _borderInfosBeforeMouseEnterItem == null || _borderInfosBeforeMouseEnterItem.Count <= i ? _sliderThick.value : _borderInfosBeforeMouseEnterItem[i].Framesize );
                }
            }
            else
            {
                // The click already kept the preview, so this exit skips restoring once and clears
                // the flag.
                _isItemClick = false;
            }
        }

        public void OnPointerClickItem(int id) {
            // Marks the preview as kept so that the following pointer exit does not undo it.
            _isItemClick = true;
            RefreshPanel();
            // Registers the recorder created on hover-enter, whose end state is the frame now
            // applied.
            UndoRedoManager.Instance.AddOperation(undoRedoItemImageBorder);
            SnapShot();

            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("BorderType", id.ToString());
            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ImageEditPanel_BorderSet], d);
        }
        #endregion

        private void SnapShot() {
            // Snapshots only the page currently open in FileManager.
            SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.CurrentPage);
        }

        protected Sprite LoadAbresourceForSprite(string objPath ,string spriteName) {

            Sprite sp = null;
            // The bundle is loaded and unloaded automatically per call, so each refresh of the
            // crop icon loads it again.
            sp = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(objPath, spriteName);
            // On failure this logs an error and returns null, which leaves the crop icon's sprite
            // set to null.
            if (sp == null) {
                LogHelper.Log("##  MenuItem 中的_abCache 加载名为" + spriteName + "的预制体失败,sp为null  ##", LogHelper.LogType.Error);
            }
            return sp;
        }

    }
}
