/*
 * Describes a value that can be turned into an object of a requested type, copied onto an existing
 * object, retyped or deep-cloned. The generic form fixes one target type.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.DeferredObject
{
	public interface IDeferredObject : IEquatable<IDeferredObject>
	{
		object ToObject(Type targetType);
		void Populate([DisallowNull] object obj);
		IDeferredObject<TTarget> As<TTarget>();
		IDeferredObject As(Type targetType);
		IDeferredObject DeepClone();
		string ToString();
	}

	public interface IDeferredObject<TTarget> : IDeferredObject
	{
		TTarget ToObject();
		TResult ToObject<TResult>() where TResult : TTarget;
		void Populate([DisallowNull] TTarget obj);
		void Populate<TResult>([DisallowNull] TResult obj) where TResult : TTarget;
		new IDeferredObject<TTarget> DeepClone();

		/// <summary>
		/// The untyped Populate casts to TTarget, so an argument of another type throws.
		/// </summary>
		void IDeferredObject.Populate(object obj) => Populate((TTarget)obj!);
	}
}
