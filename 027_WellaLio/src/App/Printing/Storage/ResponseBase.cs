/*
 * A stored response record that holds the UUID of the request it answers, a processed flag and an
 * optional link to that request object. It adds checks of those values when validating against a
 * memory record and when comparing entries.
 */
using System;
using CashRegister;
using CollectionExtensions;
using Commands;
using Exchange;
using ExpressionNames;

namespace App.Printing.Storage;

internal abstract class ResponseBase : DocumentRecord
{
    public string? RequestUUID { get; set; }

    public bool IsProcessed { get; set; }

    public RegistrationBase? Request { get; set; }

    /// <summary>
    /// Runs the base checks first, then parses RequestUUID as a Guid, so a null or malformed value
    /// throws there, before the UUID comparison.
    /// </summary>
    public override void ValidateAgainst(MemoryRecord record)
    {
        base.ValidateAgainst(record);

        if (record.UUID != this.GetRequestUuidOfResponse())
        {
            throw new InvalidOperationException(
                Strings.GetTableString2666());
        }

        if (record.IsProcessed != IsProcessed)
        {
            throw new InvalidOperationException(
                Strings.GetTableString2670());
        }
    }

    public override bool IsSameAs(StorageEntry? other, bool lenient = false)
    {
        if (this == other)
        {
            return true;
        }

        ResponseBase? response = other as ResponseBase;

        if (response is null)
        {
            return false;
        }

        // RequestUUID is compared case-insensitively and Request is not compared, so a response
        // linked to its request can equal the same response with the link cleared.
        return
            StringComparer.OrdinalIgnoreCase.Equals(RequestUUID, response.RequestUUID) &&
            IsProcessed == response.IsProcessed &&
            base.IsSameAs(other, lenient);
    }

    public bool IsResponseEqual(ResponseBase? response, bool lenient = false)
    {
        // The cast selects the StorageEntry overload of IsSameAs.
        return IsSameAs((StorageEntry?)response, lenient);
    }
}
