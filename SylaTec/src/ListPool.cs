using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SylaTec
{
    /// <summary>
    /// Helper class used to reduce Garbage Created. Allows for the re-use of frequently allocated buffers.
    /// </summary>
    public static class ListPool<T>
    {
        // Object pool to avoid allocations.
        private static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, l => l.Clear());

        public static List<T> Get()
        {
            return s_ListPool.Get();
        }

        /// <summary>
        /// Release clears the list. It must not be used or released again afterwards.
        /// </summary>
        public static void Release(List<T> toRelease)
        {
            s_ListPool.Release(toRelease);
        }
    }
}
