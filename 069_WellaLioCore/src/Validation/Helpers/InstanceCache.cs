/*
 * Keeps one object per Type, made by a factory on first request and reused afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace WellaLio.Core.Validation.Helpers
{
	public class InstanceCache
	{
		private readonly ConcurrentDictionary<Type, object> cache = new ConcurrentDictionary<Type, object>();
		private readonly object lockObject = new object();

		public object GetOrCreateInstance(Type type)
		{
			return GetOrCreateInstance(type, Activator.CreateInstance);
		}

		public object GetOrCreateInstance(Type type, Func<Type, object> factory)
		{
			if (factory == null)
			{
				throw new ArgumentNullException(nameof(factory));
			}

			// Lock-free fast path. The second lookup under the lock lets only one caller run the
			// factory for a type; if the factory throws, nothing is cached and the next call tries
			// again.
			if (cache.TryGetValue(type, out object value))
			{
				return value;
			}

			lock (lockObject)
			{
				if (cache.TryGetValue(type, out value))
				{
					return value;
				}

				var newValue = factory(type);

				cache[type] = newValue;

				return newValue;
			}
		}
	}
}
