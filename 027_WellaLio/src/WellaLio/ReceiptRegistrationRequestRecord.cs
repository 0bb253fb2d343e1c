using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;
using WellaLio.Core.Data;

namespace WellaLio;
/// <summary>
/// Represents a repository record of part of communication with the garleLia system about receipt request for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="ReceiptRegistrationRequestRecord"/> class represents a repository record of part of communication with the garleLia system about eceipt request for single cash register.
/// </remarks>
public sealed class ReceiptRegistrationRequestRecord : RegistrationRequestRecord
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiptRegistrationRequestRecord"/> class with specified data.
    /// </summary>
    /// <param name="request">Receipt sent to the garleLia system.</param>
    /// <param name="rawRequest">Raw XML request sent to the garleLia system.</param>
    public ReceiptRegistrationRequestRecord(ReceiptRegistrationRequest request, string rawRequest)
        : base(request, rawRequest)
    {
    }

    #endregion

    /// <summary>
    /// Gets receipt sent to garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="ReceiptRegistrationRequest"/> representing receipt sent to the garleLia system.
    /// </value>
    /// <seealso cref="ReceiptRegistrationRequest"/>
    new public ReceiptRegistrationRequest Request => (ReceiptRegistrationRequest)base.Request;
}
