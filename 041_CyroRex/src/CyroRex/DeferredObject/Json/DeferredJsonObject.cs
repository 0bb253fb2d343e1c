/*
 * Typed wrapper over the untyped JSON deferred object. It limits materialization and population to
 * TTarget or its subtypes and hands the actual work to the base class.
 */
using System;
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.DeferredObject.Json
{
	public class DeferredJsonObject<TTarget> : DeferredJsonObject, IDeferredObject<TTarget>
	{
		public DeferredJsonObject(DeferredJsonObject deferred) : base(deferred)
		{
		}

		public DeferredJsonObject(JsonSerializer serializer, JToken root) : base(serializer, root)
		{
		}

		internal DeferredJsonObject(JsonSerializer serializer, JToken root, string path) : base(serializer, root, path)
		{
		}

		public override object ToObject(Type targetType)
		{
			// Rejects a type that TTarget cannot hold before the base conversion runs, e.g. asking
			// a DeferredJsonObject<Stream> for string throws.
			ValidateTargetType(targetType);
			return base.ToObject(targetType);
		}

		/// <summary>
		/// Checks the runtime type of obj, then routes through the typed overload so that overrides
		/// of Populate(TTarget) still run.
		/// </summary>
		public override void Populate([DisallowNull] object obj)
		{
			Guard.IsNotNull(obj);
			ValidateTargetType(obj.GetType());
			Populate((TTarget)obj);
		}

		public virtual new TTarget ToObject() => base.ToObject<TTarget>();
		public virtual void Populate(TTarget obj)
		{
			Guard.IsNotNull(obj);
			base.Populate((object)obj!);
		}

		public new TResult ToObject<TResult>() where TResult : TTarget =>
			base.ToObject<TResult>();

		public virtual void Populate<TResult>(TResult obj) where TResult : TTarget =>
			Populate((TTarget)obj);

		private static void ValidateTargetType(Type targetType)
		{
			if (!typeof(TTarget).IsAssignableFrom(targetType))
			{
				throw new InvalidOperationException($"Type '{targetType}' is not assignable to '{typeof(TTarget)}'");
			}
		}

		/// <summary>
		/// Clones the token tree so edits to the copy leave this instance untouched. The serializer
		/// is shared and the path is kept.
		/// </summary>
		public new DeferredJsonObject<TTarget> DeepClone() => new DeferredJsonObject<TTarget>(Serializer, Root.DeepClone(), Path);
		IDeferredObject<TTarget> IDeferredObject<TTarget>.DeepClone() => DeepClone();
		IDeferredObject IDeferredObject.DeepClone() => DeepClone();
	}
}
