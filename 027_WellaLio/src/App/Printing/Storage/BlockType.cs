namespace App.Printing.Storage;

/// <summary>
/// How a CHDU-SK block is written, by the byte the device takes as its write mode and keeps as
/// the block's type: 'S' saves a structured entry, 'P' saves raw print data and prints it.
/// </summary>
internal enum BlockType
{
    Raw = (byte)'P',
    Structured = (byte)'S',
    Unstructured = (byte)'P',
}
