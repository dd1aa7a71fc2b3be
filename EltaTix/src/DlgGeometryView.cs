using System;
using PriviZo.ShapeComponent;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Shape picker under an insert button: one item a shape of the shape config; a click hands
    /// the shape to the caller with State.Set and closes the picker.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlggeometryview.ab")]
    public class DlgGeometryView : DlgBase
    {
        public enum State
        {
            Set,
        }

        private Action<Shape, State> _onStateChange;

        /// <summary>
        /// With toggle set, a second click on the button closes the open picker.
        /// </summary>
        public static void OpenShapeViewPanel(RectTransform anchor, bool toggle, ShapeBasicType markedType, Action<Shape, State> onStateChange)
        {
            if (toggle && UIManager.Instance.GetExistDlg<DlgGeometryView>() != null && UIManager.Instance.IsDlgActive(typeof(DlgGeometryView)))
            {
                UIManager.Instance.Close<DlgGeometryView>();
                return;
            }
            DlgGeometryView dlg = UIManager.Instance.Open<DlgGeometryView>();
            if (dlg == null)
            {
                return;
            }
            dlg.IsAutoClose = true;
            dlg._onStateChange = onStateChange;
            if (anchor != null)
            {
                dlg.transform.position = anchor.position;
            }
            dlg.CreateItems(markedType);
        }

        private void CreateItems(ShapeBasicType markedType)
        {
            Transform group = transform.FindDeepChild("ItemGroup", true);
            Transform prefab = group.Find("geometryItem");
            prefab.gameObject.SetActive(false);
            for (int i = group.childCount - 1; i >= 0; i--)
            {
                if (group.GetChild(i) != prefab)
                {
                    Destroy(group.GetChild(i).gameObject);
                }
            }
            foreach (Shape shape in ShapeInfo.Instance.ListShape)
            {
                GameObject go = Instantiate(prefab.gameObject, group, false);
                go.SetActive(true);
                go.name = shape.groupId + "_" + shape.id;
                UIGeometryItem item = go.AddComponent<UIGeometryItem>();
                item.Init(shape);
                if (shape.ShapeType == markedType)
                {
                    item.MarkItemSelected();
                }
                else
                {
                    item.SetItemNormal();
                }
                item.onClick.AddListener(OnSelectShape);
            }
        }

        private void OnSelectShape(UIGeometryItem item, Shape shape)
        {
            Action<Shape, State> onStateChange = _onStateChange;
            CloseSelf();
            onStateChange?.Invoke(shape, State.Set);
        }
    }
}
