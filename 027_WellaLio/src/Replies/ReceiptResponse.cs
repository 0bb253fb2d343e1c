/*
 * Marks a response as the receipt kind with its own storage entry type, and exposes its request as
 * a receipt request entry. Equality first requires the other entry to be a receipt response, then
 * runs the base comparison.
 */
using App.Printing.Storage;
using CollectionExtensions;
using Exchange;
using WellaLio;
using WellaLio.Core.Data;

namespace Replies
{
    internal sealed class ReceiptResponse : ResponseBase
    {
        public override RegistrationType Type => RegistrationType.Receipt;

        public override EntryType2 MemoryEntryType => EntryType2.B;

        public new ReceiptRequestEntry Request
        {
            get => (ReceiptRequestEntry)base.Request;
            set => base.Request = value;
        }

        public bool IsSameAs(ReceiptResponse s) => this.IsResponseEqual(s, false);

        public override bool IsSameAs(StorageEntry s, bool t = false)
        {
            if (ReferenceEquals(this, s))
            {
                return true;
            }

            return s is ReceiptResponse && base.IsSameAs(s, t);
        }
    }
}
