/*
 * ObservableCollection with bulk operations. AddRange, RemoveRange and ReplaceRange change the
 * inner Items list directly, which skips the per-item events, and then raise a single Reset, so
 * bound views rebuild once instead of once per item. These methods raise no property-change
 * notification for Count or the indexer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace MELVELIX.Utilities
{
	public class ObservableCollectionExt<T> : ObservableCollection<T>
	{
		public void AddRange(IEnumerable<T> collection)
		{
			// A null sequence throws; an empty one still raises Reset.
			if (collection == null)
				throw new ArgumentNullException("collection");

			foreach (T item in collection)
				this.Items.Add(item);
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public void RemoveRange(IEnumerable<T> collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");

			// Items not in the collection are skipped; for a value held twice, each entry removes
			// only the first match.
			foreach (T item in collection)
				this.Items.Remove(item);
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		/// <summary>
		/// Clears everything and leaves only this item.
		/// </summary>
		public void Replace(T item)
		{
			ReplaceRange(new T[] { item });
		}

		public void ReplaceRange(IEnumerable<T> collection)
		{
			if (collection == null)
				throw new ArgumentNullException("collection");

			// Clearing and refilling both happen before the single Reset, so listeners never see
			// the empty state.
			Items.Clear();
			foreach (T item in collection)
				Items.Add(item);
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public ObservableCollectionExt() : base()
		{ }

		public ObservableCollectionExt(IEnumerable<T> collection) : base(collection)
		{ }

	}

	/// <summary>
	/// AddRange for a plain ObservableCollection: each item is added on its own, so every bound
	/// view gets one Add event per item.
	/// </summary>
	public static class ObservableCollectionExtensions
	{
		/// <summary>
		/// Unlike the member AddRange, this has no null check, so a null sequence throws from the
		/// foreach.
		/// </summary>
		public static void AddRange<T>(this ObservableCollection<T> target, IEnumerable<T> collection)
		{
			foreach (T item in collection)
				target.Add(item);
		}
	}
}
