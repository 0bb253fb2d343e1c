/*
 * List of domain objects that is itself a DomainObject. Every IList<T> member forwards to the
 * List<T> held in Items, and both constructors go through the enumerable one.
 */
using System.Collections;
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    public class DomainObjectList<T> : DomainObject, IList<T> where T : DomainObject
    {
        public DomainObjectList()
            : this(new List<T>())
        { }
        /// <summary>
        /// new List&lt;T&gt;(items) copies the sequence, so later changes to the caller's
        /// collection do not affect this list; a null items argument makes List&lt;T&gt; throw
        /// ArgumentNullException. base() applies the NullValidator.
        /// </summary>
        public DomainObjectList(IEnumerable<T> items)
            : base()
        {
            Items = new List<T>(items);
        }

        protected IList<T> Items { get; }
        #region IList<T> Members
        public T this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }
        #endregion
        #region ICollection<T> Members

        public int Count => Items.Count;
        /// <summary>
        /// Items is always a List&lt;T&gt;, so this reports false.
        /// </summary>
        public bool IsReadOnly => Items.IsReadOnly;
        public void Add(T item) => Items.Add(item);
        public void Clear() => Items.Clear();
        public bool Contains(T item) => Items.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => Items.CopyTo(array, arrayIndex);
        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        #endregion
        #region IList<T> Members

        public int IndexOf(T item) => Items.IndexOf(item);
        public void Insert(int index, T item) => Items.Insert(index, item);
        public bool Remove(T item) => Items.Remove(item);
        public void RemoveAt(int index) => Items.RemoveAt(index);

        #endregion
        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();

        #endregion
    }
}
