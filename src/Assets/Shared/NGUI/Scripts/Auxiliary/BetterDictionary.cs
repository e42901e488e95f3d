/*
 * Keeps a Dictionary for lookups plus a List of its keys in insertion order, so keys and values
 * can also be read by position. Every change goes through both stores so they hold the same keys.
 * Keys and Values are views over these shared stores, not copies. Positional reads and the key and
 * value enumerators follow the list order. Enumerating the dictionary itself follows the inner
 * Dictionary's order instead.
 */
using System.Collections.Generic;

public sealed class BetterDictionary<TKey, TValue>
{
	/// <summary>
	/// Wraps the inner Dictionary's enumerator directly, so pairs come in Dictionary order rather
	/// than key-list order.
	/// </summary>
	public struct Enumerator : System.IDisposable
	{
		public Enumerator(Dictionary<TKey, TValue> dict)
		{
			this.dict = dict;
			this.iter = dict.GetEnumerator();
		}

		public void Dispose()
		{
			this.dict = null;
			this.iter.Dispose();
		}

		/// <summary>
		/// Disposes the current inner enumerator and takes a new one from the same dictionary, so
		/// the next MoveNext starts again at the first entry.
		/// </summary>
		public void Reset()
		{
			this.iter.Dispose();
			this.iter = this.dict.GetEnumerator();
		}

		public bool MoveNext()
		{
			return this.iter.MoveNext();
		}

		public KeyValuePair<TKey, TValue> Current
		{
			get
			{
				return this.iter.Current;
			}
		}

		private Dictionary<TKey, TValue> dict;
		private Dictionary<TKey, TValue>.Enumerator iter;
	}

	public sealed class KeyCollection
	{
		/// <summary>
		/// Starts at -1 so the first MoveNext lands on index 0; Current returns default(TKey)
		/// before the start or past the end instead of throwing.
		/// </summary>
		public struct Enumerator : System.IDisposable
		{
			public Enumerator(List<TKey> keys)
			{
				this.i = -1;
				this.keys = keys;
			}

			public void Dispose()
			{
				this.keys = null;
			}

			public void Reset()
			{
				this.i = -1;
			}

			public bool MoveNext()
			{
				return (++this.i < this.keys.Count);
			}

			public TKey Current
			{
				get
				{
					if (this.i < 0 || this.i >= this.keys.Count)
					{
						return default(TKey);
					}
					return this.keys[this.i];
				}
			}
			private int i;
			private List<TKey> keys;
		}

		public KeyCollection(List<TKey> keys)
		{
			this.keys = keys;
		}

		public int Count
		{
			get
			{
				return this.keys.Count;
			}
		}

		public KeyCollection.Enumerator GetEnumerator()
		{
			return new KeyCollection.Enumerator(this.keys);
		}

		/// <summary>
		/// Reads the key at a position in insertion order; an out-of-range index gives
		/// default(TKey). After Add("a"), Add("b"), index 1 gives "b".
		/// </summary>
		public TKey this[int i]
		{
			get
			{
				if (i < 0 || i >= this.Count)
				{
					return default(TKey);
				}
				return this.keys[i];
			}
		}

		private List<TKey> keys;
	}

	public sealed class ValueCollection
	{
		public struct Enumerator : System.IDisposable
		{
			public Enumerator(Dictionary<TKey, TValue> dict, List<TKey> keys)
			{
				this.i = -1;
				this.dict = dict;
				this.keys = keys;
			}

			public void Dispose()
			{
				this.keys = null;
				this.dict = null;
			}

			public void Reset()
			{
				this.i = -1;
			}

			public bool MoveNext()
			{
				// Bounded by the dictionary's count, which equals the key list's count while Add,
				// Remove and the indexer keep them in step.
				return (++this.i < this.dict.Count);
			}

			public TValue Current
			{
				get
				{
					if (this.i < 0 || this.i >= this.dict.Count)
					{
						return default(TValue);
					}
					return this.dict[this.keys[this.i]];
				}
			}
			private int i;
			private List<TKey> keys;
			private Dictionary<TKey, TValue> dict;
		}

		public ValueCollection(Dictionary<TKey, TValue> dict, List<TKey> keys)
		{
			this.dict = dict;
			this.keys = keys;
		}

		public int Count
		{
			get
			{
				return this.dict.Count;
			}
		}

		public ValueCollection.Enumerator GetEnumerator()
		{
			return new ValueCollection.Enumerator(this.dict, this.keys);
		}

		/// <summary>
		/// Maps the position to a key through the list, then looks that key up. After Add("a",1),
		/// Add("b",2), Remove("a"), index 0 gives 2.
		/// </summary>
		public TValue this[int i]
		{
			get
			{
				if (i < 0 || i >= this.Count)
				{
					return default(TValue);
				}
				return this.dict[this.keys[i]];
			}
		}

		private List<TKey> keys;
		private Dictionary<TKey, TValue> dict;
	}

	public BetterDictionary()
	{
		this.dict = new Dictionary<TKey, TValue>();
		this.list = new List<TKey>();
		// Built once over the same list and dictionary, so both views see later changes without
		// being rebuilt.
		this.Keys = new KeyCollection(this.list);
		this.Values = new ValueCollection(this.dict, this.list);
	}

	public BetterDictionary(int capacity)
	{
		this.dict = new Dictionary<TKey, TValue>(capacity);
		this.list = new List<TKey>(capacity);
		this.Keys = new KeyCollection(this.list);
		this.Values = new ValueCollection(this.dict, this.list);
	}

	/// <summary>
	/// Copies entries in the source's enumeration order, which becomes the positional order.
	/// </summary>
	public BetterDictionary(IDictionary<TKey, TValue> dictionary)
	{
		this.dict = new Dictionary<TKey, TValue>(dictionary.Count);
		this.list = new List<TKey>(dictionary.Count);
		foreach (var p in dictionary)
		{
			this.dict.Add(p.Key, p.Value);
			this.list.Add(p.Key);
		}
		this.Keys = new KeyCollection(this.list);
		this.Values = new ValueCollection(this.dict, this.list);
	}

	public void Add(TKey key, TValue value)
	{
		// The dictionary is updated first: a duplicate key throws here, before the list is
		// touched, so the list never holds a key twice.
		this.dict.Add(key, value);
		this.list.Add(key);
	}

	public void Clear()
	{
		this.dict.Clear();
		this.list.Clear();
	}

	public bool ContainsKey(TKey key)
	{
		return this.dict.ContainsKey(key);
	}

	public bool ContaninsValue(TValue value)
	{
		return this.dict.ContainsValue(value);
	}

	public bool TryGetValue(TKey key, out TValue value)
	{
		return this.dict.TryGetValue(key, out value);
	}

	public int Count
	{
		get
		{
			return this.dict.Count;
		}
	}

	public KeyCollection Keys { get; private set; }

	public ValueCollection Values { get; private set; }

	public TValue this[TKey key]
	{
		get
		{
			return this.dict[key];
		}
		set
		{
			this.dict[key] = value;
			// Contains scans the list linearly; an existing key keeps its position, and a new key
			// is appended at the end.
			if (!this.list.Contains(key)) this.list.Add(key);
		}
	}

	public bool Remove(TKey key)
	{
		// A missing key returns before the list is touched; removing a key shifts every later key
		// down one position.
		if (!this.dict.ContainsKey(key)) return false;
		this.list.Remove(key);
		return this.dict.Remove(key);
	}

	public BetterDictionary<TKey, TValue>.Enumerator GetEnumerator()
	{
		return new Enumerator(this.dict);
	}

	private Dictionary<TKey, TValue> dict;
	private List<TKey> list;
}
