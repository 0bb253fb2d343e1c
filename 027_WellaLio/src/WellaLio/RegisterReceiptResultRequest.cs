using System;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
///   Represents a request to register a sale.
/// </summary>
public sealed class RegisterReceiptResultRequest : RegisterResultRequest
{
    /// <summary>
    ///   Initializes a new instance.
    /// </summary>
    /// 
    /// <param name="id">
    ///   <see cref="RegisterResultRequest.Id" />.
    /// </param>
    /// 
    /// <param name="externalId">
    ///   <see cref="RegisterResultRequest.ExternalId" />.
    /// </param>
    /// 
    /// <param name="date">
    ///   <see cref="RegisterResultRequest.Date" />.
    /// </param>
    /// 
    /// <param name="sendingCount">
    ///   <see cref="RegisterResultRequest.SendingCount" />.
    /// </param>
    /// 
    /// <param name="data">
    ///   <see cref="Data" />.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="data" /> is <c>null</c>.
    /// </exception>
    public RegisterReceiptResultRequest(Guid id, Identifier externalId, DateTimeOffset date, uint sendingCount, ReceiptRegistrationRequestReceipt data) : base(id, externalId, date, sendingCount, data)
    {
    }

    /// <summary>
    ///   Gets data of the request.
    /// </summary>
    public new ReceiptRegistrationRequestReceipt Data => (ReceiptRegistrationRequestReceipt) base.Data;

    /// <summary>
    ///   Converts a request.
    /// </summary>
    /// 
    /// <param name="target">
    ///   A request of the original component.
    /// </param>
    /// 
    /// <returns>
    ///   A request.
    /// </returns>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="target" /> is <c>null</c>.
    /// </exception>
    internal static RegisterReceiptResultRequest FromRequest(ReceiptRegistrationRequest target)
    {
        // This is checked before Header is dereferenced, so a null is reported as target rather
        // than failing inside the call.
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        // The date and sending count come from the header, not from target itself. The constructor
        // accepts only receipt data, so the cast in Data always succeeds. A null Data throws
        // ArgumentNullException naming data.
        return new RegisterReceiptResultRequest(target.Id, target.ExternalId, target.Header.RequestDate, target.Header.SendingCount, target.Data);
    }
}
