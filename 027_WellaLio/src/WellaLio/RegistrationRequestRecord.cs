using System;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
/// Repository record of part of communication with the garleLia system about request based on <see cref="RegistrationRequest"/> for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="RegistrationRequestRecord"/> class represents a repository record of part of communication with the garleLia system about request based on <see cref="RegistrationRequest"/> for single cash register.
/// </remarks>
public abstract class RegistrationRequestRecord : CashRegisterRecord
{
    #region Fields

    /// <summary>
    /// CreateDate, DIC and cash register code are all derived from this request. The overrides
    /// below are sealed, so subclasses cannot point them at other data.
    /// </summary>
    private readonly RegistrationRequest m_Request;
    private readonly string m_RawRequest;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RegistrationRequestRecord"/> class with specified data.
    /// </summary>
    /// <param name="request">Request sent to the garleLia system.</param>
    /// <param name="rawRequest">Raw XML request sent to the garleLia system.</param>
    /// <exception cref="ArgumentNullException">Any of parameters is null.</exception>
    /// <seealso cref="RegistrationRequest"/>
    protected RegistrationRequestRecord(RegistrationRequest request, string rawRequest)
    {
        // Both arguments are required. The derived overrides dereference Request without a check.
        m_Request = request ?? throw new ArgumentNullException(nameof(request));
        // The raw request text is kept as given, alongside the parsed request.
        m_RawRequest = rawRequest ?? throw new ArgumentNullException(nameof(rawRequest));
    }

    #endregion

    /// <summary>
    /// Gets  request sent to garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="RegistrationRequest"/> representing the request sent to the garleLia system.
    /// </value>
    /// <seealso cref="RegistrationRequest"/>
    public RegistrationRequest Request => m_Request;

    /// <summary>
    /// Gets Raw XML request sent to the garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="string"/> representing raw XML request sent to the garleLia system.
    /// </value>
    /// <seealso cref="RegistrationRequestRecord.RawRequest"/>
    public string RawRequest => m_RawRequest;

    /// <inheritdoc/>
    public sealed override DateTimeOffset CreateDate => Request.Header.RequestDate;

    /// <inheritdoc/>
    public sealed override DistinguishedNameParts GetDIC() => Request.Data.DIC;

    /// <inheritdoc/>
    public sealed override ORPCode GetCashRegisterCode() => Request.Data.CashRegisterCode;
}
