/*
 * Holds configuration as a flat map from delimited path keys to MetaValue, with keys compared
 * ordinally, and derives a tree view from it. Child names come from the segment after a parent
 * prefix, and scopes are MetaScope views that point back here. Every constructor copies its input
 * into a fresh dictionary. Equality and hashing use MetaDataComparer over the contents, and
 * MergeData folds several instances together for derived classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Configuration;

internal abstract class ReadOnlyMetaBase : IMeta
{
	private static readonly MetaDataComparer ItemsComparer = MetaDataComparer.Instance;

	public static readonly StringComparer KeyComparer = StringComparer.Ordinal;

	protected IDictionary<string, MetaValue> Data { get; }

	/// <summary>
	/// An unknown key gives null rather than throwing; only a null key is rejected.
	/// </summary>
	public virtual MetaValue? this[string key] {
		get {
			if (key == null) {
				throw new ArgumentNullException("key");
			}
			if (!Data.TryGetValue(key, out var value)) {
				return null;
			}
			return value;
		}
	}

	public int Count => Data.Count;

	internal ReadOnlyMetaBase()
	{
		Data = new Dictionary<string, MetaValue>(KeyComparer);
	}

	internal ReadOnlyMetaBase(IDictionary<string, MetaValue> data)
	{
		Data = new Dictionary<string, MetaValue>(data, KeyComparer);
	}

	internal ReadOnlyMetaBase(IDictionary<string, string> data)
	{
		if (data == null) {
			throw new ArgumentNullException("data");
		}
		Dictionary<string, MetaValue> values = data.ToDictionary((System.Collections.Generic.KeyValuePair<string, string> i) => i.Key, (System.Collections.Generic.KeyValuePair<string, string> i) => new MetaValue(i.Value));
		Data = new Dictionary<string, MetaValue>(values, KeyComparer);
	}

	internal ReadOnlyMetaBase(ReadOnlyMetaBase meta)
	{
		if (meta == null) {
			throw new ArgumentNullException("meta");
		}
		Data = new Dictionary<string, MetaValue>(meta.Data, KeyComparer);
	}

	public bool HasKey(string key)
	{
		return Data.ContainsKey(key);
	}

	public bool HasPrefix(string prefix)
	{
		// With prefix "db", the key "db" matches, and so does any key beginning with "db" followed
		// by KeyDelimiter, but "dbx" does not.
		return Data.Keys.Any((string i) => KeyComparer.Equals(i, prefix) || (i.StartsWith(prefix + MetaPath.KeyDelimiter, StringComparison.Ordinal)));
	}

	/// <summary>
	/// Returns the live key collection of Data, so later edits made through MetaBase show up in it;
	/// GetRawValues instead returns a copied list.
	/// </summary>
	public ICollection<string> GetKeys()
	{
		return Data.Keys;
	}

	public ICollection<MetaValue> GetValues()
	{
		return Data.Values;
	}

	public ICollection<string> GetRawValues()
	{
		return Data.Values.Select((MetaValue i) => i.Value).ToList();
	}

	public IMetaScope GetScope(string key)
	{
		return new MetaScope(this, key);
	}

	public IEnumerable<IMetaScope> GetChildren()
	{
		return GetChildren(null);
	}

	internal IEnumerable<IMetaScope> GetChildren(string path)
	{
		return from key in GetChildKeys(path).Distinct() select GetScope((path == null) ? key : MetaPath.Combine(path, key));
	}

	private IEnumerable<string> GetChildKeys(string parentPath)
	{
		// A null parent yields an empty prefix, so every key matches and the first segment of each
		// is taken.
		string prefix = ((parentPath != null) ? (parentPath + MetaPath.KeyDelimiter) : string.Empty);
		return from kv in Data
			where kv.Key.StartsWith(prefix, StringComparison.Ordinal)
			select Segment(kv.Key, prefix.Length);
	}

	/// <summary>
	/// Takes the text between the prefix and the next delimiter. For parent "a", the key made of
	/// "a" and "b" joined by KeyDelimiter yields "b", and so does the key "a", "b", "c" joined the
	/// same way. That repeat is why GetChildren applies Distinct.
	/// </summary>
	private static string Segment(string key, int prefixLength)
	{
		int delimiterIndex = key.IndexOf(MetaPath.KeyDelimiter, prefixLength, StringComparison.Ordinal);
		if (delimiterIndex >= 0) {
			return key.Substring(prefixLength, delimiterIndex - prefixLength);
		}
		return key.Substring(prefixLength);
	}

	public override int GetHashCode()
	{
		return ItemsComparer.GetHashCode(Data);
	}

	public override bool Equals(object obj)
	{
		if (!(obj is ReadOnlyMetaBase meta)) {
			return false;
		}
		return Equals(meta);
	}

	/// <summary>
	/// A null meta compares unequal, because the comparer treats a single null side as a mismatch.
	/// </summary>
	protected bool Equals(ReadOnlyMetaBase meta)
	{
		return ItemsComparer.Equals(Data, meta?.Data);
	}

	protected static bool Equals(ReadOnlyMetaBase first, ReadOnlyMetaBase second)
	{
		if (object.ReferenceEquals(first, second)) {
			return true;
		}
		if (first == null || second == null) {
			return false;
		}
		return ItemsComparer.Equals(first.Data, second.Data);
	}

	public virtual Meta ToMeta()
	{
		return new Meta(Data);
	}

	private protected static IDictionary<string, MetaValue> MergeData(params ReadOnlyMetaBase[] list)
	{
		if (list == null) {
			throw new ArgumentNullException("list");
		}
		// An empty list also counts as all null here, so it returns null rather than an empty map.
		if (list.All((ReadOnlyMetaBase i) => i == null)) {
			return null;
		}
		Dictionary<string, MetaValue> merged = new Dictionary<string, MetaValue>();
		foreach (ReadOnlyMetaBase meta in list) {
			if (meta != null) {
				// Later entries in the list overwrite earlier ones key by key.
				foreach (KeyValuePair<string, MetaValue> item in meta.ToDictionary()) {
					merged[item.Key] = item.Value;
				}
			}
		}
		return merged;
	}

	IDictionary<string, MetaValue> IMeta.ToDictionary()
	{
		return ToDictionary();
	}

	public Dictionary<string, MetaValue> ToDictionary()
	{
		return new Dictionary<string, MetaValue>(Data, KeyComparer);
	}

	public Dictionary<string, string> ToRawDictionary()
	{
		return Data.ToDictionary((System.Collections.Generic.KeyValuePair<string, MetaValue> i) => i.Key, (System.Collections.Generic.KeyValuePair<string, MetaValue> i) => i.Value.Value, KeyComparer);
	}
}
