/*
 * Base types for HTMLEngine's pooled objects. PoolableObject keeps a handler that Dispose invokes
 * with the object, and a finalizer that logs a warning through HtEngine.Log if the object is
 * collected while a handler is still set. PDictionary, PIgnoreCaseDictionary and PList wrap
 * standard collections, and their OnRelease empties the contents. The dictionaries' indexers
 * return a default instead of throwing. PList.ToString builds its text with a PStringBuilder
 * acquired from OP and released by a using block.
 */
using UnityEngine;

namespace HTMLEngine
{
    public abstract class HtLogger
    {
        public abstract void Log(HtLogLevel level, string message);
    }
    
    public abstract class PoolableObject : System.IDisposable
    {
        /// <summary>
        /// When null, Dispose does nothing and the finalizer stays silent.
        /// </summary>
        private ObjectPoolHandler _handler;
        internal abstract void OnAcquire();
        internal abstract void OnRelease();

        internal void SetPoolHandler(ObjectPoolHandler handler)
        {
            _handler = handler;
        }

        public void Dispose()
        {
            if (_handler != null)
            {
                _handler.Invoke(this);
            }
        }

        /// <summary>
        /// Dispose does not clear _handler, so this warns for any collected object that still has a
        /// handler.
        /// </summary>
        ~PoolableObject()
        {
            if (_handler != null)
            {
                HtEngine.Log(HtLogLevel.Warning, "Poolable object is not disposed: " + GetType());
            }
        }
    }
    
    internal class PDictionary<K,V> : PoolableObject
    {
        private readonly System.Collections.Generic.Dictionary<K, V> dict = new System.Collections.Generic.Dictionary<K, V>();

        public V this[K key]
        {
            get
            {
                V value;
                // A missing key returns default(V), such as 0 for int or null for a reference
                // type, rather than throwing; the setter adds or overwrites.
                return dict.TryGetValue(key, out value) ? value : default(V);
            }
            set => dict[key] = value;
        }
        
        internal override void OnAcquire()
        {}

        internal override void OnRelease()
        {
            dict.Clear();
        }

        public void Clear()
        {
            dict.Clear();
        }
        
        public int Count => dict.Count;
        
        public System.Collections.Generic.IEnumerable<K> Keys => dict.Keys;
        public System.Collections.Generic.IEnumerable<V> Values => dict.Values;
    }
    
    internal class PIgnoreCaseDictionary<V> : PoolableObject
    {
        /// <summary>
        /// Keys compare with OrdinalIgnoreCase, so "Color" and "COLOR" are the same entry and
        /// setting either overwrites the other.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, V> dict = new System.Collections.Generic.Dictionary<string, V>(System.StringComparer.OrdinalIgnoreCase);

        public V this[string key]
        {
            get
            {
                V value;
                return dict.TryGetValue(key, out value) ? value : default(V);
            }
            set => dict[key] = value;
        }
        
        internal override void OnAcquire()
        {}

        internal override void OnRelease()
        {
            dict.Clear();
        }

        public void Clear()
        {
            dict.Clear();
        }
        
        public int Count => dict.Count;
        
        public System.Collections.Generic.IEnumerable<string> Keys => dict.Keys;
        public System.Collections.Generic.IEnumerable<V> Values => dict.Values;
    }

    internal class PList<T> : PoolableObject
    {
        protected readonly System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();

        public T this[int index]
        {
            get => list[index];
            set => list[index] = value;
        }

        internal override void OnAcquire()
        {}

        internal override void OnRelease()
        {
            list.Clear();
        }

        public int Count => list.Count;

        public void Add(T value)
        {
            list.Add(value);
        }
        
        public System.Collections.Generic.IEnumerable<T> Items => list;

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        /// <summary>
        /// Produces items like "[3],[x]" joined by commas. Any value equal to default(T) prints as
        /// "null", so an int list {3,0} gives "[3],[null]".
        /// </summary>
        public override string ToString()
        {
            // The result string is made before the using block disposes the builder.
            using (var sb = OP<PStringBuilder>.Acquire())
            {
                for (int i = 0; i < list.Count; i++)
                {
                    var value = list[i];
                    sb.Append('[');
                    sb.Append(object.Equals(value, default(T)) ? "null" : value.ToString());
                    sb.Append(']');

                    if (i < list.Count - 1)
                    {
                        sb.Append(',');
                    }
                }

                return sb.ToString();
            }
        }
    }
}
