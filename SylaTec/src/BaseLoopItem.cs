/*
 * Base UI behaviour for a list item that holds one data value and its index, with virtual
 * accessors that subclasses can override.
 */
using System;
using UnityEngine.EventSystems;

namespace SylaTec
{
    public class BaseLoopItem<TData> : UIBehaviour
    {
        // 元素的Index位置
        private int _index = -1;
        private TData _data = default(TData);

        /// <summary>
        /// Null throws ArgumentNullException. Before any call, GetData returns the type's default.
        /// </summary>
        public virtual void SetData(TData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException();
            }
            _data = data;
        }

        public virtual TData GetData()
        {
            return _data;
        }

        public virtual void SetIndex(int index)
        {
            _index = index;
        }

        public virtual int GetIndex()
        {
            return _index;
        }
    }
}
