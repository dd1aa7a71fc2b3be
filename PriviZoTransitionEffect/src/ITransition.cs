/*
 * Declares the operations a transition effect must provide: setup, teardown, start, stop and a
 * playing check.
 */
using UnityEngine;

namespace PriviZo.TransitionEffect
{
    public interface ITransition
    {
        void Initialize();

        void Destroy();

        void StartEffect(EffectType effectType, Vector3 startPos, Vector3 destPos, Vector3 startRot, Vector3 destRot);

        void StopEffect();

        bool IsPlaying();
    }
}
