/*
 * Narrows a registration request record to receipt requests; the Request cast holds because only a
 * ReceiptRegistrationRequest can be passed in and the base keeps it as given.
 */
namespace WellaLio.Core.Data.Records
{
    public sealed class ReceiptRegistrationRequestRecord : RegistrationRequestRecord
    {
        #region Constructors

        public ReceiptRegistrationRequestRecord(ReceiptRegistrationRequest request, string rawRequest)
            : base(request, rawRequest)
        {
        }
        #endregion
        #region Properties

        public new ReceiptRegistrationRequest Request
        {
            get { return (ReceiptRegistrationRequest)base.Request; }
        }

        #endregion
    }
}
