using UnityEngine;

namespace PriviZo.DataProvider.BaseData
{
    /// <summary>
    /// The base of every slide element: its GameObject (Root) and its saved state (Data).
    /// An element builds its Root in Create and then calls base.Create, which puts the Root under
    /// the parent keeping its local transform.
    /// </summary>
    public class BaseInstance
    {
        public GameObject Root { get; set; }

        public BaseData Data { get; set; }

        public virtual void Create(GameObject parent)
        {
            if (Root != null && parent != null)
            {
                Root.transform.SetParent(parent.transform, false);
            }
        }

        public virtual void Destroy()
        {
            if (Root != null)
            {
                Object.Destroy(Root);
            }
        }

        /// <summary>
        /// Copies the live state back into Data before it is saved; each element copies its own.
        /// </summary>
        public virtual void SyncData()
        {
        }

        /// <summary>
        /// Copies the Root's place (local position, rotation and scale) into Data, for the elements
        /// whose Root stands where their data says.
        /// </summary>
        protected void SyncPlace()
        {
            if (Root != null)
            {
                Data.LocalPosition = Root.transform.localPosition;
                Data.LocalRotation = Root.transform.localEulerAngles;
                Data.LocalScale = Root.transform.localScale;
            }
        }
    }
}
