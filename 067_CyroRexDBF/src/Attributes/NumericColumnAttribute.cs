using System;
using System.Globalization;

namespace CyroRex.DBF.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class NumericColumnAttribute : DatabaseExportColumnAttribute
    {
        public NumericColumnAttribute(string columnName, int length, int decimalPlaces, bool isRequired = true) : base(columnName, isRequired)
        {
            Length = length;
            DecimalPlaces = decimalPlaces;
        }

        public int Length { get; }
        public int DecimalPlaces { get; }

        /// <summary>
        /// Length 10 with 2 decimal places gives NUMERIC(10,2).
        /// </summary>
        internal override string GetDbfColumnType()
        {
            return $"NUMERIC({Length},{DecimalPlaces})";
        }

        /// <summary>
        /// The value is neither rounded nor padded to DecimalPlaces: 1.5m with 3 decimal places is
        /// written as 1.5.
        /// </summary>
        internal override string ValueToString(object? value)
        {
            // Numbers are written with the invariant culture, so the decimal separator is always a dot.
            return value == null ? "NULL" : Convert.ToString(value, CultureInfo.InvariantCulture) ?? "NULL";
        }
    }
}
