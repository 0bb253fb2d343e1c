using System;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;
/// <summary>
/// Represents a repository record of part of communication with the garleLia system about receipt response for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="ReceiptRegistrationResponseRecord"/> class represents a repository record of part of communication with the garleLia system about receipt response for single cash register.
/// </remarks>
public sealed class ReceiptRegistrationResponseRecord : RegistrationResponseRecord
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiptRegistrationResponseRecord"/> class with specified data.
    /// </summary>
    /// <param name="createDate">Date when the registration request was sent to the garleLia system.</param>
    /// <param name="request">Receipt registration response request sent to the garleLia system.</param>
    /// <param name="response">Receipt result returned from the garleLia system.</param>
    /// <param name="rawResponse">Raw XML response received by the garleLia system.</param>
    public ReceiptRegistrationResponseRecord(DateTimeOffset createDate, RegistrationResponseRequest request, ReceiptRegistrationResponse response, string rawResponse)
        : base(createDate, request, response, rawResponse)
    {
    }

    #endregion

    /// <summary>
    /// Gets receipt response sent to garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptRegistrationResponse"/> representing receipt response sent to the garleLia system.
    /// </value>
    /// <seealso cref="ReceiptRegistrationResponse"/>
    new public ReceiptRegistrationResponse Response => (ReceiptRegistrationResponse)base.Response;

    /// <summary>
    /// Creates & returns a new instance of & initializes the <see cref="ReceiptRegistrationResponseRecord"/>.
    /// </summary>
    /// <param name="createDate">Date when the registration request was sent to the garleLia system.</param>
    /// <param name="result">A result from the garleLia system.</param>
    /// <param name="rawResponse">Raw XML response received by the garleLia system.</param>
    /// <returns>Instance of <see cref="ReceiptRegistrationResponseRecord"/> class created from the passed arguments.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="result"/> is null.</exception>
    public static ReceiptRegistrationResponseRecord Create(DateTimeOffset createDate, ReceiptRegistrationResult result, string rawResponse)
    {
        // Checked first because the request and the response below are both built from result.
        if (result is null)
            throw new ArgumentNullException(nameof(result));

        // The request UUID comes from the result's own header. Because of this, the base
        // constructor's check that the response matches the request always holds on this path.
        var request = RegistrationResponseRequest.Create(result);
        // The result is wrapped as a successful response. The Response property's cast to
        // ReceiptRegistrationResponse always succeeds, because the constructor accepts only that
        // type.
        var response = new ReceiptRegistrationResponse(result);
        // A null rawResponse still throws, from the base constructor.
        return new ReceiptRegistrationResponseRecord(createDate, request, response, rawResponse);
    }
}
