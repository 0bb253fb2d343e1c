/*
 * Attribute naming the column a property maps to and whether that column is required; a null
 * column name is rejected when the attribute is constructed.
 */
using System;

namespace CyroRex.DBF.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DatabaseColumnAttribute : Attribute
    {
        public DatabaseColumnAttribute(string columnName, bool isRequired = true)
        {
            ColumnName = columnName ?? throw new ArgumentNullException(nameof(columnName));
            IsRequired = isRequired;
        }

        public string ColumnName { get; }
        public bool IsRequired { get; }
    }
}
