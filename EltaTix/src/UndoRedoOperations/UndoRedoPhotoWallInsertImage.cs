/*
 * Records images added to a photo wall so the addition can be undone by deleting entries at the
 * end of the wall's image list and redone by adding the same paths again. EndRecord must supply
 * the added paths before Undo or Redo runs. Only the first wall in the list is changed.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.UndoRedo;
using _3DPPT_IMAGE;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix.UndoRedoOperations
{
    public class UndoRedoPhotoWallInsertImage: UndoRedoOperation, IUndoRedoItemOperation
    {
        List<PhotoWallComp> _photoWallComps;
        List<string> _insertList;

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

        public UndoRedoPhotoWallInsertImage(List<PhotoWallComp> photoWallComps)
        {
            _photoWallComps = photoWallComps;
        }

        /// <summary>
        /// Keeps a reference to the caller's list, not a copy.
        /// </summary>
        public void EndRecord(List<string> resPaths)
        {
            _insertList = resPaths;
        }

        /// <summary>
        /// The first id passed is the image count minus the number of inserted paths; for example,
        /// 10 images with 3 inserted gives 7.
        /// </summary>
        public override void Undo()
        {
            if (_photoWallComps != null && _photoWallComps.Count > 0)
            {
                for (int i = 0; i < _insertList.Count; i++)
                {
                    _photoWallComps[0].DeleteItemByID(_photoWallComps[0].imageItemList.Count - _insertList.Count + i);
                }
                _photoWallComps[0].ReshImgListState(true);
            }
        }

        /// <summary>
        /// Appends the recorded paths again through AddImageList.
        /// </summary>
        public override void Redo()
        {
            if (_photoWallComps != null && _photoWallComps.Count > 0)
            {
                _photoWallComps[0].AddImageList(_insertList);
            }
        }
    }
}
