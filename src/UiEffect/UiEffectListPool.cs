namespace UiEffect
{
    using System.Collections.Generic;
    using UnityEngine.Events;

    /// <summary>
    /// Class representing the UiEffect list pool.
    /// </summary>
    /// <typeparam name="T">Class type.</typeparam>
    public static class UiEffectListPool<T>
    {
        /// <summary>
        /// Object pool property.
        /// </summary>
        static readonly UiEffectObjectPool<List<T>> s_ListPool
            = new UiEffectObjectPool<List<T>>(null, l => l.Clear());

        /// <summary>
        /// Get the list.
        /// </summary>
        /// <returns>A list of objects.</returns>
        public static List<T> Get()
        {
            // Each element type T gets its own static pool, so lists of different element types
            // never share storage.
            return s_ListPool.Get();
        }

        /// <summary>
        /// Release the list.
        /// </summary>
        /// <param name="toRelease">Release object.</param>
        public static void Release(List<T> toRelease)
        {
            // Release each list once and stop using it afterwards, because the pool can hand it to
            // the next Get and runs the Clear callback on it.
            s_ListPool.Release(toRelease);
        }
    }
}
