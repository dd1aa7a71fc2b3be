/*
 * Holds one item's before and after transform and size, all given to the constructor, and writes
 * one set back on undo or redo. Each direction first updates the live transform when the item has
 * a Root, then the item's Data, so the saved values match what is shown. For UI items the
 * RectTransform size is set and the image-cut controller, resolved from the Autofac container, is
 * told the previous size, new size, position offset and rotation so cut shapes follow the resize.
 * HaveChange lets a caller drop a step whose two sets are equal.
 */
using UnityEngine;
using Autofac;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.DataProvider.BaseData;
using PriviZo.UndoRedo;
using SylaTec;
using System.Collections.Generic;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// Undo step for moving, rotating, scaling or resizing an item. Both the before and the after
    /// values are passed in when it is constructed.
    /// </summary>
    public class UndoRedoItemModify : UndoRedoOperation, IUndoRedoItemOperation
    {
        /// <summary>
        /// Undo and Redo do nothing unless the file, page and item passed to the constructor were
        /// all non-null.
        /// </summary>
        private FileInstance fileInstance;
        private PageInstance pageInstance;
        private BaseInstance itemInstance;
        public BaseInstance ItemInstance
        {
            get { return itemInstance; }
        }
        /// <summary>
        /// Rotations are kept as Euler angles and written back through localEulerAngles, not as
        /// quaternions.
        /// </summary>
        private Vector3 oldLocalPosition;
        private Vector3 oldLocalRotation;
        private Vector3 oldLocalScale;

        private Vector3 newLocalPosition;
        private Vector3 newLocalRotation;
        private Vector3 newLocalScale;

        /// <summary>
        /// Both getters build a new one-element list holding the same item on each call.
        /// </summary>
        public List<BaseInstance> UndoEditItems
        {
            get
            {
                List<BaseInstance> items = new List<BaseInstance>();
                items.Add(itemInstance);
                return items;
            }
        }

        public List<BaseInstance> RedoEditItems
        {
            get
            {
                List<BaseInstance> items = new List<BaseInstance>();
                items.Add(itemInstance);
                return items;
            }
        }

        /// <summary>
        /// Width and height are kept apart from scale; they become the RectTransform sizeDelta and
        /// the Data Width and Height.
        /// </summary>
        private float oldWidth = 0;

        private float oldHeight = 0;

        private float newWidth = 0;

        private float newHeight = 0;

        public UndoRedoItemModify(FileInstance file, PageInstance page, BaseInstance item,
            Vector3 oldLocalPosition, Vector3 oldLocalRotation, Vector3 oldLocalScale, float oldWidth, float oldHeight,
            Vector3 newLocalPosition, Vector3 newLocalRotation, Vector3 newLocalScale, float newWidth, float newHeight)
        {
            fileInstance = file;
            pageInstance = page;
            itemInstance = item;
            this.oldLocalPosition = oldLocalPosition;
            this.oldLocalRotation = oldLocalRotation;
            this.oldLocalScale = oldLocalScale;
            this.oldWidth = oldWidth;
            this.oldHeight = oldHeight;

            this.newLocalPosition = newLocalPosition;
            this.newLocalRotation = newLocalRotation;
            this.newLocalScale = newLocalScale;
            this.newWidth = newWidth;
            this.newHeight = newHeight;
            // The item must not be null here, because SyncData is called on it directly.
            itemInstance.SyncData();
        }

        /// <summary>
        /// Exact comparison of vectors and floats; the caller can use it to drop a step that
        /// changed nothing.
        /// </summary>
        public bool HaveChange()
        {
            return oldLocalPosition != newLocalPosition || oldLocalRotation != newLocalRotation
                || oldLocalScale != newLocalScale || oldWidth != newWidth || oldHeight != newHeight;
        }

        public override void Redo()
        {
            if (fileInstance != null && pageInstance != null && itemInstance != null)
            {
                if (itemInstance.Root != null)
                {
                    // Position, rotation and scale are written to the live transform before the
                    // size, so the image-cut refresh below sees the final transform.
                    itemInstance.Root.transform.localPosition = newLocalPosition;
                    itemInstance.Root.transform.localEulerAngles = newLocalRotation;
                    itemInstance.Root.transform.localScale = newLocalScale;

                    // Only UI items with a RectTransform also get their width and height restored,
                    // along with the shape cut data.
                    if (itemInstance.Root.transform is RectTransform)
                    {
                        RectTransform rect = itemInstance.Root.transform as RectTransform;
                        rect.sizeDelta = new Vector2(newWidth, newHeight);
                        // 削切图的相关数据修改
                        Vector3 deltaPos = newLocalPosition - oldLocalPosition;
                        // The size before this step, the size just set and the position offset are
                        // passed on; with old position (0,0,0) and new (10,5,0), redo passes an
                        // offset of (10,5,0) and the flag false.
                        Autofac.ResolutionExtensions.Resolve<ImageCutEditController>(DependencyInjection.Container).RefreshShapeSize(itemInstance, new Vector2(oldWidth, oldHeight), rect.sizeDelta, deltaPos, newLocalRotation, false);
                    }

                    // A thumbnail snapshot is taken only when the item has a live Root. The data
                    // fields below are written either way.
                    SnapshotHelper.SnapshotPage(pageInstance);
                }
                // Data is written even when Root is null, so the stored values follow undo and
                // redo for an item with no scene object.
                if (itemInstance.Data != null)
                {
                    itemInstance.Data.LocalPosition = newLocalPosition;
                    itemInstance.Data.LocalRotation = newLocalRotation;
                    itemInstance.Data.LocalScale = newLocalScale;
                    itemInstance.Data.Width = newWidth;
                    itemInstance.Data.Height = newHeight;
                }
            }
        }

        /// <summary>
        /// Mirrors Redo with the two value sets swapped.
        /// </summary>
        public override void Undo()
        {
            if (fileInstance != null && pageInstance != null && itemInstance != null)
            {
                if (itemInstance.Root != null)
                {
                    itemInstance.Root.transform.localPosition = oldLocalPosition;
                    itemInstance.Root.transform.localEulerAngles = oldLocalRotation;
                    itemInstance.Root.transform.localScale = oldLocalScale;

                    if (itemInstance.Root.transform is RectTransform)
                    {
                        RectTransform rect = itemInstance.Root.transform as RectTransform;
                        rect.sizeDelta = new Vector2(oldWidth, oldHeight);
                        // 削切图的相关数据修改
                        Vector3 deltaPos = oldLocalPosition - newLocalPosition;
                        // The previous size is now the new size and the offset is negated, so the
                        // example above gives (-10,-5,0) here, with the flag true.
                        Autofac.ResolutionExtensions.Resolve<ImageCutEditController>(DependencyInjection.Container).RefreshShapeSize(itemInstance, new Vector2(newWidth, newHeight), rect.sizeDelta, deltaPos, oldLocalRotation, true);
                    }
                    SnapshotHelper.SnapshotPage(pageInstance);
                }
                // As in Redo, Data is restored after the transform whether or not a Root exists.
                if (itemInstance.Data != null)
                {
                    itemInstance.Data.LocalPosition = oldLocalPosition;
                    itemInstance.Data.LocalRotation = oldLocalRotation;
                    itemInstance.Data.LocalScale = oldLocalScale;
                    itemInstance.Data.Width = oldWidth;
                    itemInstance.Data.Height = oldHeight;
                }
            }
        }
    }
}
