/*
 * Transitions from one item to another over a duration; Stop halts it.
 */
using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace SylaTec
{
    public interface ITransitionItem
    {
        bool DoTransition(BaseInstance fromItem, BaseInstance toItem, float transitionTime, Vector3 fromItemPositionOffset);
        void Stop();
    }
}
