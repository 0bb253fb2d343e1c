/*
 * Receipt store bound to the "Unprocessed" subfolder of a dispatcher's directory. The private
 * constructor means instances come only from Create.
 */
#nullable enable
using System;
using System.Data.Common;
using WellaLio;
using Microsoft.Data.Sqlite;
using System.Diagnostics.CodeAnalysis;

namespace Folders
{
    internal sealed class PendingStore : DeviceDiscovery.ReceiptStore
    {
        private PendingStore(System.IO.DirectoryInfo directory)
            : base(directory)
        {
        }

        public static PendingStore Create(DeviceDiscovery.RecordDispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new System.ArgumentNullException(nameof(dispatcher));
            }
            // CreateDirectory returns the existing folder when it is already there, so repeated
            // Create calls are harmless.
            return new PendingStore(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dispatcher.FullName, "Unprocessed")));
        }
    }
}
