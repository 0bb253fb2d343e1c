/*
 * Exposes a list of domain objects that is itself a domain object, storing its items in an inner
 * observable collection and re-raising that collection's change events with this list as sender.
 * Add, Insert and the indexer setter go through the overridable InsertItem and SetItem hooks,
 * while Remove, RemoveAt and Clear act on the inner collection directly. Every change reaches
 * subscribers only by way of the inner collection's event, including changes made by subclasses
 * through Items.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using CyroRex.Collections.ObjectModel;

namespace CyroRex.mPOS.Core.Models
{
	public class DomainObjectList<T> : DomainObject, IList<T>, INotifyCollectionChanged where T : DomainObject
	{
		readonly AsyncObservableCollection<T> items;


		#region Constructors

		public DomainObjectList() : this(new List<T>())
		{

		}

		public DomainObjectList(IList<T> items) : base()
		{
			this.items = new AsyncObservableCollection<T>(items);
			// Subscribed once here for the object's lifetime; only CollectionChanged is forwarded,
			// not the inner collection's property notifications.
			this.items.CollectionChanged += OnCollectionChanged;
		}

		#endregion


		#region ICollection Implementation

		public void Add(T item)
		{
			// Appending means inserting at Count, so a subclass that overrides InsertItem also
			// sees every Add.
			var idx = items.Count;
			InsertItem(idx, item);
		}

		public void Clear()
		{
			items.Clear();
		}

		public bool Contains(T item)
		{
			return items.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		public int Count => items.Count;

		public bool IsReadOnly => ((ICollection<T>)items).IsReadOnly;

		public bool Remove(T item)
		{
			return items.Remove(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public void CopyTo(Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}

		#endregion


		protected IList<T> Items => items;


		#region IList Implementation
		public T this[int index] {
			get => items[index];
			set => SetItem(index, value);
		}

		public int IndexOf(T item)
		{
			return items.IndexOf(item);
		}

		public void Insert(int index, T item)
		{
			InsertItem(index, item);
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}
		#endregion


		#region INotifyCollectionChanged Implementation
		public virtual event NotifyCollectionChangedEventHandler CollectionChanged;
		#endregion


		#region Private methods

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The five known actions are forwarded with their arguments unchanged, so indexes in
			// them refer to the inner collection; any other value is dropped.
			switch(e.Action) {
				case NotifyCollectionChangedAction.Add:
				case NotifyCollectionChangedAction.Move:
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Reset:
					RaiseCollectionChanged(e);
					break;
				default:
					break;
			}
		}

		#endregion


		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}


		protected virtual void InsertItem(int index, T item)
		{
			items.Insert(index, item);
		}

		protected virtual void SetItem(int index, T item)
		{
			items[index] = item;
		}


		protected virtual void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
		{
			CollectionChanged?.Invoke(this, args);
		}
	}
}
