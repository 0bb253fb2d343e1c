/*
 * Registry mapping a source type to the type it should be deserialized as, consulted by
 * JsonTypeMapConverter.
 */
using System.Collections.Generic;

namespace CyroRex.Common.Json;

[PublicAPI]
public sealed class JsonTypeMap
{
	private readonly IDictionary<Type, Type> map;
	private readonly object syncLock;

	public JsonTypeMap()
	{
		map = new Dictionary<Type, Type>();
		syncLock = new object();
	}

	public void Map<TFrom, TTo>()
	{
		Map(typeof(TFrom), typeof(TTo));
	}

	public void Map(Type from, Type to)
	{
		lock(syncLock)
		{
			// Mapping a type again replaces its target, so the last Map call wins.
			if(Contains(from))
				map![from] = to;
			else
				map!.Add(from, to);
		}
	}

	public void UnMap<TFrom>()
	{
		UnMap(typeof(TFrom));
	}

	public void UnMap(Type from)
	{
		map!.Remove(from);
	}

	public bool Contains(Type from)
	{
		return map!.ContainsKey(from);
	}

	[SuppressMessage("ReSharper", "HeapView.BoxingAllocation")]
	public Type this[Type from]
	{
		get
		{
			return map![from];
		}
	}

	public void Clear()
	{
		map!.Clear();
	}
}
