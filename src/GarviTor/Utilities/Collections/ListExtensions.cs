/*
 * Treats a null list and one with no items alike; calling it on null does not throw.
 */
using System.Collections.Generic;

namespace GarviTor.Utilities.Collections
{
    public static class ListExtensions
    {
        public static bool IsNullOrEmpty<T>(this IList<T> list)
        {
            return list == null || list.Count == 0;
        }
    }
}
