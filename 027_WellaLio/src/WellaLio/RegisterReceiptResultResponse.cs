using System;

namespace WellaLio;

/// <summary>
///   Represents a response to a receipt registration request.
/// </summary>
public sealed class RegisterReceiptResultResponse : RegisterResultResponse
{
    /// <summary>
    /// This is never null after construction, unlike the data-less location response.
    /// </summary>
    private readonly ReceiptRegistrationResultReceiptData data;

    /// <summary>
    ///   Initializes a new instance.
    /// </summary>
    /// 
    /// <param name="processDate">
    ///   <see cref="RegisterResultResponse.ProcessDate" />.
    /// </param>
    /// 
    /// <param name="data">
    ///   <see cref="Data" />.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="data" /> is <c>null</c>.
    /// </exception>
    public RegisterReceiptResultResponse(DateTimeOffset processDate, ReceiptRegistrationResultReceiptData data) : base(processDate)
    {
        this.data = data ?? throw new ArgumentNullException(nameof(data));
    }

    /// <summary>
    ///   Gets a data of the response.
    /// </summary>
    public ReceiptRegistrationResultReceiptData Data => data;

    /// <summary>
    ///   Converts a response.
    /// </summary>
    /// 
    /// <param name="target">
    ///   A response of the original component.
    /// </param>
    /// 
    /// <returns>
    ///   A response.
    /// </returns>
    /// 
    /// <exception cref="ArgumentNullException">
    ///   <paramref name="target" /> is <c>null</c>.
    /// </exception>
    internal static RegisterReceiptResultResponse FromResult(ReceiptRegistrationResult target)
    {
        // This is checked before Header is dereferenced, so a null is reported as target.
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }

        // A null ReceiptData throws ArgumentNullException naming data, not target.
        return new RegisterReceiptResultResponse(target.Header.ProcessDate, target.ReceiptData);
    }
}
