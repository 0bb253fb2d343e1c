using System.Linq;
using System.Reflection;
using CsvHelper.Configuration;
using Ganss.Excel;

namespace CyroRex.Portos.Link.Shared
{
    /// <summary>
    /// CSV columns of a row class named as its Excel columns, so that a CSV file and a sheet of the
    /// same rows carry the same headers.
    /// </summary>
    public sealed class ExcelColumnClassMap<T> : ClassMap<T>
    {
        public ExcelColumnClassMap()
        {
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var column = property.GetCustomAttribute<ColumnAttribute>();
                if (column is not null && property.CanRead && property.CanWrite)
                {
                    Map(typeof(T), property).Name(column.Name).Optional();
                }
            }
        }
    }
}
