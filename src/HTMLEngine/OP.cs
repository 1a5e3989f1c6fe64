/*
 * Keeps one static stack per pooled type. Acquire pops an object or creates one, attaches Release
 * as its handler and calls OnAcquire. Release detaches the handler, resets the object and pushes
 * it back for reuse.
 */
using System.Collections.Generic;

namespace HTMLEngine
{
    internal static class OP<T> where T : PoolableObject, new()
    {
        private static readonly Stack<T> pool = new Stack<T>();
        private static readonly ObjectPoolHandler release = Release;

        public static T Acquire()
        {
            T obj = pool.Count > 0 ? pool.Pop() : new T();
            obj.SetPoolHandler(release);
            obj.OnAcquire();
            return obj;
        }

        private static void Release(PoolableObject obj)
        {
            obj.SetPoolHandler(null);
            obj.OnRelease();
            pool.Push((T)obj);
        }
    }
}
