/*
 * Storage exception marking a violated unique constraint, so callers can catch that case apart
 * from other StorageException errors. Every constructor only forwards to StorageException and adds
 * no state.
 */
using System;
using System.Runtime.Serialization;
using CyroRex.Data.Storage.Exceptions;

namespace WellaLio.Core.Exceptions
{
	[Serializable]
	public class UniqueConstraintStorageException : StorageException
	{
		public UniqueConstraintStorageException()
		{ }

		public UniqueConstraintStorageException(string message) : base(message)
		{ }

		public UniqueConstraintStorageException(string message, Exception innerException) : base(message, innerException)
		{ }

		protected UniqueConstraintStorageException(SerializationInfo info, StreamingContext context) : base(info, context)
		{ }
	}
}
