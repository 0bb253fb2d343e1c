/*
 * Builds the keys and key-plus-pointer contexts that an insert-batch validator can compare to find
 * registration request and response entries sharing the same identifying fields. Each context
 * pairs one key with an EntryPointer. Most contexts have two factories. One wraps a full entry
 * object in the pointer. The other builds the pointer from an entry context's Id alone and copies
 * the key fields from that context. Request keys cover internal id, external id, receipt number,
 * UUID and sending count, each scoped by OriginUUID; response keys cover request UUID and the
 * processed flag. The sending-count and request-UUID keys define case-insensitive value equality,
 * and their contexts implement IEntryDuplicateContext so EntryDuplicateContextEqualityComparer can
 * compare them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Exceptions;
using WellaLio.Storage.Indexing.Extensions;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed partial class InsertBatchRegistrationEntryValidator: IInsertBatchRegistrationEntryValidator
    {
        /// <summary>
        /// Pairs a key of cash register code, internal id and origin UUID with a pointer to the
        /// request entry that carries it.
        /// </summary>
        private sealed class RegistrationRequestEntryInternalIdDuplicateContext
        {
            #region Ctor(s)

            public RegistrationRequestEntryInternalIdDuplicateContext(RegistrationRequestEntryInternalIdKey key, EntryPointer<RegistrationRequestEntry> entryPointer)
            {
                Key = key;
                EntryPointer = entryPointer;
            }

            #endregion

            #region Properties

            public RegistrationRequestEntryInternalIdKey Key { get; }

            public EntryPointer<RegistrationRequestEntry> EntryPointer { get; }

            #endregion

            #region Methods

            /// <summary>
            /// The pointer wraps the entry object itself, so the context holds both the key and the
            /// entry it came from.
            /// </summary>
            public static RegistrationRequestEntryInternalIdDuplicateContext Create(RegistrationRequestEntry entry)
            {
                var entryPointer = new EntryPointer<RegistrationRequestEntry>(entry);

                return new RegistrationRequestEntryInternalIdDuplicateContext(
                    RegistrationRequestEntryInternalIdKey.Create(entry), entryPointer);
            }

            /// <summary>
            /// The pointer is built from entryContext.Id only, while the key fields come from the
            /// context. Both factories fill the same three key fields, so an entry object and an
            /// entry context can be matched on the same values.
            /// </summary>
            public static RegistrationRequestEntryInternalIdDuplicateContext Create(RegistrationInternalIdEntryContext entryContext)
            {
                var entryPointer = new EntryPointer<RegistrationRequestEntry>(entryContext.Id);

                return new RegistrationRequestEntryInternalIdDuplicateContext(
                    RegistrationRequestEntryInternalIdKey.Create(entryContext), entryPointer);
            }

            #endregion
        }

        /// <summary>
        /// Holds the three strings exactly as given by the factories, with no trimming or case
        /// change applied here.
        /// </summary>
        private sealed class RegistrationRequestEntryInternalIdKey
        {
            #region Ctor(s)

            public RegistrationRequestEntryInternalIdKey(string cashRegisterCode, string internalId, string originUuid)
            {
                CashRegisterCode = cashRegisterCode;
                InternalId = internalId;
                OriginUUID = originUuid;
            }

            #endregion

            #region Properties

            public string CashRegisterCode { get; }

            public string InternalId { get; }

            public string OriginUUID { get; }

            #endregion

            #region Methods

            public static RegistrationRequestEntryInternalIdKey Create(RegistrationRequestEntry entry)
            {
                return new RegistrationRequestEntryInternalIdKey(entry.CashRegisterCode, entry.InternalId, entry.OriginUUID);
            }

            public static RegistrationRequestEntryInternalIdKey Create(RegistrationInternalIdEntryContext entry)
            {
                return new RegistrationRequestEntryInternalIdKey(entry.CashRegisterCode, entry.InternalId, entry.OriginUUID);
            }

            #endregion
        }

        /// <summary>
        /// Pairs an external-id key with a request-entry pointer; it has no factory methods, so
        /// callers use the constructor directly.
        /// </summary>
        private sealed class RegistrationRequestEntryExternalIdDuplicateContext
        {
            #region Ctor(s)

            public RegistrationRequestEntryExternalIdDuplicateContext(RegistrationRequestEntryExternalIdKey key,
                EntryPointer<RegistrationRequestEntry> entryPointer)
            {
                Key = key;
                EntryPointer = entryPointer;
            }

            #endregion

            #region Properties

            public RegistrationRequestEntryExternalIdKey Key { get; }
            public EntryPointer<RegistrationRequestEntry> EntryPointer { get; }

            #endregion
        }

        /// <summary>
        /// Key of cash register code, external id and origin UUID, filled from either an entry or
        /// an external-id entry context.
        /// </summary>
        private sealed class RegistrationRequestEntryExternalIdKey
        {
            #region Ctor(s)

            public RegistrationRequestEntryExternalIdKey(string cashRegisterCode, string externalId, string originUuid)
            {
                CashRegisterCode = cashRegisterCode;
                ExternalId = externalId;
                OriginUUID = originUuid;
            }

            #endregion

            #region Properties

            public string CashRegisterCode { get; }
            public string ExternalId { get; }
            public string OriginUUID { get; }

            #endregion

            #region Methods

            public static RegistrationRequestEntryExternalIdKey Create(RegistrationRequestEntry entry)
            {
                return new RegistrationRequestEntryExternalIdKey(entry.CashRegisterCode, entry.ExternalId, entry.OriginUUID);
            }

            public static RegistrationRequestEntryExternalIdKey Create(RegistrationExternalIdEntryContext entry)
            {
                return new RegistrationRequestEntryExternalIdKey(entry.CashRegisterCode, entry.ExternalId, entry.OriginUUID);
            }

            #endregion
        }

        /// <summary>
        /// Pairs a receipt-number key with a pointer whose type parameter is the general
        /// RegistrationRequestEntry, even when it is built from a ReceiptRegistrationRequestEntry.
        /// </summary>
        private sealed class RegistrationRequestEntryReceiptNumberDuplicateContext
        {
            #region Ctor(s)

            public RegistrationRequestEntryReceiptNumberDuplicateContext(
                RegistrationEntryReceiptNumberKey key, EntryPointer<RegistrationRequestEntry> entryPointer)
            {
                Key = key;
                EntryPointer = entryPointer;
            }

            #endregion

            #region Properties

            public RegistrationEntryReceiptNumberKey Key { get; }

            public EntryPointer<RegistrationRequestEntry> EntryPointer { get; }

            #endregion


            #region Methods

            /// <summary>
            /// Only receipt-specific entries are accepted here, because the key needs their receipt
            /// number, month and year.
            /// </summary>
            public static RegistrationRequestEntryReceiptNumberDuplicateContext Create(ReceiptRegistrationRequestEntry entry)
            {
                var entryPointer = new EntryPointer<RegistrationRequestEntry>(entry);

                return new RegistrationRequestEntryReceiptNumberDuplicateContext(
                    RegistrationEntryReceiptNumberKey.Create(entry), entryPointer);
            }

            public static RegistrationRequestEntryReceiptNumberDuplicateContext Create(RegistrationReceiptNumberEntryContext entryContext)
            {
                var entryPointer = new EntryPointer<RegistrationRequestEntry>(entryContext.Id);

                return new RegistrationRequestEntryReceiptNumberDuplicateContext(
                    RegistrationEntryReceiptNumberKey.Create(entryContext), entryPointer);
            }

            #endregion
        }

        /// <summary>
        /// A five-part key. For example, two entries with receipt number 42, the same register code
        /// and origin, but month 3 and month 4 produce keys that differ in ReceiptMonth.
        /// </summary>
        private sealed class RegistrationEntryReceiptNumberKey
        {
            #region Ctor(s)

            /// <summary>
            /// The month and year arguments come from ReceiptNumberMonth and ReceiptNumberYear in
            /// both factories and are kept in their byte and ushort widths.
            /// </summary>
            public RegistrationEntryReceiptNumberKey(string cashRegisterCode, uint receiptNumber,
                byte receiptMonth,
                ushort receiptYear, string originUuid)
            {
                CashRegisterCode = cashRegisterCode;
                ReceiptNumber = receiptNumber;
                ReceiptMonth = receiptMonth;
                ReceiptYear = receiptYear;
                OriginUUID = originUuid;
            }

            #endregion

            #region Properties

            public string CashRegisterCode { get; }
            /// <summary>
            /// Number, month and year have setters and can be reassigned after construction;
            /// register code and origin UUID are fixed once set.
            /// </summary>
            public uint ReceiptNumber { get; set; }
            public byte ReceiptMonth { get; set; }
            public ushort ReceiptYear { get; set; }
            public string OriginUUID { get; }

            #endregion

            #region Methods

            public static RegistrationEntryReceiptNumberKey Create(ReceiptRegistrationRequestEntry entry)
            {
                return new RegistrationEntryReceiptNumberKey(entry.CashRegisterCode, entry.ReceiptNumber, entry.ReceiptNumberMonth, entry.ReceiptNumberYear, entry.OriginUUID);
            }

            public static RegistrationEntryReceiptNumberKey Create(RegistrationReceiptNumberEntryContext entry)
            {
                return new RegistrationEntryReceiptNumberKey(entry.CashRegisterCode, entry.ReceiptNumber, entry.ReceiptNumberMonth, entry.ReceiptNumberYear, entry.OriginUUID);
            }

            #endregion
        }

        /// <summary>
        /// Pairs a UUID key with a request-entry pointer, built either from an entry object or from
        /// a UUID entry context's Id.
        /// </summary>
        private sealed class RegistrationRequestEntryUuidDuplicateContext
        {
            #region Ctor(s)

            public RegistrationRequestEntryUuidDuplicateContext(RegistrationRequestEntryUuidKey key,
                EntryPointer<RegistrationRequestEntry> entryPointer)
            {
                Key = key;
                EntryPointer = entryPointer;
            }

            #endregion

            #region Properties

            public RegistrationRequestEntryUuidKey Key { get; }
            public EntryPointer<RegistrationRequestEntry> EntryPointer { get; }

            #endregion

            #region Methods

            public static RegistrationRequestEntryUuidDuplicateContext Create(RegistrationRequestEntry entry)
            {
                var entryPointer = new EntryPointer<RegistrationRequestEntry>(entry);

                return new RegistrationRequestEntryUuidDuplicateContext(
                    RegistrationRequestEntryUuidKey.Create(entry), entryPointer);
            }

            public static RegistrationRequestEntryUuidDuplicateContext Create(RegistrationUuidEntryContext entryContext)
            {
                var entryPointer = new EntryPointer<RegistrationRequestEntry>(entryContext.Id);

                return new RegistrationRequestEntryUuidDuplicateContext(
                    RegistrationRequestEntryUuidKey.Create(entryContext), entryPointer);
            }

            #endregion
        }

        /// <summary>
        /// Unlike the other request keys, this one has no cash register code: only the entry's UUID
        /// and its origin UUID.
        /// </summary>
        private sealed class RegistrationRequestEntryUuidKey
        {
            #region Ctor(s)

            public RegistrationRequestEntryUuidKey(string uuid, string originUuid)
            {
                UUID = uuid;
                OriginUUID = originUuid;
            }

            #endregion

            #region Properties

            public string UUID { get; }

            public string OriginUUID { get; }

            #endregion

            #region Methods

            public static RegistrationRequestEntryUuidKey Create(RegistrationRequestEntry entry)
            {
                return new RegistrationRequestEntryUuidKey(entry.UUID, entry.OriginUUID);
            }

            public static RegistrationRequestEntryUuidKey Create(RegistrationUuidEntryContext entry)
            {
                return new RegistrationRequestEntryUuidKey(entry.UUID, entry.OriginUUID);
            }

            #endregion
        }

        /// <summary>
        /// Key of sending count plus origin UUID, with value equality, so it can serve as TKey for
        /// EntryDuplicateContextEqualityComparer, which requires IEquatable&lt;TKey&gt;.
        /// </summary>
        private sealed class RegistrationRequestEntrySendingCountKey : IEquatable<RegistrationRequestEntrySendingCountKey>
        {
            #region Ctor(s)

            public RegistrationRequestEntrySendingCountKey(uint sendingCount, string originUuid)
            {
                SendingCount = sendingCount;
                OriginUUID= originUuid;
            }

            #endregion

            #region Properties

            public uint SendingCount { get; }
            public string OriginUUID { get; }

            #endregion

            #region Methods

            public static RegistrationRequestEntrySendingCountKey Create(RegistrationRequestEntry entry)
            {
                return new RegistrationRequestEntrySendingCountKey(entry.SendingCount, entry.OriginUUID);
            }

            public static RegistrationRequestEntrySendingCountKey Create(RegistrationRequestSendingCountEntryContext entry)
            {
                return new RegistrationRequestEntrySendingCountKey(entry.SendingCount, entry.OriginUUID);
            }

            #endregion

            #region Equals

            /// <summary>
            /// Hashes OriginUUID with the same OrdinalIgnoreCase rule that Equals uses. Keys that
            /// compare equal must hash equally: count 3 with "ABC" and count 3 with "abc" give the
            /// same hash.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = new HashCode();

                hashCode.Add(SendingCount);
                hashCode.Add(OriginUUID, StringComparer.OrdinalIgnoreCase);

                return hashCode.ToHashCode();
            }

            /// <summary>
            /// An object of any other type becomes null through the as cast, and the typed overload
            /// then returns false.
            /// </summary>
            public override bool Equals(object obj)
            {
                return this.Equals(obj as RegistrationRequestEntrySendingCountKey);
            }

            /// <summary>
            /// Equal only when other is non-null, the counts match exactly, and the origins match
            /// ignoring case. Count 3 with "abc" equals count 3 with "ABC", but not count 4 with
            /// "abc". Two null origins compare equal under string.Equals.
            /// </summary>
            public bool Equals(RegistrationRequestEntrySendingCountKey other)
            {
                return other != null &&
                       SendingCount == other.SendingCount &&
                       string.Equals(OriginUUID, other.OriginUUID, StringComparison.OrdinalIgnoreCase);
            }

            #endregion
        }

        /// <summary>
        /// The first request context that implements IEntryDuplicateContext, so it can be placed in
        /// hashed collections keyed by EntryDuplicateContextEqualityComparer.
        /// </summary>
        private sealed class RegistrationRequestEntrySendingCountDuplicateContext : IEntryDuplicateContext<RegistrationRequestEntrySendingCountKey, RegistrationRequestEntry>
        {
            #region Ctor(s)

            public RegistrationRequestEntrySendingCountDuplicateContext(RegistrationRequestEntrySendingCountKey key,
                EntryPointer<RegistrationRequestEntry> entryPointer)
            {
                Key = key;
                EntryPointer = entryPointer;
            }

            #endregion

            #region Properties

            public RegistrationRequestEntrySendingCountKey Key { get; }
            public EntryPointer<RegistrationRequestEntry> EntryPointer { get; }
            /// <summary>
            /// Explicit interface implementation. It satisfies the interface's IEntryPointer-typed
            /// member while callers using the class directly still see the concrete EntryPointer
            /// type.
            /// </summary>
            IEntryPointer<RegistrationRequestEntry> IEntryDuplicateContext<RegistrationRequestEntrySendingCountKey, RegistrationRequestEntry>.EntryPointer => this.EntryPointer;

            #endregion

            #region Methods

            public static RegistrationRequestEntrySendingCountDuplicateContext Create(RegistrationRequestEntry entry)
            {
                var entryPointer = new EntryPointer<RegistrationRequestEntry>(entry);

                return new RegistrationRequestEntrySendingCountDuplicateContext(
                    RegistrationRequestEntrySendingCountKey.Create(entry), entryPointer);
            }

            public static RegistrationRequestEntrySendingCountDuplicateContext Create(RegistrationRequestSendingCountEntryContext entryContext)
            {
                var entryPointer = new EntryPointer<RegistrationRequestEntry>(entryContext.Id);

                return new RegistrationRequestEntrySendingCountDuplicateContext(
                    RegistrationRequestEntrySendingCountKey.Create(entryContext), entryPointer);
            }

            #endregion
        }


        /// <summary>
        /// Compares duplicate contexts by key value and pointer identity rather than by context
        /// reference, so two separately created contexts for the same key and the same pointed-to
        /// entry count as one.
        /// </summary>
        private class EntryDuplicateContextEqualityComparer<TKey, TEntry> : IEqualityComparer<IEntryDuplicateContext<TKey, TEntry>> where TKey : IEquatable<TKey> where TEntry : Entry
        {
            #region Properties

            /// <summary>
            /// The comparer holds no state, so one shared instance per closed generic type is
            /// reused.
            /// </summary>
            internal static EntryDuplicateContextEqualityComparer<TKey, TEntry> Instance { get; } =
                new EntryDuplicateContextEqualityComparer<TKey, TEntry>();

            #endregion

            #region Methods

            /// <summary>
            /// First checks the same reference, including both null, which returns true. Then it
            /// checks one side null, which returns false. Otherwise the key and the pointer must
            /// both match.
            /// </summary>
            public bool Equals(IEntryDuplicateContext<TKey, TEntry> x, IEntryDuplicateContext<TKey, TEntry> y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x is null ||
                    y is null)
                {
                    return false;
                }

                // These calls resolve to the private static overloads below, not to object.Equals,
                // because their parameter types are more specific.
                return Equals(x.Key, y.Key) && Equals(x.EntryPointer, y.EntryPointer);
            }

            /// <summary>
            /// A null first key always gives false, even when the second key is also null.
            /// Otherwise TKey's IEquatable Equals decides.
            /// </summary>
            private static bool Equals(TKey x, TKey y)
            {
                return x != null && x.Equals(y);
            }

            /// <summary>
            /// Pointers match when they are the same reference. Otherwise both must be non-null and
            /// agree on EntryType, Id and HasEntry, and hold the very same Entry object rather than
            /// an equal one.
            /// </summary>
            private static bool Equals(IEntryPointer<TEntry> x, IEntryPointer<TEntry> y)
            {
                if (ReferenceEquals(x, y))
                {
                    return true;
                }

                if (x is null ||
                    y is null)
                {
                    return false;
                }

                return x.EntryType == y.EntryType &&
                       x.Id == y.Id &&
                       x.HasEntry == y.HasEntry &&
                       ReferenceEquals(x.Entry, y.Entry);
            }

            /// <summary>
            /// Combines the key's own hash, which is case-insensitive for the keys above, with a
            /// pointer hash, so contexts equal under Equals land in the same bucket.
            /// </summary>
            public int GetHashCode(IEntryDuplicateContext<TKey, TEntry> context)
            {
                var hashCode = new HashCode();

                hashCode.Add(context.Key.GetHashCode());
                hashCode.Add(GetHashCode(context.EntryPointer));

                return hashCode.ToHashCode();
            }

            /// <summary>
            /// Leaves out Entry and hashes only Id, HasEntry and EntryType. Pointers that are equal
            /// already agree on these three. Pointers that differ only in their Entry reference
            /// share a hash and are told apart by Equals.
            /// </summary>
            private static int GetHashCode(IEntryPointer<TEntry> entryPointer)
            {
                var hashCode = new HashCode();

                hashCode.Add(entryPointer.Id);
                hashCode.Add(entryPointer.HasEntry);
                hashCode.Add(entryPointer.EntryType);

                return hashCode.ToHashCode();
            }

            #endregion
        }

        /// <summary>
        /// Key of the request UUID alone, compared ignoring case. It is the TKey for response
        /// contexts in the equality comparer.
        /// </summary>
        private sealed class RegistrationResponseEntryRequestUuidKey : IEquatable<RegistrationResponseEntryRequestUuidKey>
        {
            #region Ctor(s)

            public RegistrationResponseEntryRequestUuidKey(string requestUuid)
            {
                RequestUUID = requestUuid;
            }

            #endregion

            #region Properties

            public string RequestUUID { get; }

            #endregion

            #region Methods

            public static RegistrationResponseEntryRequestUuidKey Create(RegistrationResponseEntry entry)
            {
                return new RegistrationResponseEntryRequestUuidKey(entry.RequestUUID);
            }
            
            public static RegistrationResponseEntryRequestUuidKey Create(RegistrationResponseUuidEntryContext entry)
            {
                return new RegistrationResponseEntryRequestUuidKey(entry.RequestUUID);
            }

            #endregion

            #region Equals

            /// <summary>
            /// Uses OrdinalIgnoreCase so that UUIDs differing only in letter case, such as "AB12"
            /// and "ab12", hash the same, as Equals requires.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = new HashCode();

                hashCode.Add(RequestUUID, StringComparer.OrdinalIgnoreCase);

                return hashCode.ToHashCode();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as RegistrationResponseEntryRequestUuidKey);
            }

            /// <summary>
            /// Equal when other is non-null and the request UUIDs match ignoring case. Two null
            /// UUIDs also compare equal.
            /// </summary>
            public bool Equals(RegistrationResponseEntryRequestUuidKey other)
            {
                return other != null &&
                       string.Equals(RequestUUID, other.RequestUUID, StringComparison.OrdinalIgnoreCase);
            }

            #endregion
        }

        /// <summary>
        /// Pairs a request-UUID key with a pointer to a response entry, built from the entry itself
        /// or from a UUID entry context's Id.
        /// </summary>
        private sealed class RegistrationResponseEntryUuidDuplicateContext : IEntryDuplicateContext<RegistrationResponseEntryRequestUuidKey, RegistrationResponseEntry>
        {
            #region Ctor(s)

            public RegistrationResponseEntryUuidDuplicateContext(RegistrationResponseEntryRequestUuidKey key,
                EntryPointer<RegistrationResponseEntry> entryPointer)
            {
                Key = key;
                EntryPointer = entryPointer;
            }

            #endregion

            #region Properties

            public RegistrationResponseEntryRequestUuidKey Key { get; }
            public EntryPointer<RegistrationResponseEntry> EntryPointer { get; }
            /// <summary>
            /// Explicit implementation, as in the sending-count context, exposing the concrete
            /// pointer through the interface type.
            /// </summary>
            IEntryPointer<RegistrationResponseEntry> IEntryDuplicateContext<RegistrationResponseEntryRequestUuidKey, RegistrationResponseEntry>.EntryPointer => this.EntryPointer;

            #endregion

            #region Methods

            public static RegistrationResponseEntryUuidDuplicateContext Create(RegistrationResponseEntry entry)
            {
                var entryPointer = new EntryPointer<RegistrationResponseEntry>(entry);

                return new RegistrationResponseEntryUuidDuplicateContext(
                    RegistrationResponseEntryRequestUuidKey.Create(entry), entryPointer);
            }

            public static RegistrationResponseEntryUuidDuplicateContext Create(RegistrationResponseUuidEntryContext entryContext)
            {
                var entryPointer = new EntryPointer<RegistrationResponseEntry>(entryContext.Id);

                return new RegistrationResponseEntryUuidDuplicateContext(
                    RegistrationResponseEntryRequestUuidKey.Create(entryContext), entryPointer);
            }

            #endregion
        }

        /// <summary>
        /// Pairs a key of request UUID and processed flag with a response-entry pointer. Unlike the
        /// request-UUID context, it does not implement IEntryDuplicateContext.
        /// </summary>
        private sealed class RegistrationResponseEntryIsProcessedDuplicateContext
        {
            #region Ctor(s)

            public RegistrationResponseEntryIsProcessedDuplicateContext(RegistrationResponseEntryIsProcessedKey key,
                EntryPointer<RegistrationResponseEntry> entryPointer)
            {
                Key = key;
                EntryPointer = entryPointer;
            }

            #endregion

            #region Properties

            public RegistrationResponseEntryIsProcessedKey Key { get; }
            public EntryPointer<RegistrationResponseEntry> EntryPointer { get; }

            #endregion

            #region Methods

            public static RegistrationResponseEntryIsProcessedDuplicateContext Create(RegistrationResponseEntry entry)
            {
                var entryPointer = new EntryPointer<RegistrationResponseEntry>(entry);

                return new RegistrationResponseEntryIsProcessedDuplicateContext(
                    RegistrationResponseEntryIsProcessedKey.Create(entry), entryPointer);
            }

            public static RegistrationResponseEntryIsProcessedDuplicateContext Create(RegistrationResponseIsProcessedEntryContext entryContext)
            {
                var entryPointer = new EntryPointer<RegistrationResponseEntry>(entryContext.Id);

                return new RegistrationResponseEntryIsProcessedDuplicateContext(
                    RegistrationResponseEntryIsProcessedKey.Create(entryContext), entryPointer);
            }

            #endregion
        }

        /// <summary>
        /// Key of the request UUID and a nullable processed flag, so the flag can be true, false or
        /// null as taken from the entry or the context.
        /// </summary>
        private sealed class RegistrationResponseEntryIsProcessedKey
        {
            #region Ctor(s)

            public RegistrationResponseEntryIsProcessedKey(string requestUuid, bool? isProcessed)
            {
                RequestUUID = requestUuid;
                IsProcessed = isProcessed;
            }

            #endregion

            #region Properties

            public string RequestUUID { get; }

            public bool? IsProcessed { get; }

            #endregion

            #region Methods

            public static RegistrationResponseEntryIsProcessedKey Create(RegistrationResponseEntry entry)
            {
                return new RegistrationResponseEntryIsProcessedKey(entry.RequestUUID, entry.IsProcessed);
            }

            public static RegistrationResponseEntryIsProcessedKey Create(RegistrationResponseIsProcessedEntryContext entry)
            {
                return new RegistrationResponseEntryIsProcessedKey(entry.RequestUUID, entry.IsProcessed);
            }

            #endregion
        }
    }
}
