/*
 * Turns registration, response and report-entry objects into record types by handing each one,
 * with a CertificateMemory and BlockSource, to a matching reader and awaiting its ReadAsync.
 * Single-object methods check for null and build one new reader per call. The methods on
 * RegistrationBase and ResponseBase pick the receipt or location variant by runtime type. Exchange
 * methods pair a request record with the record of its attached response. List methods apply these
 * one element at a time, and the same memory, source and token pass unchanged through every call.
 */
using App.Printing.Storage;
using ExpressionNames;
using WellaLio;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;

namespace CollectionExtensions
{
    /// <summary>
    /// Holds no fields, so no state carries over between calls; everything a reader needs arrives
    /// through the parameters.
    /// </summary>
    internal static class RecordAsyncExtensions
    {
        /// <summary>
        /// Because the method is async, a null registration does not throw at the call itself: the
        /// ArgumentNullException is stored in the returned task and raised when that task is
        /// awaited.
        /// </summary>
        public static async Task<LocationRegistrationRequestRecord> LocationRegistrationRequestAsync(this LocationRegistration registration, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (registration == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            // ConfigureAwait(false), used on every await here, lets the continuation run without
            // returning to the caller's synchronization context.
            return await new LocationRequestRecordReader(registration, memory, source).ReadAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Same shape as the location request path, but reads the response side through a
        /// LocationResponseRecordReader.
        /// </summary>
        public static async Task<LocationRegistrationResponseRecord> LocationRegistrationResponseAsync(this LocationResponse response, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (response == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            return await new LocationResponseRecordReader(response, memory, source).ReadAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Receipt counterpart of the location request method, and the one the receipt branches of
        /// the type dispatchers call.
        /// </summary>
        public static async Task<ReceiptRegistrationRequestRecord> ReceiptRegistrationRequestAsync(this ReceiptRequestEntry request, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (request == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            return await new ReceiptRequestRecordReader(request, memory, source).ReadAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Receipt counterpart of the location response method, used for the optional response
        /// inside a receipt exchange.
        /// </summary>
        public static async Task<ReceiptRegistrationResponseRecord> ReceiptRegistrationResponseAsync(this ReceiptResponse response, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (response == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            return await new ReceiptResponseRecordReader(response, memory, source).ReadAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// The concrete receipt or location request record is returned as a
        /// RegistrationRequestRecord, so callers that hold only the base type still get the
        /// specific reader's result.
        /// </summary>
        public static async Task<RegistrationRequestRecord> RegistrationRequestAsync(this RegistrationBase registration, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (registration == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            if (registration is ReceiptRequestEntry receiptRequest)
            {
                return await receiptRequest.ReceiptRegistrationRequestAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            if (registration is LocationRegistration locationRegistration)
            {
                return await locationRegistration.LocationRegistrationRequestAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            // Any RegistrationBase that is neither a ReceiptRequestEntry nor a
            // LocationRegistration ends here, so a new subtype fails at this point until a branch
            // is added above.
            throw new ArgumentOutOfRangeException(Strings.Y());
        }

        /// <summary>
        /// Dispatches on the response's runtime type in the same way as the request dispatcher, and
        /// also throws ArgumentOutOfRangeException for any other subtype.
        /// </summary>
        public static async Task<RegistrationResponseRecord> RegistrationResponseAsync(this ResponseBase response, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (response == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            if (response is ReceiptResponse receiptResponse)
            {
                return await receiptResponse.ReceiptRegistrationResponseAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            if (response is LocationResponse locationResponse)
            {
                return await locationResponse.LocationRegistrationResponseAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            throw new ArgumentOutOfRangeException(Strings.Y());
        }

        /// <summary>
        /// The request record is read first and the response second, one after the other, never at
        /// the same time.
        /// </summary>
        public static async Task<ReceiptRegistrationRecordExchange> ReceiptRecordExchangeAsync(this ReceiptRequestEntry request, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (request == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            ReceiptRegistrationRequestRecord read = await request.ReceiptRegistrationRequestAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            // The request's Response may be absent; in that case no response reader is created and
            // the exchange carries a null response record instead of throwing. For example, a
            // request with no response yields an exchange of the request record and null.
            ReceiptResponse obj = request.Response;
            ReceiptRegistrationResponseRecord response = ((obj != null) ? (await obj.ReceiptRegistrationResponseAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)) : null);
            return new ReceiptRegistrationRecordExchange(read, response);
        }

        public static async Task<LocationRegistrationRecordExchange> LocationRecordExchangeAsync(this LocationRegistration registration, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (registration == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            // Location version of the receipt exchange, with the request read before the response.
            LocationRegistrationRequestRecord read = await registration.LocationRegistrationRequestAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            // A missing Response leads to a null response record in the exchange, as on the
            // receipt path.
            LocationResponse obj = registration.Response;
            LocationRegistrationResponseRecord response = ((obj != null) ? (await obj.LocationRegistrationResponseAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)) : null);
            return new LocationRegistrationRecordExchange(read, response);
        }

        /// <summary>
        /// Wraps a receipt or location exchange as a RegistrationRecordExchange and throws
        /// ArgumentOutOfRangeException for any other subtype.
        /// </summary>
        public static async Task<RegistrationRecordExchange> RegistrationRecordExchangeAsync(this RegistrationBase registration, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (registration == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            if (registration is ReceiptRequestEntry receiptRequest)
            {
                return await receiptRequest.ReceiptRecordExchangeAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            if (registration is LocationRegistration locationRegistration)
            {
                return await locationRegistration.LocationRecordExchangeAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            throw new ArgumentOutOfRangeException(Strings.Y());
        }

        /// <summary>
        /// Only Items are converted; Count and TotalCount are copied unchanged, so the paging
        /// figures still describe the original query.
        /// </summary>
        public static async Task<QueryResult<RegistrationRecordExchange>> RegistrationQueryResultAsync(this QueryResult<RegistrationBase> result, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            return new QueryResult<RegistrationRecordExchange>(await result.Items.RegistrationRecordExchangeListAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false), result.Count, result.TotalCount);
        }

        /// <summary>
        /// Elements are awaited one at a time, so the output keeps the input order and no two
        /// readers use the shared memory and source at once. An empty input gives an empty list,
        /// and a null element throws from RegistrationRecordExchangeAsync, which discards the
        /// partly built list.
        /// </summary>
        public static async Task<IReadOnlyList<RegistrationRecordExchange>> RegistrationRecordExchangeListAsync(this IReadOnlyList<RegistrationBase> registrations, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            // The capacity is preset to the input count because exactly one exchange is added for
            // each element.
            List<RegistrationRecordExchange> list = new List<RegistrationRecordExchange>(registrations.Count);
            foreach (RegistrationBase registration in registrations)
            {
                RegistrationRecordExchange item = await registration.RegistrationRecordExchangeAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                list.Add(item);
            }
            // AsReadOnly wraps the list, so callers cannot add to or remove from the result
            // through the returned interface.
            return list.AsReadOnly();
        }

        /// <summary>
        /// Typed counterpart of the mixed-list method that calls the location exchange directly and
        /// skips the type dispatch.
        /// </summary>
        public static async Task<IReadOnlyList<LocationRegistrationRecordExchange>> LocationRecordExchangeListAsync(this IReadOnlyList<LocationRegistration> registrations, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            List<LocationRegistrationRecordExchange> list = new List<LocationRegistrationRecordExchange>(registrations.Count);
            foreach (LocationRegistration registration in registrations)
            {
                LocationRegistrationRecordExchange item = await registration.LocationRecordExchangeAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                list.Add(item);
            }
            return list.AsReadOnly();
        }

        /// <summary>
        /// Not async: the reader's task is returned as it is, so a null entry throws at the call
        /// itself rather than inside the returned task, unlike the async methods above.
        /// </summary>
        public static Task<CertificateRecord> CertificateRecordAsync(this DailyReportEntry entry, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (entry == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            return new CertificateRecordReader(entry, memory, source).ReadAsync(cancellationToken);
        }

        /// <summary>
        /// Reads entries one after another in enumeration order; an empty collection gives an empty
        /// read-only list.
        /// </summary>
        public static async Task<IReadOnlyList<CertificateRecord>> CertificateRecordListAsync(this IReadOnlyCollection<DailyReportEntry> entries, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            List<CertificateRecord> list = new List<CertificateRecord>(entries.Count);
            foreach (DailyReportEntry entry in entries)
            {
                CertificateRecord item = await entry.CertificateRecordAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                list.Add(item);
            }
            return list.AsReadOnly();
        }

        /// <summary>
        /// Like the certificate method, this is not async, so the null check throws at the call
        /// itself.
        /// </summary>
        public static Task<IdentityRecord> IdentityRecordAsync(this ShiftReportEntry entry, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            if (entry == null)
            {
                throw new ArgumentNullException(Strings.Y());
            }
            return new IdentityRecordReader(entry, memory, source).ReadAsync(cancellationToken);
        }

        /// <summary>
        /// Reads each shift report entry in turn, awaiting each identity record before starting the
        /// next, and returns them in the input order.
        /// </summary>
        public static async Task<IReadOnlyList<IdentityRecord>> IdentityRecordListAsync(this IReadOnlyCollection<ShiftReportEntry> entries, CertificateMemory memory, BlockSource source, CancellationToken cancellationToken)
        {
            List<IdentityRecord> list = new List<IdentityRecord>(entries.Count);
            foreach (ShiftReportEntry entry in entries)
            {
                IdentityRecord item = await entry.IdentityRecordAsync(memory, source, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                list.Add(item);
            }
            return list.AsReadOnly();
        }
    }
}
