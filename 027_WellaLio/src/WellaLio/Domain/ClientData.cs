/*
 * In-memory client data: the last receipt number stored for each receipt number selector, starting
 * as an empty dictionary.
 */
using System.Collections.Generic;
using WellaLio.Core.Data;
using WellaLio.Core.Services;

namespace WellaLio.Domain
{
    internal sealed class ClientData
    {
        public Dictionary<ReceiptNumberSelector, ReceiptNumber> CashRegistersLastReceiptNumber { get; }

        public ClientData()
        {
            CashRegistersLastReceiptNumber = new Dictionary<ReceiptNumberSelector, ReceiptNumber>();
        }
    }
}
