/*
 * Builds a vertical context menu from MenuElement objects and keeps it on screen. Create must run
 * first to make Obj. SetPosition(Transform) then parents the menu beside a target and records that
 * target. CreateMenu adds the items and calls AutoSetPosition, which reads the recorded target's
 * width when the menu passes the right edge of the screen.
 */
using SylaTec;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix {
    class MenuContainerResReplacer:MenuVerticalContainer {
        private GameObject Obj;

        private List<MenuElement> elementList = new List<MenuElement>();
        private RectTransform DlgContextMenuTran = null;

        public override GameObject Create() {
            Obj =   base.Create();
            SetParameter(Obj,"ResReplacer2");
            var image = Obj.AddComponent<Image>();
            // Preferred-size fit, set on the fitter the base Create added, makes the rect follow
            // its items, so AutoSetPosition measures their real size.
            ContentSizeFitter fitter = Obj.GetComponent<ContentSizeFitter>();
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            return Obj;

        }
        public  void CreateMenu(List<MenuElement> list) {
            if (list != null && list.Count > 0) {
                elementList = list;
                for ( int i = 0; i < list.Count; i++) {
                    GameObject obj = list[i].Create();
                    if (obj != null) {
                        obj.transform.SetParent(Obj.transform);
                        // SetParent keeps the world transform by default, so local position and
                        // scale are reset under the menu.
                        obj.transform.localPosition = Vector3.zero;
                        obj.transform.localScale = Vector3.one;
                    }else {
                         UnityEngine.Debug.LogError("##  Cs: DlgContextMenu ,func: CreateMenu ,Error: gameobject is null  ##");
                    }

                }
            }else {
                UnityEngine.Debug.LogError("##  Cs: DlgContextMenu ,func: CreateMenu ,Error: list is null  ##");
            }
            // Runs even when the list is empty or null, so the menu is still placed.
            AutoSetPosition();
        }

        /// <summary>
        /// 靠近左下角 相对定位
        /// </summary>
        /// <param name="position">设置菜单 相对于左下角点的位置</param>
        public  void SetPosition(Vector3 position) {
            (Obj.transform as RectTransform).anchoredPosition3D = position;
            
        }

        public void SetPosition(Transform trans) {
            if (Obj!=null) {
                DlgContextMenuTran = trans as RectTransform;
                RectTransform rect = Obj.transform as RectTransform;
                Obj.transform.SetParent(trans);
                rect.localScale = Vector3.one;
                rect.localPosition = Vector3.zero;
                Vector2 position = rect.localPosition;
                // With the default centred anchors and the (0,1) pivot, the menu's top-left corner
                // lands on the target's top-right corner; a 200x60 target gives (100, 30).
                position.x += (trans as RectTransform).rect.width / 2;
                position.y += (trans as RectTransform).rect.height / 2;
                SetPosition(position);
            }
           
        }

        /// <summary>
        /// 自适应屏幕坐标
        /// </summary>
        private void AutoSetPosition() {
           
            RectTransform rectTran = Obj.transform as RectTransform;
            // Rebuilds the layout now so the width and height read next include the items just
            // added.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTran);
            //获取winformmenu的宽高
            float width = rectTran.rect.width;
            float height = rectTran.rect.height;

            Vector3 point = RectTransformUtility.WorldToScreenPoint(SylaTec.CameraManager.UICamera, Obj.transform.position);

            if (point.x + width > UnityEngine.Screen.width)
            {
                if (point.x < UnityEngine.Screen.width) {
                    // Flips the menu to the target's left: screen 1920, point.x 1800, menu 300 and
                    // target 200 wide gives 1800-300-200 = 1300.
                    point.x = point.x - width - DlgContextMenuTran.rect.width;
                }else {
                    point.x = UnityEngine.Screen.width - width - DlgContextMenuTran.rect.width;
                }
            }

            // The pivot is the top edge, so a y below the menu height puts the bottom off screen;
            // y is raised to the height.
            if (point.y < height)
            {
                point.y = height;
            }

            if (point.x < 0) {
                point.x = 0;
            }
            if (point.y > Screen.height) {
                point.y = Screen.height;
            }

            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTran, point, SylaTec.CameraManager.UICamera, out Vector2 res))
            {
                // The local point is the offset from the pivot in the menu's own space, so adding
                // it moves the pivot onto the clamped screen point.
                rectTran.anchoredPosition += res;
            }
        }           
        public void Destory() {
            if (Obj != null) {
                UnityEngine.Object.Destroy(Obj);
            }
        }   
    }
}
