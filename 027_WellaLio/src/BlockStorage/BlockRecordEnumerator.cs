/*
 * Walks a block store one entry at a time and turns each stored entry into a domain Record.
 * MoveNextAsync reads the entry at CurrentBlock through the CertificateMemory reader, moves
 * CurrentBlock past it, and hands valid entries to ConvertFromTransportRecord, which picks a DTO
 * type from the entry header and deserializes it with the BlockSource. Invalid or unconvertible
 * entries are skipped with a warning. A failed or empty read ends the enumeration. Reset rewinds
 * the cursor to block 0 so the store can be walked again.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CollectionExtensions;
using Messages;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Storage.DTOs;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Records;

namespace BlockStorage
{
    internal abstract class BlockRecordEnumerator : IStorageEnumerator
    {
        /// <summary>
        /// Block address of the next entry to read; starts at 0 and only grows by each entry's
        /// BlocksCount until Reset.
        /// </summary>
        private uint _CurrentBlock;
        /// <summary>
        /// Last successfully converted record; kept as is when a move returns false.
        /// </summary>
        private Record _Current;
        private readonly CertificateMemory _Reader;
        private readonly BlockSource _Serializer;
        private readonly ILogger<BlockRecordEnumerator> _Logger;
        internal BlockRecordEnumerator(CertificateMemory reader, BlockSource serializer, ILogger<BlockRecordEnumerator> logger)
        {
            _Reader = reader ?? throw new ArgumentNullException(nameof(reader));
            _Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
            _Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public uint CurrentBlock
        {
            get
            {
                return _CurrentBlock;
            }

            private set
            {
                _CurrentBlock = value;
            }
        }

        public Record Current
        {
            get
            {
                return _Current;
            }

            private set
            {
                _Current = value;
            }
        }

        private CertificateMemory Reader
        {
            get
            {
                return _Reader;
            }
        }

        private BlockSource Serializer
        {
            get
            {
                return _Serializer;
            }
        }

        protected ILogger<BlockRecordEnumerator> Logger
        {
            get
            {
                return _Logger;
            }
        }

        /// <summary>
        /// Keeps reading until it converts one entry (returns true) or a read yields null or fails
        /// (returns false). Invalid and unconvertible entries are passed over inside the loop, so
        /// one call may consume several entries.
        /// </summary>
        public async Task<bool> MoveNextAsync(CancellationToken cancellationToken)
        {
            while (true)
            {
                LoadResult record;
                try
                {
                    record = await _Reader.ReadEntryAsync(CurrentBlock, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is rethrown so the caller sees it, instead of it being logged
                    // and treated as the end of the data.
                    throw;
                }
                catch (Exception ex)
                {
                    _Logger.LogWarning(ex, Strings.xQ(), CurrentBlock.ToString(global::System.Globalization.CultureInfo.InvariantCulture));
                    record = null;
                }

                // A read that threw is handled the same as one that returned null: the enumeration
                // simply ends.
                if (record == null)
                {
                    return false;
                }

                // Advancing before the validity check lets invalid entries be skipped. For
                // example, at block 0 an entry spanning 3 blocks moves the next read to block 3
                // whether or not it is valid.
                CurrentBlock += record.BlocksCount;
                if (!record.IsValid)
                {
                    continue;
                }

                try
                {
                    Current = ConvertFromTransportRecord(record, _Serializer);
                    break;
                }
                catch (Exception ex)
                {
                    _Logger.LogWarning(ex, Strings.xq());
                }
            }

            return true;
        }

        /// <summary>
        /// Structured entries are mapped by header EntryType to the matching DTO, deserialized from
        /// the payload, then converted to the domain record. Unstructured entries become a
        /// PrintRecord over the raw data. A null or invalid entry throws before any decoding.
        /// </summary>
        internal static Record ConvertFromTransportRecord(LoadResult record, BlockSource _Serializer)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            if (!record.IsValid)
            {
                throw new ArgumentException(Strings.VF(), nameof(record));
            }

            Record lresult;
            if (record.IsStructured)
            {
                EntrySource structuredRecord = record.GetStructured();
                EntryType2 entryType = structuredRecord.Header.EntryType;
                switch (entryType)
                {
                    case EntryType2.Certificate:
                    {
                        lresult = _Serializer.Deserialize<CertificateRecordDTO>(structuredRecord.Payload).ToCertificateRecord();
                        break;
                    }

                    case EntryType2.Identity:
                    {
                        lresult = _Serializer.Deserialize<IdentityRecordDTO>(structuredRecord.Payload).ToIdentityRecord();
                        break;
                    }

                    case EntryType2.LocationRegistrationRequest:
                    {
                        lresult = _Serializer.Deserialize<LocationRegistrationRequestRecordDTO>(structuredRecord.Payload).ToLocationRegistrationRequestRecord();
                        break;
                    }

                    case EntryType2.LocationRegistrationResponse:
                    {
                        lresult = _Serializer.Deserialize<LocationRegistrationResponseRecordDTO>(structuredRecord.Payload).ToLocationRegistrationResponseRecord();
                        break;
                    }

                    case EntryType2.ReceiptRegistrationRequest:
                    {
                        lresult = _Serializer.Deserialize<ReceiptRegistrationRequestRecordDTO>(structuredRecord.Payload).ToReceiptRegistrationRequestRecord();
                        break;
                    }

                    case EntryType2.ReceiptRegistrationResponse:
                    {
                        lresult = _Serializer.Deserialize<ReceiptRegistrationResponseRecordDTO>(structuredRecord.Payload).ToReceiptRegistrationResponseRecord();
                        break;
                    }

                    case EntryType2.Backup:
                    {
                        lresult = _Serializer.Deserialize<BackupRecordDTO>(structuredRecord.Payload).ToBackupRecord();
                        break;
                    }

                    case EntryType2.ExternalCommunication:
                    {
                        lresult = _Serializer.Deserialize<ExternalCommunicationRecordDTO>(structuredRecord.Payload).ToExternalCommunicationRecord();
                        break;
                    }

                    default:
                    {
                        // Entry types without a case land here; MoveNextAsync catches this and
                        // skips the entry.
                        throw new NotImplementedException($"{Strings.Vf()}{entryType}{Strings.W()}");
                    }
                }
            }
            else
            {
                // The raw bytes are copied into an array, and the second PrintRecord argument is
                // passed as null.
                lresult = new PrintRecord(record.GetData().ToArray(), null);
            }

            return lresult;
        }

        /// <summary>
        /// Only the block cursor is rewound; Current still holds the last record until the next
        /// successful move.
        /// </summary>
        public void Reset()
        {
            CurrentBlock = 0U;
        }
    }
}
