/*
 * A shape-selection panel for image cutting that works the same way as the second-rank panel.
 * Create builds a self-sizing root with an Image. SetPosition(Transform) parents it at the centre
 * of an anchor and remembers that anchor. CreateMenu adds the MenuElement children and then calls
 * AutoSetPosition to keep the panel on screen. The call order Create, then SetPosition(Transform),
 * then CreateMenu matters, because a right-edge overflow reads the remembered anchor's rect.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using SylaTec;

namespace EltaTix
{
    class MenuContainerImageCutShapePanel : MenuVerticalContainer
    {
        List<MenuElement> elementList = new List<MenuElement>();
        /// <summary>
        /// This is internal rather than private, so code elsewhere in the assembly can reach the
        /// panel's root object.
        /// </summary>
        internal GameObject Obj;
        RectTransform MenuContainerImageCutShapePanelTran = null;

        public override GameObject Create()
        {
            Obj = base.Create();
            SetParameter(Obj, "ImageCutShapePanel");
            Obj.AddComponent<Image>();
            // filter is used unchecked, so base.Create must supply a ContentSizeFitter.
            var filter = Obj.GetComponent<ContentSizeFitter>();
            filter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            filter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;

            return Obj;
        }

        public void CreateMenu(List<MenuElement> list)
        {

                // A null or empty list is only logged. Positioning below still runs on whatever
                // children already exist.
                if (list!=null && list.Count > 0)
                {
                    elementList = list;
                    for (int i = 0; i < list.Count; i++)
                    {
                        var item = list[i].Create();
                        if (item != null)
                        {
                            item.transform.SetParent(Obj.transform);
                            // Zeroing the position and setting unit scale after SetParent keeps
                            // each item from carrying over its previous placement or scale.
                            item.transform.localPosition = Vector3.zero;
                            item.transform.localScale = Vector3.one;
                        }
                        else
                        {
                            Debug.LogError("##  Cs: MenuContainerImageCutShapePanel ,func: CreateMenu ,Error: gameobject is null  ##");
                        }
                    }
                }
                else
                {
                    Debug.LogError("##  Cs: MenuContainerImageCutShapePanel ,func: CreateMenu ,Error: list is null  ##");

                }
            AutoSetPosition();
        }

        public void SetPosition(Vector3 position)
        {
            (Obj.transform as RectTransform).anchoredPosition3D = position;
        }

        /// <summary>
        /// Because the local position has just been zeroed, the anchored position becomes half the
        /// anchor's width and height. For example, an anchor of 160x30 gives (80, 15).
        /// </summary>
        public void SetPosition(Transform trans)
        {
            if (Obj != null)
            {
                MenuContainerImageCutShapePanelTran = trans as RectTransform;

                var tran = Obj.transform as RectTransform;
                Obj.transform.SetParent(trans);
                tran.localScale = Vector3.one;
                tran.localPosition = Vector3.zero;

                Vector2 position = (Vector2)tran.localPosition;
                position.x += ((trans as RectTransform).rect.width / 2);
                position.y += ((trans as RectTransform).rect.height / 2);
                SetPosition(position);
            }
        }


        private void AutoSetPosition()
        {
            RectTransform rectTrans = Obj.transform as RectTransform;
            // The rebuild makes rect.width and rect.height reflect the newly added items before
            // any of the clamping uses them.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrans);
            float width = rectTrans.rect.width;
            float height = rectTrans.rect.height;

            Vector3 targetPosition = (Vector3)RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, Obj.transform.position);

            Vector2 offset = new Vector2();
            // Example: Screen.width 1280, x 1100, width 250 and an anchor 150 wide. 1350 > 1280
            // and x < 1280, so x = 1100-250-150 = 700, which places the panel left of the anchor.
            if (targetPosition.x + width > Screen.width)
            {   
                if (targetPosition.x < Screen.width)
                {
                    targetPosition.x = targetPosition.x - width - MenuContainerImageCutShapePanelTran.rect.width;
                }
                else
                {
                    targetPosition.x = Screen.width - width - MenuContainerImageCutShapePanelTran.rect.width;
                }
            }
            // y is kept within [height, Screen.height] and x is kept at 0 or more. The x floor
            // comes after the flip, so a flip past the left edge is pulled back to 0.
            if (targetPosition.y < height)
            {
                targetPosition.y = height;
            }
            if (targetPosition.x < 0)
            {
                targetPosition.x = 0;
            }
            if (targetPosition.y > Screen.height)
            {
                targetPosition.y = Screen.height;
            }


            // The clamped screen point, converted to the panel's local space, is the distance
            // still to move. When nothing was clamped, it is about zero.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTrans, targetPosition, CameraManager.UICamera, out offset))
            {
                rectTrans.anchoredPosition += offset;
            }
        }

        public void Destory()
        {
            if (Obj != null)
            {
                UnityEngine.GameObject.Destroy(Obj);
            }
        }
    }
}
