/*
 * Defines a serializable storage exception for a mismatch of the item the code calls DIC. It adds
 * no state, and its parameterless form uses a fixed message.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using CyroRex.Data.Storage.Exceptions;

using static Messages.Strings;

namespace WellaLio
{
	[Serializable]
	public class DICMismatchStorageException : StorageException
	{
		public DICMismatchStorageException() : this(DicMismatchMessage()) { }
		public DICMismatchStorageException([NotNull] string message) : base(message) { } 
		public DICMismatchStorageException([NotNull] string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Only the serialization constructor is needed, since the class has no fields of its own
		/// to save.
		/// </summary>
		protected DICMismatchStorageException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
