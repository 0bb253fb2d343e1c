using System;
using WellaLio.Core.Data.Records;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
/// Repository record of part of communication with the garleLia system about response to the <see cref="RegistrationRequestRecord"/> for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="RegistrationResponseRecord"/> class represents a repository record of part of communication with the garleLia system about response to the <see cref="RegistrationRequestRecord"/> for single cash register.
/// </remarks>
public abstract class RegistrationResponseRecord : Record
{
    #region Fields

    /// <summary>
    /// Unlike a request record, the create date here is passed in rather than read from the
    /// request.
    /// </summary>
    private readonly DateTimeOffset m_CreateDate;
    private readonly RegistrationResponseRequest m_Request;
    private readonly RegistrationResponse m_Response;
    private readonly string m_RawResponse;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="RegistrationResponseRecord"/> class with specified data.
    /// </summary>
    /// <param name="createDate">Date when the communication request with garleLia system was accomplished.</param>
    /// <param name="request">Request data sent to garleLia system.</param>
    /// <param name="response">Deserialized response data returned from garleLia system.</param>
    /// <param name="rawResponse">Raw XML response received by garleLia system.</param>
    /// <exception cref="ArgumentNullException"><paramref name="response"/> is null.</exception>
    /// <exception cref="ArgumentException">Response identifier doesn't match request identifier.</exception>
    /// <seealso cref="RegistrationResponse"/>
    protected RegistrationResponseRecord(DateTimeOffset createDate, RegistrationResponseRequest request, RegistrationResponse response, string rawResponse)
    {
        // The date is stored as passed, with no check on its value.
        m_CreateDate = createDate;
        // response, rawResponse and request are all null-checked before the UUID comparison below,
        // so request.UUID is never read on a null request.
        m_Response = response ?? throw new ArgumentNullException(nameof(response));
        m_RawResponse = rawResponse ?? throw new ArgumentNullException(nameof(rawResponse));
        m_Request = request ?? throw new ArgumentNullException(nameof(request));

        // The check applies only when the response carries a Result. An error response has no
        // header UUID, so it is accepted with any request.
        if (response is not null && response.Result is not null && response.Result.Header.RequestUUID != request.UUID)
            throw new ArgumentException(Messages.Strings.Hodnotaresponseresultheaderrequestuuidnezhodujesahodnotouresponseresult, nameof(response));
    }

    #endregion

    /// <inheritdoc/>
    public override DateTimeOffset CreateDate => m_CreateDate;

    /// <summary>
    /// Gets cash register communication request corresponding to garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="RegistrationResponseRequest"/> representing cash register communication request corresponding to garleLia system.
    /// </value>
    /// <seealso cref="RegistrationResponseRequest"/>
    public RegistrationResponseRequest Request => m_Request;

    /// <summary>
    /// Gets cash register communication response sent to garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="RegistrationResponse"/> representing cash register communication response sent to the garleLia system.
    /// </value>
    /// <seealso cref="RegistrationResponse"/>
    public RegistrationResponse Response => m_Response;

    /// <summary>
    /// Gets raw XML response received by garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="String"/> representing cash register communication raw XML response received by garleLia system.
    /// </value>
    /// <seealso cref="String"/>
    public string RawResponse => m_RawResponse;
}
