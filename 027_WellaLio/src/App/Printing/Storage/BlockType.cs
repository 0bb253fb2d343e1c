namespace App.Printing.Storage;

internal enum BlockType
{
    Raw,
    Structured,
    Unstructured,
}
