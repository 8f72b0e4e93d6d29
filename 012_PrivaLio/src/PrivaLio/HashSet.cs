/*
 * Implements a set on top of a Dictionary whose keys are the members, each stored with itself as
 * the value. Membership, removal and counting are all key operations on that dictionary. Adding an
 * item already present leaves the set unchanged. Enumeration, CopyTo and Clone follow the
 * dictionary's key order. UnionWith, ExceptWith, GetDifference and Contains(HashSet) are built
 * from Add, Remove and key lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PrivaLio
{
	public sealed class HashSet<T> : IEnumerable<T>, ICollection<T>, IEnumerable, ICloneable
	{
		private readonly Dictionary<T, object> items = new Dictionary<T, object>();
		public HashSet(IEnumerable<T> enumer)
		{
			foreach (T current in enumer)
			{
				this.Add(current);
			}
		}
		public HashSet()
		{
		}
		public bool AddItem(T item)
		{
			bool result;
			// Checking first keeps Dictionary.Add from throwing on a duplicate, and the return
			// value tells the caller whether the item was new. A null key makes the dictionary
			// throw ArgumentNullException.
			if (this.items.ContainsKey(item))
			{
				result = false;
			}
			else
			{
				this.items.Add(item, item);
				result = true;
			}
			return result;
		}
		public void Add(T item)
		{
			this.AddItem(item);
		}
		public void Clear()
		{
			this.items.Clear();
		}
		public bool Contains(T item)
		{
			return this.items.ContainsKey(item);
		}
		public void CopyTo(T[] array, int arrayIndex)
		{
			this.items.Keys.CopyTo(array, arrayIndex);
		}
		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}
		public bool Remove(T item)
		{
			return this.items.Remove(item);
		}
		public IEnumerator<T> GetEnumerator()
		{
			return this.items.Keys.GetEnumerator();
		}
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.items.Keys.GetEnumerator();
		}
		public object Clone()
		{
			// The clone fills a new dictionary, so adding to or removing from it leaves this set
			// alone. The items themselves are shared.
			HashSet<T> hashSet = new HashSet<T>();
			foreach (T item in this)
			{
				hashSet.Add(item);
			}
			return hashSet;
		}
		public IEnumerable<T> GetDifference(HashSet<T> another)
		{
			// Runs lazily, checking items only as the caller enumerates. For example, {1,2,3}
			// against {2} yields 1 and 3. Changes to either set before enumeration show up in the
			// result.
			using (IEnumerator<T> sourceEnumerator = this.GetEnumerator())
			{
				while (sourceEnumerator.MoveNext())
				{
					T candidate = sourceEnumerator.Current;
					if (!another.Contains(candidate))
					{
						yield return candidate;
					}
				}
				yield break;
			}
		}
		public void UnionWith(HashSet<T> another)
		{
			foreach (T current in another)
			{
				this.Add(current);
			}
		}
		public void ExceptWith(HashSet<T> another)
		{
			foreach (T current in another)
			{
				this.Remove(current);
			}
		}
		/// <summary>
		/// Subset test: true when every item of another is present, so an empty another gives true.
		/// It stops at the first missing item.
		/// </summary>
		public bool Contains(HashSet<T> another)
		{
			bool result;
			foreach (T current in another)
			{
				if (!this.items.ContainsKey(current))
				{
					result = false;
					return result;
				}
			}
			result = true;
			return result;
		}
	}
}
