using System;
using System.Globalization;

namespace CyroRex.DBF.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DateColumnAttribute : DatabaseExportColumnAttribute
    {
        public DateColumnAttribute(string columnName, bool isRequired = true) : base(columnName, isRequired)
        { }

        internal override string GetDbfColumnType()
        {
            return "DATE";
        }

        /// <summary>
        /// Anything but a DateTime, null included, becomes NULL. The quoted slashes are not
        /// replaced by a culture's date separator.
        /// </summary>
        internal override string ValueToString(object? value)
        {
            // Date literals are written as #MM/dd/yyyy#, the form the OLE DB provider reads.
            return value is DateTime date ? date.ToString("'#'MM'/'dd'/'yyyy'#'", CultureInfo.InvariantCulture) : "NULL";
        }
    }
}
