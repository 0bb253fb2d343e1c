using System;
using SpreadsheetLight;

namespace CyroRex.SpreadsheetLightExtensions
{
    /// <summary>
    /// SLDocument calls that take cell references instead of row and column indexes.
    /// </summary>
    public static class SLDocumentExtensions
    {
        /// <summary>
        /// SpreadsheetLight takes int indexes; the 1-based numbering carries over unchanged.
        /// </summary>
        public static bool SetCellValue(this SLDocument doc, CellReference cell, string value) => doc.SetCellValue((int)cell.Row, (int)cell.Column, value);

        public static bool SetCellValue(this SLDocument doc, CellReference cell, decimal value) => doc.SetCellValue((int)cell.Row, (int)cell.Column, value);

        public static bool SetCellValue(this SLDocument doc, CellReference cell, double value) => doc.SetCellValue((int)cell.Row, (int)cell.Column, value);

        public static bool SetCellValue(this SLDocument doc, CellReference cell, long value) => doc.SetCellValue((int)cell.Row, (int)cell.Column, value);

        public static bool SetCellValue(this SLDocument doc, CellReference cell, DateTime value) => doc.SetCellValue((int)cell.Row, (int)cell.Column, value);

        /// <summary>
        /// Writes the number and gives its cell the number format, e.g. "#,##0.00" or "0.00%".
        /// </summary>
        public static bool SetNumericCellValue(this SLDocument doc, CellReference cell, decimal value, string formatCode)
        {
            // && short-circuits, so the format is applied only when writing the value returned
            // true.
            return doc.SetCellValue(cell, value) && doc.SetCellStyle(cell, new SLStyle { FormatCode = formatCode });
        }

        public static bool SetNumericCellValue(this SLDocument doc, CellReference cell, long value, string formatCode)
        {
            return doc.SetCellValue(cell, value) && doc.SetCellStyle(cell, new SLStyle { FormatCode = formatCode });
        }

        public static bool SetCellStyle(this SLDocument doc, CellReference cell, SLStyle style) => doc.SetCellStyle((int)cell.Row, (int)cell.Column, style);

        public static bool MergeWorksheetCells(this SLDocument doc, CellReference from, CellReference to) =>
            doc.MergeWorksheetCells((int)from.Row, (int)from.Column, (int)to.Row, (int)to.Column);

        public static SLTable CreateTable(this SLDocument doc, CellReference from, CellReference to) =>
            doc.CreateTable((int)from.Row, (int)from.Column, (int)to.Row, (int)to.Column);

        /// <summary>
        /// Writes the header row at the top-left cell and returns a factory standing on the first
        /// data cell under it.
        /// </summary>
        public static ITableFactory CreateTableFactory(this SLDocument doc, CellReference topLeftCell, string[] headerCells)
        {
            if (doc is null)
                throw new ArgumentNullException(nameof(doc));
            if (topLeftCell is null)
                throw new ArgumentNullException(nameof(topLeftCell));
            // An empty header array is refused just like null, so at least one header cell is
            // always written.
            if (headerCells is null || headerCells.Length == 0)
                throw new ArgumentException("Header cells expected.", nameof(headerCells));

            // Walks right one column per header. For example, from (2,3) three headers fill (2,3),
            // (2,4) and (2,5).
            var cell = topLeftCell;
            for (int i = 0; i < headerCells.Length; i++)
            {
                doc.SetCellValue(cell, headerCells[i]);
                cell = cell.NextColumn();
            }

            // Data starts one row under the top-left cell, in its column, however wide the header
            // is.
            return new TableFactory(topLeftCell.NextLine());
        }

        /// <summary>
        /// Steps through data cells row by row; every new row restarts at the column of the first
        /// data cell.
        /// </summary>
        private sealed class TableFactory : ITableFactory
        {
            private readonly uint firstColumn;

            public TableFactory(CellReference firstDataCell)
            {
                CurrentCell = firstDataCell;
                firstColumn = firstDataCell.Column;
            }

            public CellReference CurrentCell { get; private set; }

            /// <summary>
            /// Moves first and then returns, so the first data cell is CurrentCell itself, not a
            /// result of GetNextCell.
            /// </summary>
            public CellReference GetNextCell() => CurrentCell = CurrentCell.NextColumn();

            /// <summary>
            /// For example, from (5,7) with a first column of 3, the next row starts at (6,3).
            /// </summary>
            public CellReference GetNextRow() => CurrentCell = new CellReference(CurrentCell.Row + 1, firstColumn);
        }
    }
}
