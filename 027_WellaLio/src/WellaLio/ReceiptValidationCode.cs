using System;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;

/// <summary>
/// Receipt validation code consists of OKP and PKP.
/// </summary>
/// <remarks>
/// An instance of the <see cref="ReceiptValidationCode"/> class represents a receipt validation code for a receipt from register, which cannot print or validated by the garleLia Web Application independently.
/// </remarks>
public sealed class ReceiptValidationCode
{
    /// <summary>
    /// Both parts are fixed at construction. The class offers no way to replace either one.
    /// </summary>
    readonly ReceiptFingerprint m_OKP;
    readonly SignedPayload m_PKP;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiptValidationCode"/> class with a specified OKP and PKP.
    /// </summary>
    /// <param name="okp">An instance of the <see cref="ReceiptFingerprint"/> to compose a new instance of the <see cref="ReceiptValidationCode"/>.</param>
    /// <param name="pkp">An instance of the <see cref="SignedPayload"/> to compose a new instance of the <see cref="ReceiptValidationCode"/>.</param>
    /// <exception cref="ArgumentNullException">Any specification of <paramref name="okp"/> and <paramref name="pkp"/> arguments is null.</exception>
    /// <seealso cref="SignedPayload"/>
    /// <seealso cref="ReceiptFingerprint"/>
    public ReceiptValidationCode(ReceiptFingerprint okp, SignedPayload pkp)
    {
        // okp is checked before pkp, so when both are null the exception names okp.
        m_OKP = okp ?? throw new ArgumentNullException(nameof(okp));
        // A null pkp throws, so OKP and PKP are never null once the object exists.
        m_PKP = pkp ?? throw new ArgumentNullException(nameof(pkp));
    }

    /// <summary>
    /// Gets OKP.
    /// </summary>
    /// <value>
    /// An <see cref="ReceiptFingerprint"/> value that is a part of a receipt validation code.
    /// </value>
    /// <seealso cref="ReceiptFingerprint"/>
    public ReceiptFingerprint OKP => m_OKP;

    /// <summary>
    /// Gets PKP.
    /// </summary>
    /// <value>
    /// An <see cref="SignedPayload"/> value that is a part of a receipt validation code.
    /// </value>
    /// <seealso cref="SignedPayload"/>
    public SignedPayload PKP => m_PKP;
}
