// Stand-in for BasicOperation (the editor's operation library): the limits a scaled object sets before a scale drag.
using UnityEngine;

namespace BasicOperation
{
    public struct PrevScaleInfo
    {
        public Vector2 minSize;
        public bool isForbiddenFlip;
    }
}
