using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;
using WellaLio.Core.Data;

namespace WellaLio;
/// <summary>
/// Represents a repository record of part of communication with the garleLia system about cash register location request for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="LocationRegistrationRequestRecord"/> class represents a repository record of part of communication with the garleLia system about cash register location request for single cash register.
/// </remarks>
public sealed class LocationRegistrationRequestRecord : RegistrationRequestRecord
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LocationRegistrationRequestRecord"/> class with specified data.
    /// </summary>
    /// <param name="request">Cash register location request sent to the garleLia system.</param>
    /// <param name="rawRequest">Raw XML request sent to the garleLia system.</param>
    public LocationRegistrationRequestRecord(LocationRegistrationRequest request, string rawRequest)
        : base(request, rawRequest)
    {
    }

    #endregion

    /// <summary>
    /// Gets cash register location request sent to garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="LocationRegistrationRequest"/> representing cash register location request sent to the garleLia system.
    /// </value>
    /// <seealso cref="LocationRegistrationRequest"/>
    new public LocationRegistrationRequest Request => (LocationRegistrationRequest)base.Request;
}
