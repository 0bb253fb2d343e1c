using System;

namespace CyroRex.SpreadsheetLightExtensions
{
    /// <summary>
    /// An immutable cell position in a worksheet; rows and columns start at 1.
    /// </summary>
    public sealed class CellReference
    {
        /// <summary>
        /// Zero is refused for both, so every instance is a valid 1-based position.
        /// </summary>
        public CellReference(uint row, uint column)
        {
            if (row == 0)
                throw new ArgumentOutOfRangeException(nameof(row));
            if (column == 0)
                throw new ArgumentOutOfRangeException(nameof(column));

            Row = row;
            Column = column;
        }

        public static CellReference TopLeft { get; } = new CellReference(1, 1);

        public uint Row { get; }

        public uint Column { get; }

        /// <summary>
        /// uint arithmetic: at uint.MaxValue the unchecked + 1 wraps to 0, and the constructor then
        /// throws.
        /// </summary>
        public CellReference NextColumn() => new CellReference(Row, Column + 1);

        public CellReference NextLine() => new CellReference(Row + 1, Column);

        public CellReference AddLines(uint count) => new CellReference(Row + count, Column);

        /// <summary>
        /// Keeps the row and goes back to column 1.
        /// </summary>
        public CellReference StartOfLine() => new CellReference(Row, 1);

        public CellReference StartOfNextLine() => new CellReference(Row + 1, 1);
    }
}
