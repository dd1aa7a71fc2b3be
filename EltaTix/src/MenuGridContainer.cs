/*
 * Creates a GameObject holding a grid layout and a content size fitter. SetParameter lets
 * subclasses name it and set its pivot, grid cells and fitting; Create does not call SetParameter
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using SylaTec;
namespace EltaTix {
    class MenuGridContainer:MenuContainer {
        /// <summary>
        /// 创建菜单实例，并添加组件
        /// </summary>
        /// <returns></returns>
        public  override GameObject Create() {
            GameObject obj = new GameObject();
            obj.name = "MenuGridContainer";

            // Adding a UI layout component gives the new object a RectTransform, which the cast in
            // SetParameter relies on.
            var grid = obj.AddComponent<GridLayoutGroup>();
            if (grid == null) {
                LogHelper.Log("##  Cs:MenuGridContainer ,func:Create ,error:The Component GridLayoutGroup is null  ##");
            }
            var contentfitter = obj.AddComponent<ContentSizeFitter>();
            if (contentfitter==null) {
                LogHelper.Log("##  Cs:MenuGridContainer ,func:Create ,error:The Component ContentSizeFitter is null  ##");
            }
            return obj;
        }

        /// <summary>
        /// 设置内部参数 
        /// </summary>
        /// <param name="obj">菜单实例对象</param>
        protected  void SetParameter(GameObject obj ,string name) {
            obj.name = name;
            (obj.transform as RectTransform).pivot = new Vector2(0, 1);
            var grid = obj.GetOrAddComponent<GridLayoutGroup>();
            if (grid != null) {
                // The grid sizes every child to this 100x100 cell, whatever the child's own size.
                grid.cellSize = new Vector2(100, 100);
            } else {
                LogHelper.Log("##  Cs:MenuGridContainer ,func:SetParameter ,error:The Component GridLayoutGroup is null  ##");
            }
            var contentfitter = obj.GetOrAddComponent<ContentSizeFitter>();
            if (contentfitter != null) {
                // Unconstrained leaves the container's size to be set elsewhere rather than by its
                // content.
                contentfitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                contentfitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
            } else {
                LogHelper.Log("##  Cs:MenuGridContainer ,func:SetParameter ,error:The Component ContentSizeFitter is null  ##");
            }
        }
    }
}
