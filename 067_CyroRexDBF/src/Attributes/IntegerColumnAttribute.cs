using System;

namespace CyroRex.DBF.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class IntegerColumnAttribute : NumericColumnAttribute
    {
        /// <summary>
        /// Fixed at zero decimal places: length 5 gives NUMERIC(5,0).
        /// </summary>
        public IntegerColumnAttribute(string columnName, int length, bool isRequired = true) : base(columnName, length, 0, isRequired)
        { }
    }
}
