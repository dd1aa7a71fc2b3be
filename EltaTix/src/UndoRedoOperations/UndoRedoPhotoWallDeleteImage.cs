/*
 * Records the deletion of images from a photo wall. Undo reinserts the images, and redo deletes
 * them again. The constructor stores the deleted ids and reads each id's image path from the first
 * wall's image list. Only the first wall in the list is ever read or changed.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.UndoRedo;
using _3DPPT_IMAGE;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix.UndoRedoOperations
{
    public class UndoRedoPhotoWallDeleteImage : UndoRedoOperation, IUndoRedoItemOperation
    {
        private List<PhotoWallComp> _photoWallComps;
        private int[] _ids;
        private string[] _resPaths;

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

        /// <summary>
        /// Must run while the images still exist, because each path is looked up by id in
        /// imageItemList.
        /// </summary>
        public UndoRedoPhotoWallDeleteImage(List<PhotoWallComp> photoWallComps, int[] ids)
        {
            _photoWallComps = photoWallComps;
            _ids = ids;

            _resPaths = new string[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                _resPaths[i] = _photoWallComps[0].imageItemList[ids[i]].ImagePath;
            }
        }

        public void EndRecord()
        {
        }

        /// <summary>
        /// Reinserts each image at its recorded id, in the order the ids were given, passing its
        /// saved path in a one-element list.
        /// </summary>
        public override void Undo()
        {
            if (_photoWallComps != null && _photoWallComps.Count > 0)
            {
                for (int i = 0; i < _ids.Length; i++)
                {
                    PhotoWallComp photoWallComp = _photoWallComps[0];
                    int id = _ids[i];
                    List<string> resPath = new List<string>();
                    resPath.Add(_resPaths[i]);
                    photoWallComp.InsertImage(id, resPath);
                }
            }
        }

        /// <summary>
        /// Walks the ids from last to first, the reverse of the order used by Undo. Then refreshes
        /// the image list state once after all deletions.
        /// </summary>
        public override void Redo()
        {
            if (_photoWallComps != null && _photoWallComps.Count > 0)
            {
                for (int i = _ids.Length - 1; i >= 0; i--)
                {
                    int id = _ids[i];
                    _photoWallComps[0].DeleteItemByID(id);
                }
                _photoWallComps[0].ReshImgListState(true);
            }
        }
    }
}
