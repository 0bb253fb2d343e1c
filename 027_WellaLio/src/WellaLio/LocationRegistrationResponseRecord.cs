using System;
using WellaLio.Core.Data;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;
/// <summary>
/// Represents a repository record of part of communication with the garleLia system about cash register location response for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="LocationRegistrationResponseRecord"/> class represents a repository record of part of communication with the garleLia system about cash register location response for single cash register.
/// </remarks>
public sealed class LocationRegistrationResponseRecord : RegistrationResponseRecord
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LocationRegistrationResponseRecord"/> class with specified data.
    /// </summary>
    /// <param name="createDate">Date when the registration request was sent to the garleLia system.</param>
    /// <param name="request">Cash register location registration response request sent to the garleLia system.</param>
    /// <param name="response">Cash register location result returned from the garleLia system.</param>
    /// <param name="rawResponse">Raw XML response received by the garleLia system.</param>
    public LocationRegistrationResponseRecord(DateTimeOffset createDate, RegistrationResponseRequest request, LocationRegistrationResponse response, string rawResponse)
        : base(createDate, request, response, rawResponse)
    {
    }

    #endregion

    /// <summary>
    /// Gets cash register location response sent to garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="LocationRegistrationResponse"/> representing cash register location response sent to the garleLia system.
    /// </value>
    /// <seealso cref="LocationRegistrationResponse"/>
    new public LocationRegistrationResponse Response => (LocationRegistrationResponse)base.Response;

    /// <summary>
    /// Creates & returns a new instance of & initializes the <see cref="LocationRegistrationResponseRecord"/>.
    /// </summary>
    /// <param name="createDate">Date when the registration request was sent to the garleLia system.</param>
    /// <param name="result">A result from the garleLia system.</param>
    /// <param name="rawResponse">Raw XML response received by the garleLia system.</param>
    /// <returns>Instance of <see cref="LocationRegistrationResponseRecord"/> class created from the passed arguments.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="result"/> is null.</exception>
    public static LocationRegistrationResponseRecord Create(DateTimeOffset createDate, LocationRegistrationResult result, string rawResponse)
    {
        // Checked first because the request and the response below are both built from result.
        if (result is null)
            throw new ArgumentNullException(nameof(result));

        // The request UUID is taken from the result's own header. Because of this, the base
        // constructor's check that the response matches the request always holds on this path.
        var request = RegistrationResponseRequest.Create(result);
        // The result is wrapped as a successful response. The Response property's cast to
        // LocationRegistrationResponse always succeeds, because the constructor accepts only that
        // type.
        var response = new LocationRegistrationResponse(result);
        // A null rawResponse still throws, from the base constructor.
        return new LocationRegistrationResponseRecord(createDate, request, response, rawResponse);
    }
}
