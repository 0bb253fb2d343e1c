// Stand-in for the unserved package SpreadsheetLight: only the members this project calls, handed on to the served ClosedXML.
using System;
using System.Collections.Generic;
using System.Linq;
using ClosedXML.Excel;

namespace SpreadsheetLight
{
    /// <summary>
    /// A workbook being written. It starts with one worksheet ("Sheet1"); cell writes go to the selected worksheet, which
    /// AddWorksheet changes. Row and column indexes start at 1.
    /// </summary>
    public class SLDocument : IDisposable
    {
        private readonly XLWorkbook workbook;
        private IXLWorksheet worksheet;

        public SLDocument()
        {
            workbook = new XLWorkbook();
            worksheet = workbook.Worksheets.Add("Sheet1");
        }

        public SLDocumentProperties DocumentProperties { get; } = new SLDocumentProperties();

        /// <summary>Adds a worksheet and selects it; false when a worksheet of that name exists.</summary>
        public bool AddWorksheet(string worksheetName)
        {
            if (workbook.Worksheets.Contains(worksheetName))
                return false;
            worksheet = workbook.Worksheets.Add(worksheetName);
            return true;
        }

        public bool SetCellValue(int rowIndex, int columnIndex, string data) => SetValue(rowIndex, columnIndex, data);

        public bool SetCellValue(int rowIndex, int columnIndex, decimal data) => SetValue(rowIndex, columnIndex, data);

        public bool SetCellValue(int rowIndex, int columnIndex, double data) => SetValue(rowIndex, columnIndex, data);

        public bool SetCellValue(int rowIndex, int columnIndex, long data) => SetValue(rowIndex, columnIndex, data);

        public bool SetCellValue(int rowIndex, int columnIndex, DateTime data) => SetValue(rowIndex, columnIndex, data);

        public bool SetCellValue(int rowIndex, int columnIndex, bool data) => SetValue(rowIndex, columnIndex, data);


        public bool SetCellStyle(int rowIndex, int columnIndex, SLStyle style)
        {
            if (!IsValid(rowIndex, columnIndex) || style is null)
                return false;
            var cellStyle = worksheet.Cell(rowIndex, columnIndex).Style;
            if (style.Font?.FontSize != null)
                cellStyle.Font.FontSize = style.Font.FontSize.Value;
            if (style.Font?.Bold != null)
                cellStyle.Font.Bold = style.Font.Bold.Value;
            if (!string.IsNullOrEmpty(style.FormatCode))
                cellStyle.NumberFormat.Format = style.FormatCode;
            return true;
        }

        public bool MergeWorksheetCells(int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex)
        {
            if (!IsValid(startRowIndex, startColumnIndex) || !IsValid(endRowIndex, endColumnIndex))
                return false;
            if (startRowIndex == endRowIndex && startColumnIndex == endColumnIndex)
                return false;
            worksheet.Range(startRowIndex, startColumnIndex, endRowIndex, endColumnIndex).Merge();
            return true;
        }

        /// <summary>Widens the columns to their content; indexes below 1 are read as 1.</summary>
        public void AutoFitColumn(int startColumnIndex, int endColumnIndex)
        {
            startColumnIndex = Math.Max(1, startColumnIndex);
            if (endColumnIndex < startColumnIndex)
                return;
            worksheet.Columns(startColumnIndex, endColumnIndex).AdjustToContents();
        }

        /// <summary>A table over the range; its first row is the header row.</summary>
        public SLTable CreateTable(int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex)
        {
            return new SLTable(Math.Min(startRowIndex, endRowIndex), Math.Min(startColumnIndex, endColumnIndex),
                Math.Max(startRowIndex, endRowIndex), Math.Max(startColumnIndex, endColumnIndex));
        }

        /// <summary>
        /// Puts the table into the selected worksheet; a totals row goes below the range. A totals label or function of a
        /// column the table doesn't have: false, and nothing changes.
        /// </summary>
        public bool InsertTable(SLTable table)
        {
            if (table is null)
                return false;
            var columnCount = table.EndColumnIndex - table.StartColumnIndex + 1;
            if (table.HasTotalRow && table.TotalRowLabels.Keys.Concat(table.TotalRowFunctions.Keys).Any(i => i < 1 || i > columnCount))
                return false;
            var xlTable = worksheet.Range(table.StartRowIndex, table.StartColumnIndex, table.EndRowIndex, table.EndColumnIndex).CreateTable();
            if (table.HasTotalRow)
            {
                xlTable.ShowTotalsRow = true;
                foreach (var label in table.TotalRowLabels)
                    xlTable.Field(label.Key - 1).TotalsRowLabel = label.Value;
                foreach (var function in table.TotalRowFunctions)
                    xlTable.Field(function.Key - 1).TotalsRowFunction = function.Value == SLTotalsRowFunctionValues.Average
                        ? XLTotalsRowFunction.Average
                        : XLTotalsRowFunction.Sum;
            }
            return true;
        }

        public void SaveAs(string fileName)
        {
            workbook.Properties.Title = DocumentProperties.Title;
            workbook.SaveAs(fileName);
        }

        public void Dispose() => workbook.Dispose();

        private static bool IsValid(int rowIndex, int columnIndex) =>
            rowIndex >= 1 && rowIndex <= XLHelper.MaxRowNumber && columnIndex >= 1 && columnIndex <= XLHelper.MaxColumnNumber;

        private bool SetValue(int rowIndex, int columnIndex, XLCellValue value)
        {
            if (!IsValid(rowIndex, columnIndex))
                return false;
            worksheet.Cell(rowIndex, columnIndex).Value = value;
            return true;
        }
    }

    public class SLDocumentProperties
    {
        public string Title { get; set; }
    }

    public class SLStyle
    {
        public SLFont Font { get; set; }

        public string FormatCode { get; set; }
    }

    public class SLFont
    {
        public double? FontSize { get; set; }

        public bool? Bold { get; set; }
    }

    public enum SLTotalsRowFunctionValues
    {
        Sum,
        Average,
    }

    /// <summary>A table range; column indexes of the totals row are 1-based table positions.</summary>
    public class SLTable
    {
        internal SLTable(int startRowIndex, int startColumnIndex, int endRowIndex, int endColumnIndex)
        {
            StartRowIndex = startRowIndex;
            StartColumnIndex = startColumnIndex;
            EndRowIndex = endRowIndex;
            EndColumnIndex = endColumnIndex;
        }

        internal int StartRowIndex { get; }
        internal int StartColumnIndex { get; }
        internal int EndRowIndex { get; }
        internal int EndColumnIndex { get; }
        internal Dictionary<int, string> TotalRowLabels { get; } = new Dictionary<int, string>();
        internal Dictionary<int, SLTotalsRowFunctionValues> TotalRowFunctions { get; } = new Dictionary<int, SLTotalsRowFunctionValues>();

        public bool HasTotalRow { get; set; }

        public void SetTotalRowLabel(int tableColumnIndex, string label) => TotalRowLabels[tableColumnIndex] = label;

        public void SetTotalRowFunction(int tableColumnIndex, SLTotalsRowFunctionValues function) => TotalRowFunctions[tableColumnIndex] = function;
    }
}
