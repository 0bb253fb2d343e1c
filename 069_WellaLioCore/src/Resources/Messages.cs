// Stand-in for the resource classes of 069 whose strings, like those of ValidationMessages, come from the hidden string
// table that isn't in the repository: the code reads its messages through these accessors, but the table's data is not
// shipped. Each accessor throws NotSupportedException.
using System;

namespace WellaLio.Core.Resources
{
    internal static class Messages
    {
        private static string NotShipped(string name) => throw new NotSupportedException("The hidden string table of WellaLio.Core.Resources.Messages is not shipped with this repository (" + name + ").");

        internal static string Exception_Certificate_Constructor_PrivateKeyRequired => NotShipped(nameof(Exception_Certificate_Constructor_PrivateKeyRequired));
        internal static string Exception_Certificate_Constructor_CCRCRequired => NotShipped(nameof(Exception_Certificate_Constructor_CCRCRequired));
        internal static string Exception_Certificate_Constructor_DicRequired => NotShipped(nameof(Exception_Certificate_Constructor_DicRequired));
        internal static string Exception_Certificate_CreateFromRawData_CertificateErrorExceptionMessage => NotShipped(nameof(Exception_Certificate_CreateFromRawData_CertificateErrorExceptionMessage));
        internal static string Exception_IdentityDeliveryAddress_InvalidPostaleCode => NotShipped(nameof(Exception_IdentityDeliveryAddress_InvalidPostaleCode));
        internal static string IndexTableIntegrityError => NotShipped(nameof(IndexTableIntegrityError));
    }

    internal static class ExceptionMessages
    {
        private static string NotShipped(string name) => throw new NotSupportedException("The hidden string table of WellaLio.Core.Resources.ExceptionMessages is not shipped with this repository (" + name + ").");

        internal static string InvalidStateTransition => NotShipped(nameof(InvalidStateTransition));
        internal static string RequestTypeNotSupported => NotShipped(nameof(RequestTypeNotSupported));
    }
}
