/*
 * Creates deferred objects from an existing object or from a string, optionally bound to a target
 * type.
 */
using System;

namespace CyroRex.DeferredObject
{
	public interface IDeferredObjectFactory
	{
		IDeferredObject FromObject(object obj, Type targetType);
		IDeferredObject FromObject(object obj);
		IDeferredObject FromString(string value);
		IDeferredObject FromString(string value, Type targetType);
	}
}
