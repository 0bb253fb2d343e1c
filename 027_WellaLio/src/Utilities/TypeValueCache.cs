/*
 * Caches one value per Type. The caller's provider computes it on the first request, and the
 * stored value, null included, is returned afterwards.
 */
using System;
using System.Collections.Generic;

namespace Utilities;

internal class TypeValueCache
{
	private readonly Dictionary<Type, object?> values = new Dictionary<Type, object?>();

	private readonly object syncRoot = new object();

	public object? GetOrAdd(Type type, Func<Type, object?> valueProvider)
	{
		if (valueProvider == null)
		{
			throw new ArgumentNullException("valueProvider");
		}
		// The provider runs inside the lock, so concurrent callers wait. Each type's provider
		// succeeds at most once, and a throwing provider leaves nothing stored.
		lock (syncRoot)
		{
			if (values.TryGetValue(type, out var value))
			{
				return value;
			}
			var value2 = valueProvider(type);
			values[type] = value2;
			return value2;
		}
	}
}
