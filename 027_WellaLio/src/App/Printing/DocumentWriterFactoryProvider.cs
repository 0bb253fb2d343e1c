namespace App.Printing;

internal sealed class DocumentWriterFactoryProvider
{
}
