/*
 * Turns a storage block address into a typed record. ResolveEntry reads the raw record, checks it
 * and parses it, and each To... wrapper passes the parsed result to a RecordExtensions mapper.
 * RecordExchangeExtensions builds on these: it reads a registration's request record and, when
 * there is one, its response record from storage and pairs them. A missing or unparseable record
 * surfaces as an exception, never as a null result.
 */
using Messages;
using System;
using App.Printing.Storage;
using App.Transport;
using LicenseVerification;
using WellaLio;
using ReceiptMapping;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;

namespace App.Device
{
    internal static class RecordExtensions2
    {
        /// <summary>
        ///     Reads record block which contains at least <paramref name="address"/> block.
        /// </summary>
        /// <param name="storage">The storage.</param>
        /// <param name="status">The storage status.</param>
        /// <param name="address">The block's address.</param>
        /// <param name="blocksCount">The number of blocks. <c>null</c> reads record till its end.</param>
        /// <returns><see cref="ParsedRecord"/></returns>
        public static ParsedRecord ResolveEntry(
            this IReleaseNotifier storage,
            CardStatus? status,
            BlockAddress address,
            int? blocksCount = null)
        {
            ArgumentNullException.ThrowIfNull(storage);

            bool found;
            Record2 record;
            // With a count, only the address and count drive the read and status is ignored.
            // Without one, status is passed to TryReadRecordAt instead.
            if (blocksCount.HasValue)
            {
                found = Annotations.RecordLookupExtensions.TryReadRecordBlocks(storage, address, blocksCount.Value, out record);
            }
            else
            {
                found = Annotations.RecordLookupExtensions.TryReadRecordAt(storage, address, status, out record);
            }

            // A failed read throws InvalidOperationException, and a read that succeeds but won't
            // parse throws FormatException below, so callers can tell a missing record from a
            // malformed one.
            if (!found)
            {
                throw new InvalidOperationException($"The address '{address}' doesn't contain such a record.");
            }

            // Validation of the raw entry comes first, so TryParse is only reached once
            // EnsureValid has returned.
            EntryGuard.EnsureValid(record.Entry);
            if (!ParsedRecord.TryParse(record.Entry, out var payload))
            {
                throw new FormatException($"The address '{address}' doesn't contain a record.");
            }
            // The payload is returned unmapped; the wrappers below choose which record type it is
            // converted into.
            return payload;
        }

        /// <summary>
        /// Every wrapper here forwards its arguments unchanged to ResolveEntry and maps the result.
        /// This one alone takes a non-nullable status, although ResolveEntry accepts null.
        /// </summary>
        public static PrintRecord ToPrintRecord(this IReleaseNotifier storage, CardStatus status, BlockAddress address, int? blocksCount = null)
        {
            return RecordExtensions.ToPrintRecord(ResolveEntry(storage, status, address, blocksCount));
        }

        public static ReceiptRegistrationRequestRecord ToReceiptRequest(this IReleaseNotifier storage, CardStatus? status, BlockAddress address, int? blocksCount = null)
        {
            return RecordExtensions.ToReceiptRegistrationRequest(ResolveEntry(storage, status, address, blocksCount));
        }

        public static ReceiptRegistrationResponseRecord ToReceiptResponse(this IReleaseNotifier storage, CardStatus? status, BlockAddress address, int? blocksCount = null)
        {
            return RecordExtensions.ToReceiptRegistrationResponse(ResolveEntry(storage, status, address, blocksCount));
        }

        public static LocationRegistrationRequestRecord ToLocationRequest(this IReleaseNotifier storage, CardStatus? status, BlockAddress address, int? blocksCount = null)
        {
            return RecordExtensions.ToLocationRegistrationRequest(ResolveEntry(storage, status, address, blocksCount));
        }

