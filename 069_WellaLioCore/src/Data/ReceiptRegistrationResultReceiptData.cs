/*
 * An immutable holder of the GarleLiaReceiptId carried by a ReceiptRegistrationResult, stored as
 * given without any check.
 */
namespace WellaLio.Core.Data
{
    public sealed class ReceiptRegistrationResultReceiptData
    {
        private readonly GarleLiaReceiptId _Id;

        public ReceiptRegistrationResultReceiptData(GarleLiaReceiptId id)
        {
            _Id = id;
        }

        public GarleLiaReceiptId Id => _Id;
    }
}
