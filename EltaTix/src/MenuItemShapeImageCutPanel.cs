/*
 * A context-menu panel that lists preset shapes in groups; picking a shape cuts every selected
 * image to that shape. Create loads the panel prefab and then runs InitItem, MarkCurrentShape and
 * CreateGroups in that order. InitItem finds the hidden group and shape templates and attaches a
 * resize handle. MarkCurrentShape highlights the shape of a single selected 2D shape item.
 * CreateGroups clones the templates for each group from ShapeInfo, and each shape button calls
 * OnSelectShape. Clicking the panel itself switches the main dialog to the format and image menu
 * bars and closes the context menu.
 */
using Autofac;
using SylaTec;
using PriviZo;
using PriviZo.DataProvider.BaseData;
using PriviZo.InputEvent;
using PriviZo.ItemCut;
using PriviZo.ShapeComponent;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
namespace EltaTix
{
    internal class MenuItemShapeImageCutPanel : MenuItem
    {

        private GameObject obj = null;
        private Text Name = null;
        private Text ShortCutKey = null;
        private Image BG = null;
        private Image Icon = null;

        private bool _isSelected = false;
        List<Sprite> spList = new List<Sprite>();


        GameObject _groupItemPrefab = null;
        GameObject _geometryItemPrefab = null;
        Transform _groupItemRoot = null;
        RectTransform contentRect = null;

        Transform parentTransform;

        RectTransform _rootRT;

        private List<UIGeometryGroupItem> _listGroupItem = new List<UIGeometryGroupItem>();
        /// <summary>
        /// Filled by AddItemToGroup with non-history items only; MarkSelectedShapeIcon walks this
        /// list, so it marks nothing until CreateGroups has filled it.
        /// </summary>
        private List<UIGeometryItem> _listShapeUIItem = new List<UIGeometryItem>();
        private Dictionary<int, UIGeometryItem> _dicHistoryShapeItem = new Dictionary<int, UIGeometryItem>();
        private UIGeometryGroupItem _lineGroup;

        /// <summary>
        /// The panel size applied by CreateGroups; the height is always this default of 330.
        /// </summary>
        private Vector2 panelDefaultSize = new Vector2(284, 330);

        internal MenuItemShapeImageCutPanel(Transform parent)
        {
            parentTransform = parent;
        }
        public override GameObject Create()
        {
            OnMouseClick();
            OnMouseEnter();
            OnmouseExit();
            OnMouseDown();

            obj = LoadABResource
           (
               Path.Combine(Application.streamingAssetsPath,
               "ThirdPlugins/3DPPTEditor/dlgimagecutshapeview.ab"),
               "DlgImageCutShapeView"
           );
            if (obj != null)
            {
                InitItem();
                MarkCurrentShape();
                CreateGroups();
            }
            else if (obj == null)
            {
                LogHelper.Log("##  Cs:MenuItemShapeImageCutPanel ,func:Create() ,error: obj为null  ##");
            }

			return obj;
		}
        //-------------------------------------------CreatePanelStart-------------------------------------------//
        void InitItem()
        {
            // Shape data is requested from ShapeInfo before any group is built from it.
            LoadGeometryConfig();

            Transform root = obj.transform;

            _rootRT = root.transform as RectTransform;

            _groupItemRoot = root.transform.FindDeepChild("PresetPart", true);

            // Each template is looked up once and hidden so it does not show as an entry; its
            // clones are switched on one by one.
            if (_groupItemPrefab == null)
            {
                _groupItemPrefab = _groupItemRoot.FindDeepChild("Group", true).gameObject;
                _groupItemPrefab.gameObject.SetActive(false);
            }

            if (_geometryItemPrefab == null)
            {
                _geometryItemPrefab = _groupItemRoot.FindDeepChild("geometryItem", true).gameObject;
                _geometryItemPrefab.gameObject.SetActive(false);
            }
            Transform DragNode = root.FindDeepChild("Bottom/Button", true);
            // A ScaleGeometryPanel is put on the bottom button and pointed at the panel root.
            ScaleGeometryPanel sgp = DragNode.AddComponent<ScaleGeometryPanel>();
            sgp.uiPanel = _rootRT;

        }
        void MarkCurrentShape()
        {
            ShapeBasicType currentSelectedShape = ShapeBasicType.Rectangle;
            ItemShape2D currentShapeItem = GetCurrentItemShape();
            // Marking happens only when exactly one item is selected and that item is an
            // ItemShape2D; otherwise no icon is changed.
            if (currentShapeItem != null)
            {
                currentSelectedShape = currentShapeItem.ItemDataShape2D.CurrentShape;
                // The shape is matched by number, so each item's id must equal its ShapeBasicType
                // value to be highlighted.
                MarkSelectedShapeIcon((int)currentSelectedShape);
            }
        }
        private void MarkSelectedShapeIcon(int selectedId)
        {
            for (int i = 0; i < _listShapeUIItem.Count; i++)
            {
                UIGeometryItem item = _listShapeUIItem[i];
                // Every item is touched: the match is marked and all the others are reset to
                // normal.
                if (item.itemData.id == selectedId)
                {
                    item.MarkItemSelected();
                }
                else
                {
                    item.SetItemNormal();
                }
            }
        }
        private void CreateGroups()
        {
            // Groups are built only once per instance; later calls reuse them and only reapply
            // visibility and size.
            if (_listGroupItem.Count == 0)
            {
                for (int i = 0; i < ShapeInfo.Instance.ListShapeGroup.Count; i++)
                {
                    ShapeGroup group = ShapeInfo.Instance.ListShapeGroup[i];
                    // The group named SHAPE_TITLE_SYMBOL is left out of the panel.
                    if (group.name != "SHAPE_TITLE_SYMBOL")
                    {
                        AddGroupItem(group);
                    }
                }
            }
            // The group with id 1, stored in AddGroupItem, is hidden after the groups are built.
            _lineGroup.gameObject.SetActive(false);

            float panelHeight = panelDefaultSize.y;

            SetPanalSize(new Vector2(panelDefaultSize.x, panelHeight));
        }

