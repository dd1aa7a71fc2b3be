// Stand-in for Unity's engine (UnityEngine.dll): a collider's switch and world-space box, which Physics casts rays against.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();

        public Collider()
        {
            all.Add(this);
        }

        public bool enabled { get; set; } = true;

        public virtual Bounds bounds { get { return new Bounds(transform.position, new Vector3(0, 0, 0)); } }
    }
}
