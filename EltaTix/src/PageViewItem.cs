/*
 * Drives one page thumbnail row: a left column with the page number and a transition-effect
 * button, and a right column with the page snapshot, a selection background, a hover highlight and
 * a black mask with a spinning loading icon. InitAwakeItem finds these children by path, and until
 * it runs, the members that check for null do nothing. The visibility callbacks request a snapshot
 * and attach a material when the row is shown, and drop both when it is hidden, skipping that work
 * during a drag. Selection recolors the number, and hover scales the right column and shows the
 * button through Emphasize.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace EltaTix
{
    public class PageViewItem : UIDragItem
    {
        private RectTransform rectTrans;
        private RectTransform transLeftContainer;
        private RectTransform transRightContainer;
        private RectTransform rectTransViewContainer;

        private Text textNumber;
        private Transform _bgTran;
        private RawImage _rawImage;
        private Button _btnTransition;
        private GameObject _loadingObj;
        private GameObject _bgBlack;
        private GameObject _highLightedBg;

        private bool _loadingRotateFlag = false;

        /// <summary>
        /// Reads false when the mask object was never found. Setting it toggles the mask and the
        /// spinner flag that Update reads, and the flag changes even when the mask object is
        /// missing.
        /// </summary>
        public bool MaskEnabled
        {
            get
            {
                bool bResult = false;

                if (_bgBlack != null)
                {
                    bResult = _bgBlack.activeSelf;
                }

                return bResult;
            }
            set
            {
                if (_bgBlack != null)
                {
                    _bgBlack.SetActive(value);
                }

                _loadingRotateFlag = value;
            }
        }

        /// <summary>
        /// The snapshot texture comes from the raw image, as do the rect and position below; before
        /// InitAwakeItem finds the image they fall back to null, an empty rect at the origin and
        /// Vector3.zero.
        /// </summary>
        public override Texture ItemSnapshot {
            get
            {
                if (_rawImage != null)
                {
                    return _rawImage.texture;
                }

                return null;
            }
        }

        public override Rect ItemSnapshotRect
        {
            get
            {
                if (_rawImage != null)
                {
                    return _rawImage.rectTransform.rect;
                }

                return Rect.MinMaxRect(0, 0, 0, 0);
            }
        }

        public override Vector3 ItemSnapshotPosition
        {
            get
            {
                if (_rawImage != null)
                {
                    return _rawImage.rectTransform.position;
                }

                return Vector3.zero;
            }
        }

        /// <summary>
        /// Only the change from hidden to shown does work, so repeated calls don't reload. During a
        /// drag the row is only marked visible: no snapshot is requested and no material is
        /// attached.
        /// </summary>
        public override void OnVisible()
        {
            if (!IsVisiable)
            {
                IsVisiable = true;
                base.OnVisible();

                if (!IsDraging)
                {
                    LoadResource();

                    // If the shader lookup returns null, the image keeps its current material;
                    // otherwise a new material instance is made on every hidden-to-shown change.
                    Shader cShader = SylaTec.ShaperHelper.GetShader("SSAA1");
                    if (cShader != null)
                    {
                        Material pMaterial = new Material(cShader);
                        _rawImage.material = pMaterial;
                    }
                }
            }

            //  不管可见不可见 都需要先设置显示或者隐藏 需要重复展示高亮选中效果
            ShowContainer(true);
        }

        /// <summary>
        /// Mirrors OnVisible. Only the change from shown to hidden clears the texture and material,
        /// and during a drag the clearing is skipped, so the dragged row keeps its snapshot.
        /// </summary>
        public override void OnInvisible()
        {
            if (IsVisiable)
            {
                IsVisiable = false;
                base.OnInvisible();

                if (!IsDraging)
                {
                    FreeResource();

                    if (_rawImage.material != null)
                    {
                        _rawImage.material = null;
                    }
                }
            }

            //  不管可见不可见 都需要先设置显示或者隐藏 需要重复展示高亮选中效果
            ShowContainer(false);
        }

        /// <summary>
        /// Only asks the snapshot helper to render this page now; it never assigns a texture
        /// itself. Nothing happens when the image is missing or the tree data does not hold a page
        /// instance.
        /// </summary>
        public void LoadResource()
        {
            if (_rawImage != null)
            {
                if (treeData != null && treeData.data != null && treeData.data is PriviZo.PPTPage.PageInstance)
                {
                    PriviZo.PPTPage.PageInstance pInstance = treeData.data as PriviZo.PPTPage.PageInstance;
                    SylaTec.SnapshotHelper.SnapshotPageImmediately(pInstance);
                }
            }
        }

        /// <summary>
        /// The unused-asset unload runs only when a texture was attached, so calling this on an
        /// already empty row does nothing.
        /// </summary>
        public void FreeResource()
        {
            if (_rawImage != null && _rawImage.texture != null)
            {
                _rawImage.texture = null;

                SylaTec.AssetUnloadHelper.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// The old texture is detached before unused assets are unloaded, so a previous snapshot
        /// that nothing else references can be released. Passing null empties the image.
        /// </summary>
        public void SetSnapshot(Texture texture)
        {
            if (_rawImage != null)
            {
                _rawImage.texture = texture;
                SylaTec.AssetUnloadHelper.UnloadUnusedAssets();
            }
        }


        /// <summary>
        /// Turns the loading icon 5 degrees per frame about the negative z axis, so the spin speed
        /// follows the frame rate, not elapsed time.
        /// </summary>
        void Update()
        {
            if (_loadingRotateFlag && _loadingObj != null)
            {
                _loadingObj.transform.Rotate(Vector3.back * 5, Space.Self);
            }
        }

        public class PageItemEvent : UnityEvent<PageViewItem>
        {

        }

        /// <summary>
        /// Children are found by fixed paths, so renaming any of them in the prefab makes the
        /// chained lookups throw. After wiring the transition button and its hover tip, this sizes
        /// the row, sets the mask from the page's parse state, reapplies the inherited selection
        /// state and shows the page's position within its file.
        /// </summary>
        protected override void InitAwakeItem()
        {
            base.InitAwakeItem();

            //  根节点
            rectTrans = this.transform as RectTransform;

            //  左侧区域
            transLeftContainer = this.transform.Find("LeftContainer") as RectTransform;
            //  右侧区域
            transRightContainer = this.transform.Find("RightContainer") as RectTransform;

            //  编号 + 章节标识
            textNumber = transLeftContainer.Find("Top/Number").GetComponent<Text>();

            //  视图容器
            rectTransViewContainer = transRightContainer.Find("ViewContainer").GetComponent<RectTransform>();
            //  高亮背景
            _bgTran = rectTransViewContainer.Find("BG");
            //  页面缩略图显示和页面效果
            _rawImage = rectTransViewContainer.Find("Icon").GetComponent<RawImage>();
            //  页面懒加载的显示区域
            _loadingObj = transRightContainer.Find("BG_Black/Load").gameObject;
            _bgBlack = transRightContainer.Find("BG_Black").gameObject;

            //  切页效果
            _btnTransition = transLeftContainer.Find("Bottom/BtnTransition").GetComponent<Button>();
            _btnTransition.onClick.AddListener(OnTransition);
            MouseHoverTip.AddMouseHoverTip(_btnTransition.gameObject, MultiLanguageDef.PAGE_THUMBNAIL_CHANGE_EFFECT, TextAnchor.MiddleLeft, true);

            _highLightedBg = rectTransViewContainer.Find("HighLightedBG").gameObject;
            _highLightedBg.SetActive(false);

            UIRatioFix rightFix = transRightContainer.GetComponent<UIRatioFix>();
            if (rightFix == null)
            {
                rightFix = transRightContainer.gameObject.AddComponent<UIRatioFix>();
                // The 103:95 ratio applies only to a fixer added here; an existing fixer keeps its
                // configured ratio, but it still gets the Height fix type.
                rightFix.SetRatio(103, 95);
            }
            rightFix.SetFixType(UIRatioFixType.Height);

            UIRatioFix rectFix = this.transform.GetComponent<UIRatioFix>();
            if (rectFix == null)
            {
                rectFix = this.transform.gameObject.AddComponent<UIRatioFix>();
                rectFix.SetRatio(135, 95);
            }
            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 135);
            rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 95);

            if (treeData != null && treeData.data != null && treeData.data is PriviZo.PPTPage.PageInstance)
            {
                // The mask and spinner stay on while the parse manager reports this page as still
                // parsing.
                MaskEnabled = SylaTec.LO.LOParseManager.Instance.CheckPageParsing(((PriviZo.PPTPage.PageInstance)treeData.data).PageID);
            }

            SetSelectSyle(isSelected);

            if (treeData != null && treeData.data != null && treeData.data is PriviZo.PPTPage.PageInstance)
            {
                PriviZo.PPTPage.PageInstance pageData = treeData.data as PriviZo.PPTPage.PageInstance;
                PriviZo.PPTFile.FileInstance fileData = GalroRo.FileManager.Instance.GetFileByPage(pageData);              
                int pageIndex = GalroRo.FileManager.Instance.GetPageIndex(fileData, pageData);
                // The page index is zero-based and the label is one-based, so index 0 shows 1.
                SetNumber(pageIndex + 1);
            }
        }

        /// <summary>
        /// Unity calls this when the row's rect size changes, which can happen before
        /// InitAwakeItem, hence the null check. The right column gets the row width minus the left
        /// column and a 6-unit gap, and the full row height: a 135-wide row with a 26-wide left
        /// column gives 103. The ratio fixer then reapplies its constraint.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {
            if (transRightContainer != null)
            {
                transRightContainer.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTrans.rect.width - transLeftContainer.rect.width - 6);
                transRightContainer.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTrans.rect.height);

                UIRatioFix rightFix = transRightContainer.GetComponent<UIRatioFix>();
                if (rightFix != null)
                {
                    rightFix.DoFix();
                }
            }
        }

        public override void Select()
        {
            base.Select();

            SetSelectSyle(true);
        }

        public override void Deselect()
        {
            base.Deselect();

            SetSelectSyle(false);
        }

        /// <summary>
        /// The parameter hides the inherited field of the same name. A selected row gets an amber
        /// number (248,187,67) and the BG object; an unselected row gets white and no BG. The hover
        /// highlight is hidden in both cases, so a selection change clears the highlight but not
        /// the hover scale.
        /// </summary>
        private void SetSelectSyle(bool isSelected)
        {
            if (textNumber != null)
            {
                if (isSelected)
                {
                    textNumber.color = new Color32(248, 187, 67, 255);
                }
                else
                {
                    textNumber.color = new Color32(255, 255, 255, 255);
                }
            }

            if (_bgTran != null)
            {
                _bgTran.gameObject.SetActive(isSelected);
            }

            if (_highLightedBg != null)
            {
                _highLightedBg.SetActive(false);
            }
        }

        private void OnTransition()
        {
            onTransition.Invoke(this);
        }

        //  切页效果 20200506
        private PageItemEvent _onTransition = new PageItemEvent();

        /// <summary>
        /// Listeners get this row when its transition button is clicked. The setter replaces the
        /// whole event object, so listeners added to the old one stop firing.
        /// </summary>
        public PageItemEvent onTransition
        {
            get
            {
                return _onTransition;
            }
            set
            {
                _onTransition = value;
            }
        }

        /// <summary>
        /// Font size follows the length of the label: 7 gets 17, 42 gets 14 and 123 gets 10, while
        /// four or more characters keep the current size. A number of 0 is still shown, but it is
        /// also logged as an error with the current stack trace.
        /// </summary>
        public void SetNumber(int pageNumber)
        {
            if (textNumber != null)
            {
                textNumber.text = pageNumber.ToString();
                if (pageNumber == 0)
                {
                    var st = new System.Diagnostics.StackTrace();
                    LogHelper.LogError(string.Format("PageViewItem page number is 0\r\n{0}", st.ToString()));
                }

                switch (textNumber.text.Length)
                {
                    case 1:
                        textNumber.fontSize = 17;
                        break;
                    case 2:
                        textNumber.fontSize = 14;
                        break;
                    case 3:
                        textNumber.fontSize = 10;
                        break;
                }
            }
        }

        public void SetDraggingStyle()
        {
            if (textNumber != null)
            {
                textNumber.gameObject.SetActive(false);
            }
        }

        public void SetOnDragEndStyle()
        {
            if (textNumber != null)
            {
                textNumber.gameObject.SetActive(true);
            }
        }

        public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            Emphasize(false);
        }

        /// <summary>
        /// Hovering tweens the right column to 1.1 times its current scale over 0.2 seconds and
        /// shows the highlight. The transition button appears only if the UI manager reports that
        /// item as active. Leaving tweens the scale back to exactly Vector3.one and hides the
        /// button and highlight.
        /// </summary>
        public void Emphasize(bool isHov)
        {
            if (isHov)
            {
                if (transRightContainer != null)
                {
                    transRightContainer.DOScale(transRightContainer.localScale * 1.1f, 0.2f);
                }

                if (_btnTransition != null)
                {
                    _btnTransition.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("PageViewItemBtnTransition"));
                }

                if (_highLightedBg != null)
                {
                    _highLightedBg.SetActive(true);
                }
            }
            else
            {
                if (transRightContainer != null)
                {
                    transRightContainer.DOScale(Vector3.one, 0.2f);
                }

                if (_btnTransition != null)
                {
                    _btnTransition.gameObject.SetActive(false);
                }

                if (_highLightedBg != null)
                {
                    _highLightedBg.SetActive(false);
                }
            }
        }

        /// <summary>
        /// On enter, emphasis is applied only when the owning tree is a UIListTreeCtrl that is not
        /// dragging, so rows passed over during a drag are not highlighted. Exit removes emphasis
        /// regardless of drag state.
        /// </summary>
        public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);

            if (tree != null && (tree as UIListTreeCtrl) != null)
            {
                if (!(tree as UIListTreeCtrl).isDragging)
                {
                    Emphasize(true);
                }
            }
        }

        public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnPointerExit(eventData);

            if (tree != null && (tree as UIListTreeCtrl) != null)
            {
                Emphasize(false);
            }
        }

        /// <summary>
        /// Both visibility callbacks call this every time, even when the state has not changed, so
        /// the columns are set to shown or hidden on each call.
        /// </summary>
        private void ShowContainer(bool show)
        {
            transLeftContainer?.gameObject.SetActive(show);
            transRightContainer?.gameObject.SetActive(show);
        }
    }
}
