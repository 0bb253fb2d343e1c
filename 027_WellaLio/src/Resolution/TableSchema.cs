/*
 * Database exception built with fixed codes 19 and 2067 that also records the table name and
 * column names involved.
 */
using ConflictResolution;

namespace Resolution;

internal sealed class TableSchema : DatabaseException
{
    private readonly string _tableName;
    private readonly IReadOnlyList<string> _columnNames;
    

    public string TableName => _tableName;


    public IReadOnlyList<string> ColumnNames => _columnNames;
    

    public TableSchema(string tableName, IList<string> columns, string message) : base(
        19,
        2067,
        message)
    {
        _tableName = tableName;
        // The check runs after the base constructor and the table name assignment, and a null list
        // throws ArgumentNullException.
        if (columns is null)
        {
            throw new ArgumentNullException(nameof(columns));
        }

        // ToList copies the columns, so later changes to the caller's list do not show in
        // ColumnNames.
        _columnNames = columns.ToList().AsReadOnly();
    }
}
