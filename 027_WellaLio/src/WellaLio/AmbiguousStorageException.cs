/*
 * Defines an exception that can carry an optional immutable list of storage devices and builds its
 * default message from how many there are. Every constructor chains down to the three-argument
 * one, which passes message and inner exception to StorageException and keeps the list for the
 * Devices property.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using CyroRex.Data.Storage.Exceptions;

using static Messages.Strings;

namespace WellaLio
{
	public class AmbiguousStorageException : StorageException
	{
		private readonly IImmutableList<StorageDevice> devices;

		public AmbiguousStorageException() : this(default(IImmutableList<StorageDevice>)) { }
		public AmbiguousStorageException([AllowNull] IImmutableList<StorageDevice> devices) : this(GetMessage(devices), devices) { }
		public AmbiguousStorageException(string message) : this(message, default(IImmutableList<StorageDevice>)) { }
		public AmbiguousStorageException(string message, [AllowNull] IImmutableList<StorageDevice> devices) : this(message, devices, null) { }
		public AmbiguousStorageException([NotNull] string message, Exception innerException) : this(message, default(IImmutableList<StorageDevice>), innerException) { }
		public AmbiguousStorageException(string message, [AllowNull] IImmutableList<StorageDevice> devices, Exception innerException) : base(message, innerException)
		{
			this.devices = devices;
		}

		[AllowNull]
		public IImmutableList<StorageDevice> Devices =>
			devices;

		/// <summary>
		/// A null or empty list gets the fixed message. Otherwise the count sits between a prefix
		/// and suffix, so three devices give prefix + "3" + suffix.
		/// </summary>
		private static string GetMessage([AllowNull] IImmutableList<StorageDevice> devices)
		{
			if (devices is null || devices.Count is 0)
				return AmbiguousStorageMessage();

			return $"{AmbiguousStorageCountPrefix()}{devices.Count}{AmbiguousStorageCountSuffix()}";
		}
	}
}
