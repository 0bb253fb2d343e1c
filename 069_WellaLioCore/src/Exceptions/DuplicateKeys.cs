/*
 * Lists three named keys of registration requests and receipt registration requests.
 */
namespace WellaLio.Core.Exceptions
{
    public enum DuplicateKeys
    {
        RegistrationRequestId,
        RegistrationRequestExternalId,
        ReceiptRegistrationRequestReceiptId
    }
}
