using App.Device;
using App.Transport;
using Messages;
using WellaLio.Core.Data;

namespace App.RegistrationSync;

/// <summary>
/// Reads the registrations the card's state names from the card: the request at its address and the response when
/// one was written.
/// </summary>
internal static class StoredRegistrationExtensions
{
    /// <summary>
    /// Only the Receipt and Location kinds are read. Any other kind throws
    /// ArgumentOutOfRangeException before the card is touched.
    /// </summary>
    public static RegistrationRecordExchange ToRegistrationExchange(this StoredRegistration registration, IReleaseNotifier storage, CardStatus? status)
        => registration.Kind switch
        {
            StoredRegistrationKind.Receipt => ToReceiptExchange(registration, storage, status),
            StoredRegistrationKind.Location => ToLocationExchange(registration, storage, status),
            _ => throw new ArgumentOutOfRangeException(nameof(registration)),
        };

    public static ReceiptRegistrationRecordExchange ToReceiptExchange(this StoredRegistration registration, IReleaseNotifier storage, CardStatus? status)
    {
        // The stored uint address goes into the unchecked uint constructor, so any stored value is
        // accepted as a block address.
        var requestRecord = RecordExtensions2.ToReceiptRequest(storage, status, (BlockAddress)registration.RequestAddress);
        // Without a response address the exchange carries a null response, meaning no response has
        // been written yet.
        var responseRecord = registration.ResponseAddress is { } responseAddress
            ? RecordExtensions2.ToReceiptResponse(storage, status, (BlockAddress)responseAddress)
            : null;
        return new ReceiptRegistrationRecordExchange(requestRecord, responseRecord);
    }

    public static LocationRegistrationRecordExchange ToLocationExchange(this StoredRegistration registration, IReleaseNotifier storage, CardStatus? status)
    {
        var requestRecord = RecordExtensions2.ToLocationRequest(storage, status, (BlockAddress)registration.RequestAddress);
        var responseRecord = registration.ResponseAddress is { } responseAddress
            ? RecordExtensions2.ToLocationResponse(storage, status, (BlockAddress)responseAddress)
            : null;
        return new LocationRegistrationRecordExchange(requestRecord, responseRecord);
    }
}
