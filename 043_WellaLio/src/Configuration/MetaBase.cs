/*
 * Adds write access to the ordinal key map held by ReadOnlyMetaBase; every member edits the
 * inherited Data in place, so reads through the base indexer see each change at once.
 */
using System;
using System.Collections.Generic;

namespace WellaLio.Configuration;

internal abstract class MetaBase : ReadOnlyMetaBase
{
	public new virtual MetaValue? this[string key] {
		get {
			return base[key];
		}
		// Assigning null deletes the key instead of storing an empty entry.
		set {
			if (key == null) {
				throw new ArgumentNullException("key");
			}
			if (value.HasValue) {
				Data[key] = value.Value;
			} else {
				Data.Remove(key);
			}
		}
	}

	internal MetaBase()
	{
	}

	internal MetaBase(IDictionary<string, MetaValue> data)
		: base(data)
	{
	}

	internal MetaBase(IDictionary<string, string> data)
		: base(data)
	{
	}

	internal MetaBase(ReadOnlyMetaBase meta)
		: base(meta)
	{
	}

	internal MetaBase(MetaBase meta)
		: base(meta)
	{
	}

	public bool Remove(string key)
	{
		return Data.Remove(key);
	}

	public void Clear()
	{
		Data.Clear();
	}
}
