/*
 * Static per-type pool of reusable T instances, backed by ObjectPool with null for both callbacks,
 * unlike ListPool, which clears lists on release.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SylaTec
{
    public static class SinglePool<T> where T:new()
    {
        // Object pool to avoid allocations.
        private static readonly ObjectPool<T> s_ListPool = new ObjectPool<T>(null, null);

        public static T Get()
        {
            return s_ListPool.Get();
        }

        public static void Release(T toRelease)
        {
            s_ListPool.Release(toRelease);
        }
    }
}
