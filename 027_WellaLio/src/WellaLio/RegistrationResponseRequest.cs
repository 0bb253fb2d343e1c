using System;
using System.Diagnostics.CodeAnalysis;
using WellaLio.Core.Data;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;

/// <summary>
/// Represents the response request corresponding to the garleLia system.
/// </summary>
/// <remarks>
/// An instance of the <see cref="RegistrationResponseRequest"/> class represents the response request corresponding to the garleLia system.
/// </remarks>
public sealed class RegistrationResponseRequest
{
    #region Fields

    /// <summary>
    /// This is the only data a response request holds. It is compared against the response header's
    /// RequestUUID to pair a response with its request.
    /// </summary>
    private readonly Guid m_RequestUuid;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RegistrationResponseRequest"/> class with specified <see cref="Guid"/>.
    /// </summary>
    /// <param name="requestUuid"><see cref="Guid"/>.</param>
    public RegistrationResponseRequest(Guid requestUuid)
    {
        // Any Guid is accepted here, including Guid.Empty.
        m_RequestUuid = requestUuid;
    }

    #endregion

    /// <summary>
    /// Gets <see cref="Guid"/> of this instance.
    /// </summary>
    /// <returns><see cref="Guid"/>.</returns>
    public Guid UUID => m_RequestUuid;

    /// <summary>
    /// Creates a new instance of the <see cref="RegistrationResponseRequest"/> using data from <see cref="RegistrationResult"/>.
    /// </summary>
    /// <param name="registrationResult"><see cref="RegistrationResult"/>.</param>
    /// <returns>New instance of <see cref="RegistrationResponseRequest"/> with <see cref="Guid"/> set to <see cref="RegistrationResult"/> <see cref="RegistrationResult.Header"/>.<see cref="RegistrationResultHeader.RequestUUID"/>.</returns>
    public static RegistrationResponseRequest Create(RegistrationResult registrationResult)
    {
        // A null result throws here rather than failing on the Header access below.
        if (registrationResult is null)
            throw new ArgumentNullException(nameof(registrationResult));

        // Copies the UUID from the result header, so the pair always passes the matching check in
        // RegistrationResponseRecord.
        return new RegistrationResponseRequest(registrationResult.Header.RequestUUID);
    }
}
