/*
 * Wraps the outcome of a receipt registration: either a ReceiptRegistrationResult on success or a
 * GarleLiaError, each passed to the generic base.
 */
namespace WellaLio.Core.Data
{
    public sealed class ReceiptRegistrationResponse : RegistrationResponse<ReceiptRegistrationResult>
    {
        public ReceiptRegistrationResponse(ReceiptRegistrationResult result)
           : base(result)
        {
        }

        public ReceiptRegistrationResponse(GarleLiaError error)
            : base(error)
        {
        }
    }
}
