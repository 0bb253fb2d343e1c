/*
 * Base for export column attributes. Subclasses supply the column type, and the base builds the
 * bracketed column definition and quotes values.
 */
using System;

namespace CyroRex.DBF.Attributes
{
    public abstract class DatabaseExportColumnAttribute : DatabaseColumnAttribute
    {
        internal abstract string GetDbfColumnType();
        public DatabaseExportColumnAttribute(string columnName, bool isRequired) : base(columnName, isRequired)
        { }

        internal string GetColumnCreationCommand()
        {
            return $"[{ColumnName}] {GetDbfColumnType()}";
        }

        internal virtual string ValueToString(object? value)
        {
            // Null becomes empty text. Other values use their string form with single quotes
            // doubled, so it's becomes 'it''s'.
            var text = $"{value ?? string.Empty}".Replace("'", "''");
            return $"'{text}'";
        }
    }
}
