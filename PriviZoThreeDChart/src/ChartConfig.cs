/*
 * Holds one shared set of chart settings: fixed node names, layout sizes and paddings set in the
 * inspector, runtime flags, and resources loaded from an asset bundle. The material and
 * control-object getters load the bundle on first use from AssetbundlePath. LoadAssets opens the
 * bundle only while none is held, then reads the control prefab, the cursor texture and three
 * materials in that order, and unloads the bundle at the end. Two control objects are cloned from
 * one prefab on demand, and HideControl parks them so the same instances can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 图表配置类
    /// </summary>
    public class ChartConfig : SingletonBase<ChartConfig>
    {
        #region 常量字段
        public const string DrawAreaNodeName = "DrawArea";
        public const string DrawAreaTextNode = "DrawAreaTextNode";
        public const string TitleNode = "Title";
        public const string HistogramNode = "Histogram";
        public const string HistogramModelNode = "HistogramModel";
        public const string LineChartNode = "LineChart";
        public const string LineChartLineNode = "LineNode";
        public const string LineChartControlNode = "LineControlNode";
        public const string LineChart3DSingleNode = "LineSingleNode";
        public const string PieChartNode = "PieChart";
        public const string PieChartSectorNode = "SectorNode";
        public const string LegendTextNode = "LegendText";
        public const float Part3 = 0.3333333f;
        #endregion
        /// <summary>
        /// asset bundle 的路径
        /// </summary>
        public string AssetbundlePath = string.Empty;

        /// <summary>
        /// NonSerialized keeps Unity serialization from replacing these seven defaults, so they
        /// come only from this initializer or from code that assigns the public array.
        /// </summary>
        [System.NonSerialized]
        public Color[] chartColors = new Color[]
                                         {
                                             Color.red, Color.green, Color.blue,
                                             Color.yellow, Color.magenta, Color.cyan, Color.grey
                                         };

        #region 序列化字段
        /// <summary>
        /// Set in the inspector, but LoadControlObject overwrites it with the bundle's prefab, or
        /// with null if the bundle lacks that path.
        /// </summary>
        [SerializeField]
        private GameObject _controlPrefab;

        /// <summary>
        /// The serialized values from here down are defaults that a scene or prefab may override;
        /// code reads each one only through the matching read-only property further down.
        /// </summary>
        [SerializeField]
        private float _chartDepth = 30;

        [SerializeField]
        private float _defaultDrawAreaPadding = 3f;

        [SerializeField]
        private float _titleYPadding = 10f;

        [SerializeField]
        private float _chartDataColumnTextSize = 14f;

        [SerializeField]
        private float _legendYPadding = 3f;

        [SerializeField]
        private float _legendItemPadding = 17.4f;

        [SerializeField]
        private float _barPaddingPercent = 0.06f;

        [SerializeField]
        private float _axisTextSize = 14f;

        [SerializeField]
        private float _axisTextPadding = 8.7f;

        [SerializeField]
        private float _axisDepth = 1f;

        [SerializeField]
        private float _axisModelPadding = 10f;

        [SerializeField]
        private float _gridLineRadius = 0.8f;

        [SerializeField]
        private float _legendTextSize = 14f;

        [SerializeField]
        private float _titleTextSize = 20f;

        [SerializeField]
        private float _lineChartWidth = 3f;

        [SerializeField]
        private float _pieChartPaddingAngle = 5f;
        #endregion
        #region 字段 

        /// <summary>
        /// Both clones are created lazily by ControlObject and ControlObject2 and then kept for
        /// reuse; HideControl deactivates them but does not destroy them.
        /// </summary>
        private GameObject _controlObj;
        private GameObject _controlObj2;
        private string _assetPath;
        private AssetBundle _assetbundle;
        /// <summary>
        /// Static, so every instance shares one cursor; it is set by LoadCursor or through the
        /// CursorTexture setter.
        /// </summary>
        private static Texture2D _cursorTexture;
        private Material _chartGradientMaterial;
        private Material _lineChartColorMaterial;
        private Material _axisMaterial;
        private List<ItemChart> _chartList = new List<ItemChart>();
        /// <summary>
        /// Both flags start true and change only through their property setters.
        /// </summary>
        private bool _isOpenedPPT = true;
        private bool _isChart3D = true; //开始时设定为3d图表
        #endregion
        #region 属性
        /// <summary>
        /// The setter swaps the list reference itself, so code still holding the old list will not
        /// see items added to the new one.
        /// </summary>
        public List<ItemChart> ChartList
        {
            get
            {
                return this._chartList;
            }
            set
            {
                this._chartList = value;
            }
        }
        public bool IsOpenedPPT
        {
            get
            {
                return this._isOpenedPPT;
            }
            set
            {
                this._isOpenedPPT = value;
            }
        }
        public bool IsChart3D
        {
            get
            {
                return _isChart3D;
            }
            set
            {
                _isChart3D = value;
            }
        }
        public float chartDepth
        {
            get
            {
                return _chartDepth;
            }
        }
        public float defaultDrawAreaPadding
        {
            get
            {
                return _defaultDrawAreaPadding;
            }
        }

        public float titleYPadding
        {
            get
            {
                return _titleYPadding;
            }
        }

        public float chartDataColumnTextSize
        {
            get
            {
                return _chartDataColumnTextSize;
            }
        }

        public float legendYPadding
        {
            get
            {
                return _legendYPadding;
            }
        }

        public float legendItemPadding
        {
            get
            {
                return _legendItemPadding;
            }
        }

        public float barPaddingPercent
        {
            get
            {
                return _barPaddingPercent;
            }
        }

        public float axisTextSize
        {
            get
            {
                return _axisTextSize;
            }
        }

        public float axisTextPadding
        {
            get
            {
                return _axisTextPadding;
            }
        }

        public float legendTextSize
        {
            get
            {
                return _legendTextSize;
            }
        }

        public float titleTextSize
        {
            get
            {
                return _titleTextSize;
            }
        }

        public float axisDepth
        {
            get
            {
                return _axisDepth;
            }
        }

        public float axisModelPadding
        {
            get
            {
                return _axisModelPadding;
            }
        }

        public float gridLineRadius
        {
            get
            {
                return _gridLineRadius;
            }
        }

        public float lineChartWidth
        {
            get
            {
                return _lineChartWidth;
            }
        }

        public float pieChartPaddingAngle
        {
            get
            {
                return _pieChartPaddingAngle;
            }
        }
        #region 静态字段
        /// <summary>
        /// Static and mutable; ChartControlBase.Awake stamps ChartControlTag onto every control
        /// object, so changing the string changes the tag later objects get.
        /// </summary>
        public static string ChartTag = "TagChart";
        public static string ChartDataColumnTag = "TagChartDataColumn";
        public static string ChartControlTag = "TagChartControl";
        public static bool IsEdit = true;
        #endregion

        public static Texture2D CursorTexture
        {
            get
            {
                return _cursorTexture;
            }
            set
            {
                _cursorTexture = value;
            }
        }

        /// <summary>
        /// A null material triggers a bundle load first, but the result can still be null if the
        /// bundle could not be opened or does not contain the material.
        /// </summary>
        public Material ChartGradientMaterial
        {
            get
            {
                if (this._chartGradientMaterial == null)
                {
                    LoadAssets();
                }
                return this._chartGradientMaterial;
            }
        }

        public Material LineChartColorMaterial
        {
            get
            {
                if (this._lineChartColorMaterial == null)
                {
                    LoadAssets();
                }
                return this._lineChartColorMaterial;
            }
        }

        public Material AxisMaterial
        {
            get
            {
                if (this._axisMaterial == null)
                {
                    LoadAssets();
                }
                return this._axisMaterial;
            }
        }


        /// <summary>
        /// Loads the bundle so _controlPrefab is filled, then clones it; the clone persists until
        /// it is destroyed elsewhere, after which the next access makes a new one.
        /// </summary>
        public GameObject ControlObject
        {
            get
            {
                if (this._controlObj == null)
                {
                    LoadAssets();

                    this._controlObj = Object.Instantiate(_controlPrefab);
                }
                return this._controlObj;
            }
        }

        /// <summary>
        /// Same lazy pattern as ControlObject, but with its own clone, so two controls can be shown
        /// at the same time.
        /// </summary>
        public GameObject ControlObject2
        {
            get
            {
                if (this._controlObj2 == null)
                {
                    LoadAssets();

                    this._controlObj2 = Object.Instantiate(_controlPrefab);
                }
                return this._controlObj2;
            }
        }

        internal AssetBundle Assetbundle
        {
            get
            {
                return _assetbundle;
            }
        }
        #endregion
        #region 
        private void Awake()
        {

        }
        #endregion

        #region 方法
        /// <summary>
        /// Each control object is detached to the scene root and deactivated, and its
        /// ChartControlBase behaviour is removed (Destroy takes effect at the end of the frame), so
        /// a different control script can be added before the next use.
        /// </summary>
        public void HideControl()
        {
            if (_controlObj != null)
            {
                _controlObj.SetActive(false);
                _controlObj.transform.parent = null;
                Object.Destroy(_controlObj.GetComponent<ChartControlBase>());
            }

            if (_controlObj2 != null)
            {
                _controlObj2.SetActive(false);
                _controlObj2.transform.parent = null;
                Object.Destroy(_controlObj2.GetComponent<ChartControlBase>());
            }
        }

        /// <summary>
        /// Does nothing while a bundle is already held, so a second call with another path is
        /// ignored.
        /// </summary>
        public void LoadAssets(string path)
        {
            if (_assetbundle == null)
            {
                _assetPath = path;
                // LoadFromFile opens the bundle synchronously and returns null if the file cannot
                // be read.
                _assetbundle = AssetBundle.LoadFromFile(_assetPath);

                // The prefab and cursor must be read before LoadMaterialsCallBack, because that
                // method unloads the bundle at its end and no more assets can be loaded from it
                // afterwards.
                LoadControlObject();
                LoadCursor();
                LoadMaterialsCallBack(_assetbundle);
            }
        }

        /// <summary>
        /// Uses the public AssetbundlePath field, so it has to be set before any lazy getter runs.
        /// </summary>
        private void LoadAssets()
        {
            LoadAssets(AssetbundlePath);
        }

        private void LoadControlObject()
        {
            _controlPrefab = GetAsset<GameObject>(_assetbundle, "assets/Resources/chart/控件-资源.prefab");
        }

        private void LoadCursor()
        {
            _cursorTexture = GetAsset<Texture2D>(_assetbundle, "assets/Resources/chart/InputField/select.png");
        }

        /// <summary>
        /// Each material is replaced by an instantiated copy, so runtime changes to a chart
        /// material do not touch the bundle's asset. Any exception is logged and not rethrown; if
        /// one occurs, the materials after it stay null and the bundle is not unloaded.
        /// </summary>
        private void LoadMaterialsCallBack(AssetBundle assetbundle)
        {
            if (assetbundle != null)
            {
                try
                {
                    this._chartGradientMaterial = GetAsset<Material>(assetbundle, "assets/Resources/chart/chartgradientnoglossmaterial.mat");
                    if (this._chartGradientMaterial != null)
                    {
                        this._chartGradientMaterial = Object.Instantiate(_chartGradientMaterial);
                    }
                    this._lineChartColorMaterial = GetAsset<Material>(assetbundle, "assets/Resources/chart/linechartcolormaterial.mat");
                    if (this._lineChartColorMaterial != null)
                    {
                        this._lineChartColorMaterial = Object.Instantiate(_lineChartColorMaterial);
                    }
                    this._axisMaterial = GetAsset<Material>(assetbundle, "assets/Resources/chart/aixsmaterial.mat");
                    if (this._axisMaterial != null)
                    {
                        this._axisMaterial = Object.Instantiate(_axisMaterial);
                    }
                    // Unload(false) frees the bundle's data but keeps the objects already loaded
                    // from it, including the copies above.
                    assetbundle.Unload(false);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Returns null when the name is not in the bundle, so callers must handle a missing asset
        /// instead of catching an exception.
        /// </summary>
        public static T GetAsset<T>(AssetBundle assetbundle, string name) where T : Object
        {
            T result = null;
            if (assetbundle.Contains(name))
            {
                result = assetbundle.LoadAsset<T>(name);
            }
            return result;
        }
        #endregion
    }
}
