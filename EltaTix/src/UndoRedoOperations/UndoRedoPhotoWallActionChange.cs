/*
 * Saves each photo wall's show type, image show type and play mode before and after a change, and
 * reapplies one of these sets on undo or redo. The constructor captures the before values for
 * every wall in the given list, and EndRecord captures the after values. Undo and Redo apply the
 * entry at each index to the wall at the same index. Each EndRecord call appends another set to
 * the after list rather than replacing it, so it should be called once per operation.
 */
using _3DPPT_IMAGE;
using PriviZo.DataProvider.BaseData;
using PriviZo.UndoRedo;
using EltaTix.UI.MenuBar.Format.ImageWall;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix.UndoRedoOperations
{
    /// <summary>
    /// A copy of the three display settings, read from a wall's data when the struct is constructed
    /// and not changed afterwards.
    /// </summary>
    struct PhotoWallActionData
    {
        private PhotoWallShowType photoWallShowType;
        private ItemImageShowType itemImageShowType;
        private PhotoWallPlayMode photoWallPlayMode;

        public PhotoWallActionData(IItemDataPhotoWall itemDataPhotoWall)
        {
            photoWallShowType = itemDataPhotoWall.ShowType;
            itemImageShowType = itemDataPhotoWall.ImageShowType;
            photoWallPlayMode = itemDataPhotoWall.PlayMode;
        }

        /// <summary>
        /// Applies the settings in a fixed order: show type first, then image size from the image
        /// show type, then play mode.
        /// </summary>
        public void SetTo(PhotoWallComp photoWallComp)
        {
            photoWallComp.SwitchShowType(photoWallShowType);
            photoWallComp.SetAllImageSize(itemImageShowType);
            photoWallComp.SetPhotoWallPlayMode(photoWallPlayMode);
        }
    }

    public class UndoRedoPhotoWallActionChange : UndoRedoOperation, IUndoRedoItemOperation
    {
        private List<PhotoWallComp> _photoWallComps;
        /// <summary>
        /// Before (p) and after (n) settings, index-aligned with _photoWallComps.
        /// </summary>
        private List<PhotoWallActionData> _pPhotoWallActionData = new List<PhotoWallActionData>();
        private List<PhotoWallActionData> _nPhotoWallActionData = new List<PhotoWallActionData>();

        public List<BaseInstance> UndoEditItems
        {
            get
            {
                List<BaseInstance> items = new List<BaseInstance>();
                for (int i = 0; i < _photoWallComps.Count; i++)
                {
                    items.Add(_photoWallComps[i]);
                }
                return items;
            }
        }

        public List<BaseInstance> RedoEditItems
        {
            get
            {
                List<BaseInstance> items = new List<BaseInstance>();
                for (int i = 0; i < _photoWallComps.Count; i++)
                {
                    items.Add(_photoWallComps[i]);
                }
                return items;
            }
        }

        public UndoRedoPhotoWallActionChange(List<PhotoWallComp> photoWallComps)
        {
            _photoWallComps = photoWallComps;

            foreach (PhotoWallComp pComp in _photoWallComps)
            {
                _pPhotoWallActionData.Add(new PhotoWallActionData(pComp.itemDataPhotoWall));
            }
        }

        public void EndRecord()
        {
            foreach (PhotoWallComp pComp in _photoWallComps)
            {
                _nPhotoWallActionData.Add(new PhotoWallActionData(pComp.itemDataPhotoWall));
            }
        }

        /// <summary>
        /// Nothing happens when the wall list is null or empty.
        /// </summary>
        public override void Undo()
        {
            if (_photoWallComps != null && _photoWallComps.Count > 0)
            {
                for (int i = 0; i < _photoWallComps.Count; i++)
                {
                    _pPhotoWallActionData[i].SetTo(_photoWallComps[i]);
                }
            }
        }

        /// <summary>
        /// Needs EndRecord to have run, because the after list is read at the same positions as the
        /// walls.
        /// </summary>
        public override void Redo()
        {
            if (_photoWallComps != null && _photoWallComps.Count > 0)
            {
                for (int i = 0; i < _photoWallComps.Count; i++)
                {
                    _nPhotoWallActionData[i].SetTo(_photoWallComps[i]);
                }
            }
        }
    }
}
