using System.Diagnostics.CodeAnalysis;
using WellaLio;
using WellaLio.Core.Data;

namespace Conversions;

/// <summary>
/// The values of a stored receipt that a <see cref="ReceiptFilter"/> is matched against; an unset
/// value matches any filter.
/// </summary>
internal interface IEKasaFilter
{
    ORPCode? CashRegisterCode { get; }

    Guid? Id { get; }

    ID? ExternalId { get; }

    bool TryGetReceiptNumberId([NotNullWhen(true)] out ReceiptNumberId? receiptNumberId);
}
