/*
 * A second-level image-cut menu panel. Create builds the root with an Image and a
 * ContentSizeFitter that sizes it to its content. SetPosition(Transform) parents it under an
 * anchor at the anchor's centre and records the anchor's RectTransform. CreateMenu adds the child
 * elements and then moves the panel back onto the screen. AutoSetPosition reads the recorded
 * anchor's width when the panel overflows on the right, so SetPosition(Transform) has to run
 * between Create and CreateMenu.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using SylaTec;

namespace EltaTix
{
    class MenuContainerImageCutSecondRank : MenuVerticalContainer
    {
        List<MenuElement> elementList = new List<MenuElement>(); 
        GameObject Obj;
        RectTransform MenuContainerImageCutSecondRankTran = null;
        

        public override GameObject Create()
        {
            Obj = base.Create();
            SetParameter(Obj, "ImageCutSecondRank");
            Obj.AddComponent<Image>();
            // There is no null check here, so the object from base.Create must already carry a
            // ContentSizeFitter.
            ContentSizeFitter Filter = Obj.GetComponent<ContentSizeFitter>();
            Filter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            Filter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;

            return Obj;
        }

        /// <summary>
        /// A null or empty list only logs an error, but AutoSetPosition still runs. An element
        /// whose Create returns null is skipped with a log entry, and the rest are still added.
        /// </summary>
        public void CreateMenu(List<MenuElement> list)
        {

            if (list != null && list.Count > 0)
            {
                elementList = list;
                for (int i = 0; i < list.Count; i++)
                {
                    var element = list[i].Create();
                    if (element != null)
                    {
                        element.transform.SetParent(Obj.transform);
                        // These resets come after reparenting, so each element starts at the panel
                        // origin with unit scale wherever it was created.
                        element.transform.localPosition = Vector3.zero;
                        element.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        Debug.LogError("##  Cs: MenuContainerImageCutSecondRank ,func: CreateMenu ,Error: gameobject is null  ##");
                    }
                }
            }
            else
            {
                Debug.LogError("##  Cs: MenuContainerImageCutSecondRank ,func: CreateMenu ,Error: list is null  ##");

            }
            AutoSetPosition();
        }

        public void SetPosition(Vector3 position)
        {
            (Obj.transform as RectTransform).anchoredPosition3D = position;
        }

        /// <summary>
        /// localPosition is zeroed and then read back, so the result is half the anchor's size. For
        /// example, a 200x40 anchor gives anchoredPosition (100, 20).
        /// </summary>
        public void SetPosition(Transform trans)
        {
            if (Obj != null)
            {
                MenuContainerImageCutSecondRankTran = trans as RectTransform;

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
            // Forces the layout to rebuild now, so the width and height include the children just
            // added before they are measured.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTrans);
            float width = rectTrans.rect.width;
            float height = rectTrans.rect.height;

            Vector3 targetPosition = (Vector3)RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, Obj.transform.position);

            Vector2 offset = new Vector2();
            // Overflow on the right flips the panel to the anchor's left. For example, with a
            // screen 1920 wide, x 1800, width 300 and an anchor 200 wide, 2100 > 1920 and x
            // becomes 1800-300-200 = 1300. If x is already past the screen edge, it starts from
            // 1920 instead.
            if (targetPosition.x + width > Screen.width)
            {

                if (targetPosition.x < Screen.width)
                {
                    targetPosition.x = targetPosition.x - width - MenuContainerImageCutSecondRankTran.rect.width;
                }
                else
                {
                    targetPosition.x = Screen.width - width - MenuContainerImageCutSecondRankTran.rect.width;
                }
            }
            // The clamps keep y between height and Screen.height and x at 0 or more. They run in
            // this order after the flip.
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


            // Converts the adjusted screen point into this rect's local space and adds it as an
            // offset. An unchanged point maps to about (0,0), so the panel does not move.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTrans, targetPosition, CameraManager.UICamera, out offset))
            {
                rectTrans.anchoredPosition += offset;
            }
        }

        public void Destory()
        {
            if (Obj != null)
            {
                // Destroy is deferred to the end of the frame, and Obj still holds the reference
                // afterwards.
                UnityEngine.GameObject.Destroy(Obj);
            }
        }
    }
}
