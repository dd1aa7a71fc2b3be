using System.Collections.Generic;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.ShapeComponent;
using SVGImporter.Utils;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// 形状格式菜单条: the shape palette (ShapeColorHex.json) as fill and outline colour tiles, and
    /// the outline width, each applied to every selected shape.
    /// </summary>
    internal sealed class ShapeMenuBar : MenuBarBase
    {
        private InputField _inputLineWidth;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            FillColorTiles("FillColorGroup", color => Apply(shape => shape.ChangeFillColor(color), StatisticEventType.InsertMenu_ShapeFormatMenu_ReviseFillColor));
            FillColorTiles("LineColorGroup", color => Apply(shape => shape.ChangeOutLineColor(color), StatisticEventType.InsertMenu_ShapeFormatMenu_ReviseShapeColor));
            _inputLineWidth = transform.FindDeepChildComponent<InputField>("LineWidthInput", true);
            _inputLineWidth.onEndEdit.AddListener(OnLineWidthEndEdit);
        }

        /// <summary>
        /// One clone of the group's hidden "ColorItem" a palette colour.
        /// </summary>
        private void FillColorTiles(string groupName, System.Action<string> onColor)
        {
            Transform group = transform.FindDeepChild(groupName, true);
            GameObject prefab = group.Find("ColorItem").gameObject;
            prefab.SetActive(false);
            foreach (ShapeColor shapeColor in ShapeInfo.Instance.ListShapeColor)
            {
                GameObject go = Instantiate(prefab, group, false);
                go.SetActive(true);
                go.GetComponent<Image>().color = new SVGColor(shapeColor.hexColor).color;
                string hex = shapeColor.hexColor;
                go.GetComponent<Button>().onClick.AddListener(() => onColor(hex));
            }
        }

        private void OnLineWidthEndEdit(string text)
        {
            float width;
            if (float.TryParse(text, out width))
            {
                Apply(shape => shape.ChangeOutLineWidth(width), StatisticEventType.InsertMenu_ShapeFormatMenu_ReviseLineWidth);
            }
        }

        private void Apply(System.Action<ItemShape2D> change, StatisticEventType eventType)
        {
            List<BaseInstance> items = Container.Resolve<ItemSelection>().GetSelectedItems();
            foreach (BaseInstance item in items)
            {
                ItemShape2D shape = item as ItemShape2D;
                if (shape != null)
                {
                    change(shape);
                }
            }
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[eventType]);
        }
    }
}
