/*
 * Keeps a set of unique items as the keys of a Dictionary whose values all point to one shared
 * placeholder object, so membership, removal, counting, copying and enumeration go straight to the
 * dictionary's keys. Add reports whether the item was new by comparing the count before and after
 * storing it. Item equality follows the comparer given to the constructor, or the default one.
 */
namespace BenTools.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    [Serializable]
    public partial class HashSet<T> : ICollection<T>, IEnumerable
    {
        /// <summary>
        /// The interface's Add returns nothing, so the new-or-duplicate result of the public Add is
        /// dropped here.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            this.Add(item);
        }
        private static readonly object Placeholder = new object();
        private Dictionary<T, object> dict = null;

        public HashSet()
        {
            this.dict = new Dictionary<T, object>();
        }
        public HashSet(IEqualityComparer<T> eqComp)
        {
            this.dict = new Dictionary<T, object>(eqComp);
        }
        /// <summary>
        /// Builds with the default comparer and then adds each source item, so duplicates in the
        /// source collapse to one entry.
        /// </summary>
        public HashSet(IEnumerable<T> source) : this()
        {
            this.AddRange(source);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.dict.Keys.GetEnumerator();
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
            this.dict.Keys.CopyTo(array, index);
        }

        public bool Contains(T o)
        {
            return this.dict.ContainsKey(o);
        }

        public bool Add(T o)
        {
            int count = this.dict.Count;
            // Assigning through the indexer overwrites an existing key instead of throwing, so a
            // duplicate leaves Count unchanged and Add returns false.
            this.dict[o] = Placeholder;
            return count != this.dict.Count;
        }

        public bool Remove(T o)
        {
            return this.dict.Remove(o);
        }

        public void Clear()
        {
            this.dict.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.dict.Keys.GetEnumerator();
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
                return this.dict.Count;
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
