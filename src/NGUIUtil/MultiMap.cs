/*
 * Groups many values under one key by keeping a dictionary from each key to a list of values.
 * There are two variants with the same behaviour: one keyed by object and one keyed by a type
 * parameter. Add appends to the key's list and creates the list the first time a key is seen. The
 * indexer returns the stored list itself, and for an unseen key it creates and stores an empty
 * list.
 */
using System.Collections.Generic;

public class MultiMap<V>
{
    /// <summary>
    /// Object keys match by Equals and GetHashCode, so two boxed ints of value 3 share one list.
    /// </summary>
    private Dictionary<object, List<V>> _dictionary = new Dictionary<object, List<V>>();

    public void Add(object key, V value)
    {
        List<V> list;

        if (!this._dictionary.TryGetValue(key, out list))
        {
            list = new List<V>();
            list.Add(value);
            this._dictionary[key] = list;
        }
        else
        {
            list.Add(value);
        }
    }

    public IEnumerable<object> Keys { get { return this._dictionary.Keys; } }
    public IEnumerable<List<V>> Values { get { return this._dictionary.Values; } }

    /// <summary>
    /// Reading an unseen key inserts it, so ContainsKey returns true afterwards, and any change
    /// made to the returned list changes the map.
    /// </summary>
    public List<V> this[object key]
    {
        get
        {
            List<V> list;

            if (!this._dictionary.TryGetValue(key, out list))
            {
                list = new List<V>();
                this._dictionary[key] = list;
            }

            return list;
        }
    }

    public bool ContainsKey(object key)
    {
        return this._dictionary.ContainsKey(key);
    }

    public void Clear()
    {
        this._dictionary.Clear();
    }
}

public class MultiMap<K,V>
{
    private Dictionary<K, List<V>> _dictionary = new Dictionary<K, List<V>>();

    public void Add(K key, V value)
    {
        List<V> list;

        if (!this._dictionary.TryGetValue(key, out list))
        {
            list = new List<V>();
            list.Add(value);
            this._dictionary[key] = list;
        }
        else
        {
            list.Add(value);
        }
    }

    public IEnumerable<K> Keys { get { return this._dictionary.Keys; } }
    public IEnumerable<List<V>> Values { get { return this._dictionary.Values; } }

    public List<V> this[K key]
    {
        get
        {
            List<V> list;

            if (!this._dictionary.TryGetValue(key, out list))
            {
                list = new List<V>();
                this._dictionary[key] = list;
            }

            return list;
        }
    }

    public bool ContainsKey(K key)
    {
        return this._dictionary.ContainsKey(key);
    }

    public void Clear()
    {
        this._dictionary.Clear();
    }
}
