/*
 * Handles mouse and gizmo events for image items that carry crop data, keeping the cropped child
 * image and the stored crop state in step with the item. Hit tests report a hit unconditionally,
 * and scaling copies the item's size onto its cropped child. Rotation rewrites the serialized crop
 * data with the current angles, and a begin/end precise drag pair measures the moved offset. The
 * drag start field is shared by both drag handlers, so an end-drag is expected to follow a
 * begin-drag.
 */
using System;
using UnityEngine;
using BasicOperation;
using _3DPPT_IMAGE;
using Autofac;
using PriviZo.ItemCut;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PriviZo.DataProvider.BaseData;
using Newtonsoft.Json;
using System.IO;
using GalroRo;
using UnityEngine.EventSystems;
using SylaTec;

namespace EltaTix
{
    internal class ItemImageEventHandler:PPTMouseEventHandler
    {
        /// <summary>
        /// Reports a hit for any point and leaves the world point at zero, so selecting an image
        /// item does not depend on the cursor position.
        /// </summary>
        public override bool IsGameObjectSelected(Vector3 screenPoint, Camera selectCam, out Vector3 selectionWorldPoint, bool bPreciseInterSect = false)
        {
            selectionWorldPoint = Vector3.zero;
            return true;
        }
        public override bool IsGameObjectSelectedInBox(Vector2 rectStart, Vector2 rectEnd, Camera cam)
        {
            return true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// 缩放大小后刷新裁剪摆件和图片对齐
        /// </summary>
        public override void OnScalingOver(BaseInstance item, GizmoOperateDirection operateDirection)
        {
            if (item is ItemImageComp)
            {
                ItemImageComp itemImageComp = item as ItemImageComp;
                if (itemImageComp != null)
                {
                    // Looks up the cropped image child by the item's own id first and falls back
                    // to the crop image id; if neither is found, nothing changes.
                    Transform cutImageTrans = itemImageComp.Root.transform.FindDeepChild("Shape2D=" + itemImageComp.Data.Id, true);
                    if (cutImageTrans == null)
                    {
                        cutImageTrans = itemImageComp.Root.transform.FindDeepChild("Shape2D=" + (itemImageComp.itemDataImage as ItemDataImage).CutImageID, true);
                    }

                    if (cutImageTrans != null)
                    {
                        RectTransform rtrans = itemImageComp.transformModel as RectTransform;
                        RectTransform cutImg_rTrans = cutImageTrans as RectTransform;
                        if (rtrans != null && cutImg_rTrans != null)
                        {
                            // Copies width and height so the cropped child stays the same size as
                            // the resized item.
                            cutImg_rTrans.sizeDelta = rtrans.sizeDelta;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 旋转中
        /// </summary>
        public override void OnRotatingObject(BaseInstance item)
        {
            base.OnRotatingObject(item);
            if (item != null)
            {
                if (item is ItemImageComp)
                {
                    ItemImageComp itemImageComp = item as ItemImageComp;
                    ItemDataImage itemDataImage = itemImageComp.itemDataImage as ItemDataImage;
                    // Items without crop data skip all of this, so plain images get only the base
                    // rotation handling.
                    if (itemDataImage != null && !string.IsNullOrEmpty(itemDataImage.CutImageData))
                    {
                        // Runs on each rotating call: decode the base64 text, deserialize it,
                        // overwrite the stored original rotation with the current local Euler
                        // angles, then serialize it back, so the saved crop data carries the angle
                        // of the latest rotating step.
                        byte[] str_Byte = Convert.FromBase64String(itemDataImage.CutImageData);
                        Vector3 angle = itemImageComp.transformModel.transform.localEulerAngles;
                        using (var s = new MemoryStream(str_Byte))
                        {
                            BinaryFormatter bf = new BinaryFormatter();
                            bf.Binder = new CutDataBinder();
                            ItemCutSaveData data = bf.Deserialize(s) as ItemCutSaveData;
                            data.ImgoriginLocalRot = new CutFloat3(angle.x, angle.y, angle.z);
                            itemDataImage.CutImageData = DependencyInjection.Container.Resolve<ImageCutEditController>().SerilizeSaveCutData(data);
                        }

                        ImageCutEditController imageCutController = DependencyInjection.Container.Resolve<ImageCutEditController>();
                        // Also keeps the controller's per-id angle table current, adding the id on
                        // the first rotation and overwriting it afterwards.
                        if (imageCutController.dicCutImageRotAngle.ContainsKey(itemDataImage.Id))
                        {
                            imageCutController.dicCutImageRotAngle[itemDataImage.Id] = angle;
                        }
                        else
                        {
                            imageCutController.dicCutImageRotAngle.Add(itemDataImage.Id, angle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Zero means no start is recorded; it is filled on begin-drag and reset to zero on
        /// end-drag.
        /// </summary>
        Vector3 _startDragPosition; // 开始精确拖动位置
        /// <summary>
        /// 开始精确拖动
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnBeginDragPrecisely(PointerEventData eventData)
        {
            base.OnBeginDragPrecisely(eventData);
            Transform itemTransform = this.gameObject.transform;
            if (itemTransform != null)
            {
                var item = FileManager.Instance.GetItem(itemTransform.gameObject);
                if (item is ItemImageComp)
                {
                    ItemImageComp itemImageComp = item as ItemImageComp;
                    ItemDataImage itemImageData = itemImageComp.itemDataImage as ItemDataImage;
                    if (itemImageData != null && !string.IsNullOrEmpty(itemImageData.CutImageData))
                    {
                        // Records only when no start is held, so repeated begin-drag calls before
                        // an end-drag keep the first position.
                        if (_startDragPosition == Vector3.zero)
                        {
                            _startDragPosition = itemTransform.localPosition;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 精确拖动结束，更新裁剪摆件存储数据
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnEndDragPrecisely(PointerEventData eventData)
        {
            base.OnEndDragPrecisely(eventData);
            Transform itemTransform = this.gameObject.transform;
            if (itemTransform != null)
            {
                var item = FileManager.Instance.GetItem(itemTransform.gameObject);
                if (item is ItemImageComp)
                {
                    ItemImageComp itemImageComp = item as ItemImageComp;
                    ItemDataImage itemImageData = itemImageComp.itemDataImage as ItemDataImage;
                    if (itemImageData != null && !string.IsNullOrEmpty(itemImageData.CutImageData))
                    {
                        // The offset is end minus start in local space. For example, a start of
                        // (10, 0, 0) and an end of (15, -2, 0) give (5, -2, 0), which the
                        // controller applies to the saved crop position.
                        Vector3 dragOffset = itemTransform.localPosition - _startDragPosition;
                        ImageCutEditController imageCutController = DependencyInjection.Container.Resolve <ImageCutEditController>();
                        imageCutController.SaveImageLocalPosAfterDrag(itemImageData, dragOffset);
                        // Clears the start so the next begin-drag records a fresh position.
                        _startDragPosition = Vector3.zero;
                    }
                }
            }
        }

        /// <summary>
        /// 只允许反序列化裁剪数据程序集中的类型，以及基础库中的基本值类型、字符串和泛型集合
        /// </summary>
        private sealed class CutDataBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type from its name and assembly and returns it only when IsAllowed
            /// accepts it. Unresolved or refused types throw SerializationException, which ends the
            /// Deserialize call in OnRotatingObject.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type != null && IsAllowed(type))
                {
                    return type;
                }
                throw new SerializationException("Type not allowed: " + typeName);
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, recursively, so int[][] reduces to int.
                if (type.IsArray)
                {
                    return IsAllowed(type.GetElementType());
                }
                // Any type from the assembly that defines ItemCutSaveData passes without further
                // checks.
                if (type.Assembly == typeof(ItemCutSaveData).Assembly)
                {
                    return true;
                }
                // Outside that assembly, only core-library types can still pass, and delegates
                // among them are refused.
                if (type.Assembly != typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(type))
                {
                    return false;
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                {
                    return true;
                }
                // Generic types from System.Collections.Generic and Nullable pass only if every
                // type argument passes. For example, Dictionary<string, int> is accepted, while
                // List<Type> is refused because Type matches no rule.
                if (type.IsGenericType && (type.Namespace == "System.Collections.Generic" || type.GetGenericTypeDefinition() == typeof(Nullable<>)))
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                // Anything else in the core library, such as object or Type, is refused.
                return false;
            }
        }
    }
}
