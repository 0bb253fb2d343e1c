namespace Conversions;

/// <summary>
/// The title and the custom entries of a document, as read back from a PDF info dictionary.
/// </summary>
internal sealed class DocumentInfo : IDocumentInfo
{
    private const string TitleKey = "Title";

    private DocumentInfo(string? title, IReadOnlyDictionary<string, string> custom)
    {
        Title = title;
        Custom = custom;
    }

    public string? Title { get; }

    public IReadOnlyDictionary<string, string> Custom { get; }

    /// <summary>
    /// The entry named Title is the title; every other entry is a custom entry.
    /// </summary>
    public static DocumentInfo Create(IReadOnlyDictionary<string, string> entries)
    {
        entries.TryGetValue(TitleKey, out string? title);

        return new DocumentInfo(title, entries.Where(entry => entry.Key != TitleKey).ToDictionary(entry => entry.Key, entry => entry.Value));
    }
}
