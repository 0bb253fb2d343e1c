namespace App.Printing;

internal sealed class TitleDocumentText
{
}
