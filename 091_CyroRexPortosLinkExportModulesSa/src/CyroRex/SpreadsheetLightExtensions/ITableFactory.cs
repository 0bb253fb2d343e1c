namespace CyroRex.SpreadsheetLightExtensions
{
    /// <summary>
    /// Walks the data cells of a table row by row, left to right, below its header row.
    /// </summary>
    public interface ITableFactory
    {
        /// <summary>
        /// The cell last moved to; at first the first data cell under the header.
        /// </summary>
        CellReference CurrentCell { get; }

        /// <summary>
        /// Moves one column right and returns that cell.
        /// </summary>
        CellReference GetNextCell();

        /// <summary>
        /// Moves to the first column of the next row and returns that cell.
        /// </summary>
        CellReference GetNextRow();
    }
}
