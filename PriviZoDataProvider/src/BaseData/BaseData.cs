using System;
using System.Collections.Generic;
using PriviZo.DataProvider.DataConvert;
using UnityEngine;

namespace PriviZo.DataProvider.BaseData
{
    /// <summary>
    /// The saved state that every slide element shares: id, transform, size and the resource it
    /// shows. Element parts derive their own data from it.
    /// </summary>
    public class BaseData : ICloneable
    {
        public string Id { get; set; }

        public string AbsolutePath { get; set; }

        public string ResFile { get; set; }

        public Vector3 LocalPosition { get; set; }

        public Vector3 LocalRotation { get; set; }

        public Vector3 LocalScale { get; set; }

        public Vector3 OriginRotation { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        /// <summary>
        /// False when the element is shown as a picture of itself (an SVG chart, form or formula).
        /// </summary>
        public bool IsRealItem { get; set; }

        public Dictionary<string, object> ExtraPropDic { get; set; }

        public BaseData()
        {
            Id = Guid.NewGuid().ToString();
            LocalScale = Vector3.one;
            IsRealItem = true;
            ExtraPropDic = new Dictionary<string, object>();
        }

        /// <summary>
        /// Brings data read from an older file up to the current layout.
        /// </summary>
        public virtual void ForwardAdapt()
        {
        }

        /// <summary>
        /// Brings the data back to the layout an older reader expects before it is written.
        /// </summary>
        public virtual void BackwardAdapt()
        {
        }

        /// <summary>
        /// A deep copy of the same type, as the clipboard and undo records need it.
        /// </summary>
        public virtual object Clone()
        {
            return DataConvertUtility.ConvertToInstance(this);
        }
    }
}
