/*
 * Creates a GameObject holding a vertical layout and a content size fitter. SetParameter lets
 * subclasses name it, put its pivot at the top-left and set how children are laid out.
 * MenuContainerResReplacer calls both and then switches the fitter to preferred size.
 */
using UnityEngine;
using UnityEngine.UI;
using SylaTec;
namespace EltaTix {
    class MenuVerticalContainer:MenuContainer {
        /// <summary>
        /// 创建菜单实例，并添加组件
        /// </summary>
        /// <returns></returns>
        public override GameObject Create() {
            GameObject obj = new GameObject();
            obj.name = "MenuVerticalContainer";

            // Adding a UI layout component gives the new object a RectTransform, which the cast in
            // SetParameter relies on.
            var verticalLayout = obj.AddComponent<VerticalLayoutGroup>();
            if (verticalLayout == null) {
                LogHelper.Log("##  Cs:MenuGridContainer ,func:Create ,error:The Component VerticalLayoutGroup is null  ##");
            }
            var contentFitter = obj.AddComponent<ContentSizeFitter>();
            if (contentFitter == null) {
                LogHelper.Log("##  Cs:MenuGridContainer ,func:Create ,error:The Component ContentSizeFitter is null  ##");
            }
            return obj;
        }

        /// <summary>
        /// 设置内部参数 
        /// </summary>
        /// <param name="obj">菜单实例对象</param>
        protected void SetParameter(GameObject obj, string name) {
            obj.name = name;
            (obj.transform as RectTransform).pivot = new Vector2(0, 1);
            var verticalLayout = obj.GetOrAddComponent<VerticalLayoutGroup>();
            if (verticalLayout != null) {
                verticalLayout.childForceExpandWidth = true;
                verticalLayout.childForceExpandHeight = true;
                // With child control off, the layout keeps each child's own size and only places
                // it; force expand then spreads any spare room between children instead of
                // resizing them.
                verticalLayout.childControlHeight = false;
                verticalLayout.childControlWidth = false;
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
