using WellaLio.Core.Data;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;

/// <summary>
/// Represents response from the garleLia system.
/// </summary>
/// <remarks>
/// An instance of the <see cref="ReceiptRegistrationResponse"/> class sent from the garleLia systems represents response from the garleLia system.
/// </remarks>
public sealed class ReceiptRegistrationResponse : RegistrationResponse<ReceiptRegistrationResult>
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiptRegistrationResponse"/> class with specified payload data, sent to the garleLia system.
    /// </summary>
    /// <param name="result">Data given at input into the garleLia system.</param>
    /// <exception cref="ArgumentNullException"><paramref name="result"/> is null.</exception>
    public ReceiptRegistrationResponse(ReceiptRegistrationResult result)
        : base(result)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiptRegistrationResponse"/> class with specified error encountered during sending data into the garleLia system.
    /// </summary>
    /// <param name="error">Error encountered during sending data into the garleLia system.</param>
    /// <exception cref="ArgumentNullException"><paramref name="error"/> is null.</exception>
    public ReceiptRegistrationResponse(GarleLiaError error)
        : base(error)
    {
    }

    #endregion
}
