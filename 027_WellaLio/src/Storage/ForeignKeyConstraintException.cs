using System;
using System.Collections.Generic;
using CyroRex.Data.Storage.Exceptions;

namespace Storage;

/// <summary>
/// The index storage refused entries that refer to an entry it does not hold (a foreign key
/// constraint of the index database).
/// </summary>
internal sealed class ForeignKeyConstraintException : StorageUpdateException
{
    public ForeignKeyConstraintException(IEnumerable<object> entries, Exception innerException)
        : base(entries, innerException)
    {
    }
}