        void LoadGeometryConfig()
        {
            ShapeInfo.Instance.GetShapeData();
        }
        private void AddGroupItem(ShapeGroup groupInfo)
        {
            GameObject goItem = UnityEngine.GameObject.Instantiate(_groupItemPrefab);
            goItem.SetActive(true);
            goItem.transform.SetParent(_groupItemRoot, false);
            goItem.transform.localScale = Vector3.one;
            goItem.name = groupInfo.name;
            UIGeometryGroupItem item = goItem.AddComponent<UIGeometryGroupItem>();
            item.Init(groupInfo);
            _listGroupItem.Add(item);
            Transform subGroup = goItem.transform.FindDeepChild("ItemGroup", true);
            // The shapes for a group are looked up in DicShape by the group's id.
            for (int i = 0; i < ShapeInfo.Instance.DicShape[groupInfo.id].Count; i++)
            {
                Shape shapeInfo = ShapeInfo.Instance.DicShape[groupInfo.id][i];

                // Group 3 shows at most its first twelve shapes; with 15 shapes the loop stops at
                // i = 12.
                if (groupInfo.id == 3 && i > 11)
                    break;

                // Shapes with id 54 or above get no button.
                if (shapeInfo.id < 54)
                {
                    AddItemToGroup(shapeInfo, subGroup);
                }
            }
            if (groupInfo.id == 1)
            {
                _lineGroup = item;
            }
        }
        private UIGeometryItem AddItemToGroup(Shape itemInfo, Transform parent, bool isHistoryItem = false)
        {
            GameObject goItem = UnityEngine.GameObject.Instantiate(_geometryItemPrefab);
            goItem.gameObject.SetActive(true);
            goItem.transform.SetParent(parent, false);
            goItem.transform.localScale = Vector3.one;
            // The clone is named groupId_id; for example, shape 7 in group 2 becomes 2_7.
            goItem.name = itemInfo.groupId + "_" + itemInfo.id.ToString();
            UIGeometryItem item = goItem.AddComponent<UIGeometryItem>();
            item.Init(itemInfo);
            // Every shape button sends its click to OnSelectShape along with its shape data.
            item.onClick.AddListener(OnSelectShape);
            // History items are returned without being listed, so MarkSelectedShapeIcon never
            // highlights them.
            if (!isHistoryItem)
            {
                _listShapeUIItem.Add(item);
            }
            return item;
        }

        private void OnSelectShape(UIGeometryItem shapItem, Shape shape)
        {
            //刷新item

            List<_3DPPT_IMAGE.ItemImageComp> ListdItemImageComp = ImageCutEditController.GetSelectItemList();
            // Each selected image is cut to the clicked shape in cut-shape mode with its own
            // ratio; SetShapeItemInfo runs only where the cut returned true.
            if (ListdItemImageComp != null)
            {
                foreach (_3DPPT_IMAGE.ItemImageComp item in ListdItemImageComp)
                {
                    ImageCutEditController _controller = DependencyInjection.Container.Resolve<ImageCutEditController>();
                    if (_controller.ImageCutFunc(item, ImageCutMode.CutShape, CutProportionType.ByItemRatio, shape.ShapeType))
                    {
                        _controller.SetShapeItemInfo(item, true, true);
                    }
                }
            }
        }

        private void SetPanalSize(Vector2 size)
        {
            // Only sizeDelta changes, so the resulting size also depends on the root's anchors.
            _rootRT.sizeDelta = size;
        }

        private ItemShape2D GetCurrentItemShape()
        {
            List<BaseInstance> items = DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().GetSelectedItems();
            // Zero or several selected items return null, and so does a single item that is not an
            // ItemShape2D, because of the as cast.
            if (items != null && items.Count == 1)
            {
                return items[0] as ItemShape2D;
            }
            return null;
        }
        static List<Shape> _listHistoryShape = new List<Shape>();

        //-------------------------------------------CreatePanelEnd-------------------------------------------//




        protected override void OnExit(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
 
                    if (_isSelected)
                    {
   
                        BG.sprite = null;

                        _isSelected = false;
                    }
                
            }
        }
        protected override void OnDown(MouseManager.ResonseInfo eventinfo)
        {
            if (isActive)
            {
                if (eventinfo.objTarget.transform.IsChildOf(obj.transform))
                {
                }
            }
        }
        protected override void OnClick(MouseManager.ResonseInfo eventInfo)
        {
            if (isActive)
            {
                if (eventInfo.objTarget.transform.IsChildOf(obj.transform))
                {
                    // If no main dialog exists, the menu bar switch is skipped, but the context
                    // menu still closes.
                    DlgMain _dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
                    if (_dlgMain != null)
                    {
                        // The result of OnSwitchToMenuBar is cast; the image child bar is shown
                        // only when it really is a FormatMenuBar.
                        FormatMenuBar _object = _dlgMain.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                        if (_object != null)
                        {
                            _object.ShowChildMenuBar<ImageMenuBar>();
                        }
                    }
                    UIManager.Instance.Close<DlgContextMenu>();
                }
            }
        }
    }
}
