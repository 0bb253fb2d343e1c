/*
 * Creates the receipt identifier text used when printing, and formats value ranges as text. An ID
 * comes from the registration result when one exists. Otherwise it is built from request data by
 * joining OKP, cash register code, invariant-formatted creation date, receipt number and amount
 * with a StringTable separator. RangeFormatter prints a range as a single value, a from part, a to
 * part, or both joined by a separator.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Printing;
using WellaLio;
using Protocol;

namespace EscPosRendering
{
    using App.Resources;
    using WellaLio.Core.Printing.Models;

    internal sealed class ReceiptIdFactory
    {
        public static NonEmptyText Create(ReceiptPrintContext context)
        {
            if (context == null)
                throw new ArgumentNullException(StringTable.GetString44());

            var request = context.Request;

            var result = context.Result;

            // A registration result takes priority. Only when Result is null is the ID rebuilt
            // from the request fields.
            return result == null ? Create(request) : Create(result);
        }

        public static NonEmptyText Create(ReceiptRegistrationResult result)
            => new NonEmptyText((string) result?.ReceiptData.Id);

        public static NonEmptyText Create(GarleLiaReceiptId receiptId)
            => new NonEmptyText((string) receiptId);

        public static NonEmptyText Create(ReceiptRegistrationRequest request)
            => Create(request?.Data?.OKP, request?.Data);

        public static NonEmptyText Create(OKP okp, ReceiptRegistrationRequestReceipt receipt)
            => Create(okp, receipt.CashRegisterCode, receipt.CreateDate, receipt.ReceiptNumber, receipt.Amount);

        /// <summary>
        /// OKP and ORP are required, while the date, receipt number and amount are value-like
        /// arguments. The date goes through ToInvariantString so the ID stays the same whatever the
        /// current culture.
        /// </summary>
        public static NonEmptyText Create(OKP okp, ORPCode orp, DateTimeOffset createDate, ReceiptNumber receiptNumber, Amount amount)
        {
            if (okp == null)
                throw new ArgumentNullException(StringTable.GetString55());
            if (orp == null)
                throw new ArgumentNullException(StringTable.GetString56());

            var elements = new object[]
                           {
                                   okp,
                                   orp,
                                   createDate.ToInvariantString(StringTable.GetString58()),
                                   receiptNumber,
                                   amount
                           };

            return new NonEmptyText(string.Join(StringTable.GetString57(), elements));
        }
    }
}

namespace EscPosRendering
{
    using App.Resources;

    internal class RangeFormatter
    {
        public static string FormatRange<T>(Range<T> range, Func<T, string> formatter, string fromPrefix, string toPrefix, string separator) where T: struct, IComparable
        {
            if (formatter == null)
                throw new ArgumentNullException(StringTable.GetString59());
            if (fromPrefix == null)
                throw new ArgumentNullException(StringTable.GetString60());
            if (toPrefix == null)
                throw new ArgumentNullException(StringTable.GetString61());
            if (separator == null)
                throw new ArgumentNullException(StringTable.GetString62());

            // An unspecified or null range yields this StringTable value.
            var result = StringTable.GetString34();

            if (range?.IsSpecified() == true)
            {
                if (range.IsDegenerate())
                    result = formatter(range.From.Value);
                else
                {
                    var has_from = range.From.HasValue;
                    
                    var has_to = range.To.HasValue;
                    
                    if (has_from)
                        result = fromPrefix + StringTable.GetString63() + formatter(range.From.Value);

                    if (has_to)
                    {
                        if (has_from)
                            result += separator;

                        // Output depends on which ends exist. From 1 and To 5 gives fromPrefix,
                        // joiner, "1", separator, toPrefix, joiner, "5". Only To 5 gives toPrefix,
                        // joiner, "5", replacing the default result. A degenerate range prints
                        // just the formatted From value.
                        result = (has_from ? result : string.Empty) + toPrefix + StringTable.GetString63() + formatter(range.To.Value);
                    }
                }
            }

            return result;
        }
    }
}
