/*
 * A runtime marker on a background that records the resource path it was built from.
 */
using UnityEngine;

namespace PriviZo.TextBackground
{
    internal class TextBackgroundInfo:MonoBehaviour
    {
        [System.NonSerialized]
        public string resPath;
    }
}
