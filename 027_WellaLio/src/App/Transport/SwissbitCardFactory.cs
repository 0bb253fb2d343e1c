/*
 * Keeps one SwissbitDrive per normalized mount point in a static dictionary guarded by a lock on
 * that dictionary. Get resolves a missing mount point to the single attached card and returns the
 * cached drive or creates and registers one. Get subscribes to the drive's Invalidate event, so
 * disposing the drive removes its entry, and the next Get creates a fresh one. The file also holds
 * a stream helper that reads an exact number of bytes.
 */
using App.Printing.Storage;
using Cryptography.Mac.Operations;
using Messages;
using ReceiptMapping;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VatRates;

namespace App.Transport
{
    /// <summary>Swissbit registry.</summary>
    internal static class DriveCache
    {
        /// <summary>
        /// Keys are normalized mount points; every drive is created with its key as
        /// DriveIdentifier, which is what lets OnInvalidate remove the right entry.
        /// </summary>
        private static readonly Dictionary<string, IMacSession> Drives = new Dictionary<string, IMacSession>();

        /// <summary>Returns the driver for the given mount point or drive letter, creating it when needed.</summary>
        /// <param name="mountPoint">Optional drive letter or mount point.</param>
        /// <returns>Swissbit driver.</returns>
        public static IMacSession Get(string? mountPoint)
        {
            lock (Drives)
            {
                if (string.IsNullOrEmpty(mountPoint))
                {
                    mountPoint = FindMountPoint();
                }
                // On Windows, E:\ and E: both become E, so both map to the same drive.
                mountPoint = Normalize(mountPoint);
                if (Drives.TryGetValue(mountPoint, out var drive))
                {
                    return drive;
                }
                drive = Create(mountPoint);
                Drives.Add(mountPoint, drive);
                ((IReleaseNotifier)drive).Invalidate += OnInvalidate;
                return drive;
            }
        }

        /// <summary>
        /// The handler unsubscribes first and then removes the entry under the same lock Get uses.
        /// </summary>
        private static void OnInvalidate(object? sender, EventArgs e)
        {
            var drive = (SwissbitDrive)sender!;
            drive.Invalidate -= OnInvalidate;
            lock (Drives)
            {
                Drives.Remove(drive.DriveIdentifier);
            }
        }

        /// <summary>
        /// An empty value is again resolved to the single attached card.
        /// </summary>
        private static IMacSession Create(string? mountPoint)
        {
            if (string.IsNullOrEmpty(mountPoint))
            {
                mountPoint = FindMountPoint();
            }
            return new SwissbitDrive(mountPoint);
        }

        private static string FindMountPoint()
        {
            var mountPoint = MountPoints.GetSwissbitCard();
            // The single match is checked again and throws ArgumentException if it is no longer a
            // valid card directory.
            if (!MountPoints.IsValidSwissbitMountPoint(mountPoint))
            {
                throw new ArgumentException(SwissBitMessages.InvalidSwissbitMountPoint, nameof(mountPoint));
            }
            return mountPoint;
        }

        /// <summary>
        /// Only Windows paths are trimmed of trailing colons and backslashes; Linux paths keep
        /// their trailing separator.
        /// </summary>
        private static string Normalize(string mountPoint)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return mountPoint;
            }
            return mountPoint.TrimEnd(':', '\\');
        }

        internal static IImageStorage GetFactory()
            => DefaultDriveFactory.Instance;

        /// <summary>
        /// Singleton whose Mount delegates to DriveCache.Get, so every mount of one point gets the
        /// same instance.
        /// </summary>
        private class DefaultDriveFactory : IImageStorage
        {
            public static DefaultDriveFactory Instance { get; } = new DefaultDriveFactory();

            public IMacSession Mount(string? mountPoint)
                => DriveCache.Get(mountPoint);
        }
    }

    internal static class StreamExtensions
    {
        /// <summary>
        /// Reads exactly length bytes into buffer starting at offset. Offset may be 0 up to the
        /// buffer length, offset plus length must fit in the buffer, and a length of 0 returns at
        /// once.
        /// </summary>
        public static void ForceReadNBytes(this System.IO.Stream stream, byte[] buffer, int offset, int length)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (offset < 0 || offset > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (length < 0 || offset + length > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            int bytesRead = 0;
            // Stream.Read may return fewer bytes than asked, so the loop keeps reading: for a
            // length of 10, reads of 4 and then 6 finish it.
            while (bytesRead < length)
            {
                int read = stream.Read(buffer, offset + bytesRead, length - bytesRead);
                // A read returning 0 means the stream has ended; the exception is thrown with the
                // bytes read so far left in the buffer.
                if (read == 0)
                {
                    throw new System.IO.EndOfStreamException(Strings.GetEndOfStreamMessage());
                }
                bytesRead += read;
            }
        }
    }
}
