/*
 * Binding exception that can carry the path of the member being bound, and keeps that path through
 * runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace WellaLio.Configuration.Binding.Exceptions;

[Serializable]
class MetaBindingException : Exception
{
	public MetaBindingException()
	{
	}

	public MetaBindingException(string message) : base(message)
	{
	}

	public MetaBindingException(string message, string memberPath) : base(message)
	{
		MemberPath = memberPath;
	}

	public MetaBindingException(string message, Exception innerException) : base(message, innerException)
	{
	}

	public MetaBindingException(string message, string memberPath, Exception innerException) : base(message, innerException)
	{
		MemberPath = memberPath;
	}

	protected MetaBindingException(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		MemberPath = info.GetStringOrDefault(nameof(MemberPath));
	}

	/// <summary>
	/// The internal setter lets code in this assembly set the path after construction.
	/// </summary>
	public string MemberPath { get; internal set; }

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		// Stored under the same key that the serialization constructor reads, so the path survives
		// a round trip.
		info.TryAddValue(nameof(MemberPath), MemberPath);
	}
}
