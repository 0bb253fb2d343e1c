/*
 * Maps a property to a one-character column and turns its char value into a quoted text literal,
 * doubling any single quote so it stays inside the quotes.
 */
using System;

namespace CyroRex.DBF.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CharColumnAttribute : StringColumnAttribute
    {
        public CharColumnAttribute(string columnName, bool isRequired = true) : base(columnName, 1, isRequired)
        { }

        internal override string ValueToString(object? value)
        {
            if (value == null)
            { 
                // A null value is treated as '\0', which becomes the empty literal ''.
                value = '\0';
            }
            if (value is char == false)
            {
                throw new InvalidOperationException("Cannot serialize non-character value on character column attribute.");
            }
            var charValue = (char)value;
            var chString = charValue == '\0' ? "" : charValue.ToString();
            // Example: an apostrophe becomes '''' (the doubled quote wrapped in quotes).
            chString = chString.Replace("'", "''");
            return $"'{chString}'";
        }
    }
}
