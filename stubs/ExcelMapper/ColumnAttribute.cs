// Stand-in for the unserved package ExcelMapper (Ganss.Excel): only the members this project calls.
using System;

namespace Ganss.Excel
{
    /// <summary>
    /// The directions a column is mapped in.
    /// </summary>
    [Flags]
    public enum MappingDirections
    {
        ExcelToObject = 1,
        ObjectToExcel = 2,
        Both = ExcelToObject | ObjectToExcel,
    }

    /// <summary>
    /// Maps a property to the column with the given header.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name, MappingDirections directions = MappingDirections.Both)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Directions = directions;
        }

        public string Name { get; }

        public MappingDirections Directions { get; }
    }
}
