// Stand-in for the unserved package ExcelMapper (Ganss.Excel): only the members this project calls, handed on to NPOI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Ganss.Excel
{
    /// <summary>
    /// Reads the rows of a sheet into objects and writes objects into a sheet. The first row of a
    /// sheet holds the column headers; a property maps to the column named by its ColumnAttribute,
    /// else to the column of its own name. A mapper made for a file keeps that workbook, so sheets
    /// saved one after another end up in one file.
    /// </summary>
    public class ExcelMapper
    {
        private IWorkbook workbook;

        public ExcelMapper()
        {
        }

        public ExcelMapper(string file)
        {
            using var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            workbook = WorkbookFactory.Create(stream);
        }

        public IEnumerable<T> Fetch<T>(int sheetIndex = 0) where T : new()
            => Fetch<T>(RequireWorkbook().GetSheetAt(sheetIndex));

        public IEnumerable<T> Fetch<T>(string sheetName) where T : new()
        {
            var sheet = RequireWorkbook().GetSheet(sheetName)
                ?? throw new ArgumentException($"Sheet '{sheetName}' not found.", nameof(sheetName));
            return Fetch<T>(sheet);
        }

        public void Save<T>(string file, IEnumerable<T> objects, string sheetName, bool xlsx = true)
        {
            if (workbook is null || (workbook is XSSFWorkbook) != xlsx)
            {
                workbook = xlsx ? new XSSFWorkbook() : new HSSFWorkbook();
            }

            var index = workbook.GetSheetIndex(sheetName);
            if (index >= 0)
            {
                workbook.RemoveSheetAt(index);
            }

            var sheet = workbook.CreateSheet(sheetName);
            var columns = GetColumns(typeof(T), MappingDirections.ObjectToExcel);
            var header = sheet.CreateRow(0);
            for (var c = 0; c < columns.Count; c++)
            {
                header.CreateCell(c).SetCellValue(columns[c].Name);
            }

            ICellStyle dateStyle = null;
            var r = 1;
            foreach (var item in objects)
            {
                var row = sheet.CreateRow(r++);
                for (var c = 0; c < columns.Count; c++)
                {
                    SetCellValue(row.CreateCell(c), columns[c].Property.GetValue(item), ref dateStyle);
                }
            }

            using var stream = new FileStream(file, FileMode.Create, FileAccess.Write);
            workbook.Write(stream, true);
        }

        public Task SaveAsync<T>(string file, IEnumerable<T> objects, string sheetName, bool xlsx = true)
            => Task.Run(() => Save(file, objects, sheetName, xlsx));

        private IWorkbook RequireWorkbook()
            => workbook ?? throw new InvalidOperationException("No workbook was loaded.");

        private static IEnumerable<T> Fetch<T>(ISheet sheet) where T : new()
        {
            var headerRow = sheet.GetRow(sheet.FirstRowNum);
            if (headerRow is null)
            {
                yield break;
            }

            var columns = GetColumns(typeof(T), MappingDirections.ExcelToObject);
            var mapping = new List<(int Index, PropertyInfo Property)>();
            for (var c = headerRow.FirstCellNum; c >= 0 && c < headerRow.LastCellNum; c++)
            {
                var name = headerRow.GetCell(c)?.ToString()?.Trim();
                var column = columns.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
                if (column.Property is not null)
                {
                    mapping.Add((c, column.Property));
                }
            }

            for (var r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                var row = sheet.GetRow(r);
                if (row is null || row.Cells.All(i => i.CellType == CellType.Blank))
                {
                    continue;
                }

                var item = new T();
                foreach (var (index, property) in mapping)
                {
                    var cell = row.GetCell(index);
                    try
                    {
                        property.SetValue(item, GetCellValue(cell, property.PropertyType));
                    }
                    catch (Exception exc)
                    {
                        throw new InvalidOperationException($"Cell {property.Name} of row {r + 1} could not be read: {exc.Message}", exc);
                    }
                }

                yield return item;
            }
        }

        private static List<(string Name, PropertyInfo Property)> GetColumns(Type type, MappingDirections direction)
            => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => (Property: p, Attribute: p.GetCustomAttribute<ColumnAttribute>()))
                .Where(i => (i.Attribute?.Directions ?? MappingDirections.Both).HasFlag(direction))
                .Where(i => i.Property.CanRead && i.Property.CanWrite)
                .Select(i => (i.Attribute?.Name ?? i.Property.Name, i.Property))
                .ToList();

        private static object GetCellValue(ICell cell, Type propertyType)
        {
            var type = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (cell is null || cell.CellType == CellType.Blank
                || (cell.CellType == CellType.String && string.IsNullOrEmpty(cell.StringCellValue)))
            {
                return type == propertyType && type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            var cellType = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            if (type == typeof(string))
            {
                return cellType switch
                {
                    CellType.Numeric => cell.NumericCellValue.ToString(CultureInfo.InvariantCulture),
                    CellType.Boolean => cell.BooleanCellValue.ToString(),
                    _ => cell.StringCellValue,
                };
            }

            if (type == typeof(DateTime))
            {
                return cellType == CellType.Numeric
                    ? cell.DateCellValue ?? DateTime.FromOADate(cell.NumericCellValue)
                    : DateTime.Parse(cell.StringCellValue, CultureInfo.InvariantCulture);
            }

            if (type == typeof(bool))
            {
                return cellType switch
                {
                    CellType.Boolean => cell.BooleanCellValue,
                    CellType.Numeric => cell.NumericCellValue != 0,
                    _ => bool.Parse(cell.StringCellValue),
                };
            }

            if (type.IsEnum)
            {
                return cellType == CellType.Numeric
                    ? Enum.ToObject(type, (int)cell.NumericCellValue)
                    : Enum.Parse(type, cell.StringCellValue, true);
            }

            var value = cellType == CellType.Numeric
                ? (object)cell.NumericCellValue
                : decimal.Parse(cell.StringCellValue, NumberStyles.Any, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static void SetCellValue(ICell cell, object value, ref ICellStyle dateStyle)
        {
            switch (value)
            {
                case null:
                    cell.SetBlank();
                    break;
                case string s:
                    cell.SetCellValue(s);
                    break;
                case bool b:
                    cell.SetCellValue(b);
                    break;
                case DateTime d:
                    cell.SetCellValue(d);
                    if (dateStyle is null)
                    {
                        dateStyle = cell.Sheet.Workbook.CreateCellStyle();
                        dateStyle.DataFormat = cell.Sheet.Workbook.CreateDataFormat().GetFormat("yyyy-mm-dd hh:mm:ss");
                    }
                    cell.CellStyle = dateStyle;
                    break;
                case Enum e:
                    cell.SetCellValue(e.ToString());
                    break;
                case IConvertible c when value is not char:
                    cell.SetCellValue(c.ToDouble(CultureInfo.InvariantCulture));
                    break;
                default:
                    cell.SetCellValue(value.ToString());
                    break;
            }
        }
    }
}
