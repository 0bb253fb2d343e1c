using System;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;
/// <summary>
/// Represents a repository record of part of communication with the garleLia system about the certificate of single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="CertificateRecord"/> class represents a repository record of part of communication with the garleLia system about the certificate of single cash register.
/// </remarks>
public sealed class CertificateRecord : CashRegisterRecord
{
    #region Fields

    /// <summary>
    /// A certificate record carries its own create date. DIC and cash register code are read from
    /// the certificate each time they are requested.
    /// </summary>
    private readonly DateTimeOffset m_CreateDate;
    private readonly Certificate m_Certificate;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="CertificateRecord"/> class with specified create date and certificate.
    /// </summary>
    /// <param name="createDate">Date when the certificate information was provided.</param>
    /// <param name="certificate">Certificate of the cash register.</param>
    /// <exception cref="ArgumentNullException"><paramref name="certificate"/> is null.</exception>
    public CertificateRecord(DateTimeOffset createDate, Certificate certificate)
    {
        // Stored as passed. Any DateTimeOffset value is accepted, including the default.
        m_CreateDate = createDate;
        // A null certificate throws, so GetDIC and GetCashRegisterCode can dereference Certificate
        // without a check.
        m_Certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));
    }

    #endregion

    /// <inheritdoc/>
    public override DateTimeOffset CreateDate => m_CreateDate;

    /// <summary>
    /// Gets the certificate of the cash register.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Certificate"/> representing the certificate of the cash register.
    /// </value>
    /// <seealso cref="Certificate"/>
    public Certificate Certificate => m_Certificate;

    /// <inheritdoc/>
    public override DistinguishedNameParts GetDIC() => Certificate.DIC;

    /// <inheritdoc/>
    public override ORPCode GetCashRegisterCode() => Certificate.CashRegisterCode;
}
