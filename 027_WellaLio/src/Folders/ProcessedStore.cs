/*
 * Receipt store bound to the "Processed" subfolder of a dispatcher's directory. Instances come
 * only from Create, because the constructor is private.
 */
#nullable enable
using System;
using System.Data.Common;
using WellaLio;
using Microsoft.Data.Sqlite;
using System.Diagnostics.CodeAnalysis;

namespace Folders
{
    internal sealed class ProcessedStore : DeviceDiscovery.ReceiptStore
    {
        private ProcessedStore(System.IO.DirectoryInfo directory)
            : base(directory)
        {
        }

        public static ProcessedStore Create(DeviceDiscovery.RecordDispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                throw new System.ArgumentNullException(nameof(dispatcher));
            }
            // The folder is created on demand; if it already exists, CreateDirectory simply
            // returns it.
            return new ProcessedStore(System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dispatcher.FullName, "Processed")));
        }
    }
}
