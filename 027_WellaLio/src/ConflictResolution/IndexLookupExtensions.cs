/*
 * Looks up a unique EF Core index on an entity type by table name and a set of column names, and
 * returns null when the entity maps to another table or no index matches.
 */
#nullable enable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConflictResolution
{
    internal static class IndexLookupExtensions
    {
        internal static IIndex? FindUniqueIndex(this IEntityType entityType, string tableName, IList<string> columnNames)
        {
            if (entityType is null)
            {
                throw new ArgumentNullException(Messages.Strings.EntityTypeArgumentName());
            }
            if (columnNames is null)
            {
                throw new ArgumentNullException(Messages.Strings.ColumnNamesArgumentName());
            }
            if (entityType.GetTableName() == tableName)
            {
                // Column order does not matter: an index on (B, A) matches the list ["A", "B"],
                // because the counts are equal and each index column appears in the list.
                return entityType.GetIndexes().FirstOrDefault(index =>
                    index.IsUnique &&
                    index.Properties.Count == columnNames.Count &&
                    index.Properties.All(property => columnNames.Any(columnName => columnName == property.GetColumnName())));
            }
            return null;
        }
    }
}
