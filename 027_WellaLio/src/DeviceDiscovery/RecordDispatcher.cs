/*
 * Routes each kind of record to its own store under one root directory. The constructor builds all
 * five stores from this instance. That runs the "Processed" and "Unprocessed" folder creation
 * right away. Receipts are split between those two folders by IsProcessed, and every other record
 * goes straight to its store's Save.
 */
#nullable enable
using System.Data.Common;
using WellaLio;
using Microsoft.Data.Sqlite;
using System.Diagnostics.CodeAnalysis;

namespace DeviceDiscovery
{
    internal sealed class RecordDispatcher : VatRates.StorageDirectory
    {
        private readonly Folders.ProcessedStore processedStore;
        private readonly Folders.PendingStore pendingStore;
        private readonly LocationRecordStore locationStore;
        private readonly PrintRecordStore printStore;
        private readonly ExternalCommunicationStore externalCommunicationStore;

        public RecordDispatcher(System.IO.DirectoryInfo directory)
            : base(directory)
        {
            // The factories read this.FullName, which the base constructor has already set before
            // this body runs.
            this.processedStore = Folders.ProcessedStore.Create(this);
            this.pendingStore = Folders.PendingStore.Create(this);
            this.printStore = PrintRecordStore.Create(this);
            this.locationStore = LocationRecordStore.Create(this);
            this.externalCommunicationStore = ExternalCommunicationStore.Create(this);
        }

        public void Handle(LocationRegistrationRequestRecord record)
        {
            this.locationStore.Save(record);
        }

        public void Handle(LocationRegistrationResponseRecord record)
        {
            this.locationStore.Save(record);
        }

        /// <summary>
        /// A null receipt fails at the IsProcessed read, before SaveReceipt's own null check is
        /// reached.
        /// </summary>
        internal void HandleReceipt(ReceiptRegistrationRequestResponseRecord receipt)
        {
            ReceiptStore store;
            // Only one folder is written per call; nothing here removes a copy the same receipt
            // left earlier in the other folder.
            if (!receipt.IsProcessed)
            {
                store = this.pendingStore;
            }
            else
            {
                store = this.processedStore;
            }
            store.SaveReceipt(receipt);
        }

        public void Handle(PrintRecord record)
        {
            this.printStore.Save(record);
        }

        public void Handle(ExternalCommunicationRecord record)
        {
            this.externalCommunicationStore.Save(record);
        }
    }
}
