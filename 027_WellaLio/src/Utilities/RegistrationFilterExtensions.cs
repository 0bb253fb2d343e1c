/*
 * Narrows a sequence of registration exchanges to those that match every criterion set on a
 * filter, skipping criteria left null. ApplyFilter stacks lazy Where clauses, so no record is
 * tested until the result is enumerated. MatchesProcessStatus turns a status value into a test on
 * an exchange's response record, and ApplyFilter uses it for the status criterion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace Utilities;

internal static class RegistrationFilterExtensions
{
    /// <summary>
    /// Both arguments are checked at call time. Each criterion then adds one predicate, so a record
    /// must pass all of them, and an empty filter returns the input as is.
    /// </summary>
    internal static IEnumerable<RegistrationRecordExchange> ApplyFilter(this RegistrationFilter filter, IEnumerable<RegistrationRecordExchange> records)
    {
        if (filter == null)
            throw new ArgumentNullException(Messages.Strings.Y());
        if (records == null)
            throw new ArgumentNullException(Messages.Strings.oq());
        // These criteria are read into locals once and captured by the lambdas, while Type is read
        // again from the filter for each record.
        Guid? id = filter.Id;
        ID externalId = filter.ExternalId;
        DateTimeOffsetRange date = filter.Date;
        ReceiptNumberRange receiptNumber = filter.ReceiptNumber;
        ORPCode cashRegisterCode = filter.CashRegisterCode;
        RegistrationRecordProcessStatus? processStatus = filter.ProcessStatus;
        if (filter.Type.HasValue)
            records = records.Where(record =>
            {
                switch (filter.Type.Value)
                {
                    case RegistrationType.Receipt:
                        return record is ReceiptRegistrationRecordExchange;
                    case RegistrationType.Location:
                        return record is LocationRegistrationRecordExchange;
                    default:
                        // Because Where is deferred, an unsupported Type throws while the result
                        // is enumerated, not when ApplyFilter returns.
                        throw new NotSupportedException();
                }
            });
        if (id.HasValue)
            records = records.Where(record => record.RequestRecord.Request.Id == id.Value);
        if (externalId != null)
            records = records.Where(record => record.RequestRecord.Request.ExternalId == externalId);
        if (processStatus.HasValue)
            records = records.Where(record => MatchesProcessStatus(record, processStatus.Value));
        if (cashRegisterCode != null)
            records = records.Where(record => ORPCode.Equals(record.RequestRecord.Request.Data.CashRegisterCode, cashRegisterCode));
        if (date != null)
        {
            // From requires the request and, when present, the response to be created at or after
            // it; with From at 10:00, a request at 10:00 answered at 09:59 is dropped.
            if (date.From.HasValue)
                records = records.Where(record =>
                {
                    if (record.RequestRecord.CreateDate >= date.From.Value)
                    {
                        if (record.ResponseRecord != null)
                            return record.ResponseRecord.CreateDate >= date.From.Value;
                        return true;
                    }

                    return false;
                });
        }
        if (date != null)
        {
            // To mirrors From, so a request inside the range whose response came after To is
            // excluded.
            if (date.To.HasValue)
                records = records.Where(record =>
                {
                    if (record.RequestRecord.CreateDate <= date.To.Value)
                    {
                        if (record.ResponseRecord != null)
                            return record.ResponseRecord.CreateDate <= date.To.Value;
                        return true;
                    }

                    return false;
                });
        }
        // A null or unspecified range adds nothing; a specified one also drops every non-receipt
        // exchange through OfType.
        if (receiptNumber?.IsSpecified() == true)
            records = records.OfType<ReceiptRegistrationRecordExchange>()
                .Where(record => receiptNumber.Contains(record.RequestRecord.Request.Data.ReceiptNumber));
        return records;
    }


    /// <summary>
    /// Unprocessed is the negation of Processed. Unfinished means no response yet and Failed means
    /// an unsuccessful one, so an exchange without a response record matches both Unprocessed and
    /// Unfinished.
    /// </summary>
    internal static bool MatchesProcessStatus(RegistrationRecordExchange record, RegistrationRecordProcessStatus status)
    {
        switch (status)
        {
            case RegistrationRecordProcessStatus.Processed:
                return record.ResponseRecord != null && record.ResponseRecord.Response.IsSuccessful;
            case RegistrationRecordProcessStatus.Unprocessed:
                return record.ResponseRecord == null || !record.ResponseRecord.Response.IsSuccessful;
            case RegistrationRecordProcessStatus.Unfinished:
                return record.ResponseRecord?.Response == null;
            case RegistrationRecordProcessStatus.Failed:
                return record.ResponseRecord?.Response != null && !record.ResponseRecord.Response.IsSuccessful;
            default:
                throw new ArgumentOutOfRangeException(Messages.Strings.oR());
        }
    }
}
