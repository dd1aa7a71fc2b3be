using System.Collections.Generic;

namespace Tomato.DataBind.Core.Utils
{
    public static class ListExtensions
    {
        /// <summary>
        /// A new list holding the same items, so changing it leaves the source list alone.
        /// </summary>
        public static List<T> Clone<T>(this List<T> list)
        {
            return new List<T>(list);
        }
    }
}
