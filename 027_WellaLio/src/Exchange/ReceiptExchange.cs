/*
 * Pairs a receipt request with its receipt response and exposes both through typed getters that
 * cast the values held by the base.
 */
using Commands;
using Replies;

namespace Exchange
{
    internal sealed class ReceiptExchange : ExchangeBase
    {
        public ReceiptExchange(ReceiptRequestEntry request, ReceiptResponse response) : base(request, response)
        { }

        public new ReceiptRequestEntry Request => (ReceiptRequestEntry)base.Request;

        public new ReceiptResponse Response => (ReceiptResponse)base.Response;
    }
}
