using System;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Services;

namespace WellaLio.Infrastructure
{
    /// <summary>
    /// Stores the next receipt id per register, year and month.
    /// </summary>
    public interface IReceiptNumberRepository
    {
        ReceiptId GetNextReceiptId(ReceiptNumberSelector selector);

        // vrati true ak sa zmenil stav
        Boolean SetNextReceiptIdIfNewer(ReceiptId receiptId);
    }
}
