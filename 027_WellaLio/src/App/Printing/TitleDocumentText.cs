namespace App.Printing;

/// <summary>A section title, printed in brackets and padded with dashes to the line width.</summary>
internal sealed record TitleDocumentText(string Title) : IReceiptDocumentBlock;
