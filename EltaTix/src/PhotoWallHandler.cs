/*
 * Selection tests for a photo wall that count hits only on its active image items. Both the point
 * test and the box test look up the wall component for this object, scan its image item list, and
 * then scan the items the current animation style reports as visible. Each returns true if any
 * active item in either list is hit.
 */
using System.Collections.Generic;
using BasicOperation;
using GalroRo;
using _3DPPT_IMAGE;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 照片墙的对象级别事件，按可见的图片项判断是否选中
    /// </summary>
    public sealed class PhotoWallHandler : PPTMouseEventHandler
    {
        public override bool IsGameObjectSelected(Vector3 screenPoint, Camera selectCam, out Vector3 selectionWorldPoint, bool bPreciseInterSect = false)
        {
            selectionWorldPoint = Vector3.zero;
            bool ret = false;
            // The wall is looked up from this GameObject; when the lookup yields null, the result
            // stays false.
            PhotoWallComp photoWallComps = (PhotoWallComp)FileManager.Instance.GetItem(this.gameObject);

            if (photoWallComps != null)
            {
                List<PhotoWallImageItem> l = photoWallComps.imageItemList;
                for (int i = 0; i < l.Count; ++i)
                {
                    // Inactive items are skipped even when they lie under the cursor.
                    if (l[i].gameObject.activeSelf && PixelSelection.IsRawImageSelected(l[i].gameObject, screenPoint, selectCam))
                    {
                        ret = true;
                        break;
                    }
                }
                // The animation style's visible list may be null, in which case only the image
                // item list counts.
                l = photoWallComps.currentPWAnimStyle.VisiblePhotoWallItem();
                if (l!=null)
                {
                    for (int i = 0; i < l.Count; ++i)
                    {
                        if (l[i].gameObject.activeSelf && PixelSelection.IsRawImageSelected(l[i].gameObject, screenPoint, selectCam))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        public override bool IsGameObjectSelectedInBox(Vector2 rectStart, Vector2 rectEnd, Camera cam)
        {
            bool ret = false;
            PhotoWallComp photoWallComps = (PhotoWallComp)FileManager.Instance.GetItem(this.gameObject);
            if (photoWallComps != null)
            {
                List<PhotoWallImageItem> l = photoWallComps.imageItemList;
                for (int i = 0; i < l.Count; ++i)
                {
                    // Uses the same two-list scan as the point test, with the box test per item,
                    // so one matching active image is enough to select the whole wall.
                    if (l[i].gameObject.activeSelf && PixelSelection.IsImageItemSelectedInBox(l[i].gameObject, rectStart, rectEnd, cam))
                    {
                        ret = true;
                        break;
                    }
                }
                l = photoWallComps.currentPWAnimStyle.VisiblePhotoWallItem();
                if (l!=null)
                {
                    for (int i = 0; i < l.Count; ++i)
                    {
                        if (l[i].gameObject.activeSelf && PixelSelection.IsImageItemSelectedInBox(l[i].gameObject, rectStart, rectEnd, cam))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 操作模式改成唯一的操作模式这个
        /// </summary>
        /// <returns></returns>
        public override OperateGizmoTypes GetOperateGizmoType()
        {
            // Restricts the wall to the first gizmo type.
            return OperateGizmoTypes.FirstGizmoType;
        }


        /// <summary>
        /// Reports NoramlType, whereas Shape2DHandler reports UIType.
        /// </summary>
        public override ObjectType GetObjectType()
        {
            return ObjectType.NoramlType;
        }
    }
}
