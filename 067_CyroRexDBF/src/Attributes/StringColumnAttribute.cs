using System;

namespace CyroRex.DBF.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class StringColumnAttribute : DatabaseExportColumnAttribute
    {
        public StringColumnAttribute(string columnName, int length, bool isRequired = true) : base(columnName, isRequired)
        {
            Length = length;
        }

        public int Length { get; }

        /// <summary>
        /// Length 20 gives CHAR(20). Values go through the base class's ValueToString.
        /// </summary>
        internal override string GetDbfColumnType()
        {
            return $"CHAR({Length})";
        }
    }
}
