/*
 * Shows a 3D model preview inside a UI panel. A camera on the UI layer renders the target into a
 * RenderTexture, and this object's RawImage displays that texture over a skybox material loaded
 * from an asset bundle. OnEnter must run before Init, because Init relies on the transform, camera
 * and layer that OnEnter sets up. After that, ShowView and HideView bind and unbind the texture,
 * and OnExit releases it. The slider and reset button only raise ModelInfoEventManager events, and
 * distance updates come back through the same manager. A toggle icon opens or closes an info
 * panel, and drags over that panel move the icon, clamped to the drag area.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PRIRAVEXCommon;
using PriviZo.Statistic;
using System.IO;
using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// This bundle path is the same one OnEnter and InitSkyMaterial later load the switch icons and
    /// sky material from.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/modelcontrolpanel.ab", ResName = "ModelControlPanel.prefab")]
    public class ModelControlPanel : DlgFocusable
    {
        private Button _resetButton;
        private Button _moveButton;
        private RawImage _modelContent;
        private Slider _objScaleSlider;
        private Text _mouse360Text;
        private Text _mousePanorama;
        private Text _mousePanoramaText;
        private Text _resetButtonText;
        /// <summary>
        /// _current and _moveIcon are both found at ModelInfoPanel/SwitchIcon in OnEnter, so they
        /// name the same RectTransform.
        /// </summary>
        private RectTransform _current;
        /// <summary>
        /// This is the panel's own RectTransform. Its rect is cached in _dragSize, and every icon
        /// position is clamped against that cache.
        /// </summary>
        private RectTransform _dragarea;
        private RectTransform _moveIcon;
        private RectTransform _modelInfoPanel;

        private Camera _previewCamera;
        private Transform _mouseInfoPanel;
        private Transform _modelControlPanel;

        private RenderTexture _renderTexture;
        private Skybox _renderSkybox;

        /// <summary>
        /// OnBeginDrag sets this over the info panel. OnEndDrag clears it, or the next switch click
        /// clears it and is swallowed.
        /// </summary>
        private bool _isDraging = false;
        /// <summary>
        /// ResetInfoPanel forces this true and OnSwitchClick flips it. It also decides whether a
        /// drag uses the open or the closed clamp.
        /// </summary>
        private bool _isOpenInfoPanel = false;

        /// <summary>
        /// Holds the drag area's local rect, captured in RestOnStart and ResetInfoPanel. Until then
        /// it is an empty Rect, so the bounds collapse to zero.
        /// </summary>
        private Rect _dragSize;
        private Sprite _switchOpenIcon;
        private Sprite _switchCloseIcon;

        private Vector2 _offset;
        private int _itemModelLayer;

        /// <summary>
        /// These are truncated to int from sizeDelta at the end of the first frame. They are zero
        /// before that, so any positioning done earlier uses zero sizes.
        /// </summary>
        private int _switchIconWidth;
        private int _switchIconHeight;
        private int _infoPanelWidth;
        private int _infoPanelHeight;

        /// <summary>
        /// Filled by the last init-distance event. The reset button returns the slider to the first
        /// value, and the other two become the slider's range.
        /// </summary>
        private float _distanceInitValue;
        private float _distanceMinInitValue;
        private float _distanceMaxInitValue;

        /// <summary>
        /// Added to this panel's GameObject only on the first Init call, together with the render
        /// texture.
        /// </summary>
        CameraViewEasyTouch _viewEasyTouch;

        protected override void OnEnter()
        {
            base.OnEnter();
            _isDraging = false;
            _modelControlPanel = transform;
            // The camera is shared by name: the first panel creates it, and any later panel reuses
            // the one it finds.
            if (GameObject.Find("Preview Camera") == null)
            {
                GameObject camera = new GameObject("Preview Camera");
                _previewCamera = camera.AddComponent<Camera>();
                _previewCamera.transform.AddComponent<Skybox>();
                _itemModelLayer = LayerMask.NameToLayer("UI");
                _previewCamera.clearFlags = CameraClearFlags.Skybox;
                _previewCamera.gameObject.layer = _itemModelLayer;
                _previewCamera.cullingMask = _itemModelLayer;
                _previewCamera.nearClipPlane = 0.01f;
                _previewCamera.farClipPlane = 2000f;
                // A depth of -1 orders this camera before any camera with a higher depth.
                _previewCamera.depth = -1f;
                // The culling mask holds one bit per layer. If NameToLayer returns 5, the mask is
                // 1 << 5 = 32, so only objects on that layer are rendered.
                _previewCamera.cullingMask = 1 << _itemModelLayer;
            }
            else
            {
                // This branch does not set _itemModelLayer. Init later reads it from the found
                // camera's layer.
                _previewCamera = (GameObject.Find("Preview Camera")).GetComponent<Camera>();
            }
            _renderSkybox = _previewCamera.GetComponent<Skybox>();
            _modelContent = GetComponent<RawImage>();
            _dragarea = transform.GetComponent<RectTransform>();
            // The prefab must contain every child path used below. If one is missing, Find returns
            // null and the GetComponent call throws.
            _modelInfoPanel = transform.Find("ModelInfoPanel/Panel").GetComponent<RectTransform>();
            _current = transform.Find("ModelInfoPanel/SwitchIcon").GetComponent<RectTransform>();
            _objScaleSlider = transform.Find("ModelInfoPanel/Panel/Slider").GetComponent<Slider>();
            _mouseInfoPanel = transform.Find("ModelInfoPanel/Panel/MouseInfoPanel").GetComponent<Transform>();
            _mouse360Text = transform.Find("ModelInfoPanel/Panel/MouseInfoPanel/360Text").GetComponent<Text>();
            _mousePanorama = transform.Find("ModelInfoPanel/Panel/MouseInfoPanel/Panorama").GetComponent<Text>();
            _mousePanoramaText = transform.Find("ModelInfoPanel/Panel/MouseInfoPanel/PanoramaText").GetComponent<Text>();

            _resetButton = transform.Find("ModelInfoPanel/Panel/Button").GetComponent<Button>();
            _resetButtonText = transform.Find("ModelInfoPanel/Panel/Button/Text").GetComponent<Text>();

            _moveIcon = transform.Find("ModelInfoPanel/SwitchIcon").GetComponent<RectTransform>();
            _moveButton = transform.Find("ModelInfoPanel/SwitchIcon").GetComponent<Button>();
            // If a load fails, it logs an error and leaves the sprite null. The switch button then
            // gets a null sprite.
            _switchOpenIcon = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/modelcontrolpanel.ab"), "3d-icon-open.png");
            _switchCloseIcon = LoadAbresourceForSprite(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/modelcontrolpanel.ab"), "3d-icon-close.png");

            // Unity's bool conversion makes each check false for a missing or destroyed component,
            // so a listener is only attached when the component exists.
            if (_resetButton)
            {
                _resetButton.onClick.AddListener(OnRestClick);
            }
            if (_moveButton)
            {
                _moveButton.onClick.AddListener(OnSwitchClick);
            }
            if (_objScaleSlider)
            {
                _objScaleSlider.onValueChanged.AddListener(OnSliderValueChange);
            }
            // Subscribed before any distance event can arrive; RemoveEventListener in OnExit
            // undoes this.
            InitEventListener();
            InitSkyMaterial();
            SetLanguage();
        }

        public void Init(GameObject target)
        {
            if (_renderTexture == null)
            {
                RectTransform rectTransform = _modelControlPanel.transform.GetComponent<RectTransform>();
                // The size comes from the panel rect truncated to int; for example, a 640.6 x
                // 360.2 rect gives a 640 x 360 texture. A depth of 0 means the texture has no
                // depth buffer.
                _renderTexture = new RenderTexture((int)rectTransform.rect.width, (int)rectTransform.rect.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
                _viewEasyTouch = _modelControlPanel.gameObject.AddComponent<CameraViewEasyTouch>();

                // Moves the panel's own hierarchy onto the preview layer, using the layer OnEnter
                // stored when it created the camera.
                SetGoLayers(_modelControlPanel.gameObject, _itemModelLayer);
            }
            if (_previewCamera)
            {
                _previewCamera.targetTexture = _renderTexture;
                // Re-reading the layer from the camera covers the case where OnEnter found an
                // existing camera and never set this field. SetGoLayers on the target below then
                // uses it.
                _itemModelLayer = _previewCamera.gameObject.layer;
            }
            // Runs after the camera's target texture is set, so the RawImage and the camera end up
            // sharing the same texture.
            ShowView();
            if (_viewEasyTouch)
            {
                // Needs a non-null target. Init does not check for null before using target here
                // and below.
                _viewEasyTouch.Init(_previewCamera.transform, target.transform);
                // The target must not be null. Its transform is read both here and by SetGoLayers
                // and SetColliderAcvtive below.
                _viewEasyTouch.InitMoveRect(transform);
            }
            SetGoLayers(target, _itemModelLayer);
            // Turns off every collider in the target's active hierarchy while it is being
            // previewed.
            SetColliderAcvtive(target.transform, false);
        }

        private void Start()
        {
            // Sizes are read in a coroutine rather than in Start itself, so they can wait for the
            // first frame to finish.
            StartCoroutine(RestOnStart());
        }
        System.Collections.IEnumerator RestOnStart()
        {
            // Waiting until the end of the frame means rect and sizeDelta are read after the first
            // layout and render, not in the middle of setup.
            yield return new WaitForEndOfFrame();

            _dragSize = _dragarea.rect;
            _switchIconWidth = (int)_moveIcon.sizeDelta.x;
            _switchIconHeight = (int)_moveIcon.sizeDelta.y;

            _infoPanelWidth = (int)_modelInfoPanel.sizeDelta.x;
            _infoPanelHeight = (int)_modelInfoPanel.sizeDelta.y;

            // Opens the info panel and places it using the sizes just cached.
            ResetInfoPanel();
        }

        protected override void SetLanguage()
        {
            // Each text is filled from MultiLanguageDef only if it was found in OnEnter.
            if (_mouse360Text)
            {
                _mouse360Text.text = MultiLanguageDef.Ndr_MouseDragRotation;
            }
            if (_mousePanorama)
            {
                _mousePanorama.text = MultiLanguageDef.Ndr_PanoramicPreview;
            }
            if (_mousePanoramaText)
            {
                _mousePanoramaText.text = MultiLanguageDef.Ndr_MiddleScrollZoom;
            }
            if (_resetButtonText)
            {
                _resetButtonText.text = MultiLanguageDef.Ndr_InitLocation;
                _resetButtonText.SetTextWithEllipsis(88, "...");
            }
        }

        private void ResetInfoPanel()
        {
            _dragSize = _dragarea.rect;
            _isOpenInfoPanel = true;
            // The flag was just set to true, so the close icon is always the one shown here.
            _moveButton.image.sprite = _isOpenInfoPanel ? _switchCloseIcon : _switchOpenIcon;
            _modelInfoPanel.gameObject.SetActive(_isOpenInfoPanel);
            ResetPanelPosition();
            _mouseInfoPanel.gameObject.SetActive(true);
        }

        private void InitSkyMaterial()
        {
            if (_renderSkybox)
            {
                // A failed load returns null, which is then assigned as the skybox material.
                Material mat = LoadAbresourceForMaterial(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/modelcontrolpanel.ab"), "sky1.mat");
                _renderSkybox.material = mat;
            }
        }

        void InitEventListener()
        {
            ModelInfoEventManager.Instance.OnInitScrollDistanceEventHandler += OnInitScrollDistance;
            ModelInfoEventManager.Instance.OnDistanceChangeEventHandler += OnDistanceChange;
        }

        void RemoveEventListener()
        {
            ModelInfoEventManager.Instance.OnInitScrollDistanceEventHandler -= OnInitScrollDistance;
            ModelInfoEventManager.Instance.OnDistanceChangeEventHandler -= OnDistanceChange;
        }

        private void OnSliderValueChange(float value)
        {
            ModelScrollWhellEventArgs eventArg = new ModelScrollWhellEventArgs();
            eventArg.value = value;
            // The slider's range comes from OnInitScrollDistance, so the value sent here lies
            // between the minimum and maximum distances last received.
            ModelInfoEventManager.Instance.ScrollWhellWeakEvent.Raise(this, eventArg);
        }

        void OnDistanceChange(object sender, ModelDistanceChangeEventArgs e)
        {
            if (_objScaleSlider)
            {
                // Setting the slider value fires onValueChanged, which raises the wheel event
                // again. Skipping near-equal values keeps an incoming distance from echoing back
                // endlessly.
                if (!Mathf.Approximately(_objScaleSlider.value, e.distance))
                {
                    _objScaleSlider.value = e.distance;
                }
            }
        }

        void OnInitScrollDistance(object sender, ModelInitScrollDistanceEventArgs e)
        {
            _distanceInitValue = e.distance;
            _distanceMinInitValue = e.minDistance;
            _distanceMaxInitValue = e.maxDistance;

            if (_objScaleSlider)
            {
                // Min and max are set before value, so the value is clamped to the new range. For
                // example, with min 1, max 10 and distance 5, the slider shows 5 even if the old
                // range excluded it.
                _objScaleSlider.minValue = _distanceMinInitValue;
                _objScaleSlider.maxValue = _distanceMaxInitValue;
                _objScaleSlider.value = _distanceInitValue;
            }
        }

        private void OnRestClick()
        {
            _objScaleSlider.value = _distanceInitValue;
            // Raised explicitly because the assignment above fires no change event when the slider
            // already holds the initial value.
            OnSliderValueChange(_distanceInitValue);
            // The rotation reset carries no data, so EventArgs.Empty is passed.
            ModelInfoEventManager.Instance.RestRotationWeakEvent.Raise(this, EventArgs.Empty);
            ResetPanelPosition();
            // Records one reset-location use with the statistics manager.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Init_Location]);
        }

        private void ResetPanelPosition()
        {
            if (_current != null && _dragarea != null && _modelInfoPanel != null)
            {
                // Integer math, with an icon 40 wide and a panel 200 x 300: the icon goes to (-20
                // - 22, 300 * 2 / 3) = (-42, 200), and the panel to (-100, 150).
                _current.anchoredPosition = new Vector2(-_switchIconWidth / 2 - 22, _infoPanelHeight * 2 / 3);
                int x = -_infoPanelWidth / 2;
                int y = _infoPanelHeight / 2;
                _modelInfoPanel.anchoredPosition = new Vector2(x, y);
            }
        }

        private void OnSwitchClick()
        {
            // A drag flag still set turns this click into nothing but clearing the flag, so the
            // panel is not toggled.
            if (_isDraging)
            {
                _isDraging = false;
                return;
            }
            _isOpenInfoPanel = !_isOpenInfoPanel;
            _moveButton.image.sprite = _isOpenInfoPanel ? _switchCloseIcon : _switchOpenIcon;
            _modelInfoPanel.gameObject.SetActive(_isOpenInfoPanel);

            if (_isOpenInfoPanel)
            {
                // Only on opening: it places the panel on whichever side of the icon fits inside
                // the drag area.
                ResetOpenBoundPosition();
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Show_OperateView]);
            }
            else
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Hide_OperateView]);
            }
        }

        protected Sprite LoadAbresourceForSprite(string objPath, string spriteName)
        {
            Sprite sp = null;

            // Returns null when the asset is not found, after logging an error; callers get that
            // null back.
            sp = LoadAssetsByAssetBundle.Instance.LoadAsset<Sprite>(objPath, spriteName, true, false, null);
            if (sp == null)
            {
                LogHelper.Log("##  ModelControl 中的_abCache 加载名为" + spriteName + "的预制体失败,sp为null  ##", LogHelper.LogType.Error);
            }

            return sp;
        }

        protected Material LoadAbresourceForMaterial(string objPath, string spriteName)
        {
            Material mat = null;

            mat = LoadAssetsByAssetBundle.Instance.LoadAsset<Material>(objPath, spriteName, true, false, null);
            if (mat == null)
            {
                LogHelper.Log("##  ModelControl 中的_abCache 加载名为" + spriteName + "的预制体失败,sp为null  ##", LogHelper.LogType.Error);
            }

            return mat;
        }

        /// <summary>
        /// Keeps the panel at the same absolute offset from the icon, mirrored on any axis where it
        /// would leave the drag area. Since _current and _moveIcon are the same transform,
        /// currentPosition is the icon position. Take the icon at (-42, 200), the panel at (-100,
        /// 150) giving dire (-58, -50), and a drag area of 800 x 600 with xMin -400 and yMax 300.
        /// The right check fires (-42 + 58 + 100 = 116 &gt; 0), so x becomes -42 - 58 = -100.
        /// Neither y check fires, so y stays 150.
        /// </summary>
        private void ResetOpenBoundPosition()
        {
            Vector2 currentPosition = _current.anchoredPosition;
            Vector2 panelPosition = _modelInfoPanel.anchoredPosition;
            Vector2 moveIconPosition = _moveIcon.anchoredPosition;
            Vector2 dire = panelPosition - moveIconPosition; //panelPosition= moveIconPosition+ panelDirection
            float directionX = panelPosition.x;
            float directionY = panelPosition.y;
            if (currentPosition.x - (int)Mathf.Abs(dire.x) - _infoPanelWidth / 2 < _dragSize.xMin - (_dragSize.width / 2))
            {
                directionX = moveIconPosition.x + (int)Mathf.Abs(dire.x);
            }
            // If both horizontal checks fire, this later one wins. The same holds for the two
            // vertical checks.
            if (currentPosition.x + (int)Mathf.Abs(dire.x) + _infoPanelWidth / 2 > _dragSize.xMin + (_dragSize.width / 2))
            {
                directionX = moveIconPosition.x - (int)Mathf.Abs(dire.x);
            }
            if (currentPosition.y - (int)Mathf.Abs(dire.y) - _infoPanelHeight / 2 < _dragSize.yMax - _dragSize.height / 2)
            {
                directionY = moveIconPosition.y + (int)Mathf.Abs(dire.y);
            }
            if (currentPosition.y + (int)Mathf.Abs(dire.y) + _infoPanelHeight / 2 > _dragSize.yMax + _dragSize.height / 2)
            {
                directionY = moveIconPosition.y - (int)Mathf.Abs(dire.y);
            }
            _modelInfoPanel.anchoredPosition = new Vector2(directionX, directionY);
        }

        protected override void OnExit()
        {
            base.OnExit();

            // The render texture is released and destroyed here. The camera and touch component
            // are not destroyed; only their references are dropped.
            if (_renderTexture != null)
            {
                // The camera is detached first, so it does not keep rendering into a texture that
                // is about to be destroyed.
                if (_previewCamera != null && _previewCamera.targetTexture == _renderTexture)
                {
                    _previewCamera.targetTexture = null;
                }
                _renderTexture.Release();
                // Release frees the GPU memory and Destroy removes the asset object. The field is
                // then cleared so the next Init creates a fresh texture.
                Destroy(_renderTexture);
                _renderTexture = null;
            }
            if (_viewEasyTouch != null)
            {
                _viewEasyTouch = null;
            }
            if (_previewCamera != null)
            {
                _previewCamera = null;
            }
            // Pairs with InitEventListener in OnEnter.
            RemoveEventListener();
        }

        public void HideView()
        {
            // Hides the preview and clears both the RawImage texture and the touch controller's
            // target. The texture and camera are left in place for ShowView to reuse.
            gameObject.SetActive(false);
            if (_modelContent != null)
            {
                _modelContent.texture = null;
            }
            if (_viewEasyTouch)
            {
                _viewEasyTouch.SetTarget(null);
            }
        }

        public void OnDestroyView()
        {
            // HideView has to run first, because it uses _viewEasyTouch, which OnExit then drops.
            HideView();
            OnExit();
        }

        public void ShowView()
        {
            gameObject.SetActive(true);
            if (_modelContent != null)
            {
                // Before Init this is still null, so the RawImage shows no texture.
                _modelContent.texture = _renderTexture;
                _previewCamera.targetTexture = _renderTexture;
            }
        }

        private void OnOpenDraging(PointerEventData eventData)
        {
            Vector2 localPoint;
            // Passing a null camera treats the screen point as overlay-canvas space. Nothing moves
            // if the point cannot be mapped into the drag area.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_dragarea, eventData.position, null, out localPoint))
            {
                Vector2 currentPosition = localPoint + _offset;
                Vector2 panelPosition = _modelInfoPanel.anchoredPosition;
                Vector2 moveIconPosition = _moveIcon.anchoredPosition;
                Vector2 dire = panelPosition - moveIconPosition; //panelPosition= moveIconPosition+ panelDirection
                // The clamp uses the panel's current offset from the icon, so the panel's whole
                // extent stays inside the area, not just the icon.
                OpenBoundPosition(dire, ref currentPosition);
                _current.anchoredPosition = currentPosition;
            }
        }

        private void OpenBoundPosition(Vector2 dire, ref Vector2 currentPosition)
        {
            // This works out how far the icon plus panel reach on each side. If the panel is to
            // the left of the icon (dire.x < 0), the left extent is |dire.x| plus half the panel
            // width and the right extent is half the icon width. For example, dire (-58, -50) with
            // a 200 x 300 panel and a 40 x 40 icon gives left 158, right 20, down 200 and up 20.
            int width = dire.x < 0 ? (int)Mathf.Abs(dire.x) + _infoPanelWidth / 2 : _switchIconWidth / 2;
            int width1 = dire.x < 0 ? _switchIconWidth / 2 : (int)Mathf.Abs(dire.x) + _infoPanelWidth / 2;
            int height = dire.y < 0 ? (int)Mathf.Abs(dire.y) + _infoPanelHeight / 2 : _switchIconHeight / 2;
            int height1 = dire.y < 0 ? _switchIconHeight / 2 : (int)Mathf.Abs(dire.y) + _infoPanelHeight / 2;
            CalculateBounds(width, width1, height, height1, ref currentPosition);
        }

        /// <summary>
        /// Clamps a position so that the given extents stay within the range xMin - width/2 to xMin
        /// + width/2 and yMax - height/2 to yMax + height/2. For an 800 x 600 area with xMin -400
        /// and yMax 300, that range is x from -800 to 0 and y from 0 to 600. With x = -790 and a
        /// left extent of 220, x becomes -800 + 220 = -580.
        /// </summary>
        private void CalculateBounds(int width, int width1, int height, int height1, ref Vector2 currentPosition)
        {
            if (currentPosition.x - width <= _dragSize.xMin - (_dragSize.width / 2))
            {
                currentPosition.x = _dragSize.xMin - (_dragSize.width / 2) + width;
            }
            // When the area is too small for both extents, this right-side clamp runs last and
            // wins; the top clamp likewise wins over the bottom.
            if (currentPosition.x + width1 >= _dragSize.xMin + (_dragSize.width / 2))
            {
                currentPosition.x = _dragSize.xMin + (_dragSize.width / 2) - width1;
            }
            if (currentPosition.y - height <= _dragSize.yMax - (_dragSize.height / 2))
            {
                currentPosition.y = _dragSize.yMax - (_dragSize.height / 2) + height;
            }
            if (currentPosition.y + height1 >= _dragSize.yMax + (_dragSize.height / 2))
            {
                currentPosition.y = _dragSize.yMax + (_dragSize.height / 2) - height1;
            }
        }

        private void OnCloseDraging(PointerEventData eventData)
        {
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_dragarea, eventData.position, null, out localPoint))
            {
                Vector2 currentPosition = localPoint + _offset;
                int width = _switchIconWidth / 2;
                int height = _switchIconHeight / 2;
                // With the panel closed, only the icon's own half size is kept inside the area,
                // the same on every side.
                CalculateBounds(width, width, height, height, ref currentPosition);
                _current.anchoredPosition = currentPosition;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // A zero delta is ignored here, and the same guard appears in OnBeginDrag and
            // OnEndDrag.
            if (eventData.delta == Vector2.zero)
                return;

            // pointerEnter can be null when the pointer is off every UI element. Only drags over
            // the info panel or its children move the icon.
            if (eventData.pointerEnter != null && (eventData.pointerEnter.transform == _modelInfoPanel.transform || eventData.pointerEnter.transform.IsChildOf(_modelInfoPanel.transform)))
            {
                if (_isOpenInfoPanel)
                {
                    // The open panel moves with the icon, so the clamp must include the panel's
                    // offset and size.
                    OnOpenDraging(eventData);
                }
                else
                {
                    OnCloseDraging(eventData);
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.delta == Vector2.zero)
                return;

            // The flag is only set when the drag starts over the info panel or one of its
            // children.
            if (eventData.pointerEnter != null && (eventData.pointerEnter.transform == _modelInfoPanel.transform || eventData.pointerEnter.transform.IsChildOf(_modelInfoPanel.transform)))
            {
                _isDraging = true;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.delta == Vector2.zero)
                return;

            if (eventData.pointerEnter != null && (eventData.pointerEnter.transform == _modelInfoPanel.transform || eventData.pointerEnter.transform.IsChildOf(_modelInfoPanel.transform)))
            {
                _isDraging = false;
            }
        }

        /// <summary>
        /// 设置模型以及子模型的碰撞器
        /// </summary>
        private void SetColliderAcvtive(Transform target, bool active)
        {
            // Called without includeInactive, so colliders on inactive children are skipped and
            // keep their state.
            Collider[] colliders = target.GetComponentsInChildren<Collider>();
            foreach (var collider in colliders)
            {
                collider.enabled = active;
            }
        }

        /// <summary>
        /// 给该目标以及子目标设置层
        /// </summary>
        private void SetGoLayers(GameObject go, int layer)
        {
            try
            {
                // Includes go itself and its active children; inactive children keep their layer.
                Transform[] ts = go.GetComponentsInChildren<Transform>();
                for (int i = 0; i < ts.Length; i++)
                {
                    ts[i].gameObject.layer = layer;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from a null go, is logged and swallowed, so the
                // caller carries on.
                Debug.LogError(ex.ToString());
            }

        }
    }
}
