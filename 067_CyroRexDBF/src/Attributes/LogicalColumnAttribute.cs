using System;

namespace CyroRex.DBF.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class LogicalColumnAttribute : DatabaseExportColumnAttribute
    {
        public LogicalColumnAttribute(string columnName, bool isRequired = true) : base(columnName, isRequired)
        { }

        internal override string GetDbfColumnType()
        {
            return "LOGICAL";
        }

        /// <summary>
        /// Only a boxed true gives TRUE; null, false and any other value, including a string,
        /// become FALSE.
        /// </summary>
        internal override string ValueToString(object? value)
        {
            return value is true ? "TRUE" : "FALSE";
        }
    }
}
