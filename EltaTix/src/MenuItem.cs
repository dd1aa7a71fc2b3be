/*
 * Base for clickable menu items. Subclasses call the four registration helpers to hook their
 * overridden OnClick, OnEnter, OnExit and OnDown handlers into the MouseManager singleton.
 * DestoryMouseListener removes all four with the same event and key pairs. Other helpers load a
 * prefab or sprites from asset bundles through LoadAssetsByAssetBundle.
 */
using UnityEngine.UI;
using UnityEngine;
using PriviZo.InputEvent;
using System.Collections.Generic;
using System.IO;
using MultiLanguage;
using PRIRAVEXCommon;
namespace EltaTix {
    /// <summary>
    /// 菜单项基类
    /// </summary>
    class MenuItem:MenuElement {

        /// <summary>
        /// 菜单项是否处于可点击状态
        /// </summary>
        public bool isActive = true;

        /// <summary>
        /// Holds the last prefab copy made by LoadABResource, or null when its load failed.
        /// </summary>
        protected GameObject beg = null;

        private AssetBundle _abCache;

        public override GameObject Create() {
            return base.Create();
        }
        //鼠标点击
        protected void OnMouseClick() {
            // Registers a delegate for OnClick bound to this instance; the removal in
            // DestoryMouseListener matches it by the same target and method.
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Up, EMouseKey.Left, OnClick);
        }
        //鼠标进入
        protected void OnMouseEnter() {
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Enter, EMouseKey.All, OnEnter);
        }
        //鼠标离开
        protected void OnmouseExit() {
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Exit, EMouseKey.All, OnExit);
        }
        //鼠标按下
        protected void OnMouseDown() {
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Down, EMouseKey.Left, OnDown);
        }



        /// <summary>
        /// Empty by default; subclasses override it to react to a left-button release.
        /// </summary>
        protected virtual void OnClick(MouseManager.ResonseInfo eventinfo) {
           
        }

        protected virtual void  OnEnter(MouseManager.ResonseInfo eventinfo) {

        }

        protected virtual void OnExit(MouseManager.ResonseInfo eventinfo) {

        }

        protected virtual void OnDown(MouseManager.ResonseInfo eventinfo) {

        }
        /// <summary>
        /// 取消响应函数
        /// </summary>
        public override void DestoryMouseListener() {
            // Each removal mirrors one registration helper's event and key, so an item that
            // registered only some handlers still calls all four removals.
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Up, EMouseKey.Left, OnClick);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Enter, EMouseKey.All, OnEnter);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Exit, EMouseKey.All, OnExit);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Down, EMouseKey.Left, OnDown);
        }

        /// <summary>
        /// 加载预制体
        /// </summary>
        /// <param name="obj">ABname</param>
        /// <param name="prefabName">预制体名称</param>
        /// <returns></returns>
        protected GameObject LoadABResource(string objPath ,string objName) {
            // The loaded asset is a template; only its Instantiate copy is returned and kept in
            // beg, so the caller gets a new scene object.
            beg = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<GameObject>(objPath, objName);

            if (beg != null ) {       
                beg = GameObject.Instantiate(beg);
            }
            return beg;
        }

        /// <summary>
        /// 从ab加载图片
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="prefabName"></param>
        /// <returns></returns>
        protected Sprite LoadAbresourceForSprite(string objPath, string spriteName) {
            Sprite sp = null;
               
            sp = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(objPath, spriteName);
            
            // A failed load is logged and null is returned, so callers must check the result.
            if (sp == null) {

                LogHelper.Log("##  MenuItem 中的_abCache 加载名为" + spriteName + "的预制体失败,sp为null  ##",LogHelper.LogType.Important);
            }
            return sp;
        }

        /// <summary>
        /// 加载ab包获取预制体 按钮背景
        /// </summary>
        /// <returns></returns>
        protected List<Sprite> LoadABResourceForPrefabsBGSprite() {
            List<Sprite> list = new List<Sprite>();
            // Both background sprites come from one bundle under the streaming assets folder.
            string objPath = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/contextmenuitem.ab");

            Sprite sp = null;
            sp = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(objPath, "ContextMenu_BG_Click");

            if (sp == null) {
                LogHelper.Log("##  MenuItem 中的_abCache 加载名为ContextMenu_BG_Click的预制体失败,sp为null  ##");
            } else {
                if (sp != null) {
                    // The click sprite is added first and the hover sprite second; a missing
                    // sprite is skipped, so if only the hover sprite loads it sits at index 0.
                    list.Add(sp);
                }
            }
            sp = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Sprite>(objPath, "ContextMenu_BG_Hov");
            if (sp == null) {
                LogHelper.Log("##  MenuItem 中的_abCache 加载名为ContextMenu_BG_Hov的预制体失败,sp为null  ##");
            } else {
                if (sp != null) {
                    list.Add(sp);
                }
            }
            return list;
        }
    }
}
