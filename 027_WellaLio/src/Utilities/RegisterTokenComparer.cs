/*
 * Decides whether two registration tokens are equal by comparing the requests they carry, for
 * receipt and location registration requests. Equals and GetHashCode check the request types in
 * the same order, and each hashes or compares through the request itself. Any other request type
 * throws NotSupportedException.
 */
using WellaLio;
using WellaLio.Core.Data;

namespace Utilities;

/// <summary>
///   Compares <see cref="RegisterToken" /> instances by their registration requests.
/// </summary>
internal sealed class RegisterTokenComparer : IEqualityComparer<RegisterToken> {
    private static readonly RegisterTokenComparer instance = new RegisterTokenComparer();

    /// <summary>
    ///   Gets the shared instance of the comparer.
    /// </summary>
    public static RegisterTokenComparer Instance => instance;

    public bool Equals(RegisterToken? x, RegisterToken? y) {
        if (ReferenceEquals(x, y)) {
            return true;
        }

        // Tokens whose runtime types differ are never equal, even if their requests match.
        if (x is null || y is null || x.GetType() != y.GetType()) {
            return false;
        }

        if (x.OriginalRequest is ReceiptRegistrationRequest xReceipt
            && y.OriginalRequest is ReceiptRegistrationRequest yReceipt) {
            return ReceiptRegistrationRequest.Equals(xReceipt, yReceipt);
        }

        if (x.OriginalRequest is LocationRegistrationRequest xLocation
            && y.OriginalRequest is LocationRegistrationRequest yLocation) {
            return LocationRegistrationRequest.Equals(xLocation, yLocation);
        }

        // Reached when both requests are of another type, or of two different types, such as a
        // receipt request against a location request; such pairs throw instead of returning false.
        throw new NotSupportedException();
    }

    public int GetHashCode(RegisterToken token) {
        // A null token hashes to 0.
        if (token is null) {
            return 0;
        }

        if (token.OriginalRequest is ReceiptRegistrationRequest receiptRequest) {
            return GetRequestHashCode(receiptRequest);
        }

        if (token.OriginalRequest is LocationRegistrationRequest locationRequest) {
            return GetRequestHashCode(locationRequest);
        }

        throw new NotSupportedException();
    }

    private static int GetRequestHashCode(ReceiptRegistrationRequest request) {
        return request.GetHashCode();
    }

    private static int GetRequestHashCode(LocationRegistrationRequest request) {
        return request.GetHashCode();
    }
}
