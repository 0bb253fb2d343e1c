/*
 * Exception hierarchy for storage failures. StorageException extends AggregateException, so one
 * failure can carry several inner exceptions, and StorageUpdateException adds an Entries sequence.
 * StorageUpdateConcurrencyException derives from StorageUpdateException and inherits Entries,
 * since that property is set only in the update class. Each constructor just forwards to the
 * matching base constructor. A catch for StorageException therefore also catches both update
 * types, and a catch for AggregateException catches all three.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Data.Storage.Exceptions
{
	/// <summary>
	/// Every constructor passes its arguments unchanged to AggregateException, so Message and
	/// InnerExceptions come from there; the parameterless form gets AggregateException's default
	/// message.
	/// </summary>
	public class StorageException : AggregateException
	{
		public StorageException() {}
		public StorageException(System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(innerExceptions) {}
		/// <summary>
		/// The params overload lets callers list inner exceptions directly; AggregateException
		/// rejects a null array or a null element with ArgumentNullException.
		/// </summary>
		public StorageException(params Exception[] innerExceptions) : base(innerExceptions) {}
		public StorageException(string message) : base(message) {}
		public StorageException(string message, System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(message, innerExceptions) {}
		public StorageException(string message, Exception innerException) : base(message, innerException) {}
		public StorageException(string message, params Exception[] innerExceptions) : base(message, innerExceptions) {}
		/// <summary>
		/// Serialization constructor; it restores only what AggregateException itself stores.
		/// </summary>
		protected StorageException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
	}

	/// <summary>
	/// Adds no members of its own. Its distinct type lets a catch block pick out concurrency
	/// conflicts ahead of other update failures, while Entries still comes from
	/// StorageUpdateException.
	/// </summary>
	public class StorageUpdateConcurrencyException : StorageUpdateException
	{
		public StorageUpdateConcurrencyException() {}
		public StorageUpdateConcurrencyException(string message) : base(message) {}
		public StorageUpdateConcurrencyException(System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(innerExceptions) {}
		public StorageUpdateConcurrencyException(params Exception[] innerExceptions) : base(innerExceptions) {}
		/// <summary>
		/// Overloads that take entries hand them to the base, where they become Entries; the other
		/// overloads leave Entries null.
		/// </summary>
		public StorageUpdateConcurrencyException(string message, System.Collections.Generic.IEnumerable<object> entries) : base(message, entries) {}
		public StorageUpdateConcurrencyException(System.Collections.Generic.IEnumerable<object> entries, System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(entries, innerExceptions) {}
		public StorageUpdateConcurrencyException(System.Collections.Generic.IEnumerable<object> entries, params Exception[] innerExceptions) : base(entries, innerExceptions) {}
		public StorageUpdateConcurrencyException(string message, Exception innerException) : base(message, innerException) {}
		public StorageUpdateConcurrencyException(string message, System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(message, innerExceptions) {}
		public StorageUpdateConcurrencyException(string message, params Exception[] innerExceptions) : base(message, innerExceptions) {}
		public StorageUpdateConcurrencyException(string message, System.Collections.Generic.IEnumerable<object> entries, Exception innerException) : base(message, entries, innerException) {}
		public StorageUpdateConcurrencyException(string message, System.Collections.Generic.IEnumerable<object> entries, System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(message, entries, innerExceptions) {}
		public StorageUpdateConcurrencyException(string message, System.Collections.Generic.IEnumerable<object> entries, params Exception[] innerExceptions) : base(message, entries, innerExceptions) {}
		protected StorageUpdateConcurrencyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
	}

	/// <summary>
	/// Update failure that can name the objects involved; Entries holds whatever sequence the
	/// caller passed, which may be empty or null.
	/// </summary>
	public class StorageUpdateException : StorageException
	{
		public StorageUpdateException() {}
		public StorageUpdateException(string message) : base(message) {}
		/// <summary>
		/// Entries is assigned after the base constructor returns; AggregateException(string)
		/// receives no inner exceptions, so InnerExceptions is empty here.
		/// </summary>
		public StorageUpdateException(string message, System.Collections.Generic.IEnumerable<object> entries) : base(message) { Entries = entries; }
		public StorageUpdateException(System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(innerExceptions) {}
		public StorageUpdateException(params Exception[] innerExceptions) : base(innerExceptions) {}
		public StorageUpdateException(System.Collections.Generic.IEnumerable<object> entries, System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(innerExceptions) {
			Entries = entries;
		}
		public StorageUpdateException(System.Collections.Generic.IEnumerable<object> entries, params Exception[] innerExceptions) : base(innerExceptions) {
			Entries = entries;
		}
		public StorageUpdateException(string message, Exception innerException) : base(message, innerException) {}
		public StorageUpdateException(string message, System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(message, innerExceptions) {}
		public StorageUpdateException(string message, params Exception[] innerExceptions) : base(message, innerExceptions) {}
		/// <summary>
		/// AggregateException wraps the single inner exception in a one-element InnerExceptions
		/// collection.
		/// </summary>
		public StorageUpdateException(string message, System.Collections.Generic.IEnumerable<object> entries, Exception innerException) : base(message, innerException) { Entries = entries; }
		public StorageUpdateException(string message, System.Collections.Generic.IEnumerable<object> entries, System.Collections.Generic.IEnumerable<Exception> innerExceptions) : base(message, innerExceptions) {
			Entries = entries;
		}
		public StorageUpdateException(string message, System.Collections.Generic.IEnumerable<object> entries, params Exception[] innerExceptions) : base(message, innerExceptions) {
			Entries = entries;
		}
		protected StorageUpdateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}

		/// <summary>
		/// Read-only. It is set only by the constructors that take entries, so after any other
		/// constructor, the serialization one included, it is null.
		/// </summary>
		public System.Collections.Generic.IEnumerable<object> Entries { get; }
	}
}
