using System.Diagnostics.CodeAnalysis;
using WellaLio.Core.Data.Records;
using NotNullAttribute = System.Diagnostics.CodeAnalysis.NotNullAttribute;

namespace WellaLio;
/// <summary>
/// Repository record of part of communication with the garleLia system for single cash register.
/// </summary>
/// <remarks>
/// An instance of the <see cref="Record"/> class represents a repository record of part of communication with the garleLia system for single cash register.
/// </remarks>
public abstract class CashRegisterRecord : Record
{
    /// <summary>
    /// Gets <see cref="DistinguishedNameParts"/> related to this instance of <see cref="CashRegisterRecord"/>.
    /// </summary>
    /// <returns><see cref="DistinguishedNameParts"/>.</returns>
    public abstract DistinguishedNameParts GetDIC();

    /// <summary>
    /// Gets <see cref="ORPCode"/> related to this instance of <see cref="CashRegisterRecord"/>.
    /// </summary>
    /// <returns><see cref="ORPCode"/>.</returns>
    public abstract ORPCode GetCashRegisterCode();
}
