namespace Conversions;

internal interface IDocumentInfo
{
    /// <summary>
    /// Title may be null. Custom maps string keys to string values and is read-only through this
    /// interface.
    /// </summary>
    string? Title { get; }

    IReadOnlyDictionary<string, string> Custom { get; }
}
