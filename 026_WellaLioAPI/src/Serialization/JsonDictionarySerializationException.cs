/*
 * Exception for dictionary serialization failures that can carry the JSON member path and an
 * optional line and position; the constructors that take a path all funnel into one constructor
 * that stores these three values.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace WellaLio.API.Serialization;

[ExcludeFromCodeCoverage]
public class JsonDictionarySerializationException : Exception
{
	public JsonDictionarySerializationException()
	{ }

	public JsonDictionarySerializationException(string? message) : base(message)
	{ }

	public JsonDictionarySerializationException(string? message, Exception? innerException) : base(message, innerException)
	{ }

	/// <summary>
	/// Line and position become 0, not null, because default(int) goes through the int overload.
	/// </summary>
	public JsonDictionarySerializationException(string? message, string memberPath)
		: this(message, memberPath, default(int), default(int))
	{ }

	public JsonDictionarySerializationException(string? message, string? memberPath, int lineNumber, int linePosition)
		: this(message, memberPath, (int?)lineNumber, (int?)linePosition)
	{ }

	/// <summary>
	/// Lets the int overload reach the full constructor without an inner exception.
	/// </summary>
	private JsonDictionarySerializationException(string? message, string? memberPath, int? lineNumber, int? linePosition)
		: this(message, memberPath, lineNumber, linePosition, innerException: null)
	{ }

	/// <summary>
	/// Here line and position stay null, unlike the path-only constructor.
	/// </summary>
	public JsonDictionarySerializationException(string? message, string memberPath, Exception innerException)
		: this(message, memberPath, default(int?), default(int?), innerException)
	{ }

	public JsonDictionarySerializationException(string? message, string? memberPath, int? lineNumber, int? linePosition, Exception? innerException) : base(message, innerException)
	{
		MemberPath = memberPath;
		LineNumber = lineNumber;
		LinePosition = linePosition;
	}

	/// <summary>
	/// Restores base state only, so MemberPath, LineNumber and LinePosition are null.
	/// </summary>
	public JsonDictionarySerializationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{ }

	public string? MemberPath { get; }
	public int? LineNumber { get; }
	public int? LinePosition { get; }
}
