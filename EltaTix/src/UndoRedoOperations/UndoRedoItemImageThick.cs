/*
 * Records the frame border thickness of a set of image items so a thickness change can be undone
 * and redone. The constructor reads each item's border factor as the before value, and EndRecord
 * reads them again as the after value. Undo or Redo then pushes one of those lists back through
 * SetFrameSize, matching items by index. EndRecord must run before Redo, because the after list
 * stays unset until then.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.UndoRedo;
using _3DPPT_IMAGE;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix.UndoRedoOperations
{
    public class UndoRedoItemImageThick : UndoRedoOperation, IUndoRedoItemOperation
    {
        private List<ItemImageComp> _itemImageComps;
        /// <summary>
        /// Border factors before the change (pThicks) and after it (nThicks), index-aligned with
        /// _itemImageComps.
        /// </summary>
        private List<float> pThicks;
        private List<float> nThicks;

        public UndoRedoItemImageThick(List<ItemImageComp> _itemImageComps)
        {
            this._itemImageComps = _itemImageComps;
            pThicks = new List<float>();
            for (int i = 0; i < _itemImageComps.Count; i++)
            {
                pThicks.Add(_itemImageComps[i].frame.GetBorderFactor());
            }
        }

        /// <summary>
        /// Undo and redo report the same image items, because only their frame thickness changes.
        /// </summary>
        public List<BaseInstance> RedoEditItems
        {
            get
            {
                if (_itemImageComps != null)
                {
                    List<BaseInstance> items = new List<BaseInstance>();
                    for (int i = 0; i < _itemImageComps.Count; i++)
                    {
                        items.Add(_itemImageComps[i]);
                    }
                    return items;
                }
                else
                    return null;
            }
        }

        public List<BaseInstance> UndoEditItems
        {
            get
            {
                if (_itemImageComps != null)
                {
                    List<BaseInstance> items = new List<BaseInstance>();
                    for (int i = 0; i < _itemImageComps.Count; i++)
                    {
                        items.Add(_itemImageComps[i]);
                    }
                    return items;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Call this once the change is finished; calling it again replaces the after values with a
        /// fresh reading.
        /// </summary>
        public void EndRecord()
        {
            nThicks = new List<float>();
            for (int i = 0; i < _itemImageComps.Count; i++)
            {
                nThicks.Add(_itemImageComps[i].frame.GetBorderFactor());
            }
        }

        public override void Undo()
        {
            base.Undo();

            for (int i = 0; i < _itemImageComps.Count; i++)
            {
                _itemImageComps[i].SetFrameSize(pThicks[i]);
            }
        }

        public override void Redo()
        {
            base.Redo();

            for (int i = 0; i < _itemImageComps.Count; i++)
            {
                _itemImageComps[i].SetFrameSize(nThicks[i]);
            }
        }
    }
}
