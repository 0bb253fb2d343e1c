using System;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;
using WellaLio.Core.Data;

namespace WellaLio;
/// <summary>
/// Represents a repository record of part of communication with the garleLia system about cash register identity share and usage for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="IdentityRecord"/> class represents the garleLia system a repository record of part of communication with the garleLia system about cash register identity share and usage for single cash register.
/// </remarks>
public sealed class IdentityRecord : CashRegisterRecord
{
    #region Fields

    /// <summary>
    /// An identity record carries its own create date. DIC and cash register code are read from the
    /// identity each time they are requested.
    /// </summary>
    private readonly DateTimeOffset m_CreateDate;
    private readonly Identity m_Identity;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="IdentityRecord"/> class with specified create date and identity.
    /// </summary>
    /// <param name="createDate">Date when the identity information was provided.</param>
    /// <param name="identity">Cash register identity provided by the garleLia system.</param>
    /// <exception cref="ArgumentNullException"><paramref name="identity"/> is null.</exception>
    public IdentityRecord(DateTimeOffset createDate, Identity identity)
    {
        // Stored as passed. Any DateTimeOffset value is accepted, including the default.
        m_CreateDate = createDate;
        // A null identity throws, so GetDIC and GetCashRegisterCode can dereference Identity
        // without a check.
        m_Identity = identity ?? throw new ArgumentNullException(nameof(identity));
    }

    #endregion

    /// <inheritdoc/>
    public override DateTimeOffset CreateDate => m_CreateDate;

    /// <summary>
    /// Gets cash register identity provided by garleLia system.
    /// </summary>
    /// <value>
    /// An instance of the <see cref="Identity"/> representing cash register identity provided by the garleLia system.
    /// </value>
    /// <seealso cref="Identity"/>
    public Identity Identity => m_Identity;

    /// <inheritdoc/>
    public override DistinguishedNameParts GetDIC() => Identity.DIC;

    /// <inheritdoc/>
    public override ORPCode GetCashRegisterCode() => Identity.OrganizationUnit.CashRegisterCode;
}
