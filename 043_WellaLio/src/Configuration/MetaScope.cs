/*
 * Presents one path inside a ReadOnlyMetaBase as its own IMeta. Each lookup, child listing and
 * nested scope is forwarded to the root with this scope's Path combined in front, so the scope
 * holds no data of its own.
 */
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Configuration;

internal sealed class MetaScope : IMetaScope, IMeta
{
	private string key;

	private ReadOnlyMetaBase Root { get; }

	public MetaValue? this[string key] => Root[MetaPath.Combine(Path, key)];

	/// <summary>
	/// Computed from Path on first read and then cached, since Path cannot change after
	/// construction.
	/// </summary>
	public string Key {
		get {
			if (key == null) {
				key = MetaPath.GetSectionKey(Path);
			}
			return key;
		}
	}

	public string Path { get; }

	public MetaValue? Value => Root[Path];

	internal MetaScope(ReadOnlyMetaBase root, string path)
	{
		Root = root ?? throw new System.ArgumentNullException("root");
		Path = path ?? throw new System.ArgumentNullException("path");
	}

	public IMetaScope GetScope(string key)
	{
		return Root.GetScope(MetaPath.Combine(Path, key));
	}

	public IEnumerable<IMetaScope> GetChildren()
	{
		return Root.GetChildren(Path);
	}

	public IDictionary<string, MetaValue> ToDictionary()
	{
		return ToKeyValuePairs().ToDictionary((KeyValuePair<string, MetaValue> i) => i.Key, (KeyValuePair<string, MetaValue> i) => i.Value, ReadOnlyMetaBase.KeyComparer);
	}

	/// <summary>
	/// Goes only one level deep: the scope's own value under Key, then each direct child that has a
	/// value, keyed by the child's last segment.
	/// </summary>
	private IEnumerable<KeyValuePair<string, MetaValue>> ToKeyValuePairs()
	{
		if (Value.HasValue) {
			yield return new KeyValuePair<string, MetaValue>(Key, Value.Value);
		}
		foreach (IMetaScope child in GetChildren()) {
			if (child.Value.HasValue) {
				yield return new KeyValuePair<string, MetaValue>(child.Key, child.Value.Value);
			}
		}
	}
}
