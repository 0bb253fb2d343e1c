/*
 * Pairs an identity with a receipt registration request and its optional result.
 */
using System.Diagnostics.CodeAnalysis;
using WellaLio;
using WellaLio.Core.Data;

namespace App.Serialization;

internal record PrintDocument(
    Identity Identity,
    ReceiptRegistrationRequest Request,
    ReceiptRegistrationResult? Result = null)
{
    /// <summary>
    /// Lets nullable analysis treat Result as non-null once IsRegistered is true.
    /// </summary>
    [MemberNotNullWhen(true, nameof(Result))]
    public bool IsRegistered => Result is not null;
}
