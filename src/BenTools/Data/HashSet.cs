namespace BenTools.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    [Serializable]
    public partial class HashSet<T> : ICollection<T>, IEnumerable
    {
        /// <summary>
        /// The result of Add is discarded to fit ICollection&lt;T&gt;.Add.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            bool flag = this.Add(item);
        }
        /// <summary>
        /// One shared placeholder value; only the dictionary keys carry data.
        /// </summary>
        private static readonly object Q = new object();
        private Dictionary<T, object> Core = null;

        public HashSet()
        {
            this.Core = new Dictionary<T, object>();
        }
        /// <summary>
        /// The comparer decides which items count as duplicates.
        /// </summary>
        public HashSet(IEqualityComparer<T> eqComp)
        {
            this.Core = new Dictionary<T, object>(eqComp);
        }
        public HashSet(IEnumerable<T> source) : this()
        {
            this.AddRange(source);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Core.Keys.GetEnumerator();
        }

        public void AddRange(IEnumerable<T> source)
        {
            foreach (T item in source)
            {
                this.Add(item);
            }
        }

        public void CopyTo(T[] array, int index)
        {
            this.Core.Keys.CopyTo(array, index);
        }

        public bool Contains(T o)
        {
            return this.Core.ContainsKey(o);
        }

        /// <summary>
        /// The indexer overwrites an existing key, so a duplicate leaves Count unchanged and
        /// returns false. A null item throws, as with any Dictionary key.
        /// </summary>
        public bool Add(T o)
        {
            int Count = this.Core.Count;
            this.Core[o] = Q;
            return Count != this.Core.Count;
        }

        public bool Remove(T o)
        {
            return this.Core.Remove(o);
        }

        public void Clear()
        {
            this.Core.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.Core.Keys.GetEnumerator();
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public int Count
        {
            get
            {
                return this.Core.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
    }
}