        public static LocationRegistrationResponseRecord ToLocationResponse(this IReleaseNotifier storage, CardStatus? status, BlockAddress address, int? blocksCount = null)
        {
            return RecordExtensions.ToLocationRegistrationResponse(ResolveEntry(storage, status, address, blocksCount));
        }

        public static IdentityRecord ToIdentityRecord(this IReleaseNotifier storage, CardStatus? status, BlockAddress address, int? blocksCount = null)
        {
            return RecordExtensions.ToIdentity(ResolveEntry(storage, status, address, blocksCount));
        }

        public static CertificateRecord ToCertificateRecord(this IReleaseNotifier storage, CardStatus? status, BlockAddress address, int? blocksCount = null)
        {
            return RecordExtensions.ToCertificate(ResolveEntry(storage, status, address, blocksCount));
        }

        public static ExternalCommunicationRecord ToExternalRecord(this IReleaseNotifier storage, CardStatus? status, BlockAddress address, int? blocksCount = null)
        {
            return RecordExtensions.ToExternalCommunication(ResolveEntry(storage, status, address, blocksCount));
        }
    }

    internal static class RecordExchangeExtensions
    {
        public static RegistrationRecordExchange ToExchange(this RegistrationBase registration, IReleaseNotifier storage, CardStatus? status)
        {
            // Dispatch is by runtime type: receipt and location registrations get their own
            // exchange. Any other RegistrationBase subtype, and a null registration (type patterns
            // never match null), throws ArgumentOutOfRangeException.
            return registration switch
            {
                ReceiptRequestEntry receipt => ToReceiptExchange(receipt, storage, status),
                LocationRegistration location => ToLocationExchange(location, storage, status),
                _ => throw new ArgumentOutOfRangeException(nameof(registration))
            };
        }

        public static ReceiptRegistrationRecordExchange ToReceiptExchange(this ReceiptRequestEntry registration, IReleaseNotifier storage, CardStatus? status)
        {
            // The count is always supplied, so ResolveEntry takes the block-count read and the
            // status argument has no effect on it.
            var requestRecord = RecordExtensions2.ToReceiptRequest(storage, status, (BlockAddress)registration.Address, (int)registration.BlocksCount);
            // A registration without a response yields an exchange whose response record is null.
            // A response that is present but unreadable throws rather than being dropped.
            var responseRecord = registration.Response != null
                ? RecordExtensions2.ToReceiptResponse(storage, status, (BlockAddress)registration.Response.Address, (int)registration.Response.BlocksCount)
                : null;
            return new ReceiptRegistrationRecordExchange(requestRecord, responseRecord);
        }

        public static LocationRegistrationRecordExchange ToLocationExchange(this LocationRegistration registration, IReleaseNotifier storage, CardStatus? status)
        {
            var requestRecord = RecordExtensions2.ToLocationRequest(storage, status, (BlockAddress)registration.Address, (int)registration.BlocksCount);
            var responseRecord = registration.Response != null
                ? RecordExtensions2.ToLocationResponse(storage, status, (BlockAddress)registration.Response.Address, (int)registration.Response.BlocksCount)
                : null;
            return new LocationRegistrationRecordExchange(requestRecord, responseRecord);
        }

        /// <summary>
        /// Takes the same count-based read path as the exchanges, reading one certificate record
        /// from the entry's address and block count.
        /// </summary>
        public static CertificateRecord ToCertificate(this DailyReportEntry certificate, IReleaseNotifier storage, CardStatus? status)
        {
            return RecordExtensions2.ToCertificateRecord(storage, status, (BlockAddress)certificate.Address, (int)certificate.BlocksCount);
        }

        /// <summary>
        /// Maps the block range named by the entry to an identity record. The explicit count again
        /// means status is not consulted.
        /// </summary>
        public static IdentityRecord ToIdentity(this ShiftReportEntry identity, IReleaseNotifier storage, CardStatus? status)
        {
            return RecordExtensions2.ToIdentityRecord(storage, status, (BlockAddress)identity.Address, (int)identity.BlocksCount);
        }
    }
}
