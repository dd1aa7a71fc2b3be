/*
 * Holds the shape module's settings in one lazily created instance and serves as its entry point.
 * Initlize stores the canvas and asset-bundle path. CreateShape builds a shape either from item
 * data through ItemShape2D, or from a basic type through ShapeInfo and Shape2DManager. GetShape
 * looks up a GameObject in the ShapeItemManager registry to find its ItemShape2D. The host
 * supplies the current selection and the editable-area corners through delegates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// 形状模块
    /// </summary>
    public class ShapeModule
    {
        /// <summary>
        /// Created on the first read of Instance, with no lock, and never reassigned afterwards.
        /// </summary>
        private static ShapeModule instance;

        private List<GameObject> _currentSelectGameObjects;
        /// <summary>
        /// Supplied by the host; CurrentSelectedItemInstance calls it and returns null while it is
        /// unset.
        /// </summary>
        public Func<ItemShape2D> GetCurrentSelectInstance;
        private Transform _mainCanvas;
        public string ShapeResDirPath;
        public string ShapeModuleABAssetsPath;
        public float ShapeScaleValue = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeModule"/> class.
        /// </summary>
        private ShapeModule()
        {
        }

        public static ShapeModule Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ShapeModule();
                }
                return instance;
            }
        }

        /// <summary>
        /// 当前选择的形状组
        /// </summary>
        public List<GameObject> CurrentSelectGameObjects
        {
            get
            {
                return this._currentSelectGameObjects;
            }
            set
            {
                this._currentSelectGameObjects = value;
            }
        }

        public ItemShape2D CurrentSelectedItemInstance
        {
            get
            {
                return this.GetCurrentSelectInstance == null ? null : this.GetCurrentSelectInstance();
            }
        }

        /// <summary>
        /// 图形分组
        /// </summary>
        public string ItemShapeTag
        {
            get ;set ;
        }

        /// <summary>
        /// 光标
        /// </summary>
        public Texture2D CursorTexture
        {
            get;
            set;
        }

        /// <summary>
        /// 可编辑区域四个角的屏幕坐标
        /// </summary>
        public Vector2[] CornerViewPort
        {
            get
            {
                // With no provider registered, the corners come from the main camera's normalized
                // viewport rect scaled to pixels, in the order bottom-left, top-left, top-right,
                // bottom-right; for rect (0, 0, 1, 1) on a 1920 by 1080 screen that gives (0, 0),
                // (0, 1080), (1920, 1080), (1920, 0).
                if (ShapeModuleEvent.GetCornerVisibleStateFunc == null)
                {
                    var rect = Camera.main.rect;
                    return new Vector2[] { new Vector2(rect.x * Screen.width, rect.y * Screen.height),
                                              new Vector2(rect.x * Screen.width, (rect.y+rect.height) * Screen.height),
                                              new Vector2((rect.x + rect.width) * Screen.width, (rect.y + rect.height) * Screen.height),
                                              new Vector2((rect.x + rect.width) * Screen.width, rect.y*Screen.height)
                    };
                }
                else
                {
                    return ShapeModuleEvent.GetCornerVisibleStateFunc();
                }
            }
        }

        public Transform MainCanvas
        {
            get
            {
                return this._mainCanvas;
            }
            set
            {
                this._mainCanvas = value;
            }
        }

        /// <summary>
        /// Both arguments are checked before anything is stored, so a failed call logs an error and
        /// leaves the previous canvas and path unchanged.
        /// </summary>
        public void Initlize(Transform transMainCanvas, string abAssetsPath)
        {
            if (null == transMainCanvas)
            {
                Debug.LogError("MainCanvas is null, Shape Module Initlize fail");
                return;
            }

            if (string.IsNullOrEmpty(abAssetsPath))
            {
                Debug.LogError("res Path is null or Empty, Shape Module Initlize fail");
                return;
            }

            this.MainCanvas = transMainCanvas;
            this.ShapeModuleABAssetsPath = abAssetsPath;
        }

        /// <summary>
        /// Returns null for missing data or a none shape type; a null parent only logs a warning,
        /// and the shape is then created with no parent object.
        /// </summary>
        public GameObject CreateShape(IItemDataShape2D itemDataShape2D, Transform parent, string name = "DefaultShape")
        {
            if (itemDataShape2D == null)
            {
                Debug.LogError("itemDataShape2D is null");
                return null;
            }

            if (itemDataShape2D.ShapeType == ShapeBasicType.none)
            {
                Debug.LogError("IItemDataShape2D ShapeType can't be none");
                return null;
            }

            if (parent == null)
            {
                Debug.LogWarning("parent Transform is null");
            }

            ItemShape2D item = new ItemShape2D(itemDataShape2D);
            item.Create(parent == null ? null : parent.gameObject);
            // The root object is renamed after creation, replacing any name that Create gave it.
            item.Root.name = name;
            return item.Root;
        }

        /// <summary>
        /// Builds from the basic type's stored definition: ShapeInfo supplies the group, type and
        /// SVG content, and Shape2DManager.InsertShape creates and returns the object.
        /// </summary>
        public GameObject CreateShape(ShapeBasicType shapeType, Transform parent, string name = "DefaultShape")
        {
            if (parent == null)
            {
                Debug.LogWarning("parent Transform is null");
            }

            Shape shape = ShapeInfo.Instance.GetShape(shapeType);
            return Shape2DManager.Instance.InsertShape(shape.GroupType, shape.ShapeType, shape.SvgContent, parent, name);
        }

        /// <summary>
        /// Returns null for a null, destroyed or unregistered object, just as
        /// ShapeItemManager.GetItemShape does.
        /// </summary>
        public ItemShape2D GetShape(GameObject  gameObject)
        {
            return ShapeItemManager.Instance.GetItemShape(gameObject);
        }
    }
}
