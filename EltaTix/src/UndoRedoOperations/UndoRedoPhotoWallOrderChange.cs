/*
 * Records a reordering of a photo wall's images and replays or reverses it through the first
 * wall's OnOrderChangeEnd. Only the new order is kept, passed in through EndRecord, and undo
 * derives the old order from it. The on/off state of the matching UI image entries in
 * UIItemImageManager is moved as well, so each state follows its image.
 */
using _3DPPT_IMAGE;
using PriviZo.DataProvider.BaseData;
using PriviZo.UndoRedo;
using EltaTix.UI.MenuBar.Format.ImageWall;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix.UndoRedoOperations
{
    public class UndoRedoPhotoWallOrderChange : UndoRedoOperation, IUndoRedoItemOperation
    {
        private List<PhotoWallComp> _photoWallComps;
        private List<int> nOrder;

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

        public UndoRedoPhotoWallOrderChange(List<PhotoWallComp> photoWallComps)
        {
            _photoWallComps = photoWallComps;
        }

        /// <summary>
        /// nOrder[i] is the previous position of the image that now sits at position i.
        /// </summary>
        public void EndRecord(List<int> orderList)
        {
            nOrder = orderList;
        }

        public override void Undo()
        {
            if (_photoWallComps != null && _photoWallComps.Count > 0)
            {
                // Builds the inverse order: with nOrder = [2,0,1], the loop sets pOrder[2]=0,
                // pOrder[0]=1 and pOrder[1]=2, which gives [1,2,0].
                int[] pOrder = new int[nOrder.Count];
                bool[] state = new bool[nOrder.Count];
                for (int i = 0; i < nOrder.Count; i++)
                {
                    pOrder[nOrder[i]] = i;
                    // All states are read into a separate array before any are turned, so no read
                    // sees a value already changed by this loop.
                    state[nOrder[i]] = UIItemImageManager.Instance.GetUIItemImage(i).IsOn;
                }
                for (int i = 0; i < state.Length; i++)
                {
                    UIItemImageManager.Instance.GetUIItemImage(i).Turn(state[i]);
                }

                _photoWallComps[0].OnOrderChangeEnd(new List<int>(pOrder));
            }
        }

        public override void Redo()
        {
            if (_photoWallComps != null && _photoWallComps.Count > 0)
            {
                // Applies the new order first and then moves the UI toggle states, so position i
                // takes the state that was at position nOrder[i].
                _photoWallComps[0].OnOrderChangeEnd(nOrder);

                bool[] state = new bool[nOrder.Count];
                for (int i = 0; i < nOrder.Count; i++)
                {
                    state[i] = UIItemImageManager.Instance.GetUIItemImage(nOrder[i]).IsOn;
                }
                // Turns happen only after every state has been read, for the same reason as in
                // Undo.
                for (int i = 0; i < state.Length; i++)
                {
                    UIItemImageManager.Instance.GetUIItemImage(i).Turn(state[i]);
                }
            }
        }
    }
}
